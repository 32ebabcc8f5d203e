/*
 * Runs the officer-training info screen. OnEnable wires the back button and highlights the entry
 * named "o803" as the default. It then broadcasts that entry's training id and builds a standing
 * avatar for the selected officer, dressed by generation. Taps arrive as EVENT_FIRST, are raycast
 * through the UI camera, and re-select the tapped entry. OnClickTrain shows a resource or
 * dilithium confirmation popup, and a yes answer returns as EVENT_START_TRAINING_YES. That runs
 * startTraining, which rejects busy officers, officers in the SickOfficers table and skills
 * already at 300, picks a free room and fires EVENT_TRAINOFFICER_CLICK.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficerTrainingMenuAction : MonoBehaviour,IEventListener 
{
	private Camera gameCamera;
	/// <summary>
	/// Container whose children are the training entries; ResetColors and the tap handler assume
	/// every child has a UISprite and a CombatTrainingPannel_02 child with a UISprite. Static, so
	/// all instances share the last one found in OnEnable.
	/// </summary>
	private static GameObject m_ptrdraggable=null;
	/// <summary>
	/// Gates tap handling in EVENT_FIRST. It is set true in OnEnable and by Update when the tap
	/// timer expires, and cleared when either training click event arrives.
	/// </summary>
	public static bool m_bIsenableTap=false;
	/// <summary>
	/// While true, Update advances m_fenableTap and, once it passes 0.5 seconds, re-enables taps
	/// and clears this flag.
	/// </summary>
	public static bool m_btimerfortap=false;
	public float m_fenableTap=0f;
	
	///////////////////////////////
	private string TrainingId;
	/// <summary>
	/// Chosen from the scroll menu's officer id when that is non-null, otherwise from
	/// OfficerPanelInfo.g_SelectedOfficer; EVENT_OFFICERTRAININGINFO_CLICK can also overwrite it.
	/// </summary>
	private string OfficerId;
	/// <summary>
	/// Decides which back handler OnEnable attaches: OnClickBackStarfleet when true,
	/// OnClickBackStore when false.
	/// </summary>
	public static bool m_bisstarfleet=false;
	/// <summary>
	/// Avatar instantiated on every OnEnable and destroyed in OnDisable, so at most one exists per
	/// enable cycle.
	/// </summary>
	private GameObject m_AvatarStatic;
	/// <summary>
	/// Hidden sprite whose parent and local x/y position the instantiated avatar takes over.
	/// </summary>
	private UISprite m_TemplateAvatar;
	
	// Use this for initialization
	public void Start () 
	{
		gameCamera = GameObject.Find ("GameUI/Camera").camera;
		
	}
	
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TRAINOFFICER_CLICK,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERTRAININGINFO_CLICK,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERTRAINING_CLICK,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OFFICERTRAINING_BACKCLICK,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_START_TRAINING_YES,this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_START_TRAINING_NO,this);
	}
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TRAINOFFICER_CLICK,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERTRAININGINFO_CLICK,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERTRAINING_CLICK,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OFFICERTRAINING_BACKCLICK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_START_TRAINING_YES,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_START_TRAINING_NO,this);
	}
	
	/// <summary>
	/// True only when command, power and research costs are all zero, which OnClickTrain reads as a
	/// dilithium-priced training; for example costs 0/0/0 give true, while 0/5/0 gives false and
	/// uses the resource path.
	/// </summary>
	public bool CheckOfficerTrainingDilithiumCostZero(OfficerTrainingCost current)
	{
		 if(current.cost.command==0 && current.cost.power==0 && current.cost.research==0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The cost comes from the current TrainingId and HUD level. Every branch either shows a
	/// blocking popup or a confirmation, whose yes answer comes back as EVENT_START_TRAINING_YES.
	/// </summary>
	public void OnClickTrain()
	{
		OfficerTrainingCost officerTrainingMasterObject=RoomCostHelper.GetSharedInstance().GetTrainingInfoCost(TrainingId,HUDdisplay.GetCurrentLevel());
		if(CheckOfficerTrainingDilithiumCostZero(officerTrainingMasterObject) ==false)
		{
			if (!HUDdisplay.CheckCostValuesFor3Resources(officerTrainingMasterObject.cost.command,officerTrainingMasterObject.cost.research,
				                                            officerTrainingMasterObject.cost.power,0))
			{
				// Every popup path in this class sets the popup's target object and calls Init
				// before asking it to build a popup.
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(26,0);
			}
		    else
		    {
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().createTrainingConfirmationPopup("CONFIRMATION","Do you want to train this officer?");
			}
		}
		else
		{
			// When dilithium usage is switched off, the restricted popup is shown and nothing else
			// runs, even if the player could pay.
			if(!UIController.GetSharedInstance().isDilithiumUsageOn)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
				return;
			}
			if(!HUDdisplay.DilithiumAvailable(officerTrainingMasterObject.cost.badges))
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			   	UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)GlobalConstants.ESHOWOKPOPUP.INSUFFICIENT_DILITHIUM_POPUP, (int)GlobalConstants.EENSUREOKPOPUP.NONE);
			}
			else
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().createTrainingConfirmationPopup("CONFIRMATION","Do you want to train this officer for "+officerTrainingMasterObject.cost.badges+" Dilithium?");
			}
			
		}
	}	
	/// <summary>
	/// The back-click event is fired before the state change, so this component's own handler
	/// unregisters its listeners and stops scroll-menu taps first.
	/// </summary>
	public void OnClickBackStarfleet()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization,1,false,1,-1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERTRAINING_BACKCLICK);
		UIController.GetSharedInstance().SetState(UIController.EUIState.OfficerTrainingScreen);
	}

	private static string _trainingId = string.Empty;
	public void OnEnable()
	{
		m_ptrdraggable = GameObject.Find ("GameUI/Camera/Anchor/CharacterTrainScreen/Center_Pannel/DraggablePanel").gameObject;
		m_bIsenableTap = true;
		RegisterEvents();
		
		// Existing click delegates on the back button are cleared before one is added, so repeated
		// enables leave exactly one handler rather than stacking them.
		List<EventDelegate> eventdelegates = UIController.GetSharedInstance().m_ptrOfficerTrainingInfoPanel.transform.FindChild("Bottom_Pannel/BottomPannel_05").GetComponent<UIButton>().onClick;
		if(eventdelegates.Count > 0)
			eventdelegates.Clear();
		UIController.GetSharedInstance().m_ptrOfficerTrainingInfoPanel.transform.FindChild("Bottom_Pannel/BottomPannel_05").GetComponent<UIButton>().onClick = eventdelegates;
		if(m_bisstarfleet == true)
		{
			// The delegate targets the OfficerTrainingMenuAction on the info panel, and the same
			// delegate is also registered as the device back-button action.
			EventDelegate ev_object=new EventDelegate(UIController.GetSharedInstance().m_ptrOfficerTrainingInfoPanel.GetComponent<OfficerTrainingMenuAction>(),"OnClickBackStarfleet");
			UIController.GetSharedInstance().m_ptrOfficerTrainingInfoPanel.transform.FindChild("Bottom_Pannel/BottomPannel_05").GetComponent<UIButton>().onClick.Add(ev_object);	
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev_object);
		}
		else
		{
			EventDelegate ev_object=new EventDelegate(UIController.GetSharedInstance().m_ptrOfficerTrainingInfoPanel.GetComponent<OfficerTrainingMenuAction>(),"OnClickBackStore");
			UIController.GetSharedInstance().m_ptrOfficerTrainingInfoPanel.transform.FindChild("Bottom_Pannel/BottomPannel_05").GetComponent<UIButton>().onClick.Add(ev_object);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev_object);
		}

		// All entries are reset to the base colour, then the child named "o803" is tinted as the
		// default selection.
		ResetColors();
		
		GameObject ptrgameObject=m_ptrdraggable.transform.FindChild("o803").gameObject;
		ptrgameObject.GetComponent<UISprite>().color=new Color32(244,233,233,255);	
		ptrgameObject.transform.FindChild("CombatTrainingPannel_02").GetComponent<UISprite>().color=new Color32(244,233,233,255);
		
		TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
		
		// The selected entry's id comes from the text of its "code" label and is broadcast under
		// the key "TrainingId".
		TrainingId=ptrgameObject.transform.FindChild("code").GetComponent<UILabel>().text;
		System.Collections.Hashtable data=new System.Collections.Hashtable();
		data.Add("TrainingId",TrainingId);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TRAININGINFO_CLICK,data);
		
		// Same officer lookup order as startTraining: the scroll menu id wins when non-null.
		if(OfficerScrollMenuAction.GetOfficerId()!=null)
		{
			OfficerId=OfficerScrollMenuAction.GetOfficerId();
		}
		else
		{
			OfficerId=OfficerPanelInfo.g_SelectedOfficer;
		}
		System.Collections.Hashtable commSessionValue = SessionManager.SharedInstance().GetOfficerDetailsSession();
		System.Collections.Hashtable purchasedOfficers =commSessionValue["PurchasedOfiicerCodes"] as System.Collections.Hashtable;
		// The officer is built from the session's purchased-officer table entry keyed by
		// OfficerId.
		OfficerInfo current_officer=new OfficerInfo((System.Collections.Hashtable)purchasedOfficers[OfficerId]);
		
		
		if(current_officer != null)
		{
			// The template is looked up and hidden only on the first enable; later enables reuse
			// the cached reference.
			if(m_TemplateAvatar == null)
			{
				m_TemplateAvatar = transform.FindChild("Left_Pannel/Avatar_01").GetComponent<UISprite>();
				m_TemplateAvatar.enabled = false;
			}
			
			m_AvatarStatic = (GameObject)Instantiate(Resources.Load("Avatars/Prefabs/OfficerMaleStand"));
			m_AvatarStatic.name = "AvatarStand";
			m_AvatarStatic.transform.parent = m_TemplateAvatar.transform.parent;
			
			m_AvatarStatic.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = current_officer.avatarInfo.code+"_1";
			m_AvatarStatic.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();	
			
			Vector3 transformPosition = m_TemplateAvatar.transform.localPosition;
			// The avatar keeps the template's x and y, but its z is forced to -50.
			transformPosition.z = -50f;
			m_AvatarStatic.transform.localPosition = transformPosition;
			m_AvatarStatic.transform.localScale = new Vector3(6,6,6);
			// On iPad resolution the vertical scale drops from 6 to 5.5.
			if(ScreenResolution.g_bIsiPadResolution)
				{
					m_AvatarStatic.transform.localScale = new Vector3(6,5.5f,6);
				}
			m_AvatarStatic.SetActive(true);
			
					System.Collections.Hashtable hashGenerationGroup = (System.Collections.Hashtable) MainDriver.g_hashEntityGroups["oc89"];
					System.Collections.Hashtable hashGenerationEntities = (System.Collections.Hashtable) hashGenerationGroup["entities"];
				
						
					System.Collections.Hashtable commDataSessionValue = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
					System.Collections.ArrayList generationCodes=commDataSessionValue["GenerationCodes"] as System.Collections.ArrayList;
					
					// The uniform key is the officer's own generation, or the HUD session's
					// officersDressCode when that generation is an empty string.
					string pszUniform = (current_officer.officerGeneration == string.Empty)? SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString() : current_officer.officerGeneration;

					System.Collections.Hashtable commDataSessionHashtable = (System.Collections.Hashtable) hashGenerationEntities[pszUniform];
					string pszGenerationId = commDataSessionHashtable["code"].ToString();	
					Generation commPaletteObject = new Generation(commDataSessionHashtable);
					
					// The generation code selects a gender-specific pair of sprite names (gender 0
					// takes the first name) and two flags for SetUniformColour. A code with no
					// case leaves the prefab's colours unchanged.
					string szFinalCode = pszGenerationId;
                    switch (szFinalCode)
					{
                    case "o882":
						{
							OfficerPanelInfo.SetUniformColour( commPaletteObject, m_AvatarStatic, current_officer, (int)current_officer.gender == 0 ? "officer" : "femaleofficer", (int)current_officer.gender == 0 ? "officer_body" : "femaleofficer_body", true, false);
							break;
						}
                    case "o932":
						{
							OfficerPanelInfo.SetUniformColour(commPaletteObject, m_AvatarStatic, current_officer, (int)current_officer.gender == 0 ? "TNG_male" : "TNG_female", (int)current_officer.gender == 0 ? "TNG_Male" : "TNG_Female",false, false);
							break;
						}
                    case "o1826":
						{
							OfficerPanelInfo.SetUniformColour(commPaletteObject, m_AvatarStatic, current_officer, (int)current_officer.gender == 0 ? "WOK_male" : "WOK_female", (int)current_officer.gender == 0 ? "WOK_Male" : "WOK_Female", false, false);
							break;
						}
                    case "o3187":
                    case "o3925":
						{

							OfficerPanelInfo.SetUniformColour(commPaletteObject, m_AvatarStatic, current_officer, (int)current_officer.gender == 0 ? "VOY_male" : "VOY_female", (int)current_officer.gender == 0 ? "VOY_Male" : "VOY_Female", false, true);
							break;
						}
					}
		}
	}
	
	/// <summary>
	/// Destroys the avatar built in OnEnable so that re-enabling the screen does not pile up
	/// copies.
	/// </summary>
	public void OnDisable()
	{
		if(m_AvatarStatic != null)
			Destroy(m_AvatarStatic);
	}
	
	/// <summary>
	/// Returns to the OfficerButtonClick state and, when an officer panel exists, re-registers its
	/// events and refreshes its reserve officer info.
	/// </summary>
	public void OnClickBackStore()
	{
	    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization,1,false,1,-1);
        EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_OFFICERTRAINING_BACKCLICK);
		UIController.GetSharedInstance().SetState(UIController.EUIState.OfficerButtonClick);
		if(UIController.GetSharedInstance().m_ptrIOfficerpanelInfo != null)
		{
			UIController.GetSharedInstance().m_ptrIOfficerpanelInfo.RegisterEvents();
			UIController.GetSharedInstance().m_ptrIOfficerpanelInfo.SetReserveOfficersInfo(true);
		}
	}

	/// <summary>
	/// Casts a ray from the screen position through the UI camera with unlimited range and returns
	/// the first hit collider's object, or null when nothing is hit.
	/// </summary>
	public GameObject GetTrainingObject(Vector2 touchPos)
	{
		if(gameCamera == null) {
			gameCamera = GameObject.Find ("GameUI/Camera").camera;
		}
		Ray ray = gameCamera.ScreenPointToRay (touchPos);
		RaycastHit hitInfo;
		if (Physics.Raycast (ray, out hitInfo, Mathf.Infinity))       
		{
			if (hitInfo.collider != null)
				return hitInfo.collider.gameObject;  
		}
		return null;
	}
	
	/// <summary>
	/// The counter is checked before it is incremented, so it runs slightly past 0.5 before
	/// resetting. At 60 frames per second, about 30 frames pass before taps are re-enabled.
	/// </summary>
	public void Update()
	{		
		if(m_btimerfortap)
		{
			if(m_fenableTap < 0.5)
				m_fenableTap+=1*Time.deltaTime;
			else
			{
				m_fenableTap=0;
				m_btimerfortap=false;
				m_bIsenableTap=true;
			}
		}
	}
	
	public static string GetTrainingID()
	{
		return _trainingId;
	}
	

	
	
	public void Event_Handler_Callback(EventId type,object data)
	{
		
		
		switch(type)
		{
		case EventId.EVENT_FIRST:
		{
			// Taps are ignored unless the UI is in the OfficerTrainScreenInfo state.
			if(UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.OfficerTrainScreenInfo)
				return ;
			if(m_bIsenableTap)
			{
				GameObject ptrgameObject=GetTrainingObject(Input.mousePosition);
				if(ptrgameObject != null)
				{
					// Only hit objects with a "code" child count as training entries; other hits
					// are ignored.
					if(ptrgameObject.transform.FindChild("code") != null)
					{
					
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_InfoTap,1,false,1,-1);
					ResetColors();
					ptrgameObject.GetComponent<UISprite>().color=new Color32(244,233,233,255);	
					ptrgameObject.transform.FindChild("CombatTrainingPannel_02").GetComponent<UISprite>().color=new Color32(244,233,233,255);
																		
					TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
					
					TrainingId=ptrgameObject.transform.FindChild("code").GetComponent<UILabel>().text;
					System.Collections.Hashtable trainingData=new System.Collections.Hashtable();
					trainingData.Add("TrainingId",TrainingId);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TRAININGINFO_CLICK,trainingData);
				    }
					ptrgameObject=null;
				}
			}
		}
		break;
		// Both training click events disable taps, and only the Update timer or the next OnEnable
		// turn them back on.
		case EventId.EVENT_OFFICERTRAINING_CLICK:
		case EventId.EVENT_TRAINOFFICER_CLICK:
		{
			m_bIsenableTap=false;
		}
			break;
	    case EventId.EVENT_OFFICERTRAININGINFO_CLICK:
		{
			 // The payload must be a Hashtable with an OfficerId key; any other payload fails the
			 // cast.
			 System.Collections.Hashtable officerData=(System.Collections.Hashtable)(data);
			 OfficerId=officerData["OfficerId"].ToString();
		}
		break;	
		// Listeners stay removed until the next OnEnable registers them again.
		case EventId.EVENT_OFFICERTRAINING_BACKCLICK:
		{
			OfficerScrollMenuAction.m_bIsenableTap =false;
			UnRegisterEvents();
		}
			break;
		// EVENT_START_TRAINING_NO is registered but has no case, so it passes through the switch
		// with no effect.
		case EventId.EVENT_START_TRAINING_YES:
		{
			startTraining();
		}
			break;
		}
	}
	
	/// <summary>
	/// Every entry gets the base colour 176,90,91; the selected entry is then tinted 244,233,233 by
	/// the caller.
	/// </summary>
	void ResetColors()
	{
		foreach(Transform child in m_ptrdraggable.transform)	
		{
			child.GetComponent<UISprite>().color=new Color32(176,90,91,255);
			child.transform.FindChild("CombatTrainingPannel_02").GetComponent<UISprite>().color=new Color32(176,90,91,255);
		}
	}
	
	private void Destroy()
	{
		UnRegisterEvents();	
	}
	
	
	public static OfficerTrainingMenuAction m_ptrIofficerTrainingMenuAction=null;
	/// <summary>
	/// Returns the static instance, creating it on the first call while it is null.
	/// </summary>
	public static OfficerTrainingMenuAction GetSharedInstance()
	{
		if(m_ptrIofficerTrainingMenuAction == null)
		{
			m_ptrIofficerTrainingMenuAction = new OfficerTrainingMenuAction();
		}
		
		return m_ptrIofficerTrainingMenuAction ;
	}
	////////////////////////StartTraining
	private void startTraining()
	{
		// The checks run in a fixed order: officer busy, then in the SickOfficers table, then
		// missing TrainingId, then skill level, then room availability. The first failure shows a
		// popup and stops.
		if(OfficerScrollMenuAction.GetOfficerId()!=null)
		{
			OfficerId=OfficerScrollMenuAction.GetOfficerId();
		}
		else
		{
			OfficerId=OfficerPanelInfo.g_SelectedOfficer;
		}
		
		System.Collections.Hashtable commSessionValue = SessionManager.SharedInstance().GetOfficerDetailsSession();
		System.Collections.Hashtable purchasedOfficers =commSessionValue["PurchasedOfiicerCodes"] as System.Collections.Hashtable;
		System.Collections.Hashtable abilityData =commSessionValue["SickOfficers"] as System.Collections.Hashtable;
		
		List<string> m_pszOfficersInEventList=new List<string>();
		
		
		
		// Each value in SickOfficers is an ArrayList of officer codes, and all of them are
		// flattened into one list.
		foreach (string key in abilityData.Keys)        
		{
			System.Collections.ArrayList items=(System.Collections.ArrayList)abilityData[key];
			for(int i=0;i<items.Count;i++)
			{
				m_pszOfficersInEventList.Add(items[i].ToString());
			}
		}
		
		OfficerInfo current_officer=new OfficerInfo((System.Collections.Hashtable)purchasedOfficers [OfficerId]);
		
		
		bool m_bOfficerExist=false;
		
		// The officer counts as busy if its avatar is under training on the map, has a quick task,
		// or has a target tile with walking avatars. With no avatar, these three checks are
		// skipped.
		Avatar m_ptravatar=Avatar.GetAvatarByOfficerCode(current_officer.code);
		if(m_ptravatar != null)
		{
			if(Map.GetSharedInstance().IsOfficerUnderTraining(m_ptravatar))
			{
				m_bOfficerExist=true;
			}
			if(m_ptravatar.GetQuickTask() != null)
			{
				m_bOfficerExist=true;
			}
			if(m_ptravatar.GetTargetTile() != null &&  m_ptravatar.GetTargetTile().m_AvatarsWalkingList.Count>0)
			{ 
				m_bOfficerExist=true;
			}
		}
		
		//check in missions
		for(int loop=0;loop < MissionControl.SharedInstance().m_pszMissionList.Count;loop++)
		{
			// The inner break ends the scan of one mission, and the outer check ends the mission
			// loop on the first match.
			for(int i=0;i<MissionControl.SharedInstance().m_pszMissionList[loop].GetAssignedOfficers().Count;i++)
			{
				if(MissionControl.SharedInstance().m_pszMissionList[loop].GetAssignedOfficers()[i].code==current_officer.code)
				{
					m_bOfficerExist=true;
					break;
				}
			}
			if(m_bOfficerExist )
				break;
		}
		
		//check in Story Objectives

		for(int loop=0;loop < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count;loop++)
		{
			if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[loop].m_officerAvatar.GetOfficerInfo().code==current_officer.code)
			{
				m_bOfficerExist=true;
				break;
			}
		}
		
		
		// A busy officer gets popup 21 even when also listed in SickOfficers, because this check
		// comes first.
		if (m_bOfficerExist)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(21,0);
			return;
		}
		else if(m_pszOfficersInEventList.Contains(current_officer.code))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(22,0);
			return;
		}
		
		
		// TrainingId is nulled after each successful start, so a second confirmation without a
		// fresh selection stops here.
		if(TrainingId == null)
			return;
		
		//To check the familarity in case of officers with single specialisation
		OfficerTrainingInfo trainingCurrent=UIController.GetSharedInstance().m_pszOfficerTrainingInfos.Find(x =>
          x.code == TrainingId);
		// A training that raises exactly one skill is refused when the officer already has 300 or
		// more in it. A training that raises all four is refused only when all four are at 300 or
		// more. Example: diplomacy 5 and the rest 0, with officer Diplomacy 300, gives popup 35.
		// Trainings raising two or three skills are never refused here.
		if((trainingCurrent.diplomacy>0 && trainingCurrent.Combat==0 && trainingCurrent.science==0 && trainingCurrent.engineering==0)
             &&(current_officer.Diplomacy>=300 ))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(35,0);
			return;
		}
		else if((trainingCurrent.diplomacy==0 && trainingCurrent.Combat>0 && trainingCurrent.science==0 && trainingCurrent.engineering==0)
                &&(current_officer.Combat>=300 ))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(35,0);
			return;
		}
		else if((trainingCurrent.diplomacy==0 && trainingCurrent.Combat==0 && trainingCurrent.science>0 && trainingCurrent.engineering==0)
		        && (current_officer.Science>=300))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(35,0);
			return;
		}
		else if((trainingCurrent.diplomacy==0 && trainingCurrent.Combat==0 && trainingCurrent.science==0 && trainingCurrent.engineering>0)
                &&(current_officer.Engineering>=300))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(35,0);
			return;
		}
		else if((trainingCurrent.diplomacy>0 && trainingCurrent.Combat>0 && trainingCurrent.science>0 && trainingCurrent.engineering>0) &&
              (current_officer.Diplomacy>=300 && current_officer.Combat>=300 && current_officer.Science>=300 && current_officer.Engineering>=300 ))
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(35,0);
			return;
		}
		
		System.Collections.Hashtable data=new System.Collections.Hashtable();
		data.Add("TrainingId",TrainingId);
		data.Add("OfficerId",OfficerId);

		// The clicked tile is used when it is in category "oc114" and is not under training,
		// finished training or constructing. Otherwise room "oc114-o1921" is tried and then
		// "oc114-o1875", and the chosen room is checked again below.
		if(Map.GetClickedTile()!= null && Map.GetClickedTile().m_RoomData != null && Map.GetClickedTile().m_RoomData.roomCategoryCode == "oc114" &&
			Map.GetClickedTile().getTileState() != Tile.ETileState.UnderTraining && Map.GetClickedTile().getTileState() != Tile.ETileState.TrainingCompleted
			&& Map.GetClickedTile().getTileState() != Tile.ETileState.Constructing)
		{
			data.Add ("tile",Map.GetClickedTile());
		}
		else
		{
			Tile m_ptrTile = QuickTask.GetRoom("oc114-o1921");
			if(m_ptrTile != null && m_ptrTile.getTileState() != Tile.ETileState.UnderTraining && m_ptrTile.getTileState() != Tile.ETileState.Constructing)
			{
				data.Add ("tile",m_ptrTile);
			}
			else
			{
				m_ptrTile = QuickTask.GetRoom("oc114-o1875");
				data.Add ("tile",m_ptrTile);
			}
		
			// Example: if both fallback rooms are constructing, the second is still added to data,
			// but this check shows the room-unavailable popup and nothing is fired.
			if(m_ptrTile == null || m_ptrTile.getTileState() == Tile.ETileState.UnderTraining || m_ptrTile.getTileState() == Tile.ETileState.Constructing)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage("ROOM UNAVAILABLE","All training rooms are currently busy. Please try again later or build a new Starfleet Academy.");
				return ;
			}
		}
		data.Add("isLoading",false);
		
		// The start time is sent as the string form of TimerController's current timestamp.
		data.Add ("TrainingStartTime",TimerController.SharedInstance().GetTimeStamp().ToString());
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TRAINOFFICER_CLICK,data);
		
		// Selection, highlights and TrainingId are cleared after the event fires, so the next
		// training needs a new choice.
		OfficerScrollMenuAction.SetOfficerId(null);
		OfficerPanelInfo.g_SelectedOfficer=null;
		ResetColors();
		TrainingId=null;
	}
}
