/*
 * Runs a tappable VIP room. For each VIP of the room it places a pair of animated sprites, one
 * unlocked and one locked, and turns screen taps into raycasts against them. It then fills a
 * shared character info panel with either a purchase view or an owned story/hire view for the
 * tapped VIP. Init must run before anything else, since it caches every panel widget, the buttons'
 * original click lists and the room VIP list that all other methods read. Taps and arrow events
 * set m_SelectedOfficerInfo, and the select, purchase, hire and cost-check events then act on that
 * VIP. Per-VIP progress lives in CharacterControl's m_VIPStoryDict, whose keys decide which sprite
 * of each pair is shown and which info view opens.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Every event this class registers for on the shared EventHandler arrives in
/// Event_Handler_Callback, whichever event id it carries.
/// </summary>
public class VIPRoomAction : MonoBehaviour,IEventListener 
{
	public 	static string 	currentRoom;
	
	/// <summary>
	/// Set to this instance at the end of Init, so it refers to the most recently initialised room.
	/// </summary>
	public static VIPRoomAction currentRoomObject;

	/// <summary>
	/// Atlas holding the stand frames for owned-VIP portraits; ShowAvatarPurchasedInfoScreen
	/// reassigns it each time it builds that portrait.
	/// </summary>
	public OTSpriteAtlasCocos2D m_Container;

	GameObject 	m_ptrInfoPanel;
	UILabel		m_lblTrainText;
	UILabel		m_lblBuyText;

	
	UILabel		m_lblCostDilithium;
	UILabel		m_lblCostCommand;
	UILabel		m_lblCostResearch;
	UILabel		m_lblCostPower;
	GameObject	m_ptrTraitsImposed;
	GameObject	m_ptrTraitsRelaxed;
	GameObject	m_ptrThirdTrait;
	GameObject	m_ptrFourthTrait;
	UILabel		m_lblLockedDescription;
	GameObject	m_ptrBackButton;
	/// <summary>
	/// The click list the back button held when Init ran. OnEnable puts it back, because both info
	/// screens swap in lists of their own.
	/// </summary>
	List<EventDelegate>	m_BackButtonOriginalDelegates;
	GameObject	m_ptrAssignButton;
	/// <summary>
	/// The assign button's click list from Init. Its first delegate's target is also the target for
	/// the assign and arrow handlers the info screens build.
	/// </summary>
	List<EventDelegate>	m_AssignButtonOriginalDelegates;
	UILabel 	m_lblRank;
	
	UILabel 	m_lblCombatNumeric;
	UILabel 	m_lblDiplomacyNumeric;
	UILabel 	m_lblScienceNumeric;
	UILabel 	m_lblEngineeringNumeric;
	UILabel 	m_lblCharacterName;
	UILabel 	m_lblGender;
	UILabel 	lbl_pvpAbility;
	UISprite 	m_DiplomacyBar;
	UISprite 	m_CombatBar;
	UISprite	m_ScienceBar;
	UISprite 	m_EngineeringBar;
	UISprite 	m_TemplateAvatar;
	
	/// <summary>
	/// Percentage taken off the dilithium price, read once in Init. Only a value above 0 applies a
	/// discount anywhere in this class.
	/// </summary>
	private float discountValue;
	
	/// <summary>
	/// The VIP whose info is shown. It stays null until the first tap, and the select, purchase and
	/// hire events do nothing while it is null.
	/// </summary>
	OfficerInfo	m_SelectedOfficerInfo;
	/// <summary>
	/// True when the current info screen was reached through an arrow. Both Show methods then stop
	/// the officers panel's animation.
	/// </summary>
	bool m_bIsFromVipArrows;
	
	/// <summary>
	/// Parent of all room sprites. Children are found by name: the officer code for the unlocked
	/// sprite, and the code plus "_Locked" for its twin.
	/// </summary>
	GameObject m_ptrSprites;
	GameObject m_ptrVIPleftArrow;
	GameObject m_ptrVIPrightArrow;
	
	GameObject m_ptrCostActivePanel;
	GameObject m_ptrCostInactivePanel;
	
	/// <summary>
	/// Room VIPs in the order of the room's associatedVips list; the arrow events step through this
	/// order with wrap-around.
	/// </summary>
	List<OfficerInfo> m_VipsInRoom;

	public void Awake()
	{
		
		// Init can already have run through CheckVip or UnlockVip, which call it lazily, so it is
		// guarded on the cached panel.
		if(m_ptrInfoPanel == null)
		{
			Init();
		}
	}
	
	public void Init()
	{
		discountValue = MasterValuesController.GetSharedInstance().GetVIPPurchaseDiscountPercentageFromMasterValues();

	
		// All widgets sit under the NGUI camera's panel at fixed child paths. A renamed child
		// makes FindChild return null, and the .gameObject or GetComponent access that follows
		// then fails.
		m_ptrInfoPanel = UIController.camera_nui.transform.FindChild( "Anchor/CharacterInfoPanel" ).gameObject;
		m_lblBuyText = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBAssign_Pannel/" + "Text_Assign" ).GetComponent<UILabel>(); 
		m_ptrTraitsImposed = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Imposing").gameObject;
		m_ptrTraitsRelaxed = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Relaxed" ).gameObject;
		m_ptrThirdTrait	 = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Third" ).gameObject;
		m_ptrFourthTrait = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Fourth" ).gameObject;
		m_lblLockedDescription = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_LockedDescription" ).GetComponent<UILabel>(); 
		m_ptrBackButton	 = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBBack_Pannel" ).gameObject;
		// The list reference itself is kept. The Show methods assign new lists rather than
		// changing this one, so it stays intact for OnEnable to restore.
		m_BackButtonOriginalDelegates	= m_ptrBackButton.GetComponent<UIButton>().onClick;
		m_ptrAssignButton = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBAssign_Pannel" ).gameObject;
		
		Debug.Log(m_ptrAssignButton);
		m_AssignButtonOriginalDelegates	= m_ptrAssignButton.GetComponent<UIButton>().onClick;
		m_lblCostCommand = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBCost_Panel/BottomPannel_01a/" + "Numeric" ).GetComponent<UILabel>();
		m_lblCostResearch = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBCost_Panel/BottomPannel_01b/" + "Numeric" ).GetComponent<UILabel>();
		m_lblCostPower = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBCost_Panel/BottomPannel_01c/" + "Numeric" ).GetComponent<UILabel>();
		m_lblRank = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Captain" ).GetComponent<UILabel>();
		
		m_lblCombatNumeric =m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Combat/" + "Numeric_42" ).GetComponent<UILabel>();
		m_lblDiplomacyNumeric = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Diplomacy/" + "Numeric_48" ).GetComponent<UILabel>();
		m_lblScienceNumeric = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Science/" + "Numeric_25" ).GetComponent<UILabel>();
		m_lblEngineeringNumeric = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Engineering/" + "Numeric_27" ).GetComponent<UILabel>();
		
		m_lblCharacterName = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Left/" + "Text_CharacterName" ).GetComponent<UILabel>();
		m_lblGender = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_HumanMale" ).GetComponent<UILabel>();
		lbl_pvpAbility = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/" + "Text_PvPAbility").GetComponent<UILabel>();
		m_DiplomacyBar =  m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Diplomacy/" + "DiplomacyBar_Color" ).GetComponent<UISprite>();
		m_CombatBar = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Combat/" + "CombatBar_Color" ).GetComponent<UISprite>();
		m_ScienceBar = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Science/" + "ScienceBar_Color" ).GetComponent<UISprite>();
		m_EngineeringBar = m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Center/" + "Text_Engineering/" + "EngineeringBar_Color" ).GetComponent<UISprite>();
		
		m_ptrVIPleftArrow = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/VIPRecruitArrows/OfficerInfoShape_06").gameObject;
		m_ptrVIPrightArrow = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/VIPRecruitArrows/OfficerInfoShape_05").gameObject;
		
		m_TemplateAvatar =m_ptrInfoPanel.transform.FindChild( "CharacterInfoScreen_Left/" + "Avatar_01" ).GetComponent<UISprite>();
		// The template stays hidden; its transform only supplies the parent, position and scale
		// for the portrait copies.
		m_TemplateAvatar.enabled = false ;
		// A portrait copy left from an earlier opening is removed, so at most one "AvatarImage"
		// sits beside the template.
		if(m_TemplateAvatar.transform.parent.FindChild("AvatarImage") != null)
		{
			Destroy (m_TemplateAvatar.transform.parent.FindChild("AvatarImage").gameObject);
			
		}
		
		// Found on this object, not on the panel, so the room object itself needs a "Sprites"
		// child.
		m_ptrSprites = transform.FindChild("Sprites").gameObject;
		
		m_ptrCostActivePanel = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBCost_Panel").gameObject;
		m_ptrCostInactivePanel = m_ptrInfoPanel.transform.FindChild( "CharacterVIPInfoScreen_Bottom/" + "CIBEmpty_Pannel").gameObject;
		
		
		// A new list on each Init; LoadVipsInRoom appends to it.
		m_VipsInRoom = new List<OfficerInfo>();
		if(ScreenResolution.g_bIsiPadResolution)
		{
			// On iPad resolution the locked description is drawn at 80% height.
			m_lblLockedDescription.transform.localScale = new Vector3(1f,.8f,1f);
		}
		// Events are registered here rather than in OnEnable, so they stay registered while the
		// object is disabled, until OnDestroy removes them.
		RegisterEvents();
		currentRoomObject = this;
	}
	
	
	
	/// <summary>
	/// Reads the room record stored under "oc124-" plus the room code. For each VIP it adds the
	/// OfficerInfo and two sprites at the same spot, one of them active. Call it once after Init:
	/// m_VipsInRoom[i] is taken to be the entry just added, which holds only while the list started
	/// empty.
	/// </summary>
	public void LoadVipsInRoom(string roomCode, OTSpriteAtlasCocos2D container, OTAnimation m_Animation)
	{
		StarBaseRoomInfo starBaseRoom = new StarBaseRoomInfo(HashTableRetrieval.GetHashTableFromStringCode("oc124-"+roomCode));
		for(int i = 0; i< starBaseRoom.associatedVips.Count;i++)
		{

			m_VipsInRoom.Add(new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(starBaseRoom.associatedVips[i])));
			bool isStoryComplete = false;
			// isStoryComplete becomes true when the code is any key of the story dictionary,
			// whatever its value. A VIP whose story is still running therefore also shows its
			// unlocked sprite.
			foreach(string key in CharacterControl.SharedInstance().m_VIPStoryDict.Keys)
			{
				if(key.CompareTo(m_VipsInRoom[i].code) ==0)
				{
					isStoryComplete = true ;
				}
			}

			GameObject avatarObject= new GameObject();

			avatarObject.layer = LayerMask.NameToLayer("NGUI");
			avatarObject.AddComponent<OTAnimatingSprite>().spriteContainer = container;
			avatarObject.GetComponent<OTAnimatingSprite>().animation = m_Animation;
			
			// Starts from the screen's bottom-left corner in world space, then adds the room's
			// default position divided by 83.5 horizontally and 97 vertically. For example, a
			// default position of (167, 194) lands 2 units right and 2 units up from that corner.
			Vector3 pos = UIController.camera_nui.ScreenToWorldPoint( Vector3.zero);
			pos.x += (starBaseRoom.vipsDefaultPositions[i].position.x / 83.5f);
			pos.y += (starBaseRoom.vipsDefaultPositions[i].position.y / 97f);
			
			avatarObject.GetComponent<OTAnimatingSprite>().position= pos;
			avatarObject.transform.parent = m_ptrSprites.transform;
			avatarObject.GetComponent<OTAnimatingSprite>().collidable = true;
			// Trigger physics with collidable set gives the sprite a collider, which the tap
			// raycast in Event_Handler_Callback hits.
			avatarObject.GetComponent<OTAnimatingSprite>().physics = OTObject.Physics.Trigger;
			// This name is the lookup key for CheckVip, UnlockVip, the purchase handler and tap
			// handling.
			avatarObject.name = m_VipsInRoom[i].code;
			
			avatarObject.GetComponent<OTAnimatingSprite>().speed = 2;
			
			// The animation name is the segment after the first '-' of the associated code, so
			// that code needs at least one '-'.
			avatarObject.GetComponent<OTAnimatingSprite>().Play( starBaseRoom.associatedVips[i].Split('-')[1]);
			avatarObject.GetComponent<OTAnimatingSprite>().ForceUpdate();
			
			// The locked twin shares the container, animation and position. Its name and animation
			// both carry the "_Locked" suffix, which the tap handler uses to tell the two apart.
			GameObject avatarLockedObject= new GameObject();
			
			avatarLockedObject.layer = LayerMask.NameToLayer("NGUI");
			avatarLockedObject.AddComponent<OTAnimatingSprite>().spriteContainer = container;
			avatarLockedObject.GetComponent<OTAnimatingSprite>().animation = m_Animation; ;
			avatarLockedObject.GetComponent<OTAnimatingSprite>().position= pos;
			avatarLockedObject.transform.parent = m_ptrSprites.transform;
			avatarLockedObject.GetComponent<OTAnimatingSprite>().collidable = true;
			avatarLockedObject.GetComponent<OTAnimatingSprite>().physics = OTObject.Physics.Trigger;
			avatarLockedObject.name = m_VipsInRoom[i].code + "_Locked";
			
			avatarLockedObject.GetComponent<OTAnimatingSprite>().speed = 2;
			
			avatarLockedObject.GetComponent<OTAnimatingSprite>().Play( starBaseRoom.associatedVips[i].Split('-')[1] + "_Locked");
			avatarLockedObject.GetComponent<OTAnimatingSprite>().ForceUpdate();
			
			
			// Exactly one sprite of the pair is active, chosen by the dictionary check above.
			avatarObject.SetActive(isStoryComplete);
			avatarLockedObject.SetActive(!isStoryComplete);
		}
	}
	
	/// <summary>
	/// Resets the panel for the room view. It restores the original button handlers, hides the
	/// locked text, shows the trait rows, starts tap listening and routes the device back button to
	/// OnClickBack.
	/// </summary>
	public void OnEnable()
	{
		m_ptrBackButton.GetComponent<UIButton>().onClick = m_BackButtonOriginalDelegates;
		m_ptrAssignButton.GetComponent<UIButton>().onClick = m_AssignButtonOriginalDelegates;
		m_lblLockedDescription.gameObject.SetActive(false);
		
		m_ptrTraitsImposed.SetActive(true);
		m_ptrTraitsRelaxed.SetActive(true);
		m_ptrThirdTrait.SetActive(true);
		m_ptrFourthTrait.SetActive(true);
		
		// The tap listener is added here. It is removed in UnRegisterEvents, and also while a
		// purchase or hire confirmation is open.
		RegisterTap();
		
		EventDelegate onClickBack = new EventDelegate(this, "OnClickBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickBack);
		
	}
	
	/// <summary>
	/// Drops any portrait copy, so a stale image is not shown the next time the panel opens.
	/// </summary>
	public void OnDisable()
	{
		if(m_TemplateAvatar.transform.parent.FindChild("AvatarImage") != null)
		{
			Destroy (m_TemplateAvatar.transform.parent.FindChild("AvatarImage").gameObject);
			
		}
	}
	
	/// <summary>
	/// Removes every listener, including the tap listener, so the shared EventHandler keeps no
	/// reference to a destroyed object. It then asks for the room's OT assets to be unloaded.
	/// </summary>
	public void OnDestroy()
	{
		Debug.Log ("Command : Destroy");

		UnRegisterEvents();
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOAD_VIP_ROOM_OT_ASSETS);
	}
	
	/// <summary>
	/// Switches the UI to StarBase and destroys this room object. Unity then calls OnDestroy, which
	/// does the unregistering.
	/// </summary>
	public void OnClickBack()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
		
		TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
		UIController.GetSharedInstance().SetState(UIController.EUIState.StarBase);
		Destroy (gameObject);		
	}
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_VIP_SELECT_CLICKED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_VIP_PURCHASED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_VIP_HIRE, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_VIPINFO_LEFTARROW_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_VIPINFO_RIGHTARROW_CLICK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_VIP_UNLOCKED_COST_CHECK_FOR_BLINK, this); 
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIP_SELECT_CLICKED,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIP_PURCHASED,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIP_HIRE,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIPINFO_LEFTARROW_CLICK,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIPINFO_RIGHTARROW_CLICK,this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_VIP_UNLOCKED_COST_CHECK_FOR_BLINK, this);

	}
	
	public void RegisterTap()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST,  this);
	}
	
	/// <summary>
	/// Returns true when a child named exactly _Code exists. Only the unlocked sprite carries the
	/// bare code; its locked twin ends in "_Locked". Init runs first if needed, so this works
	/// before Awake.
	/// </summary>
	public bool CheckVip(string _Code)
	{
		if(m_ptrInfoPanel == null)
		{
			Init ();	
		}
		if(m_ptrSprites.transform.FindChild(_Code) != null)
		{
			return true ;
		}
		return false ; 
	}
	
	/// <summary>
	/// Swaps a sprite pair to its unlocked sprite. Both children must exist, or the .gameObject
	/// access fails.
	/// </summary>
	public void UnlockVip(string _Code)
	{
		if(m_ptrInfoPanel == null)
		{
			Init ();	
		}
		
		
		m_ptrSprites.transform.FindChild(_Code + "_Locked").gameObject.SetActive(false);  
		m_ptrSprites.transform.FindChild(_Code).gameObject.SetActive(true);
	}
	/// <summary>
	/// Fills the panel for a VIP not yet bought: the dilithium purchase label, the discount tag,
	/// the cost panel, stats, the rescue hint and a copy of the locked sprite as portrait. Handlers
	/// are rebuilt against the targets of the original first delegates, so both original click
	/// lists need at least one entry.
	/// </summary>
	public void ShowAvatarLockedInfoScreen()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		
		List<EventDelegate>	backDelegate = new List<EventDelegate>();
		// The on-screen back button and the device back button both call OnClickVipInfoBack on the
		// object the original back delegate targeted.
		backDelegate.Add(new EventDelegate(m_BackButtonOriginalDelegates[0].target, "OnClickVipInfoBack"));
		m_ptrBackButton.GetComponent<UIButton>().onClick = backDelegate;
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(backDelegate[0]);
		
		List<EventDelegate>	assignDelegate = new List<EventDelegate>();
		assignDelegate.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target, "OnClickVipAssign"));
		m_ptrAssignButton.GetComponent<UIButton>().onClick = assignDelegate;
		
		List<EventDelegate> leftArrowDelegate = new List<EventDelegate>();
		// The arrow handlers target the assign button's original object, not anything on the
		// arrows themselves.
		leftArrowDelegate.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target,"OnClickVIPleftArrow"));
		m_ptrVIPleftArrow.GetComponent<UIButton>().onClick = leftArrowDelegate;
		
		List<EventDelegate> rightArrowDelegate = new List<EventDelegate>();
		rightArrowDelegate.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target,"OnClickVIPrightArrow"));
		m_ptrVIPrightArrow.GetComponent<UIButton>().onClick = rightArrowDelegate;
		
		
		m_lblRank.text =  "VIP";
		
		m_lblCharacterName.text =  m_SelectedOfficerInfo.label;
		m_lblBuyText.text =  "BEAM ABROAD NOW\nWITH DILITHIUM";
		
		// The three non-dilithium cost rows are hidden; displayHudCostDetails below receives the
		// full cost and the discount.
		m_lblCostCommand.transform.parent.gameObject.SetActive(false);
		m_lblCostResearch.transform.parent.gameObject.SetActive(false);
		m_lblCostPower.transform.parent.gameObject.SetActive(false);
		
		
		int pDilithiumCost = m_SelectedOfficerInfo.cost.badges;
		float pDilithiumCost_Float = (float)(m_SelectedOfficerInfo.cost.badges);
		
		
		// With a positive discount, an offer tag is created at a fixed offset, with a flatter
		// vertical scale on iPad, and switched on. ShowAvatarPurchasedInfoScreen hides this tag
		// again.
		if (discountValue > 0) {
			Vector3 _Pos = new Vector3 (-280, 100, 0.0f);
			pDilithiumCost = Mathf.RoundToInt (pDilithiumCost_Float * (1 - (discountValue / 100.0f)));	
			Vector3 _Local_Scl = new Vector3 (1.2f, 1.45f, 1.2f);
			
			if (ScreenResolution.g_bIsiPadResolution) {
				_Local_Scl = new Vector3 (1.2f, 1.15f, 1.2f);
				
			}
			
			m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.AddComponent<AddInGameOffer>();
			m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>().CreateOfferTag(false,false,_Pos, discountValue, _Local_Scl);
			
			m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>().discountTag.SetActive(true);
			if (pDilithiumCost <= 0) {
				pDilithiumCost = 1;
			}
		}
		// An empty or whitespace-only ability description falls back to the "Coming Soon" text.
		lbl_pvpAbility.text = m_SelectedOfficerInfo.AbiltyDescription.Trim().Length > 0 ? "Skirmish - " + m_SelectedOfficerInfo.AbiltyDescription : "Skirmish - Coming Soon to Skirmish";
		HUDdisplay.GetSharedInstance().displayHudCostDetails(m_SelectedOfficerInfo.cost,m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel").transform, discountValue);

		
		m_lblCombatNumeric.text =  m_SelectedOfficerInfo.Combat.ToString();
		m_lblScienceNumeric.text =  m_SelectedOfficerInfo.Science.ToString();
		m_lblEngineeringNumeric.text =  m_SelectedOfficerInfo.Engineering.ToString();
		m_lblDiplomacyNumeric.text =  m_SelectedOfficerInfo.Diplomacy.ToString();
		
		// Each bar fills to trait / maximum, so a trait at half of Const.MAX_TRAITSVALUE fills
		// half the bar. The float divisor makes this a floating division even for an integer
		// trait.
		m_CombatBar.fillAmount =(float)( m_SelectedOfficerInfo.Combat / (float)Const.MAX_TRAITSVALUE);
		m_ScienceBar.fillAmount = (float)(m_SelectedOfficerInfo.Science / (float)Const.MAX_TRAITSVALUE);
		m_EngineeringBar.fillAmount =(float)( m_SelectedOfficerInfo.Engineering / (float)Const.MAX_TRAITSVALUE);
		m_DiplomacyBar.fillAmount = (float)(m_SelectedOfficerInfo.Diplomacy / (float)Const.MAX_TRAITSVALUE);
		
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_CombatBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Combat,Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_ScienceBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Science,Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_EngineeringBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Engineering,Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_DiplomacyBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Diplomacy,Const.MAX_TRAITSVALUE);
		
		// The four trait rows are hidden on this view; the rescue description is shown in their
		// place.
		m_ptrTraitsImposed.SetActive(false);
		m_ptrTraitsRelaxed.SetActive(false);
		m_ptrThirdTrait.SetActive(false);
		m_ptrFourthTrait.SetActive(false);
		
		
		m_lblLockedDescription.gameObject.SetActive(true);
		
		m_ptrCostActivePanel.SetActive(true);
		m_ptrCostInactivePanel.SetActive(false);
		
		// The sector is found by its code, then the planet within that sector, so the hint can
		// name both.
		ExplorationInfo associatedSector = ExplorationInfo.GetExplorationFromStringCode(m_SelectedOfficerInfo.associatedSector);
		QuadrantSystemInfo associatedPlanet = associatedSector.GetQuadrantSystemFromStringCode(m_SelectedOfficerInfo.associatedPlanet);
		
		m_lblLockedDescription.text = "'"+m_SelectedOfficerInfo.label+"' is trapped in the '" + m_SelectedOfficerInfo.plantName +"'" +" (" + associatedPlanet.label +")" +" system inside '"+associatedSector.label+"' ! Explore that system to rescue this VIP.";
		
		
		m_lblGender.text = m_SelectedOfficerInfo.race + " " + m_SelectedOfficerInfo.genderString;
		// When race and gender string are equal, the label shows the word once instead of twice.
		if(m_SelectedOfficerInfo.race == m_SelectedOfficerInfo.genderString)
		{
			m_lblGender.text = m_SelectedOfficerInfo.race;
		}
		
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_02").GetComponent<UISprite>().color = new Color32(49,64,102,255);
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_04").GetComponent<UISprite>().color = new Color32(49,64,102,255);
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_03").GetComponent<UISprite>().color = new Color32(107,116,146,255);
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_01").GetComponent<UISprite>().color = new Color32(152,169,201,255);
		
		
		if(m_TemplateAvatar.transform.parent.FindChild("AvatarImage") != null)
		{
			Destroy (m_TemplateAvatar.transform.parent.FindChild("AvatarImage").gameObject);
			
		}
		// The portrait is a clone of the VIP's locked room sprite. Its collider is destroyed so
		// the copy is not hit by the room tap raycast.
		Transform vipToCopy = m_ptrSprites.transform.FindChild(m_SelectedOfficerInfo.code + "_Locked");
		if(vipToCopy != null)
		{
			GameObject avatarImage = Instantiate(vipToCopy.gameObject) as GameObject;
			avatarImage.name = "AvatarImage";
			avatarImage.transform.parent = m_TemplateAvatar.transform.parent;
			Destroy(avatarImage.collider);
			m_TemplateAvatar.enabled = false;
			// Room sprites are sized for the room, so a taller-than-wide clone is divided by 250
			// and any other by 325. For example, a scale of (500, 750) becomes (2, 3).
			if(avatarImage.transform.localScale.y > avatarImage.transform.localScale.x)
			{
				avatarImage.transform.localScale /= 250f;
			}
			else
			{
				avatarImage.transform.localScale /= 325f;
			}
			avatarImage.transform.localPosition = m_TemplateAvatar.transform.localPosition;
		}
		
		// While this state is current, the cost-blink event refreshes the cost panel; the tap
		// handler ignores taps in it.
		UIController.GetSharedInstance().SetState(UIController.EUIState.VIPPurchaseButtonClick);
		
		// A second device back delegate is added, pointing at the CharacterInfoClickAction on the
		// officers info panel.
		EventDelegate onClickBack = new EventDelegate(UIController.GetSharedInstance().m_ptrOfficersInfoPanel.GetComponent<CharacterInfoClickAction>(),"OnClickVipInfoBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(onClickBack);
		
		
		if(m_bIsFromVipArrows)
		{
			UIController.GetSharedInstance().m_ptrOfficersInfoPanel.GetComponent<Animation>().Stop();
		}
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_CDRP_BUTTONS);
		
		UIController.GetSharedInstance().EnableExplorationFreeCrewAssignmentsButtons(false);
	}
	
	/// <summary>
	/// Fills the panel for a VIP that has a story entry. The assign label reports story state or
	/// offers hiring, the traits are listed and a stand portrait is built. When no story session is
	/// found, m_VIPStoryDict is indexed directly, so the selected code must be a key.
	/// </summary>
	public void ShowAvatarPurchasedInfoScreen()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		if(discountValue > 0)
		{
			// Both the component and its tag are checked, because they exist only after the locked
			// screen has created them.
			if(m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>()!=null && m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>().discountTag != null)
			{
				m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom").gameObject.GetComponent<AddInGameOffer>().discountTag.SetActive(false);
			}
		}
		m_lblRank.text =  "VIP";
		m_lblCharacterName.text =  m_SelectedOfficerInfo.label;
		
		m_ptrCostActivePanel.SetActive(false);
		m_ptrCostInactivePanel.SetActive(true);
		
		
		// With no away mission running, the label offers to start the story or reports its state.
		// During an away mission it reports the story, or once the story is "Completed" it offers
		// the VIP for hire and shows the cheat cost with no discount.
		if (AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null)
		{
			// Trim('s') strips 's' characters from both ends of the challenge code before the
			// story session is looked up.
			if (SessionManager.SharedInstance ().GetStorySession (m_SelectedOfficerInfo.introductoryChallenge.code.Trim ('s')) != null) 
			{
				m_lblBuyText.text = "STORY\nIN PROGRESS";
			}
			else if (CharacterControl.SharedInstance().m_VIPStoryDict[m_SelectedOfficerInfo.code] != "Completed")
			{
				m_lblBuyText.text = "START\nSTORY";
			}
			else 
			{
				m_lblBuyText.text ="STORY\nCOMPLETED";
			}
		}
		else if (SessionManager.SharedInstance ().GetStorySession (m_SelectedOfficerInfo.introductoryChallenge.code.Trim ('s')) != null) 
		{
			m_lblBuyText.text = "STORY\nIN PROGRESS";
		}
		else if (CharacterControl.SharedInstance().m_VIPStoryDict[m_SelectedOfficerInfo.code] != "Completed")
		{
			m_lblBuyText.text = "STORY\nINCOMPLETE";
		}
		else
		{
			m_lblBuyText.text = "SELECT\nVIP";

			m_ptrCostActivePanel.SetActive(true);
			m_ptrCostInactivePanel.SetActive(false);
			
			HUDdisplay.GetSharedInstance().displayHudCostDetails(m_SelectedOfficerInfo.cheat,m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel").transform, 0f);
			
		}
			
		lbl_pvpAbility.text = m_SelectedOfficerInfo.AbiltyDescription.Trim().Length > 0 ? "Skirmish - " + m_SelectedOfficerInfo.AbiltyDescription : "Skirmish - Coming Soon to Skirmish";
		
		m_lblCostCommand.transform.parent.gameObject.SetActive(false);
		m_lblCostResearch.transform.parent.gameObject.SetActive(false);
		m_lblCostPower.transform.parent.gameObject.SetActive(false);
		
		// The labels are cleared as well as hidden, so no cost from an earlier VIP remains on
		// them.
		m_lblCostCommand.text = string.Empty;
		m_lblCostResearch.text = string.Empty;
		m_lblCostPower.text = string.Empty;
		
		m_lblCombatNumeric.text =  m_SelectedOfficerInfo.Combat.ToString();
		m_lblScienceNumeric.text =  m_SelectedOfficerInfo.Science.ToString();
		m_lblEngineeringNumeric.text =  m_SelectedOfficerInfo.Engineering.ToString();
		m_lblDiplomacyNumeric.text =  m_SelectedOfficerInfo.Diplomacy.ToString();
		
		m_CombatBar.fillAmount =(float)( m_SelectedOfficerInfo.Combat / (float)Const.MAX_TRAITSVALUE);
		m_ScienceBar.fillAmount = (float)(m_SelectedOfficerInfo.Science / (float)Const.MAX_TRAITSVALUE);
		m_EngineeringBar.fillAmount =(float)( m_SelectedOfficerInfo.Engineering / (float)Const.MAX_TRAITSVALUE);
		m_DiplomacyBar.fillAmount = (float)(m_SelectedOfficerInfo.Diplomacy / (float)Const.MAX_TRAITSVALUE);
		
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_CombatBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Combat,Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_ScienceBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Science,Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_EngineeringBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Engineering,Const.MAX_TRAITSVALUE);
		OfficerPanelInfo.enableMaxOutTextIfReachedMaxSkillValue(m_DiplomacyBar.transform.parent.FindChild("Max_Out").gameObject ,m_SelectedOfficerInfo.Diplomacy,Const.MAX_TRAITSVALUE);
		
		
		
		// Up to four traits fill the four rows in order, as "label:description", and any rows
		// beyond the trait count are blanked. For example, two traits fill the first two rows and
		// empty the third and fourth.
		if(m_SelectedOfficerInfo.officerTraits.Count >= 1)
		{
			m_ptrTraitsImposed.transform.GetComponent<UILabel>().text = m_SelectedOfficerInfo.officerTraits[0].label + ":" + m_SelectedOfficerInfo.officerTraits[0].traitDescription;
		}
		else
		{
			m_ptrTraitsImposed.transform.GetComponent<UILabel>().text = string.Empty;
		}
		
		m_lblGender.text = m_SelectedOfficerInfo.race + " " + m_SelectedOfficerInfo.genderString;
		if(m_SelectedOfficerInfo.race == m_SelectedOfficerInfo.genderString)
		{
			m_lblGender.text = m_SelectedOfficerInfo.race;
		}
		if(m_SelectedOfficerInfo.officerTraits.Count >= 2)
		{
			m_ptrTraitsRelaxed.transform.GetComponent<UILabel>().text = m_SelectedOfficerInfo.officerTraits[1].label + ":" + m_SelectedOfficerInfo.officerTraits[1].traitDescription;
		}
		else
		{
			m_ptrTraitsRelaxed.transform.GetComponent<UILabel>().text = string.Empty;
		}
		
		if(m_SelectedOfficerInfo.officerTraits.Count >= 3)
		{
			m_ptrThirdTrait.transform.GetComponent<UILabel>().text = m_SelectedOfficerInfo.officerTraits[2].label + ":" + m_SelectedOfficerInfo.officerTraits[2].traitDescription;
		}
		else
		{
			m_ptrThirdTrait.transform.GetComponent<UILabel>().text = string.Empty;
		}
		if(m_SelectedOfficerInfo.officerTraits.Count >= 4)
		{
			m_ptrFourthTrait.transform.GetComponent<UILabel>().text = m_SelectedOfficerInfo.officerTraits[3].label + ":" + m_SelectedOfficerInfo.officerTraits[3].traitDescription;
		}
		else
		{
			m_ptrFourthTrait.transform.GetComponent<UILabel>().text = string.Empty;
		}
		
		m_ptrTraitsImposed.SetActive(true);
		m_ptrTraitsRelaxed.SetActive(true);
		m_ptrThirdTrait.SetActive(true);
		m_ptrFourthTrait.SetActive(true);
		
		
		m_lblLockedDescription.gameObject.SetActive(false);
		
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_02").GetComponent<UISprite>().color = new Color32(49,64,102,255);
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_04").GetComponent<UISprite>().color = new Color32(49,64,102,255);
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_03").GetComponent<UISprite>().color = new Color32(107,116,146,255);
		m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/OfficerInfoShape_01").GetComponent<UISprite>().color = new Color32(152,169,201,255);
		UIController.GetSharedInstance().SetState(UIController.EUIState.VIPPurchaseButtonClick);
		
		
		if(m_bIsFromVipArrows)
		{
			UIController.GetSharedInstance().m_ptrOfficersInfoPanel.GetComponent<Animation>().Stop();
		}
		
		List<EventDelegate>	assignDelegate = new List<EventDelegate>();
		assignDelegate.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target, "OnClickVipAssign"));
		m_ptrAssignButton.GetComponent<UIButton>().onClick = assignDelegate;
		
		List<EventDelegate>	backDelegate = new List<EventDelegate>();
		backDelegate.Add(new EventDelegate(m_BackButtonOriginalDelegates[0].target, "OnClickVipInfoBack"));
		m_ptrBackButton.GetComponent<UIButton>().onClick = backDelegate;
		
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(backDelegate[0]);
		
		List<EventDelegate> leftArrowDelegate = new List<EventDelegate>();
		leftArrowDelegate.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target,"OnClickVIPleftArrow"));
		m_ptrVIPleftArrow.GetComponent<UIButton>().onClick = leftArrowDelegate;
		
		List<EventDelegate> rightArrowDelegate = new List<EventDelegate>();
		rightArrowDelegate.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target,"OnClickVIPrightArrow"));
		m_ptrVIPrightArrow.GetComponent<UIButton>().onClick = rightArrowDelegate;
		
		
		if(m_TemplateAvatar.transform.parent.FindChild("AvatarImage") != null)
		{
			Destroy (m_TemplateAvatar.transform.parent.FindChild("AvatarImage").gameObject);
			
		}

		if(m_SelectedOfficerInfo != null)
		{
			// Runtime creation mode is on only while the "VIPStand" container is fetched or
			// instantiated from the VIP_ROOMS bundle; an existing container with that name is
			// reused.
			OT.RuntimeCreationMode(true);

			if(OT.ContainerByName("VIPStand")==null)
			{
				GameObject vipStand = Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.VIP_ROOMS,"VIPStand");
				m_Container = vipStand.GetComponent<OTSpriteAtlasCocos2D>();
			}
			else
			{
				m_Container = OT.ContainerByName("VIPStand") as OTSpriteAtlasCocos2D;
			}
			m_Container.name = "VIPStand";
			OT.RuntimeCreationMode(false);

			// The portrait is a prefab loaded from Resources; its first child sprite receives the
			// VIP's frame.
			GameObject toCopy = Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/VIPStand")) as GameObject;
			toCopy.name = "AvatarImage";
			toCopy.transform.parent = m_TemplateAvatar.transform.parent;
			m_TemplateAvatar.enabled = false;

			// The avatar's own frame is used when the container has it, meaning GetFrameIndex does
			// not return -1. Otherwise the frame name is built from the officer code.
			if(m_SelectedOfficerInfo.avatarInfo != null && OT.ContainerByName ("VIPStand").GetFrameIndex (m_SelectedOfficerInfo.avatarInfo.code + "_o637_0")!=-1)
			{
				toCopy.transform.GetChild(0).GetComponent<OTSprite>().frameName = m_SelectedOfficerInfo.avatarInfo.code +"_o637_0";
			}
			else
			{
				toCopy.transform.GetChild(0).GetComponent<OTSprite>().frameName = m_SelectedOfficerInfo.code +"_o637_0";
			}

			toCopy.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("NGUI");

			// Twice the template's scale, at the template's x with a fixed y of -70 and z of -50.
			toCopy.transform.localScale = m_TemplateAvatar.transform.localScale*2.0f;
			toCopy.transform.localPosition = new Vector3(m_TemplateAvatar.transform.localPosition.x, -70, -50);
		}
		
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_CDRP_BUTTONS);
		
		UIController.GetSharedInstance().EnableExplorationFreeCrewAssignmentsButtons(false);
	}
	
	
	
	/// <summary>
	/// Dispatches the events added in RegisterEvents and RegisterTap. Every branch except the cost
	/// check reads or sets m_SelectedOfficerInfo.
	/// </summary>
	public void Event_Handler_Callback(EventId type,System.Object data)
	{
		switch(type)
		{
			case EventId.EVENT_AVATAR_LOADED:
			{
				break;
			}
			case EventId.EVENT_FIRST:
			{
				// Taps count only in the cantina or federation room states. Taps made while an
				// info screen state is current do not reach the room sprites.
				if(UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.TrexilianCantina && UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.FederationRoom)
				{
					return;
				}
				// data is the screen-space touch. It is converted to world space and pulled back 5
				// units in z, so the ray cast along +z starts in front of the sprites; only
				// NGUI-layer colliders are tested.
				Vector2 _Touch = (Vector2)data;
				Vector3 _World = UIController.camera_nui.ScreenToWorldPoint(_Touch) ;
				_World.z = _World.z - 5;

				RaycastHit hitInfo;

				if(Physics.Raycast(_World,Vector3.forward,out hitInfo,Mathf.Infinity,1 << LayerMask.NameToLayer("NGUI")))
				{
					if(hitInfo.collider != null)
					{

						if(hitInfo.collider.name.Contains("_Locked"))
						{
							//Info screen is up and we need to check if an avatar is tapped or not and it check on the name of the avatar game object also for VIP is defined with Locked and VIP

							if(!PopUp.g_PopupExists)
							
							{
								// Split('_')[0] keeps the text before the first underscore, so
								// "abc_Locked" yields "abc". This finds the room VIP only if its
								// code has no underscore.
								m_SelectedOfficerInfo = m_VipsInRoom.Find(x=>x.code == hitInfo.collider.name.Split('_')[0]);
								
								// A purchasable VIP opens the purchase screen; any other shows the
								// coming-soon popup with its locked message.
								if(m_SelectedOfficerInfo.isPurchasable)
								{
									SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
									SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
									m_bIsFromVipArrows = false;
									
									ShowAvatarLockedInfoScreen();
								}
								else
								{
									Hashtable popupData = new Hashtable();
									popupData.Add("OfficerId",m_SelectedOfficerInfo.code);
									popupData.Add("OfficerName",m_SelectedOfficerInfo.label);
									popupData.Add("LockedMessage",m_SelectedOfficerInfo.lockedVIPMessage);
									
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_COMINSOON_POPUP,popupData);
								}
							}
						}
						else if(hitInfo.collider.name.StartsWith("o"))
						{
							
							// Unlocked sprites are matched against the owned VIP list first. The
							// loop does not stop, so the last matching entry wins.
							for (int i = 0 ; i < CharacterControl.SharedInstance().m_pszOwnedVIPList.Count ; i ++)
							{
								
								if(CharacterControl.SharedInstance().m_pszOwnedVIPList[i].GetOfficerInfo().code.Trim() == hitInfo.collider.name)
								{
									m_SelectedOfficerInfo = CharacterControl.SharedInstance().m_pszOwnedVIPList[i].GetOfficerInfo();
								}
								
							}
							// Falls back to the room list when no owned VIP matched. This includes
							// the case where m_SelectedOfficerInfo still holds an earlier VIP with
							// a different code.
							if(m_SelectedOfficerInfo == null || m_SelectedOfficerInfo.code.Trim() != hitInfo.collider.name)
							{
								m_SelectedOfficerInfo = m_VipsInRoom.Find(x=>x.code == hitInfo.collider.name.Split('_')[0]);
							}
							
							// A VIP with an introductory challenge opens the owned-VIP screen; one
							// without it shows the popup with its unlocked message.
							if(m_SelectedOfficerInfo.introductoryChallenge != null)
							{
								SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
								SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
								m_bIsFromVipArrows = false;
								ShowAvatarPurchasedInfoScreen();
							}
								else
							{
								Hashtable popupData = new Hashtable();
								popupData.Add("OfficerId",m_SelectedOfficerInfo.code);
								popupData.Add("OfficerName",m_SelectedOfficerInfo.label);
								popupData.Add("LockedMessage",m_SelectedOfficerInfo.unlockedVIPMessage);
								
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_COMINSOON_POPUP,popupData);
							}
						}
					}
				}
				
				break;
			}
			case EventId.EVENT_VIPINFO_LEFTARROW_CLICK:
			{
				m_bIsFromVipArrows = true;
				// If the selection came from the owned list and is not in m_VipsInRoom, IndexOf
				// returns -1. The step below then gives -2, which wraps to the last entry.
				int temp = m_VipsInRoom.IndexOf(m_SelectedOfficerInfo);
				
				temp--;
				if(temp < 0)
				{
					temp = m_VipsInRoom.Count - 1 ;
				}
				// Because && binds tighter than ||, a VIP is skipped when it is not purchasable,
				// or when it already has a story entry but no introductory challenge. For example,
				// with four VIPs, the current index 0 and index 3 skipped, the step lands on 3 and
				// then moves to 2.
				while(!m_VipsInRoom[temp].isPurchasable || CharacterControl.SharedInstance().m_VIPStoryDict.ContainsKey(m_VipsInRoom[temp].code) && m_VipsInRoom[temp].introductoryChallenge == null)
				{
					temp--;
					if(temp < 0)
					{
						temp = m_VipsInRoom.Count - 1 ;
					}
				}
				
				
				
				m_SelectedOfficerInfo = m_VipsInRoom[temp];
				
				
				// A VIP without a story entry gets the purchase screen; one with an entry gets the
				// owned-VIP screen.
				if(!CharacterControl.SharedInstance().m_VIPStoryDict.ContainsKey(m_SelectedOfficerInfo.code))
				{
					ShowAvatarLockedInfoScreen();
				}
				else
				{
					ShowAvatarPurchasedInfoScreen();
					
				}
				
				break ;
			}  
			
			case EventId.EVENT_VIPINFO_RIGHTARROW_CLICK:
			{
				m_bIsFromVipArrows = true;
				
				int temp = m_VipsInRoom.IndexOf(m_SelectedOfficerInfo);
				
				// Wraps past the end to index 0; with three VIPs, index 2 steps to 0. An IndexOf
				// result of -1 also becomes 0.
				temp++;
				if(temp > m_VipsInRoom.Count - 1)
				{
					temp = 0;
				}
				// Uses the same skip rule as the left arrow, stepping forward instead.
				while(!m_VipsInRoom[temp].isPurchasable || CharacterControl.SharedInstance().m_VIPStoryDict.ContainsKey(m_VipsInRoom[temp].code) && m_VipsInRoom[temp].introductoryChallenge == null)
				{
					Debug.Log("In while loop 20");
					temp++;
					if(temp > m_VipsInRoom.Count - 1)
					{
						temp = 0 ;
					}
				}
				
				
				m_SelectedOfficerInfo = m_VipsInRoom[temp];
				
				
				if(!CharacterControl.SharedInstance().m_VIPStoryDict.ContainsKey(m_SelectedOfficerInfo.code))
				{
					ShowAvatarLockedInfoScreen();
				}
				else
				{
					ShowAvatarPurchasedInfoScreen();
				}
				break ;
			}  
			
			case EventId.EVENT_VIP_SELECT_CLICKED:
			{
				if(m_SelectedOfficerInfo != null)
				{	
								
					bool _Eligible = false ;
					bool _StoryStatus = false ;
					Avatar pAvatar = null;
					
					
					// A story entry makes the VIP eligible, meaning already bought. _StoryStatus
					// is true only when that entry is "Completed".
					if(CharacterControl.SharedInstance().m_VIPStoryDict.ContainsKey(m_SelectedOfficerInfo.code))
					{						
						_Eligible = true ;
						_StoryStatus = CharacterControl.SharedInstance().m_VIPStoryDict[m_SelectedOfficerInfo.code] == "Completed" ? true : false ;						
					}
					
					
					// Not yet bought: the purchase flow runs only while dilithium usage is on,
					// otherwise the restricted popup is shown.
					if(_Eligible == false)
					{
						if(!UIController.GetSharedInstance().isDilithiumUsageOn)
						{
							
							UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
						}
						else
						{
							
							PopUp _Popup_Control = UIController.GetSharedInstance().GetPopupSharedInstance(); 
							
							// The popup panel is shown and the popup initialised before its
							// content is built.
							UIController.GetSharedInstance().SetPanel(UIController.GetSharedInstance().m_ptrPopupMenu, true);
							_Popup_Control.m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
							_Popup_Control.Init();
							
							int pDilithiumCost = m_SelectedOfficerInfo.cost.badges;
							float pDilithiumCost_Float = (float)(m_SelectedOfficerInfo.cost.badges);
			                
							
							// The price is round(badges × (1 − discount / 100)), never below 1
							// while a discount applies. For example, 100 badges at 25% cost 75. 10
							// badges at 25% give 7.5, which Mathf.RoundToInt rounds to the even 8.
							// 1 badge at 75% gives 0.25, which rounds to 0 and is raised to 1.
							if (discountValue > 0) {
								
								pDilithiumCost = Mathf.RoundToInt (pDilithiumCost_Float * (1 - (discountValue / 100.0f)));	
								
								if (pDilithiumCost <= 0) {
									pDilithiumCost = 1;
								}
							}							
							
							
							if(HUDdisplay.g_iDilithium >= pDilithiumCost)
							{
								// Taps on the room are turned off while the confirmation is up;
								// EVENT_VIP_PURCHASED turns them back on 0.5 s later through
								// Invoke.
								EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
								_Popup_Control.CreateVipPurchasePopUp("CONFIRMATION","Do you want to beam aboard VIP for " + pDilithiumCost +" Dilithium?");
							}
							else
							{
								SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_NoDilithiumErrorSound);
								_Popup_Control.CreateLessDilithiumPopUpForOfficers(Const.INSUFFICIENT_DILITHIUM,"Please purchase more Dilithium to unlock this VIP.");
							}
						}
					}
					else if(AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null && _Eligible == true && _StoryStatus == false)
					{
						// Bought, with the story not done and no away mission running. The owned
						// Avatar is reused, or created from "oc110-" plus the code, marked as VIP
						// and added to the owned list. Its introductory story is started only when
						// the running flag is not already set.
						pAvatar = CharacterControl.SharedInstance().m_pszOwnedVIPList.Find(x=>x.GetOfficerInfo().code == m_SelectedOfficerInfo.code);
						if(pAvatar == null)
						{
							pAvatar = CharacterControl.SharedInstance().InitAvatar("oc110-" + m_SelectedOfficerInfo.code,false);
							pAvatar.SetVIP(true);
							CharacterControl.SharedInstance().m_pszOwnedVIPList.Add(pAvatar);
						}
						if(pAvatar.GetOfficerInfo().introductoryChallenge != null)
						{
							if(!pAvatar.GetIsVIPStoryRunning())
							{
								OfficerStoryControl.SharedInstance().StartOfficerStory (pAvatar.GetOfficerInfo().introductoryChallenge,null,null);
								pAvatar.SetIsVIPStoryRunning (true);
							}
							
						}
						
					}
					else if(_StoryStatus == true && AwayMissionControl.SharedInstance().GetCurrentAwayMission() != null)
					{
						// Story completed during an away mission: the VIP can be hired for the
						// cheat badge cost, with no discount applied.
						EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);

						
						PopUp _Popup_Control = UIController.GetSharedInstance().GetPopupSharedInstance(); 
						
						_Popup_Control.m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
						_Popup_Control.Init();
						
						if(!UIController.GetSharedInstance().isDilithiumUsageOn)
						{
							_Popup_Control.LaunchDilithiumUsageRestrictedPopup();
							return;
						}
						if(HUDdisplay.g_iDilithium >= m_SelectedOfficerInfo.cheat.badges)
						{
							UIController.GetSharedInstance().SetPanel(UIController.GetSharedInstance().m_ptrPopupMenu, true);  
							_Popup_Control.CreateVipHirePopUp("CONFIRMATION","Do you want to hire VIP for " + m_SelectedOfficerInfo.cheat.badges +" Dilithium?");
						}
						else
						{
							SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_NoDilithiumErrorSound);
							_Popup_Control.CreateLessDilithiumPopUpForOfficers(Const.INSUFFICIENT_DILITHIUM,"Please purchase more Dilithium to hire this VIP.");
						}
					}
					
				}					
				break ;
			}
			case EventId.EVENT_VIP_PURCHASED:
			{
				if(m_SelectedOfficerInfo != null)
				{
					// Tap listening returns 0.5 s later rather than at once, so the touch that
					// confirmed the popup is not also handled as a room tap.
					Invoke("RegisterTap", 0.5f);
					UIController.GetSharedInstance().SetState(UIController.EUIState.FederationRoom);
					
					// The bought VIP's pair is swapped to the unlocked sprite immediately, without
					// reloading the room.
					m_ptrSprites.transform.FindChild(m_SelectedOfficerInfo.code + "_Locked").gameObject.SetActive(false);  
					m_ptrSprites.transform.FindChild(m_SelectedOfficerInfo.code).gameObject.SetActive(true);
					
					
					Cost buycost = m_SelectedOfficerInfo.cost;
					
					int pBadgesCost = buycost.badges;
					float pBadgesCost_Float = (float)(buycost.badges);
					
					
					if (discountValue > 0) {
						
						pBadgesCost = Mathf.RoundToInt (pBadgesCost_Float * (1 - (discountValue / 100.0f)));	
						
						if (pBadgesCost <= 0) {
							pBadgesCost = 1;
						}
					}
					// Charges the cost's command, research and power together with the same
					// discounted badge count the confirmation popup showed.
					HUDdisplay.ChangeCostValues(false,buycost.command,buycost.research,buycost.power,pBadgesCost,0,0);

					
					// The story entry holds the challenge code when the VIP has an introductory
					// story, otherwise "Completed". Either value makes later taps and arrows treat
					// the VIP as bought.
					if(m_SelectedOfficerInfo.introductoryChallenge != null)
					{
						CharacterControl.SharedInstance().m_VIPStoryDict.Add(m_SelectedOfficerInfo.code ,m_SelectedOfficerInfo.introductoryChallenge.code);
					}
					else
					{
						CharacterControl.SharedInstance().m_VIPStoryDict.Add(m_SelectedOfficerInfo.code ,"Completed");
					}
					
					SessionManager.SharedInstance().AddOwnedVip(m_SelectedOfficerInfo);
					SessionManager.SharedInstance().AddInIntroMissionVIPsOfficers(m_SelectedOfficerInfo);

					Hashtable level_upArgs = new Hashtable();	
					level_upArgs.Add("Officer_name",m_SelectedOfficerInfo.label);	
					level_upArgs.Add("Officer_type",m_SelectedOfficerInfo.officerClass.ToString());	
					level_upArgs.Add("Officer_code",m_SelectedOfficerInfo.code);	
					level_upArgs.Add("Category",m_SelectedOfficerInfo.categoryCode);
					// Analytics records the undiscounted badge cost from the Cost, not the
					// discounted amount charged above.
					level_upArgs.Add("DilithiumCost", buycost.badges.ToString());
					level_upArgs.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
					Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,
					                              "VIP Purchase", 
					                              level_upArgs);				
					
					// A linked VIP whose code starts with "oc110" is unlocked as well. Its room
					// code is the part after the first '-', its sprites are swapped, and it is
					// stored under "Linked" and added as owned and unlocked. FindIndex compares
					// categoryCode + "-" + code, so the linked VIP has to be in this room's list.
					if(m_SelectedOfficerInfo.linkedVip.StartsWith("oc110"))
					{
						string m_LinkedVIP = m_SelectedOfficerInfo.linkedVip.Split('-')[1];
						m_ptrSprites.transform.FindChild(m_LinkedVIP + "_Locked").gameObject.SetActive(false);  
						m_ptrSprites.transform.FindChild(m_LinkedVIP).gameObject.SetActive(true);
						
						int index = m_VipsInRoom.FindIndex(x=>x.categoryCode + "-" + x.code == m_SelectedOfficerInfo.linkedVip);
							
						CharacterControl.SharedInstance().m_VIPStoryDict.Add(m_VipsInRoom[index].code, "Linked");

						SessionManager.SharedInstance().AddOwnedVip(m_VipsInRoom[index]);
						SessionManager.SharedInstance().AddUnlockedVip(m_VipsInRoom[index]);
					}
					
				
				}
				
				break ;
				
				
			}
			case EventId.EVENT_VIP_HIRE:
			{
				if(m_SelectedOfficerInfo != null)
				{
					// Tap listening comes back after 0.5 s. The code is handed to the first
					// AwayMissionCharacterSelect found in the scene as its guest star.
					Invoke("RegisterTap", 0.5f);
					UIController.GetSharedInstance().SetState(UIController.EUIState.AwayMissionCharacterSelectionScreen);
					GameObject.FindObjectOfType<AwayMissionCharacterSelect>().SetGuestStar(m_SelectedOfficerInfo.code);
				}
				break ;
			}
			case EventId.EVENT_VIP_UNLOCKED_COST_CHECK_FOR_BLINK:
			{
				
				// The cost panel is refreshed only while the VIP info screen is current, after any
				// blinking text is cleared.
				if(UIController.GetSharedInstance().GetCurrentUIState() != UIController.EUIState.VIPPurchaseButtonClick)
					return;
				
				TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
				
				// For a VIP not in the owned list, the panel shows the undiscounted cheat cost if
				// its story is "Completed", otherwise the discounted purchase cost. An owned VIP
				// shows the cheat cost only once its story is complete, and its panel is otherwise
				// left as it is.
				if(CharacterControl.SharedInstance().m_pszOwnedVIPList.Find(x=> x.GetOfficerInfo() == m_SelectedOfficerInfo)==null)
				{
					if(CharacterControl.SharedInstance().m_VIPStoryDict.ContainsKey(m_SelectedOfficerInfo.code) && CharacterControl.SharedInstance().m_VIPStoryDict[m_SelectedOfficerInfo.code] == "Completed")
					{
						HUDdisplay.GetSharedInstance().displayHudCostDetails(m_SelectedOfficerInfo.cheat,  m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel").transform,0f);
					}
					else
					{
						HUDdisplay.GetSharedInstance().displayHudCostDetails(m_SelectedOfficerInfo.cost,  m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel").transform,discountValue);
					}
				}
				else
				{
					Avatar m_TempAtavar = CharacterControl.SharedInstance().m_pszOwnedVIPList.Find(x=> x.GetOfficerInfo() == m_SelectedOfficerInfo);
					if(m_TempAtavar.GetIsVIPStoryComplete())
					{
						HUDdisplay.GetSharedInstance().displayHudCostDetails(m_SelectedOfficerInfo.cheat,  m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel").transform,0f);
					}					
				}
				
				
				break;
			}
		}
	}
}
