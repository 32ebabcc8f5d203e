/*
 * Drives the player profile screen and the in-battle profile bar for PvP. CreateProfileScreen
 * builds the editor from a prefab, fills a grid with one tappable thumbnail per frame of the heads
 * sprite atlas and registers for tap events; taps arrive through Event_Handler_Callback, which
 * raycasts to find a thumbnail and records its frame index as the chosen picture. OkButtonAction
 * validates name, email and picture, saves them through SessionManager and returns to the
 * challenge or deck-selection flow, while CancelButtonAction returns without saving; both
 * unregister the tap listener. Setprofile and the message methods fill the battle bar with both
 * players' names and pictures and exchange short preset messages with the opponent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProfileManager : MonoBehaviour, IEventListener {

	UnityEngine.Camera gameCamera = null;
	
	private const string DP_TAG = "ProfilePic";
	
	/// <summary>
	/// Holds the picture selection as the atlas frame index in string form; empty means nothing
	/// chosen yet.
	/// </summary>
	private string _dpName = string.Empty;
	private string _name = string.Empty;
	private string _email = string.Empty;
	
	private GameObject dpObject = null;
	/// <summary>
	/// Thumbnail currently tinted as selected, so the tint can be cleared when another is tapped.
	/// </summary>
	private GameObject previousDpObject = null;
	
	public GameObject m_ProfileScreen = null;
	public GameObject m_profilePicScrollView = null;
	public List<Online_Messages>Messges = new List<Online_Messages>();
	/// <summary>
	/// Snapshot of the session's player details taken in Start; the getters read from this copy.
	/// </summary>
	private Hashtable playerDetails = null;
	
	public UIPanel scrollpanel;
	
	public bool togglepane = false;
	
	private bool isFromModify = false;
	
	public GameObject OpponentDp = null;
	public GameObject MyDp = null;
	
	public float movespeed =30f;
	
	/// <summary>
	/// Needs a "GameUI/Camera" object to exist, because tap raycasts are cast from its camera.
	/// </summary>
	void Start()
	{
		gameCamera = GameObject.Find("GameUI/Camera").camera;
		LoadAllMessages();
		playerDetails = SessionManager.SharedInstance().GetPlayerDetails();
	}
	
	void OnEnable()
	{
		
	}
	
	
	private void Togglepanel()
	{
		togglepane = !togglepane;
	}
	
	/// <summary>
	/// _dpIndex must name an existing thumbnail, since thumbnails are named by frame index; for
	/// example "3" selects the fourth atlas frame.
	/// </summary>
	public void CreateProfileScreen(string _dpIndex="0" , string _profileName = "", bool _modify = false)
	{
		RegisterEvents();
		
		isFromModify = _modify;
		
		PVP_UIController.GetSharedInstance().SetMenuColliders(false);
		
		PVP_UIController.GetSharedInstance().EnableShipSlots(false);
		
		PVP_UIController.GetSharedInstance().EnableFindMatch(false);
		
		PVP_UIController.GetSharedInstance().SetState (PVP_UIController.EUIState.Hide);
		
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization,1.0f,false,1,0);
		
		// The prefab and its button handlers are created only once; later calls reuse the existing
		// screen.
		if(m_ProfileScreen == null)
		{
			m_ProfileScreen = Instantiate(Resources.Load<GameObject>("PVP/Prefabs/ProfileScreen")) as GameObject;
			
			m_ProfileScreen.name = "ProfileScreen";
			
			m_ProfileScreen.transform.parent = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform;	
			
			m_ProfileScreen.transform.localScale = new Vector3 (0.9f,0.9f,0.9f);
			
			m_ProfileScreen.transform.localPosition = new Vector3 (-75.0f,0.0f,0.0f);
			
			
			// OK Button
			EventDelegate OkDelegate = new EventDelegate(this, "OkButtonAction"); 
			m_ProfileScreen.transform.FindChild("Menu_Right/MenuRightPannel_03").GetComponent<UIButton>().onClick.Add(OkDelegate);
			
			// Cancel Button
			EventDelegate CancelDelegate = new EventDelegate(this, "CancelButtonAction"); 
			m_ProfileScreen.transform.FindChild("Menu_Right/MenuRightPannel_05").GetComponent<UIButton>().onClick.Add(CancelDelegate);
			
		}
		
		
		OTSpriteAtlasCocos2D atlasContainerDP = GameObject.Find("OT/Containers/heads").GetComponent<OTSpriteAtlasCocos2D>();
		
		m_profilePicScrollView = m_ProfileScreen.transform.FindChild("Menu_Center/BG_InputProfilePic/UIScrollView/UIGrid").gameObject;
		
		// Resets the scroll view's position and clip offset so the grid starts from the same place
		// on each opening.
		m_profilePicScrollView.transform.parent.transform.localPosition = new Vector3(47,0,0);
		
		m_profilePicScrollView.transform.parent.GetComponent<UIPanel>().clipOffset = new Vector2(248,0);
		
		UnityEngine.Object loadObj = Resources.Load("PVP/Prefabs/ProfilePic");
		
		// Adds one thumbnail per atlas frame on every call, named by its frame index so taps and
		// the modify path can map a thumbnail back to a frame.
		for(int i=0; i<atlasContainerDP.frameCount; i++)
		{
			GameObject obj = Instantiate(loadObj) as GameObject;
			
			obj.name = i.ToString();
			
			obj.transform.parent = m_profilePicScrollView.transform;
			
			obj.transform.localScale = Vector3.one;
			
			OTSprite sprite = obj.transform.FindChild("dp").GetComponent<OTSprite>();
		
			sprite.spriteContainer = atlasContainerDP;
			
			sprite.frameIndex = i;
			
			sprite.ForceUpdate();
			
			// Scales each thumbnail up by 1.5, dividing by 1.25 when the result is too large; see
			// setDPScale for the numbers.
			setDPScale(sprite,1.5f,1.25f);
			
			sprite.gameObject.layer = LayerMask.NameToLayer ("OTClip");
		}
	
		// In modify mode the existing name and picture are preloaded and the chosen thumbnail is
		// tinted, so pressing OK without changes keeps them.
		if(_modify)
		{
			m_ProfileScreen.transform.FindChild("Menu_Center/BG_InputName").GetComponent<UIInput>().value = _profileName;
			m_profilePicScrollView.transform.FindChild(_dpIndex).GetComponent<UISprite>().color = new Color32(49,194,255,255);
			previousDpObject = m_profilePicScrollView.transform.FindChild(_dpIndex).gameObject;
			_dpName = _dpIndex;
			m_ProfileScreen.transform.FindChild("Menu_Right/MenuRightPannel_05").gameObject.SetActive(true);
			m_ProfileScreen.transform.FindChild("Menu_Top/warningText").gameObject.SetActive(true);
		}
		
		
		// Asks the grid to lay out its new children.
		m_profilePicScrollView.GetComponent<UIGrid>().repositionNow = true;
		
	}
	
	/// <summary>
	/// Destroying the screen also removes every thumbnail, so the next CreateProfileScreen builds a
	/// fresh grid.
	/// </summary>
	public void DestroyProfileScreen()
	{
		Destroy(m_ProfileScreen);
		
		m_ProfileScreen = null;
	}
	
	//PlayerName
	
	public string GetPlayerName()
	{
		// Without stored details this returns whatever _name last held, possibly the empty
		// default.
		if(playerDetails != null)
		{
			_name = playerDetails["name"].ToString();
		}
		
		return _name;
	}
	
	// Email Address
	
	public string GetPlayerEmailAddress()
	{
		if(playerDetails != null)
		{
			_email = playerDetails["email"].ToString();
		}
		
		return _email;
	}
	
	// DP Name
	
	public string GetPlayerDpName()
	{
		// Also overwrites _dpName, the same field the picture picker writes.
		if(playerDetails != null)
		{
			_dpName = playerDetails["dpName"].ToString();
		}
		
		return _dpName;
	}
	
	// Button Clicked Actions
	
	public void OkButtonAction()
	{
		// Checks run in order: name present, name of at least 3 characters, email valid if
		// entered, picture chosen; the first failure shows a popup and stops.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization,1.0f,false,1,-1);
		
		_name = m_ProfileScreen.transform.FindChild("Menu_Center/BG_InputName").GetComponent<UIInput>().value;
		
		if(_name.Length <= 0)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			EventDelegate OkDelegate = new EventDelegate(OnClickOK);		
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("SORRY!", "Player name is mandatory.",OkDelegate,null, "OK" , string.Empty);
			
			// Thumbnails are hidden while a popup is up; OnClickOK shows them again.
			SetProfilePicImages(false);
			
			return;
		}
		else if(_name.Length < 3)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();	
			EventDelegate OkDelegate = new EventDelegate(OnClickOK);		
			EventDelegate EmptyDelegate = new EventDelegate(OnClickEmpty);
			
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("SORRY!", "Player name must have atleast 3 characters.",OkDelegate,EmptyDelegate, "OK" , string.Empty);
			
			SetProfilePicImages(false);
			
			return;
		}
		
		_email = m_ProfileScreen.transform.FindChild("Menu_Center/BG_InputEmail").GetComponent<UIInput>().value;
		
		// An empty email passes, so the address is optional but must be valid when given.
		if(_email.Length > 0 && !Utility.isValidEmail(_email))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();	
			EventDelegate OkDelegate = new EventDelegate(OnClickOK);		
			EventDelegate EmptyDelegate = new EventDelegate(OnClickEmpty);
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("Invalid Email Address!", "Please enter valid email address.",OkDelegate,EmptyDelegate, "OK" , string.Empty);
			
			SetProfilePicImages(false);
			
			return;
		}
		
		if(_dpName == string.Empty)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			EventDelegate OkDelegate = new EventDelegate(OnClickOK);
			EventDelegate EmptyDelegate = new EventDelegate(OnClickEmpty);
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("SORRY!", "Please select display pic.",OkDelegate,EmptyDelegate, "OK" , string.Empty);
			
			SetProfilePicImages(false);
			
			return;
		}
		
		
		// Reported as 1 only when editing an existing profile and the new name differs from the
		// session's saved name; a new profile always reports 0.
		int isNameModified = 0;
		
		if(isFromModify)
		{
			isNameModified = 1;
			
			if(_name.Equals(SessionManager.SharedInstance().GetPlayerName()))
			{
				isNameModified = 0;
			}
		}
		
		SessionManager.SharedInstance().SavePlayerDetails(_name, _email, _dpName, isNameModified);
		
		Debug.Log("Name: " + _name + " Email: " + _email + " Picture: " + _dpName + " Name Modified: " + isNameModified);
		
		// In challenge mode the challenge flow is restarted; otherwise the deck selection menu
		// comes back and its buttons are re-enabled again after a one-second delay.
		if(PVP_MainDriver.ChallengeMode == true)
		{
			PVP_MainDriver.GetSharedInstance().Profile_Manger.DestroyProfileScreen();		
			PVP_UIController.GetSharedInstance().SetMenuColliders(true);
			ChallengeManger.GetSharedInstance ().Init();
		}
		else
		{
			PVP_UIController.GetSharedInstance().SetMenuColliders(true);
			
			PVP_UIController.GetSharedInstance().EnableShipSlots(true);
		
			PVP_UIController.GetSharedInstance().EnableFindMatch(true);
			
			MainDriver.GetSharedInstance().StartExternalCoroutine(EnableAllButtonCollidersAfterOkClickWithDelay());
			
			PVP_UIController.GetSharedInstance().SetState (PVP_UIController.EUIState.DeckSelectionScreen);
			PVP_UIController.GetSharedInstance().Resetbackevent();
			
			PVP_MainDriver.GetSharedInstance().Profile_Manger.DestroyProfileScreen();
		}		
		
		// Stops tap handling so taps elsewhere no longer change the picture selection.
		UnRegisterEvents();
		
		PowerhourPVP.GetSharedInstance ().CalculateTime ();
		
		PowerhourPVP.GetSharedInstance ().MovePowerhourtopvp ();

	}
	
	/// <summary>
	/// Leaves the screen exactly as OK does but saves nothing and skips back-event reset.
	/// </summary>
	public void CancelButtonAction()
	{		
		if(PVP_MainDriver.ChallengeMode == true)
		{
			PVP_MainDriver.GetSharedInstance().Profile_Manger.DestroyProfileScreen();		
			
			PVP_UIController.GetSharedInstance().SetMenuColliders(true);
			
			ChallengeManger.GetSharedInstance ().Init();
		}
		else
		{
			PVP_UIController.GetSharedInstance().SetMenuColliders(true);
			
			PVP_UIController.GetSharedInstance().EnableShipSlots(true);
		
			PVP_UIController.GetSharedInstance().EnableFindMatch(true);
			
			MainDriver.GetSharedInstance().StartExternalCoroutine(EnableAllButtonCollidersAfterOkClickWithDelay());
			
			PVP_UIController.GetSharedInstance().SetState (PVP_UIController.EUIState.DeckSelectionScreen);
			
			PVP_MainDriver.GetSharedInstance().Profile_Manger.DestroyProfileScreen();	
		}
		
		UnRegisterEvents();
		
		PowerhourPVP.GetSharedInstance ().CalculateTime ();
		
		PowerhourPVP.GetSharedInstance ().MovePowerhourtopvp ();
	}
	
	/// <summary>
	/// Runs on MainDriver's coroutine host, so it still completes after this screen is destroyed.
	/// </summary>
	private IEnumerator EnableAllButtonCollidersAfterOkClickWithDelay()
	{
		yield return new WaitForSeconds(1.0f);
		
		PVP_UIController.GetSharedInstance().EnableShipSlots(true);
		
		PVP_UIController.GetSharedInstance().EnableFindMatch(true);
		
		PVP_UIController.GetSharedInstance().SetMenuColliders(true);
	}
	
	/// <summary>
	/// Closes the popup through the shared event and restores the hidden thumbnails.
	/// </summary>
	void OnClickOK ()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
		
		SetProfilePicImages(true);
	}
	
	void OnClickEmpty ()
	{
	}
	
	/// <summary>
	/// Shows or hides every child of the thumbnail grid.
	/// </summary>
	private void SetProfilePicImages(bool status)
	{
		Transform transform = m_profilePicScrollView.transform;
		
		for(int i =0; i<transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(status);
		}
	}
	
	// Event Registration
	
    public void RegisterEvents()
	{
        // Subscribes to the shared EVENT_FIRST tap event; it must be paired with UnRegisterEvents,
        // which OK, Cancel and OnDestroy each call.
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
    }
	
    public void UnRegisterEvents()
	{
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
    }

	public void Event_Handler_Callback(EventId type, object data)
	{
	    switch (type)
		{
	        case EventId.EVENT_FIRST:
                // A tap that hits nothing leaves the current selection and tint unchanged.
                dpObject = GetDPObject(Input.mousePosition);
	
	            if(dpObject != null && previousDpObject != null)
	            {
	                // The old thumbnail returns to the unselected tint only when a new one was
	                // hit.
	                previousDpObject.GetComponent<UISprite>().color = new Color32(62,115,128,255);
	                previousDpObject = null;
	            }

                if(dpObject != null)
	            {
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3,1.0f,false,1,-1);
	                // The thumbnail's name is its frame index, which becomes the saved picture
	                // value.
	                _dpName = dpObject.name;
	                dpObject.GetComponent<UISprite>().color = new Color32(49,194,255,255);
	                previousDpObject = dpObject;
	            }
	            break;

	        default:
	            break;
	    }
	}
	
	// Get DP Object
	public GameObject GetDPObject(Vector2 touchPos)
	{
	    // Casts an unlimited-length ray from the game camera and accepts only colliders tagged
	    // ProfilePic.
	    Ray ray = gameCamera.ScreenPointToRay(touchPos);
        RaycastHit rayHit;

        if(Physics.Raycast (ray, out rayHit, float.PositiveInfinity) && rayHit.collider && rayHit.collider.tag == DP_TAG)
		{
	        Debug.Log(" <hit> "+ rayHit.collider.gameObject.name);
			
	        return rayHit.collider.gameObject;
	    }

	    return null;
	}
	
	
	// for showing the profiles
	
	public void Setprofile(string opponentname, string opponentDp)
	{
		// The profile bar stays hidden during the PvP tutorial.
		if( PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile").gameObject.SetActive(false);
			return;
		}
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile").gameObject.SetActive(true);
		
		Hashtable hash = SessionManager.SharedInstance().GetPlayerDetails();
		
		string myName = hash["name"].ToString();
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Player/Name").GetComponent<UILabel>().text = myName;
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Opponent/BG/Name").GetComponent<UILabel>().text = opponentname;
		
		
		OTSpriteAtlasCocos2D atlasContainerDP = GameObject.Find("OT/Containers/heads").GetComponent<OTSpriteAtlasCocos2D>();
		OTSprite sprite = MyDp.GetComponent<OTSprite>();
		
		sprite.spriteContainer = atlasContainerDP;
		
		int index =0;
		
		// A picture value that does not parse as an integer leaves the sprite's current frame.
		if(int.TryParse(GetPlayerDpName(), out index))
		{
			sprite.frameIndex = index;
		}
		MyDp.GetComponent<MeshRenderer>().sortingOrder = 1;
		sprite.Reset();
		sprite.ForceUpdate();
		// The first call records the sprite's size and scale; later calls restore them, so
		// setDPScale starts each time from the same values rather than from the previous shrink.
		if(defaultSize == Vector3.zero)
		{
			defaultSize = sprite.size;
		}
		else
		{
			sprite.size = defaultSize;
		}
		if(defaultScale == Vector3.zero)
		{
			defaultScale = sprite.transform.localScale;
		}
		else
		{
			sprite.transform.localScale = defaultScale;
		}
		// With factor 0.7 a 100 by 100 sprite becomes 70 by 70, below the limits, so no division
		// follows.
		setDPScale (sprite,0.7f,0.65f);
		
		
		sprite.ForceUpdate();
		
		OTSprite O_Sprite = OpponentDp.GetComponent<OTSprite>();
		
		O_Sprite.spriteContainer = atlasContainerDP;
		
		int Dpindex =0;
		
		// The opponent's picture comes as a frame index string and is parsed the same way.
		if(int.TryParse(opponentDp, out Dpindex))
		{
			O_Sprite.frameIndex = Dpindex;
		}
		OpponentDp.GetComponent<MeshRenderer>().sortingOrder = 1;
		O_Sprite.ForceUpdate();
		if(defaultSize == Vector3.zero)
		{
			defaultSize = sprite.size;
		}
		else
		{
			O_Sprite.size = defaultSize;
		}
		if(defaultScale == Vector3.zero)
		{
			defaultScale = sprite.transform.localScale;
		}
		else
		{
			O_Sprite.transform.localScale = defaultScale;
		}
		// The opponent picture is flipped; it shares the same stored defaults.
		setDPScale (O_Sprite,0.7f,0.65f,true);
		O_Sprite.ForceUpdate();
		
	}
	
	/// <summary>
	/// Zero means not captured yet; Setprofile fills both on its first run.
	/// </summary>
	private Vector3 defaultSize = Vector3.zero;
	private Vector3 defaultScale = Vector3.zero;
	
	
	/// <summary>
	/// Sets the sprite size and transform scale to the same value; _flip is not used here.
	/// </summary>
	private void setDPScale(OTSprite _dp , float _multiplyFactor , float _divideFactor , bool _flip = false)
	{
		_dp.transform.localScale = _dp.size;
		
		float x = _dp.size.x * _multiplyFactor;
        
        float y = _dp.size.y * _multiplyFactor;
		
		// Example: size 60 by 70 times 1.5 gives 90 by 105; x exceeds 80, so both are divided by
		// 1.25 to give 72 by 84.
		if(x > 80 || y > 85)
		{
			x = x / _divideFactor;
           
            y = y / _divideFactor;
		}
		
		_dp.size = new Vector2(x, y);

        _dp.transform.localScale = new Vector3(x, y, 0);		
	}
	
	
	/// <summary>
	/// Returns null during the tutorial and "Temp" when the session has no player details.
	/// </summary>
	public string GetProfileName()
	{
		if( PVPTutorialController.GetSharedInstance().IsPVPTutorialRunning())
		{
			return null;
		}
		
		Hashtable hash = SessionManager.SharedInstance().GetPlayerDetails();
		
		
		if(hash == null)
		{
			return "Temp";
		}
		
		string myName = hash["name"].ToString();
		
		return myName;
	}
	
	public void LoadAllMessages()
	{
		// Builds one message button per entity in the "oc138" group of the global entity table;
		// the group must be loaded before Start runs.
		Hashtable ctxt = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc138"])["entities"];
		
		foreach(string key in ctxt.Keys)
		{
			Hashtable hsh = ctxt[key] as Hashtable;
			
			// Each message's full data is fetched by its code, prefixed with the group key.
			Online_Messages msg = new Online_Messages(HashTableRetrieval.GetHashTableFromStringCode("oc138-"+hsh["code"]));
			
			Messges.Add(msg);
			
			GameObject messagebox = Instantiate(Resources.Load<GameObject>(MainDriver.GetSharedInstance().PVPResourcePath+"Prefabs/Messagebox")) as GameObject;
			
			messagebox.transform.FindChild("Label").GetComponent<UILabel>().text = msg.message;
			
			messagebox.transform.parent = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Player/Clip/Panel/Scrollview/Grid").transform;
			
			messagebox.transform.localScale = Vector3.one;
			
			messagebox.name = msg.code;
			
			// Each button passes its message code to OnclickEmoji, and the button's name is that
			// same code.
			EventDelegate BackIconDelegate = new EventDelegate(this, "OnclickEmoji");
			
			BackIconDelegate.parameters[0].value = msg.code;
			
			messagebox.GetComponent<UIButton>().onClick.Add(BackIconDelegate);
			
		}
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Player/Clip/Panel/Scrollview/Grid").transform.GetComponent<UIGrid>().repositionNow = true;
	}
	
	public void OnclickEmoji(string name)
	{
		// The message is sent to the opponent only in a networked match; against the AI it is
		// shown and sounded locally only.
		if(!PvPBattle.GetSharedInstance().BattleWithAi)
			PVP_MainDriver.m_MultiplayerComponent.networkView.RPC("SendEmoji", PvPBattle.GetSharedInstance().m_OpponentPlayer , name);
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Player/Clip/Panel").GetComponent<TweenPosition>().Toggle();
		
		PVP_SoundManger.GetsharedInstance().PlayAudioClip("Message Sound");
	}
	
	/// <summary>
	/// Coroutine that shows the opponent's message for 1.5 seconds, hiding their name meanwhile,
	/// then hides the message over half a second and brings the name back.
	/// </summary>
	public IEnumerator ShowOpponentMessage(string code)
	{
		Online_Messages messge = new Online_Messages(HashTableRetrieval.GetHashTableFromStringCode("oc138-"+code));
		
		TweenColor pos = PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Opponent/Messagebox/message").gameObject.GetComponent<TweenColor>();
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Opponent/Messagebox/message").gameObject.GetComponent<TweenPosition>().PlayReverse();
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Opponent/Messagebox/message/Label").gameObject.GetComponent<UILabel>().text = messge.message;
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Opponent/BG/Name").gameObject.GetComponent<TweenColor>().PlayReverse();
		
		pos.PlayForward();
		
		pos.duration = 0.001f;
		
		yield return new WaitForSeconds(1.5f);
		
		pos.duration = 0.5f;
		
		pos.PlayReverse();
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Opponent/BG/Name").gameObject.GetComponent<TweenColor>().PlayForward();
		
		PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild("PlayerProfile/Opponent/Messagebox/message").gameObject.GetComponent<TweenPosition>().PlayForward();
		
		PVP_SoundManger.GetsharedInstance().PlayAudioClip("Message Sound");
		
	}
	
	
	//unregister the events
	public void OnDestroy()
	{
		// Removes the listener in case the object is destroyed while the editor is still open.
		UnRegisterEvents();
	}
		
}
