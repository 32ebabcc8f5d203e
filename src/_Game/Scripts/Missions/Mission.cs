/*
 * Runs one exploration mission for a system on the exploration map. It builds its start,
 * officer-selection, success and failure pop-ups from asset bundles and hit-tests screen taps
 * against their button colliders. Taps arrive as EVENT_FIRST through the listeners that
 * RegisterEvents adds in the full constructors. Accepting the start pop-up opens the selection
 * pop-up, where each picked officer shifts the running success and danger rates. When exactly the
 * required number of officers is picked and the costs are affordable, Engage rolls the outcome,
 * saves progress and starts the mission timer. Accepting the success or failure pop-up then
 * rewards or injures the assigned officers, and Destroy must run to remove the listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives the events listed in RegisterEvents through Event_Handler_Callback and stays registered
/// from construction until Destroy calls UnRegisterEvents.
/// </summary>
public class Mission : IEventListener
{
	/// <summary>
	/// Records which pop-up is current; the EVENT_MISSION_SELECT and EVENT_MISSION_SELECT_BACK
	/// handlers act only while the value is Mission_CharacterSelect, and it is set to NONE once a
	/// mission is engaged or resumed.
	/// </summary>
	public enum PopUpType
	{
		NONE = -1,
		Mission_CharacterSelect,
		Mission_Start,
		Mission_Fail,
		COUNT = 3
	}

	/// <summary>
	/// Public and changed in place: failureCount and isSuccess are written here and then persisted
	/// through SessionManager.
	/// </summary>
	public MissionInfo m_MissionInfo;

	/// <summary>
	/// Candidate officer rows for the selection screen; this class only reads their selection flags
	/// and colliders, and GetMissionOfficers hands out the list itself.
	/// </summary>
	private List<MissionOfficers> m_MissionOfficers;

	/// <summary>
	/// Officers committed to the mission. Engage fills it from the selected rows, or the resume
	/// constructor rebuilds it from saved data. The Accept branches reward or injure these
	/// officers, and Destroy hands them back to the session.
	/// </summary>
	private List<OfficerInfo> m_AssignedOfficers;

	/// <summary>
	/// Supplies the system label shown in upper case on every pop-up.
	/// </summary>
	private QuadrantSystemInfo m_QuadrantSystemInfo;

	public GameObject m_MissionPopUp;

	public GameObject m_MissionInfoPopUp;

	public GameObject m_MissionSuccessPopUp;

	public GameObject m_MissionFailurePopUp;

	private UILabel m_MissionTitle;

	private UILabel m_MissionDescription;

	private UILabel m_MissionPlanetName;

	private UILabel m_MissionInfoTitle;

	private UILabel m_MissionInfoType;

	private UILabel m_MissionInfoRequirements;

	private UILabel m_MissionInfoPowerCost;

	private UILabel m_MissionInfoResearchCost;

	private UILabel m_MissionInfoCommandCost;

	private UILabel m_MissionInfoPlanetName;

	private UILabel m_MissionInfoDuration;

	private UILabel m_MissionSuccessRate;

	private UILabel m_MissionDangerRate;

	private UILabel m_MissionEngageCount;

	private UILabel m_MissionNoOfSelectedOfficers;

	private UISprite m_PlanetSprite;

	private UILabel m_ExplorationMapMissionStatus;

	private UILabel m_ExplorationMapMissionTime;

	private UILabel m_MissionSuccessTitle;

	private UILabel m_MissionSuccessDescription;

	private UILabel m_MissionSuccessPlanetName;

	private UILabel m_MissionFailureTitle;

	private UILabel m_MissionFailureDescription;

	private UILabel m_MissionFailurePlanetName;

	/// <summary>
	/// Collider fields are compared by reference against the raycast hit in EVENT_FIRST; while a
	/// pop-up has not been built its field is null, and a raycast hit always has a collider, so
	/// that branch cannot match.
	/// </summary>
	private BoxCollider m_MissionStartAcceptButtonCollider;

	private BoxCollider m_MissionStartRejectButtonCollider;

	private BoxCollider m_MissionInfoExitButtonCollider;

	private BoxCollider m_MissionInfoEngageButtonCollider;

	private BoxCollider m_MissionSuccessAcceptButtonCollider;

	private BoxCollider m_MissionFailureAcceptButtonCollider;

	private BoxCollider m_MissionSuccessShareButtonCollider;

	private PopUpType m_PopUpType;

	private Timer m_MissionBackGroundTimer;

	/// <summary>
	/// Mirror of m_iSelectionCount used for the ENGAGE and SELECTED OFFICERS labels and for the
	/// Engage gate, which requires it to equal noOfOfficers exactly.
	/// </summary>
	public int m_iOfficerSelectedCount;

	/// <summary>
	/// Number of officers currently selected; EVENT_FIRST resets it to 0 right after the start
	/// pop-up is accepted.
	/// </summary>
	public int m_iSelectionCount;

	/// <summary>
	/// Running success and danger percentages, seeded from MissionInfo when the selection pop-up is
	/// built and then moved by each officer pick, always clamped to 0..100 after an adjustment.
	/// </summary>
	public int _SuccessRate;

	public int _FailureRate;

	/// <summary>
	/// Local copy of the mission's failure count, read by the Engage roll; both counters are
	/// incremented on a failed roll.
	/// </summary>
	private int _FailureCount;

	/// <summary>
	/// True once the mission has been engaged or was resumed from saved data; only then does
	/// Destroy fire EVENT_MISSION_COMPLETED and release the assigned officers.
	/// </summary>
	private bool m_isStarted;

	private ExplorationMapMenuAction m_ExplorationMap;

	private GameObject m_ptrInfoPanel;

	private UILabel m_lblTrainText;

	private UILabel m_lblBuyText;

	private UILabel m_lblCostDilithium;

	private UILabel m_lblCostCommand;

	private UILabel m_lblCostResearch;

	private UILabel m_lblCostPower;

	private GameObject m_ptrCostActivePanel;

	private GameObject m_ptrCostInactivePanel;

	private GameObject m_ptrTraitsImposed;

	private GameObject m_ptrTraitsRelaxed;

	private GameObject m_ptrThirdTrait;

	private GameObject m_ptrFourthTrait;

	private UILabel m_lblLockedDescription;

	private GameObject m_ptrBackButton;

	/// <summary>
	/// The button's original onClick list is kept only so its first delegate's target can be reused
	/// when OnClickInfoIcon installs mission-specific handlers.
	/// </summary>
	private List<EventDelegate> m_BackButtonOriginalDelegates;

	private GameObject m_ptrAssignButton;

	private List<EventDelegate> m_AssignButtonOriginalDelegates;

	private UILabel m_lblRank;

	private UILabel m_lblCombatNumeric;

	private UILabel m_lblDiplomacyNumeric;

	private UILabel m_lblScienceNumeric;

	private UILabel m_lblEngineeringNumeric;

	private UILabel m_lblCharacterName;

	private UILabel m_lblGender;

	private UILabel m_lblCombatMaxOut;

	private UILabel m_lblEngineeringMaxOut;

	private UILabel m_lblDiplomacyMaxOut;

	private UILabel m_lblScienceMaxOut;

	private UILabel m_lblPvPAbility;

	private UILabel m_lblTraitOne;

	private UILabel m_lblTraitTwo;

	private UILabel m_lblTraitThree;

	private UILabel m_lblTraitFour;

	private UISprite m_DiplomacyBar;

	private UISprite m_CombatBar;

	private UISprite m_ScienceBar;

	private UISprite m_EngineeringBar;

	/// <summary>
	/// The officer row last shown in the info panel; EVENT_MISSION_SELECT toggles this row when the
	/// panel's Assign button is used.
	/// </summary>
	private MissionOfficers m_SelectedAvatarForInfoScreen;

	private GameObject m_OfficerImage;

	private GameObject avatarStaticVIP;

	/// <summary>
	/// While this is non-null EVENT_FIRST ignores every tap; it is set to a 0.5 timer when
	/// returning from the info panel and cleared when EVENT_TIMER_DESTROYED reports that timer.
	/// </summary>
	private Timer m_ButtonsInactiveTimer;

	/// <summary>
	/// Bare constructor that only stores the info: it registers no listeners, builds no UI and
	/// leaves both officer lists null.
	/// </summary>
	public Mission(MissionInfo _Info)
	{
		m_MissionInfo = _Info;
	}

	/// <summary>
	/// Constructor for a mission offered fresh; the shared info panel is cached first, so that
	/// panel must exist under the NGUI camera before construction.
	/// </summary>
	public Mission(MissionInfo _Info, QuadrantSystemInfo _QuadrantSystem, ExplorationMapMenuAction _explorationMap)
	{
		InitOfficerInfoPanel();
		m_MissionInfo = _Info;
		m_QuadrantSystemInfo = _QuadrantSystem;
		m_ExplorationMap = _explorationMap;
		// The saved status may be null or lack FailureCount, in which case the failure count
		// already in _Info is kept.
		Hashtable explorationMissionStatus = SessionManager.SharedInstance().GetExplorationMissionStatus(m_MissionInfo.code);
		if (explorationMissionStatus != null && explorationMissionStatus.ContainsKey("FailureCount"))
		{
			m_MissionInfo.failureCount = int.Parse(explorationMissionStatus["FailureCount"].ToString());
		}
		m_MissionOfficers = new List<MissionOfficers>();
		m_AssignedOfficers = new List<OfficerInfo>();
		m_isStarted = false;
		// Listeners are added before the start pop-up is created so that taps on its buttons are
		// delivered to this instance.
		RegisterEvents();
		CreateMissionPopUp();
	}

	/// <summary>
	/// Constructor for a mission already running when the session is restored: it rebuilds the
	/// assigned officers and restarts the timer from saved data, shows no pop-up and marks the
	/// mission started.
	/// </summary>
	public Mission(MissionInfo _Info, QuadrantSystemInfo _QuadrantSystem, ExplorationMapMenuAction _explorationMap, Hashtable data)
	{
		InitOfficerInfoPanel();
		m_MissionInfo = _Info;
		m_QuadrantSystemInfo = _QuadrantSystem;
		m_ExplorationMap = _explorationMap;
		// The result flag is read only when FailureCount is present; an ExplorationMissionResult
		// of 1 means success and any other integer means failure.
		if (data.ContainsKey("FailureCount"))
		{
			m_MissionInfo.failureCount = int.Parse(data["FailureCount"].ToString());
			m_MissionInfo.isSuccess = ((int.Parse(data["ExplorationMissionResult"].ToString()) != 1) ? false : true);
		}
		m_MissionOfficers = new List<MissionOfficers>();
		m_AssignedOfficers = new List<OfficerInfo>();
		List<OfficerInfo> officersList = new List<OfficerInfo>();
		Hashtable officerDetailsSession = SessionManager.SharedInstance().GetOfficerDetailsSession();
		// The key is looked up with its spelling exactly as stored in the session.
		Hashtable hashtable = officerDetailsSession["PurchasedOfiicerCodes"] as Hashtable;
		officersList.Clear();
		// Each saved officer value is split on '-' and its second part is used as the key into the
		// purchased-officer table, so a value of "A-B" looks up "B".
		foreach (string value in ((Hashtable)data["officers"]).Values)
		{
			OfficerInfo item = new OfficerInfo((Hashtable)hashtable[value.Split('-')[1]]);
			m_AssignedOfficers.Add(item);
		}
		m_isStarted = true;
		RegisterEvents();
		m_PopUpType = PopUpType.NONE;
		// Both timestamps are parsed as doubles and truncated before subtracting, so a start of
		// 1000.7 and an end of 4600.2 give a duration of 4600 - 1000 = 3600.
		int num = (int)double.Parse(data["ExplorationEndSeconds"].ToString()) - (int)double.Parse(data["ExplorationStartSeconds"].ToString());
		// The restored timer is anchored to the saved start timestamp rather than to now, and it
		// is handed to the map as the active mission timer.
		Timer timer = TimerController.SharedInstance().StartTimerFromTimeStamp((int)double.Parse(data["ExplorationStartSeconds"].ToString()), num);
		m_ExplorationMap.SetMissionActiveTimer(timer);
	}

	/// <summary>
	/// Caches labels, sprites and buttons of the shared character info panel by fixed child paths;
	/// Unity's FindChild returns null for a missing path, so any renamed child makes the following
	/// .gameObject or GetComponent call throw.
	/// </summary>
	private void InitOfficerInfoPanel()
	{
		m_ptrInfoPanel = UIController.camera_nui.transform.FindChild("Anchor/CharacterInfoPanel").gameObject;
		m_lblBuyText = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBAssign_Pannel/Text_Assign").GetComponent<UILabel>();
		m_ptrTraitsImposed = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Imposing").gameObject;
		m_ptrTraitsRelaxed = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Relaxed").gameObject;
		m_ptrThirdTrait = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Third").gameObject;
		m_ptrFourthTrait = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Fourth").gameObject;
		m_lblLockedDescription = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_LockedDescription").GetComponent<UILabel>();
		m_ptrBackButton = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBBack_Pannel").gameObject;
		// Only the list reference is kept; OnClickInfoIcon later assigns a new list to onClick, so
		// this stored reference keeps pointing at the original delegates.
		m_BackButtonOriginalDelegates = m_ptrBackButton.GetComponent<UIButton>().onClick;
		m_ptrAssignButton = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBAssign_Pannel").gameObject;
		m_AssignButtonOriginalDelegates = m_ptrAssignButton.GetComponent<UIButton>().onClick;
		m_lblCostCommand = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01a/Numeric").GetComponent<UILabel>();
		m_lblCostResearch = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01b/Numeric").GetComponent<UILabel>();
		m_lblCostPower = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01c/Numeric").GetComponent<UILabel>();
		m_lblCostDilithium = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel/BottomPannel_01d/Numeric").GetComponent<UILabel>();
		m_ptrCostActivePanel = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBCost_Panel").gameObject;
		m_ptrCostInactivePanel = m_ptrInfoPanel.transform.FindChild("CharacterVIPInfoScreen_Bottom/CIBEmpty_Pannel").gameObject;
		m_lblRank = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Captain").GetComponent<UILabel>();
		m_lblCombatNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Combat/Numeric_42").GetComponent<UILabel>();
		m_lblDiplomacyNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Diplomacy/Numeric_48").GetComponent<UILabel>();
		m_lblScienceNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Science/Numeric_25").GetComponent<UILabel>();
		m_lblEngineeringNumeric = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Engineering/Numeric_27").GetComponent<UILabel>();
		m_lblCharacterName = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Left/Text_CharacterName").GetComponent<UILabel>();
		m_lblGender = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_HumanMale").GetComponent<UILabel>();
		m_lblPvPAbility = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_PvPAbility").GetComponent<UILabel>();
		m_lblCombatMaxOut = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Combat/Max_Out").GetComponent<UILabel>();
		m_lblDiplomacyMaxOut = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Diplomacy/Max_Out").GetComponent<UILabel>();
		m_lblScienceMaxOut = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Science/Max_Out").GetComponent<UILabel>();
		m_lblEngineeringMaxOut = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Engineering/Max_Out").GetComponent<UILabel>();
		m_DiplomacyBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Diplomacy/DiplomacyBar_Color").GetComponent<UISprite>();
		m_CombatBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Combat/CombatBar_Color").GetComponent<UISprite>();
		m_ScienceBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Science/ScienceBar_Color").GetComponent<UISprite>();
		m_EngineeringBar = m_ptrInfoPanel.transform.FindChild("CharacterInfoScreen_Center/Text_Engineering/EngineeringBar_Color").GetComponent<UISprite>();
		// On iPad resolution the locked-description label is squashed to 80 percent height, the
		// same vertical factor the pop-ups use for their anchors.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_lblLockedDescription.transform.localScale = new Vector3(1f, 0.8f, 1f);
		}
	}

	/// <summary>
	/// Tears the mission down: it always removes the listeners, and for a started mission it
	/// announces completion and saves each assigned officer as reserved with
	/// SetOfficerOnMission(..., true). It does not destroy any pop-up objects.
	/// </summary>
	public void Destroy()
	{
		UnRegisterEvents();
		if (m_isStarted)
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_COMPLETED, m_MissionInfo);
			for (int i = 0; i < m_AssignedOfficers.Count; i++)
			{
				SessionManager.SharedInstance().SaveReservedOfficer(m_AssignedOfficers[i]);
				SessionManager.SharedInstance().SetOfficerOnMission(m_AssignedOfficers[i], true);
			}
		}
	}

	/// <summary>
	/// Shows the start pop-up: it hides the rest of the UI, routes the device back button to
	/// OnClickExplorationMissionInfoBack, parents the bundle prefab under the NGUI camera's first
	/// child and fills title, description and planet.
	/// </summary>
	public void CreateMissionPopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		DeviceBackbutton.Instance.m_SelectedExplorationMission = this;
		EventDelegate item = new EventDelegate(DeviceBackbutton.Instance, "OnClickExplorationMissionInfoBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(item);
		m_MissionPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/StartEpisodePopup");
		m_MissionPopUp.name = "StartMission";
		m_MissionPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_MissionPopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		m_MissionPopUp.transform.localPosition = new Vector3(260f, 310f, 0f);
		m_MissionTitle = m_MissionPopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
		m_MissionDescription = m_MissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>();
		m_MissionPlanetName = m_MissionPopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>();
		m_PlanetSprite = m_MissionPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").GetComponent<UISprite>();
		// The small planet atlas is loaded here, and both Accept and Reject on this pop-up unload
		// it again.
		ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
		m_PlanetSprite.GetComponent<UISprite>().atlas = ExplorationControl.SharedInstance().m_PlanetsSmallAtlas;
		// The sprite name is the map's quadrant system code with "_3" appended.
		m_PlanetSprite.spriteName = m_ExplorationMap.GetQuadrantSystemInfo().code + "_3";
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		// On iPad the pop-up is raised from y 310 to 335, and its anchors are squashed to 80
		// percent height and moved to fixed positions.
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_MissionPopUp.transform.localPosition = new Vector3(260f, 335f, 0f);
			m_MissionPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionPopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionPopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionPopUp.transform.FindChild("Anchor - Top").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionPopUp.transform.FindChild("Anchor - Left").transform.localPosition = new Vector3(-1078.94f, -330f, 1f);
			m_MissionPopUp.transform.FindChild("Anchor - Right").transform.localPosition = new Vector3(430.0597f, -330f, 1f);
			m_MissionPopUp.transform.FindChild("Anchor - Top").transform.localPosition = new Vector3(-325.9f, 30f, 1f);
		}
		m_MissionTitle.text = m_MissionInfo.popupTitle.ToUpper();
		m_MissionDescription.text = m_MissionInfo.startDescription;
		m_MissionDescription.fontSize = 50;
		m_MissionPlanetName.text = m_QuadrantSystemInfo.label.ToUpper();
		m_MissionStartAcceptButtonCollider = m_MissionPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		m_MissionStartRejectButtonCollider = m_MissionPopUp.transform.FindChild("Anchor - Right/btn_Reject").GetComponent<BoxCollider>();
		// Marks the start pop-up as current.
		m_PopUpType = PopUpType.Mission_Start;
	}

	/// <summary>
	/// Shows the officer-selection pop-up and resets the running rates and failure count from
	/// MissionInfo, so every rebuild discards earlier adjustments to them.
	/// </summary>
	public void CreateMissionInfoPopUp()
	{
		// Earlier blink animations are cleared before displayMissionCostDetails may start new ones
		// for costs the player cannot afford.
		TextBlink.getSharedInstance().DestroyBlinkingAnimations();
		DeviceBackbutton.Instance.m_SelectedExplorationMission = this;
		EventDelegate item = new EventDelegate(DeviceBackbutton.Instance, "OnClickExplorationMissionBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(item);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);
		m_PopUpType = PopUpType.Mission_CharacterSelect;
		m_MissionInfoPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionInfo");
		m_MissionInfoPopUp.name = "MissionInfo";
		m_MissionInfoPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_MissionInfoPopUp.transform.localPosition = Vector3.zero;
		m_MissionInfoPopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		m_MissionInfoPopUp.transform.localPosition = new Vector3(240f, 350f, 0f);
		m_MissionInfoTitle = m_MissionInfoPopUp.transform.FindChild("CenterAnchor/Text-Name").GetComponent<UILabel>();
		m_MissionInfoType = m_MissionInfoPopUp.transform.FindChild("CenterAnchor/Text-MissionType").GetComponent<UILabel>();
		m_MissionInfoRequirements = m_MissionInfoPopUp.transform.FindChild("CenterAnchor/Text-Level").GetComponent<UILabel>();
		m_MissionSuccessRate = m_MissionInfoPopUp.transform.FindChild("CenterAnchor/Text-SuccessRate").GetComponent<UILabel>();
		m_MissionDangerRate = m_MissionInfoPopUp.transform.FindChild("CenterAnchor/Text-DangerRate").GetComponent<UILabel>();
		m_MissionInfoPlanetName = m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Timer_Name/Planet_Name").GetComponent<UILabel>();
		m_MissionInfoDuration = m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Timer_Name/Time_Left").GetComponent<UILabel>();
		m_MissionEngageCount = m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage/Text_Engage").GetComponent<UILabel>();
		m_MissionNoOfSelectedOfficers = m_MissionInfoPopUp.transform.FindChild("BottomAnchor/ScrollPanel/OfficersCount/Text-SelectedOfficers").GetComponent<UILabel>();
		m_MissionInfoTitle.text = m_MissionInfo.label;
		m_MissionInfoType.text = m_MissionInfo.skillType.ToUpper() + " MISSION";
		// The level id is appended after "LEVEL 0", so a level_id of 3 shows as "LEVEL 03".
		m_MissionInfoRequirements.text = "LEVEL 0" + m_MissionInfo.level_id;
		m_MissionSuccessRate.text = m_MissionInfo.successValue + "%";
		m_MissionDangerRate.text = m_MissionInfo.dangerValue + "%";
		displayMissionCostDetails(m_MissionInfo.cost, m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/CostPanel"));
		m_MissionInfoPlanetName.text = m_QuadrantSystemInfo.label.ToUpper();
		// Shows the current selected count against the required count, for example "ENGAGE (1/3)".
		m_MissionEngageCount.text = "ENGAGE (" + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers + ")";
		m_MissionNoOfSelectedOfficers.text = "SELECTED OFFICERS: " + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers;
		// The bars are drawn from the base mission values; later picks redraw them from the
		// running rates.
		ChangeBars(m_MissionInfo.successValue, m_MissionInfo.dangerValue);
		_SuccessRate = m_MissionInfo.successValue;
		_FailureRate = m_MissionInfo.dangerValue;
		_FailureCount = m_MissionInfo.failureCount;
		// cost.time is divided by 60 with integer division before formatting, so 7260 becomes 121
		// and shows as 00:02:01; OnClickEngage starts the mission timer with the same quotient.
		m_MissionInfoDuration.text = GetFormattedTimeRemaining(m_MissionInfo.cost.time / 60);
		m_MissionInfoExitButtonCollider = m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Exit").GetComponent<BoxCollider>();
		m_MissionInfoEngageButtonCollider = m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage").GetComponent<BoxCollider>();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_INFO_UI);
	}

	/// <summary>
	/// Shows the success pop-up with the same prefab layout as the start pop-up, appending a line
	/// for the skill points awarded in the mission's skill type.
	/// </summary>
	public void CreateMissionSuccessPopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_MissionSuccessPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionSuccessPopUp");
		m_MissionSuccessPopUp.name = "MissionSuccess";
		m_MissionSuccessPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_MissionSuccessPopUp.transform.localPosition = Vector3.zero;
		m_MissionSuccessPopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		m_MissionSuccessTitle = m_MissionSuccessPopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
		m_MissionSuccessPlanetName = m_MissionSuccessPopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>();
		m_MissionSuccessDescription = m_MissionSuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>();
		m_PlanetSprite = m_MissionSuccessPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").GetComponent<UISprite>();
		ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
		m_PlanetSprite.GetComponent<UISprite>().atlas = ExplorationControl.SharedInstance().m_PlanetsSmallAtlas;
		m_PlanetSprite.spriteName = m_ExplorationMap.GetQuadrantSystemInfo().code + "_3";
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_MissionSuccessPopUp.transform.localPosition = new Vector3(0f, 35f, 0f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().transform.localPosition = new Vector3(-220f, -22f, 0f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().size = new Vector3(830f, 500f, 1f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Top").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Left").transform.localPosition = new Vector3(-768f, 0f, 1f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Right").transform.localPosition = new Vector3(766f, 0f, 1f);
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Top").transform.localPosition = new Vector3(0f, 360f, 1f);
		}
		// A skill type other than the four handled cases leaves the description empty, including
		// the success text itself.
		string text = string.Empty;
		switch (m_MissionInfo.skillType)
		{
		case "Science":
			text = m_MissionInfo.successDescription + "\n" + m_MissionInfo.skillPointsReward + " Science skill points awarded to officers.";
			break;
		case "Engineering":
			text = m_MissionInfo.successDescription + "\n" + m_MissionInfo.skillPointsReward + " Engineering skill points awarded to officers.";
			break;
		case "Combat":
			text = m_MissionInfo.successDescription + "\n" + m_MissionInfo.skillPointsReward + " Combat skill points awarded to officers.";
			break;
		case "Diplomacy":
			text = m_MissionInfo.successDescription + "\n" + m_MissionInfo.skillPointsReward + " Diplomacy skill points awarded to officers.";
			break;
		}
		m_MissionSuccessTitle.text = m_MissionInfo.popupTitle;
		m_MissionSuccessPlanetName.text = m_QuadrantSystemInfo.label.ToUpper();
		m_MissionSuccessDescription.text = text;
		m_MissionSuccessDescription.color = new Color32(56, 194, byte.MaxValue, byte.MaxValue);
		m_MissionSuccessDescription.fontSize = 50;
		m_MissionSuccessAcceptButtonCollider = m_MissionSuccessPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
		m_MissionSuccessAcceptButtonCollider.size = new Vector3(m_MissionSuccessAcceptButtonCollider.size.x, m_MissionSuccessAcceptButtonCollider.size.y, -200f);
		m_MissionSuccessAcceptButtonCollider.center = new Vector3(m_MissionSuccessAcceptButtonCollider.center.x, m_MissionSuccessAcceptButtonCollider.center.y, -200f);
		// When sharing is off the share button is hidden and its collider field stays null.
		if (Const.IS_FB_STORY_POSTING_ON)
		{
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Right/btn_Share").gameObject.SetActive(true);
			m_MissionSuccessShareButtonCollider = m_MissionSuccessPopUp.transform.FindChild("Anchor - Right/btn_Share").GetComponent<BoxCollider>();
		}
		else
		{
			m_MissionSuccessPopUp.transform.FindChild("Anchor - Right/btn_Share").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the failure pop-up and triggers the train-officer hint; its Accept tap is what applies
	/// injuries in Event_Handler_Callback.
	/// </summary>
	public void CreateMissionFailurePopUp()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1f, false, 1, -1);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1f, false, 1, -1);
		HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.TRAIN_OFFICER);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_MissionFailurePopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionFailurePopUp");
		m_MissionFailurePopUp.name = "MissionFailure";
		m_MissionFailurePopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
		m_MissionFailurePopUp.transform.localPosition = Vector3.zero;
		m_MissionFailurePopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		m_MissionFailureTitle = m_MissionFailurePopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
		m_MissionFailurePlanetName = m_MissionFailurePopUp.transform.FindChild("Anchor - Left/Text_PlanetName").GetComponent<UILabel>();
		m_MissionFailureDescription = m_MissionFailurePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>();
		m_PlanetSprite = m_MissionFailurePopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").GetComponent<UISprite>();
		ExplorationControl.SharedInstance().LoadSmallPlanetAtlas();
		m_PlanetSprite.GetComponent<UISprite>().atlas = ExplorationControl.SharedInstance().m_PlanetsSmallAtlas;
		m_PlanetSprite.spriteName = m_ExplorationMap.GetQuadrantSystemInfo().code + "_3";
		m_PlanetSprite.transform.localScale = Const.PLANET_IMAGES_SCALE;
		if (ScreenResolution.g_bIsiPadResolution)
		{
			m_MissionFailurePopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionFailurePopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionFailurePopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionFailurePopUp.transform.FindChild("Anchor - Top").transform.localScale = new Vector3(1f, 0.8f, 1f);
			m_MissionFailurePopUp.transform.FindChild("Anchor - Left").transform.localPosition = new Vector3(-768f, 0f, 1f);
			m_MissionFailurePopUp.transform.FindChild("Anchor - Right").transform.localPosition = new Vector3(766f, 0f, 1f);
			m_MissionFailurePopUp.transform.FindChild("Anchor - Top").transform.localPosition = new Vector3(0f, 360f, 1f);
		}
		m_MissionFailureTitle.text = m_MissionInfo.popupTitle;
		m_MissionFailurePlanetName.text = m_QuadrantSystemInfo.label.ToUpper();
		m_MissionFailureDescription.text = m_MissionInfo.failureDescription;
		m_MissionFailureDescription.fontSize = 50;
		m_MissionFailureAcceptButtonCollider = m_MissionFailurePopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();
	}

	/// <summary>
	/// Moves from the start pop-up to the selection pop-up; EVENT_FIRST then resets the selection
	/// count to 0 after this returns.
	/// </summary>
	public void OnClickMissionStartScreenAccept()
	{
		ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		UnityEngine.Object.Destroy(m_MissionPopUp);
		CreateMissionInfoPopUp();
	}

	/// <summary>
	/// Declines the mission: the map panel comes back, the start pop-up is destroyed and
	/// MissionControl stops this mission.
	/// </summary>
	public void OnClickMissionStartScreenReject()
	{
		ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
		UnityEngine.Object.Destroy(m_MissionPopUp);
		MissionControl.SharedInstance().StopMission(this);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_AbortMission, 1f, false, 1, -1);
	}

	/// <summary>
	/// Leaves the selection pop-up without engaging; the pending blink animations are removed
	/// first, and MissionControl then stops this mission.
	/// </summary>
	public void OnClickMissionInfoExit()
	{
		TextBlink.getSharedInstance().DestroyBlinkingAnimations();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
		UnityEngine.Object.Destroy(m_MissionInfoPopUp);
		MissionControl.SharedInstance().StopMission(this);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
	}

	/// <summary>
	/// Commits the selected officers and resolves the outcome at once; the timer only delays when
	/// the result is shown. Nothing is changed unless HUDdisplay reports the four costs as
	/// affordable.
	/// </summary>
	public void OnClickEngage()
	{
		if (HUDdisplay.CheckCostValues(m_MissionInfo.cost.command, m_MissionInfo.cost.research, m_MissionInfo.cost.power, m_MissionInfo.cost.badges))
		{
			// Selected rows are appended to the assigned list, so each engage adds the officers
			// picked at that moment.
			for (int i = 0; i < m_MissionOfficers.Count; i++)
			{
				if (m_MissionOfficers[i].m_bSelected)
				{
					m_AssignedOfficers.Add(m_MissionOfficers[i].GetAvatar());
					SessionManager.SharedInstance().SetOfficerOnMission(m_MissionOfficers[i].GetAvatar(), false);
				}
			}
			Hashtable hashtable = new Hashtable();
			hashtable.Add("Item_name", m_MissionInfo.label);
			hashtable.Add("Item_code", m_MissionInfo.code);
			hashtable.Add("Category", m_MissionInfo.categoryCode);
			hashtable.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Mission_Engage", hashtable);
			// Unity's integer Random.Range excludes its upper bound, so the roll is 1..100.
			int num = UnityEngine.Random.Range(1, 101);
			// After more than one earlier failure, or with a danger rate below 1, the roll is
			// added to the success rate. Success then needs only a rate above 0: a rate of 40 with
			// a roll of 70 gives 110 > 70.
			if (_FailureCount > 1 || _FailureRate < 1)
			{
				_SuccessRate += num;
			}
			bool isSuccess = false;
			// Otherwise the rate must strictly exceed the roll, so a rate of 60 wins on rolls
			// 1..59, 59 times in 100.
			if (_SuccessRate > num)
			{
				isSuccess = true;
			}
			else
			{
				isSuccess = false;
				_FailureCount++;
				m_MissionInfo.failureCount++;
			}
			m_MissionInfo.isSuccess = isSuccess;
			// The rolled result is saved with status "InProgress" together with the candidate
			// rows, before the costs are charged and the timer starts.
			SessionManager.SharedInstance().SaveExplorationMissionStatus(m_MissionInfo, m_ExplorationMap.GetQuadrantSystemInfo(), "InProgress", m_MissionOfficers);
			// Charges the same four amounts that CheckCostValues just checked.
			HUDdisplay.ChangeCostValues(false, m_MissionInfo.cost.command, m_MissionInfo.cost.research, m_MissionInfo.cost.power, m_MissionInfo.cost.badges);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
			UnityEngine.Object.Destroy(m_MissionInfoPopUp);
			m_PopUpType = PopUpType.NONE;
			m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_ACTIVE);
			// The mission timer runs for cost.time / 60 with integer division and carries
			// MissionInfo for its notification.
			m_ExplorationMap.SetMissionActiveTimer(TimerController.SharedInstance().AddTimer(m_MissionInfo.cost.time / 60, Const.NOTIFICATION_TYPE.EXPLORATION_MISSION, m_MissionInfo));
			m_isStarted = true;
		}
		else
		{
			// The selection pop-up's clip camera is disabled while OK pop-up 26 is shown;
			// EVENT_OKPOPUP_CLICKOK enables it again.
			UIController.camera_nui.transform.GetChild(0).transform.FindChild("MissionInfo/BottomAnchor/BoxPanel/OTClipCam").GetComponent<Camera>().enabled = false;
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups(26);
		}
	}

	/// <summary>
	/// Plays the confirm sound and raises EVENT_FB_POST_MESSAGE with a fixed description under the
	/// "description" key.
	/// </summary>
	public void OnClickShare()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
		string value = "Starfleet confirms: This system has been successfully explored in the Trexelian Expanse.";
		Hashtable hashtable = new Hashtable();
		hashtable.Add("description", value);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_POST_MESSAGE, hashtable);
	}

	/// <summary>
	/// Each bar has 20 sprites numbered from 1, one per 5 percent; value * 2 / 10 with integer
	/// division gives the number lit. A value of 47 lights sprites 1..9 and turns off 10..20, and
	/// 100 lights all 20. It needs the selection pop-up to exist.
	/// </summary>
	public void ChangeBars(int _valueSuccess, int _valueDanger)
	{
		for (int i = 1; i <= _valueSuccess * 2 / 10; i++)
		{
			if (i > 0)
			{
				m_MissionInfoPopUp.transform.FindChild("CenterAnchor/SuccessPanel/Success(G)" + i).GetComponent<UISprite>().enabled = true;
			}
		}
		for (int j = _valueSuccess * 2 / 10 + 1; j <= 20; j++)
		{
			if (j > 0)
			{
				m_MissionInfoPopUp.transform.FindChild("CenterAnchor/SuccessPanel/Success(G)" + j).GetComponent<UISprite>().enabled = false;
			}
		}
		for (int k = 1; k <= _valueDanger * 2 / 10; k++)
		{
			if (k > 0)
			{
				m_MissionInfoPopUp.transform.FindChild("CenterAnchor/DangerPanel/Danger(O)" + k).GetComponent<UISprite>().enabled = true;
			}
		}
		for (int l = _valueDanger * 2 / 10 + 1; l <= 20; l++)
		{
			if (l > 0)
			{
				m_MissionInfoPopUp.transform.FindChild("CenterAnchor/DangerPanel/Danger(O)" + l).GetComponent<UISprite>().enabled = false;
			}
		}
	}

	public MissionInfo GetMissionInfo()
	{
		return m_MissionInfo;
	}

	/// <summary>
	/// Returns the live list rather than a copy, so rows that callers add are hit-tested by
	/// EVENT_FIRST.
	/// </summary>
	public List<MissionOfficers> GetMissionOfficers()
	{
		return m_MissionOfficers;
	}

	public List<OfficerInfo> GetAssignedOfficers()
	{
		return m_AssignedOfficers;
	}

	public ExplorationMapMenuAction GetExplorationMap()
	{
		return m_ExplorationMap;
	}

	public PopUpType GetPopUpType()
	{
		return m_PopUpType;
	}

	/// <summary>
	/// Opens the shared character info panel for one officer row and hides the selection pop-up. It
	/// fills in the officer's stats, traits and model, and points the Back and Assign buttons at
	/// mission handlers on their original targets. The Assign label depends on whether the row can
	/// be selected, is already selected, or the selection is full.
	/// </summary>
	public void OnClickInfoIcon(MissionOfficers target)
	{
		OfficerInfo avatar = target.GetAvatar();
		m_MissionInfoPopUp.SetActive(false);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
		m_lblRank.text = avatar.GetOfficerRankString();
		m_lblCharacterName.text = avatar.label;
		m_lblGender.text = avatar.race + " " + avatar.genderString;
		// An ability description that is empty after trimming falls back to the fixed coming-soon
		// text.
		m_lblPvPAbility.text = ((avatar.AbiltyDescription.Trim().Length > 0) ? "Skirmish - " + avatar.AbiltyDescription : "Skirmish - Coming Soon to Skirmish");
		List<EventDelegate> list = new List<EventDelegate>();
		// Only the first original delegate's target is reused, so each original onClick list must
		// hold at least one delegate.
		list.Add(new EventDelegate(m_BackButtonOriginalDelegates[0].target, "OnClickMissionCharacterSelectBack"));
		m_ptrBackButton.GetComponent<UIButton>().onClick = list;
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(list[0]);
		List<EventDelegate> list2 = new List<EventDelegate>();
		list2.Add(new EventDelegate(m_AssignButtonOriginalDelegates[0].target, "OnClickMissionCharacterSelect"));
		m_ptrAssignButton.GetComponent<UIButton>().onClick = list2;
		Hashtable officerDetailsSession = SessionManager.SharedInstance().GetOfficerDetailsSession();
		// Codes from every key of the sick-officer table are flattened into one list, so a row
		// that cannot be selected reads INJURED when its code appears anywhere there, and ON
		// MISSION otherwise.
		Hashtable hashtable = officerDetailsSession["SickOfficers"] as Hashtable;
		List<string> list3 = new List<string>();
		foreach (string key in hashtable.Keys)
		{
			ArrayList arrayList = (ArrayList)hashtable[key];
			for (int i = 0; i < arrayList.Count; i++)
			{
				list3.Add(arrayList[i].ToString());
			}
		}
		if (!target.m_CanSelect)
		{
			if (list3.Contains(avatar.code))
			{
				m_lblBuyText.text = "INJURED";
			}
			else
			{
				m_lblBuyText.text = "ON MISSION";
			}
			m_ptrAssignButton.GetComponent<UIButton>().enabled = false;
		}
		else if (target.m_bSelected)
		{
			m_lblBuyText.text = "UNSELECT";
			m_ptrAssignButton.GetComponent<UIButton>().enabled = true;
		}
		else
		{
			m_lblBuyText.text = "SELECT";
			// When the selection is already full, SELECT is shown on a disabled button, so only
			// officers already selected can be changed from the panel.
			if (m_iSelectionCount == m_MissionInfo.noOfOfficers)
			{
				m_ptrAssignButton.GetComponent<UIButton>().enabled = false;
			}
			else
			{
				m_ptrAssignButton.GetComponent<UIButton>().enabled = true;
			}
		}
		// Command, research and power costs are hidden, and only the dilithium amount is filled
		// from the officer's badge cost.
		m_lblCostCommand.transform.parent.gameObject.SetActive(false);
		m_lblCostResearch.transform.parent.gameObject.SetActive(false);
		m_lblCostPower.transform.parent.gameObject.SetActive(false);
		m_lblCostDilithium.text = avatar.cost.badges.ToString();
		m_lblCombatNumeric.text = avatar.Combat.ToString();
		m_lblScienceNumeric.text = avatar.Science.ToString();
		m_lblEngineeringNumeric.text = avatar.Engineering.ToString();
		m_lblDiplomacyNumeric.text = avatar.Diplomacy.ToString();
		enableMaxOutTextIfReachedMaxTraitValue(avatar);
		// Each bar fills in proportion to Const.MAX_TRAITSVALUE, so a trait at half that maximum
		// fills the bar halfway.
		m_CombatBar.fillAmount = (float)avatar.Combat / (float)Const.MAX_TRAITSVALUE;
		m_ScienceBar.fillAmount = (float)avatar.Science / (float)Const.MAX_TRAITSVALUE;
		m_EngineeringBar.fillAmount = (float)avatar.Engineering / (float)Const.MAX_TRAITSVALUE;
		m_DiplomacyBar.fillAmount = (float)avatar.Diplomacy / (float)Const.MAX_TRAITSVALUE;
		m_ptrTraitsImposed.SetActive(true);
		m_ptrTraitsRelaxed.SetActive(true);
		m_lblLockedDescription.gameObject.SetActive(false);
		// The first trait goes to the Relaxed label and the second to the Imposed label. The first
		// index is read without a count check, so every officer must have at least one trait;
		// traits three and four are blanked when absent.
		m_lblTraitOne = m_ptrTraitsRelaxed.GetComponent<UILabel>();
		m_lblTraitOne.text = avatar.officerTraits[0].label + ":" + avatar.officerTraits[0].traitDescription;
		m_lblTraitTwo = m_ptrTraitsImposed.GetComponent<UILabel>();
		if (avatar.officerTraits.Count >= 2)
		{
			m_lblTraitTwo.text = avatar.officerTraits[1].label + ":" + avatar.officerTraits[1].traitDescription;
		}
		else
		{
			m_lblTraitTwo.text = string.Empty;
		}
		m_lblTraitThree = m_ptrThirdTrait.GetComponent<UILabel>();
		if (avatar.officerTraits.Count >= 3)
		{
			m_lblTraitThree.text = avatar.officerTraits[2].label + ":" + avatar.officerTraits[2].traitDescription;
		}
		else
		{
			m_lblTraitThree.text = string.Empty;
		}
		m_lblTraitFour = m_ptrFourthTrait.GetComponent<UILabel>();
		if (avatar.officerTraits.Count >= 4)
		{
			m_lblTraitFour.text = avatar.officerTraits[3].label + ":" + avatar.officerTraits[3].traitDescription;
		}
		else
		{
			m_lblTraitFour.text = string.Empty;
		}
		m_ptrCostActivePanel.SetActive(false);
		m_ptrCostInactivePanel.SetActive(true);
		// The discount tag is hidden only if the panel's parent has one.
		if (m_ptrCostInactivePanel.transform.parent.transform.FindChild("Discount_Tag") != null)
		{
			m_ptrCostInactivePanel.transform.parent.transform.FindChild("Discount_Tag").gameObject.SetActive(false);
		}
		// Besides the Back-button delegate added above, a second device-back delegate on
		// CharacterInfoClickAction is pushed here.
		UIController.GetSharedInstance().SetState(UIController.EUIState.VIPPurchaseButtonClick);
		EventDelegate item = new EventDelegate(UIController.GetSharedInstance().m_ptrOfficersInfoPanel.GetComponent<CharacterInfoClickAction>(), "OnClickMissionCharacterSelectBack");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(item);
		// Remembered so that EVENT_MISSION_SELECT knows which row the Assign button refers to.
		m_SelectedAvatarForInfoScreen = target;
		UIController.GetSharedInstance().m_ptrOfficerInfoLeftPanel.transform.FindChild("VIPRecruitArrows").gameObject.SetActive(false);
		m_OfficerImage = UIController.GetSharedInstance().m_ptrOfficerInfoLeftPanel;
		// Any stand or image left from an earlier open is destroyed first, so repeated opens do
		// not stack models.
		if (m_OfficerImage.transform.FindChild("AvatarStand") != null)
		{
			UnityEngine.Object.Destroy(m_OfficerImage.transform.FindChild("AvatarStand").gameObject);
		}
		if (m_OfficerImage.transform.FindChild("AvatarImage") != null)
		{
			UnityEngine.Object.Destroy(m_OfficerImage.transform.FindChild("AvatarImage").gameObject);
		}
		// The stand prefab is loaded from Resources, moved onto the NGUI layer and given the
		// officer's head frame, which is the avatar code with "_1" appended.
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/OfficerMaleStand")) as GameObject;
		gameObject.name = "AvatarStand";
		MainDriver.GetSharedInstance().ChangeLayer(gameObject.transform, LayerMask.NameToLayer("NGUI"));
		gameObject.transform.parent = m_OfficerImage.transform;
		gameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().frameName = avatar.avatarInfo.code + "_1";
		gameObject.transform.FindChild("Head").GetChild(0).GetComponent<OTSprite>().ForceUpdate();
		// The stand takes Avatar_01's local position but sits at z -50, and Avatar_01's sprite is
		// hidden so only the stand shows.
		Vector3 v = m_OfficerImage.transform.FindChild("Avatar_01").transform.localPosition;
		v.z = -50f;
		gameObject.transform.localPosition = v;
		m_OfficerImage.transform.FindChild("Avatar_01").GetComponent<UISprite>().enabled = false;
		gameObject.transform.localScale = new Vector3(5f, 5f, 5f);
		gameObject.SetActive(true);
		Hashtable hashtable2 = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		ArrayList arrayList2 = hashtable2["GenerationCodes"] as ArrayList;
		// Uses the officer's own generation key, or the session's officersDressCode when that key
		// is empty.
		string text = ((!(avatar.officerGeneration == string.Empty)) ? avatar.officerGeneration : SessionManager.SharedInstance().RetrieveHUDDetailsValue()["officersDressCode"].ToString());
		// The generation key indexes the "entities" table of entity group "oc89", and the entry's
		// code picks a uniform set. A gender of 0 selects the first name of each pair, and codes
		// outside the listed branches leave the stand's uniform unchanged.
		Hashtable entityCategoryEntry = (Hashtable)((Hashtable)MainDriver.g_hashEntityGroups["oc89"])["entities"];
		Hashtable hashtable3 = ((Hashtable)entityCategoryEntry)[text] as Hashtable;
		string text2 = hashtable3["code"].ToString();
		Generation gen = new Generation(hashtable3);
		string text3 = text2;
		if (text3 == "o882")
		{
			OfficerPanelInfo.SetUniformColour(gen, gameObject, avatar, (avatar.gender == 0) ? "officer" : "femaleofficer", (avatar.gender == 0) ? "officer_body" : "femaleofficer_body", true, false);
		}
		else if (text3 == "o932")
		{
			OfficerPanelInfo.SetUniformColour(gen, gameObject, avatar, (avatar.gender == 0) ? "TNG_male" : "TNG_female", (avatar.gender == 0) ? "TNG_Male" : "TNG_Female", false, false);
		}
		else if (text3 == "o1826")
		{
			OfficerPanelInfo.SetUniformColour(gen, gameObject, avatar, (avatar.gender == 0) ? "WOK_male" : "WOK_female", (avatar.gender == 0) ? "WOK_Male" : "WOK_Female", false, false);
		}
		else if (text3 == "o3187" || text3 == "o3925")
		{
			OfficerPanelInfo.SetUniformColour(gen, gameObject, avatar, (avatar.gender == 0) ? "VOY_male" : "VOY_female", (avatar.gender == 0) ? "VOY_Male" : "VOY_Female", false, true);
		}
	}

	/// <summary>
	/// Shows each trait's max-out label when that trait has reached Const.MAX_TRAITSVALUE and hides
	/// it otherwise, so labels left from a previous officer are reset.
	/// </summary>
	private void enableMaxOutTextIfReachedMaxTraitValue(OfficerInfo _officerInfo)
	{
		if (_officerInfo.Combat >= Const.MAX_TRAITSVALUE)
		{
			m_lblCombatMaxOut.gameObject.SetActive(true);
		}
		else
		{
			m_lblCombatMaxOut.gameObject.SetActive(false);
		}
		if (_officerInfo.Science >= Const.MAX_TRAITSVALUE)
		{
			m_lblScienceMaxOut.gameObject.SetActive(true);
		}
		else
		{
			m_lblScienceMaxOut.gameObject.SetActive(false);
		}
		if (_officerInfo.Engineering >= Const.MAX_TRAITSVALUE)
		{
			m_lblEngineeringMaxOut.gameObject.SetActive(true);
		}
		else
		{
			m_lblEngineeringMaxOut.gameObject.SetActive(false);
		}
		if (_officerInfo.Diplomacy >= Const.MAX_TRAITSVALUE)
		{
			m_lblDiplomacyMaxOut.gameObject.SetActive(true);
		}
		else
		{
			m_lblDiplomacyMaxOut.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles a row that can be selected. Whether it selects or deselects depends on the row's
	/// Selection_Enable sprite, not on m_bSelected. It adds or subtracts the officer's chances,
	/// clamps both rates to 0..100, redraws bars and labels, and recolours Engage. Rows that cannot
	/// be selected are ignored.
	/// </summary>
	public void OnClickSelect(MissionOfficers _missionOfficer)
	{
		if (_missionOfficer.m_CanSelect)
		{
			if (!_missionOfficer.infoItem.transform.FindChild("Selection_Enable").GetComponent<UISprite>().enabled)
			{
				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_OfficerSelectSound, 1f, false, 1, -1);
				_missionOfficer.m_bSelected = true;
				_missionOfficer.infoItem.transform.FindChild("Selection_Enable").GetComponent<UISprite>().enabled = true;
				_missionOfficer.infoItem.transform.FindChild("Text_Selection").GetComponent<UILabel>().text = "ASSIGNED";
				_SuccessRate += _missionOfficer._successChance;
				// Clamping keeps the rate in range: 90 plus an officer's 20 becomes 100.
				_SuccessRate = Mathf.Clamp(_SuccessRate, 0, 100);
				m_MissionSuccessRate.text = _SuccessRate + "%";
				_FailureRate += _missionOfficer._dangerChance;
				_FailureRate = Mathf.Clamp(_FailureRate, 0, 100);
				m_MissionDangerRate.text = _FailureRate + "%";
				ChangeBars(_SuccessRate, _FailureRate);
				m_iSelectionCount++;
				// Engage turns white with black text once the required count is reached, and grey
				// with red text below it; this is only visual, since EVENT_FIRST applies its own
				// count check.
				if (m_iSelectionCount >= m_MissionInfo.noOfOfficers)
				{
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage").GetComponent<UISprite>().color = Color.white;
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage/Text_Engage").GetComponent<UILabel>().color = Color.black;
				}
				else
				{
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage").GetComponent<UISprite>().color = new Color32(166, 166, 166, byte.MaxValue);
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage/Text_Engage").GetComponent<UILabel>().color = new Color32(201, 64, 36, byte.MaxValue);
				}
				m_iOfficerSelectedCount = m_iSelectionCount;
				m_MissionEngageCount.text = "ENGAGE (" + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers + ")";
				m_MissionNoOfSelectedOfficers.text = "SELECTED OFFICERS: " + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers;
			}
			else
			{
				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_OfficerDeselectSound, 1f, false, 1, -1);
				_missionOfficer.m_bSelected = false;
				_missionOfficer.infoItem.transform.FindChild("Selection_Enable").GetComponent<UISprite>().enabled = false;
				_missionOfficer.infoItem.transform.FindChild("Text_Selection").GetComponent<UILabel>().text = "UNASSIGNED";
				_SuccessRate -= _missionOfficer._successChance;
				_SuccessRate = Mathf.Clamp(_SuccessRate, 0, 100);
				m_MissionSuccessRate.text = _SuccessRate + "%";
				_FailureRate -= _missionOfficer._dangerChance;
				_FailureRate = Mathf.Clamp(_FailureRate, 0, 100);
				m_MissionDangerRate.text = _FailureRate + "%";
				ChangeBars(_SuccessRate, _FailureRate);
				m_iSelectionCount--;
				if (m_iSelectionCount >= m_MissionInfo.noOfOfficers)
				{
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage").GetComponent<UISprite>().color = Color.white;
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage/Text_Engage").GetComponent<UILabel>().color = Color.black;
				}
				else
				{
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage").GetComponent<UISprite>().color = new Color32(166, 166, 166, byte.MaxValue);
					m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage/Text_Engage").GetComponent<UILabel>().color = new Color32(201, 64, 36, byte.MaxValue);
				}
				m_iOfficerSelectedCount = m_iSelectionCount;
				m_MissionEngageCount.text = "ENGAGE (" + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers + ")";
				m_MissionNoOfSelectedOfficers.text = "SELECTED OFFICERS: " + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers;
			}
		}
	}

	/// <summary>
	/// Deselects a row only if its Selection_Enable sprite is on, reversing the rate changes and
	/// updating labels and Engage colours; unlike OnClickSelect it does not check m_CanSelect.
	/// </summary>
	public void OnClickUnselect(MissionOfficers _missionOfficer)
	{
		if (_missionOfficer.infoItem.transform.FindChild("Selection_Enable").GetComponent<UISprite>().enabled)
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_OfficerDeselectSound, 1f, false, 1, -1);
			_missionOfficer.m_bSelected = false;
			_missionOfficer.infoItem.transform.FindChild("Selection_Enable").GetComponent<UISprite>().enabled = false;
			_missionOfficer.infoItem.transform.FindChild("Text_Selection").GetComponent<UILabel>().text = "UNASSIGNED";
			_SuccessRate -= _missionOfficer._successChance;
			_SuccessRate = Mathf.Clamp(_SuccessRate, 0, 100);
			m_MissionSuccessRate.text = _SuccessRate + "%";
			_FailureRate -= _missionOfficer._dangerChance;
			_FailureRate = Mathf.Clamp(_FailureRate, 0, 100);
			m_MissionDangerRate.text = _FailureRate + "%";
			ChangeBars(_SuccessRate, _FailureRate);
			m_iSelectionCount--;
			if (m_iSelectionCount >= m_MissionInfo.noOfOfficers)
			{
				m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage").GetComponent<UISprite>().color = Color.white;
				m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage/Text_Engage").GetComponent<UILabel>().color = Color.black;
			}
			else
			{
				m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage").GetComponent<UISprite>().color = new Color32(166, 166, 166, byte.MaxValue);
				m_MissionInfoPopUp.transform.FindChild("BottomAnchor/Menu/Engage/Text_Engage").GetComponent<UILabel>().color = new Color32(201, 64, 36, byte.MaxValue);
			}
			m_iOfficerSelectedCount = m_iSelectionCount;
			m_MissionEngageCount.text = "ENGAGE (" + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers + ")";
			m_MissionNoOfSelectedOfficers.text = "SELECTED OFFICERS: " + m_iOfficerSelectedCount + "/" + m_MissionInfo.noOfOfficers;
		}
	}

	/// <summary>
	/// Registers this instance for the five events handled in Event_Handler_Callback; the full
	/// constructors call it once each.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_OKPOPUP_CLICKOK, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MISSION_SELECT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MISSION_SELECT_BACK, this);
	}

	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_OKPOPUP_CLICKOK, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MISSION_SELECT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MISSION_SELECT_BACK, this);
	}

	/// <summary>
	/// Dispatches the registered events: taps are hit-tested against whichever pop-up is live,
	/// timer destruction ends the tap lockout, and the info panel's select and back actions return
	/// to the selection pop-up.
	/// </summary>
	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
		case EventId.EVENT_FIRST:
			// Taps are ignored entirely while the short lockout timer set on returning from the
			// info panel is alive.
			if (m_ButtonsInactiveTimer != null)
			{
				break;
			}
			// The data is a screen-space Vector2. It is turned into a world point through the NGUI
			// camera, pulled back 1.5 units on z and cast along +z, and a miss ends handling.
			Vector2 vector = (Vector2)data;
			Vector3 vector2 = UIController.camera_nui.ScreenToWorldPoint(vector);
			vector2.z -= 1.5f;
			RaycastHit hitInfo;
			if (!Physics.Raycast(vector2, Vector3.forward, out hitInfo))
			{
				break;
			}
			// The selection count is reset after the accept handler has built the selection
			// pop-up.
			if (hitInfo.collider == m_MissionStartAcceptButtonCollider)
			{
				OnClickMissionStartScreenAccept();
				m_iSelectionCount = 0;
			}
			else if (hitInfo.collider == m_MissionStartRejectButtonCollider)
			{
				OnClickMissionStartScreenReject();
			}
			else if (hitInfo.collider == m_MissionInfoExitButtonCollider)
			{
				OnClickMissionInfoExit();
			}
			// Each officer row is checked: its info button opens the panel, and tapping the row
			// toggles it while below the limit. At or above the limit a tap can only deselect an
			// already selected row.
			foreach (MissionOfficers mission_officer in m_MissionOfficers)
			{
				if (hitInfo.collider == mission_officer.m_InfoButtonCollider)
				{
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_InfoTap, 1f, false, 1, -1);
					OnClickInfoIcon(mission_officer);
					continue;
				}
				if (hitInfo.collider.gameObject == mission_officer.infoItem && m_iSelectionCount < m_MissionInfo.noOfOfficers)
				{
					if (!mission_officer.infoItem.transform.FindChild("Selection_Enable").GetComponent<UISprite>().enabled)
					{
						OnClickSelect(mission_officer);
					}
					else
					{
						OnClickUnselect(mission_officer);
					}
					continue;
				}
				if (hitInfo.collider.gameObject == mission_officer.infoItem && m_iSelectionCount >= m_MissionInfo.noOfOfficers)
				{
					if (mission_officer.infoItem.transform.FindChild("Selection_Enable").GetComponent<UISprite>().enabled)
					{
						OnClickUnselect(mission_officer);
					}
					continue;
				}
			}
			// Engage is honoured only when the selected count equals the required count exactly.
			if (hitInfo.collider == m_MissionInfoEngageButtonCollider && m_iOfficerSelectedCount == m_MissionInfo.noOfOfficers)
			{
				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
				OnClickEngage();
			}
			// Accepting the success pop-up returns the system to MISSION_READY and drops the first
			// remaining task. It saves the system as explored and grants skill points to each
			// assigned officer before firing EVENT_MISSION_ACCEPT_CLICK. Unlike the failure branch
			// it does not call StopMission.
			if (hitInfo.collider == m_MissionSuccessAcceptButtonCollider)
			{
				ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();
				UnityEngine.Object.Destroy(m_MissionSuccessPopUp);
				m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_READY);
				m_ExplorationMap.GetRemainingTasks().RemoveAt(0);
				SessionManager.SharedInstance().SaveQuadrantSystemStatus(m_ExplorationMap, "statusExplored");
				Hashtable hashtable = new Hashtable();
				hashtable.Add("officerList", m_AssignedOfficers);
				hashtable.Add("mission", this);
				for (int i = 0; i < m_AssignedOfficers.Count; i++)
				{
					OfficerInfo officerInfo = m_AssignedOfficers[i];
					// Only the mission's skill is raised, clamped to 0..300, so 290 plus a
					// 25-point reward saves 300; an unknown skill type saves the officer
					// unchanged.
					switch (m_MissionInfo.skillType)
					{
					case "Science":
						officerInfo.Science += m_MissionInfo.skillPointsReward;
						officerInfo.Science = Mathf.Clamp(officerInfo.Science, 0, 300);
						break;
					case "Engineering":
						officerInfo.Engineering += m_MissionInfo.skillPointsReward;
						officerInfo.Engineering = Mathf.Clamp(officerInfo.Engineering, 0, 300);
						break;
					case "Combat":
						officerInfo.Combat += m_MissionInfo.skillPointsReward;
						officerInfo.Combat = Mathf.Clamp(officerInfo.Combat, 0, 300);
						break;
					case "Diplomacy":
						officerInfo.Diplomacy += m_MissionInfo.skillPointsReward;
						officerInfo.Diplomacy = Mathf.Clamp(officerInfo.Diplomacy, 0, 300);
						break;
					}
					SessionManager.SharedInstance().SaveOfficerDetails(officerInfo);
				}
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_ACCEPT_CLICK, hashtable);
				// While the intro mission is unfinished and the tutorial index is below 8, both
				// Accept branches switch the tutorial to the ship tutorial and advance it.
				if (!MainDriver.g_bIsIntroMissionFinished && TutorialController.getSharedInstance().getCurrentTutorialIndex() < 8)
				{
					TutorialController.getSharedInstance().setIsChallengeTutorial(false);
					TutorialController.getSharedInstance().setIsNewChallengeTutorial(false);
					TutorialController.getSharedInstance().setIsShipTutorial(true);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
				}
			}
			// Accepting the failure pop-up makes the first injureOfficers assigned officers sick,
			// each with a healing timer of Const.g_SOfficerHealing_Time. It then closes the
			// pop-up, readies the system and stops the mission. injureOfficers must not exceed the
			// assigned count, because indexing past the end throws.
			if (hitInfo.collider == m_MissionFailureAcceptButtonCollider)
			{
				ExplorationControl.SharedInstance().UnloadSmallPlanetAtlas();
				for (int j = 0; j < m_MissionInfo.injureOfficers; j++)
				{
					OfficerInfo officerInfo2 = m_AssignedOfficers[j];
					if (officerInfo2 != null)
					{
						int num = Const.g_SOfficerHealing_Time;
						// An existing avatar is reused when one matches the officer code;
						// otherwise one is created from "category-code". Either way it is added to
						// both CharacterControl lists.
						Avatar avatarByOfficerCode = Avatar.GetAvatarByOfficerCode(officerInfo2.code);
						if (avatarByOfficerCode == null)
						{
							avatarByOfficerCode = CharacterControl.SharedInstance().InitAvatar(officerInfo2.categoryCode + "-" + officerInfo2.code, true);
						}
						CharacterControl.SharedInstance().m_pszOfficerAvatarList.Add(avatarByOfficerCode);
						CharacterControl.SharedInstance().m_pszAvatarList.Add(avatarByOfficerCode);
						avatarByOfficerCode.m_ptrOfficerHealtimer = TimerController.SharedInstance().AddTimer(num, Const.NOTIFICATION_TYPE.NONE, null);
						avatarByOfficerCode.SetAvatarAsSick(true);
						SessionManager.SharedInstance().SaveOfficerProcessTime(officerInfo2);
					}
				}
				UnityEngine.Object.Destroy(m_MissionFailurePopUp);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
				m_ExplorationMap.SetSystemStatus(ESystemStatus.MISSION_READY);
				MissionControl.SharedInstance().StopMission(this);
				if (!MainDriver.g_bIsIntroMissionFinished && TutorialController.getSharedInstance().getCurrentTutorialIndex() < 8)
				{
					TutorialController.getSharedInstance().setIsChallengeTutorial(false);
					TutorialController.getSharedInstance().setIsNewChallengeTutorial(false);
					TutorialController.getSharedInstance().setIsShipTutorial(true);
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
				}
			}
			break;
		// Clears whichever stored timer matches the destroyed one; clearing the buttons timer ends
		// the tap lockout.
		case EventId.EVENT_TIMER_DESTROYED:
			if (m_MissionBackGroundTimer != null && m_MissionBackGroundTimer == (Timer)data)
			{
				m_MissionBackGroundTimer = null;
			}
			if (m_ButtonsInactiveTimer != null && m_ButtonsInactiveTimer == (Timer)data)
			{
				m_ButtonsInactiveTimer = null;
			}
			break;
		// Re-enables the selection pop-up's clip camera after the not-affordable OK pop-up closes,
		// if the selection pop-up still exists.
		case EventId.EVENT_OKPOPUP_CLICKOK:
			if (UIController.camera_nui.transform.GetChild(0).transform.FindChild("MissionInfo/BottomAnchor/BoxPanel/OTClipCam") != null)
			{
				UIController.camera_nui.transform.GetChild(0).transform.FindChild("MissionInfo/BottomAnchor/BoxPanel/OTClipCam").GetComponent<Camera>().enabled = true;
			}
			break;
		// Returns from the info panel through its Assign button. It removes the officer model and
		// restores the MissionInfoScreen state, shows the selection pop-up again and toggles the
		// remembered row. With room left OnClickSelect runs, which itself deselects a row already
		// selected; when full the row is deselected.
		case EventId.EVENT_MISSION_SELECT:
			if (m_PopUpType == PopUpType.Mission_CharacterSelect)
			{
				m_OfficerImage = UIController.GetSharedInstance().m_ptrOfficerInfoLeftPanel;
				if (m_OfficerImage.transform.FindChild("AvatarStand") != null)
				{
					UnityEngine.Object.Destroy(m_OfficerImage.transform.FindChild("AvatarStand").gameObject);
				}
				UIController.GetSharedInstance().SetState(UIController.EUIState.MissionInfoScreen);
				m_MissionInfoPopUp.SetActive(true);
				if (m_iSelectionCount < m_MissionInfo.noOfOfficers)
				{
					OnClickSelect(m_SelectedAvatarForInfoScreen);
				}
				else if (m_iSelectionCount >= m_MissionInfo.noOfOfficers)
				{
					OnClickUnselect(m_SelectedAvatarForInfoScreen);
				}
				m_ButtonsInactiveTimer = TimerController.SharedInstance().AddTimer(0.5f, Const.NOTIFICATION_TYPE.NONE, null);
			}
			break;
		// Returns from the info panel without changing the selection, then starts the same 0.5 tap
		// lockout.
		case EventId.EVENT_MISSION_SELECT_BACK:
			if (m_PopUpType == PopUpType.Mission_CharacterSelect)
			{
				m_OfficerImage = UIController.GetSharedInstance().m_ptrOfficerInfoLeftPanel;
				if (m_OfficerImage.transform.FindChild("AvatarStand") != null)
				{
					UnityEngine.Object.Destroy(m_OfficerImage.transform.FindChild("AvatarStand").gameObject);
				}
				SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
				UIController.GetSharedInstance().SetState(UIController.EUIState.MissionInfoScreen);
				m_MissionInfoPopUp.SetActive(true);
				m_ButtonsInactiveTimer = TimerController.SharedInstance().AddTimer(0.5f, Const.NOTIFICATION_TYPE.NONE, null);
			}
			break;
		}
	}

	/// <summary>
	/// Fills the command, research and power cost labels. A cost above the player's current amount
	/// blinks through TextBlink under its colour group, a zero cost leaves the label empty, and any
	/// other cost is shown as plain text. For example a command cost of 50 with 30 held blinks
	/// "50".
	/// </summary>
	public void displayMissionCostDetails(Cost _cost, Transform _parentObject)
	{
		Transform transform = _parentObject.FindChild("Yellow");
		transform.gameObject.SetActive(true);
		UILabel component = transform.FindChild("Cost_Command").GetComponent<UILabel>();
		Transform transform2 = _parentObject.FindChild("Blue");
		UILabel component2 = transform2.FindChild("Cost_Research").GetComponent<UILabel>();
		Transform transform3 = _parentObject.FindChild("Red");
		UILabel component3 = transform3.FindChild("Cost_Power").GetComponent<UILabel>();
		if (HUDdisplay.g_iCommand < _cost.command)
		{
			TextBlink.getSharedInstance().setParentObject(transform);
			TextBlink.getSharedInstance().playBlinkAnimation(_cost.command.ToString(), component);
		}
		else if (_cost.command == 0)
		{
			component.text = string.Empty;
		}
		else
		{
			component.text = _cost.command.ToString();
		}
		if (HUDdisplay.g_iResearch < _cost.research)
		{
			TextBlink.getSharedInstance().setParentObject(transform2);
			TextBlink.getSharedInstance().playBlinkAnimation(_cost.research.ToString(), component2);
		}
		else if (_cost.research == 0)
		{
			component2.text = string.Empty;
		}
		else
		{
			component2.text = _cost.research.ToString();
		}
		if (HUDdisplay.g_iPower < _cost.power)
		{
			TextBlink.getSharedInstance().setParentObject(transform3);
			TextBlink.getSharedInstance().playBlinkAnimation(_cost.power.ToString(), component3);
		}
		else if (_cost.power == 0)
		{
			component3.text = string.Empty;
		}
		else
		{
			component3.text = _cost.power.ToString();
		}
	}

	/// <summary>
	/// Re-checks the three cost labels against current resources and returns true only when none is
	/// still unaffordable. A blink clone's Text child, when present, supplies the amount instead of
	/// the plain label. An empty amount counts as affordable, while text that int.Parse cannot read
	/// throws.
	/// </summary>
	public bool refreshMissionCostDetails(Transform _parentObject)
	{
		bool result = false;
		bool flag = true;
		bool flag2 = true;
		bool flag3 = true;
		Transform transform = _parentObject.FindChild("Yellow");
		UILabel component = transform.FindChild("Cost_Command").GetComponent<UILabel>();
		string text = component.text;
		if (transform.FindChild("Text Blink(Clone)") != null)
		{
			GameObject gameObject = transform.FindChild("Text Blink(Clone)").gameObject;
			UILabel component2 = gameObject.transform.FindChild("Text").GetComponent<UILabel>();
			if ((bool)component2)
			{
				text = component2.text;
			}
		}
		Transform transform2 = _parentObject.FindChild("Blue");
		UILabel component3 = transform2.FindChild("Cost_Research").GetComponent<UILabel>();
		string text2 = component3.text;
		if (transform2.FindChild("Text Blink(Clone)") != null)
		{
			GameObject gameObject2 = transform2.FindChild("Text Blink(Clone)").gameObject;
			UILabel component4 = gameObject2.transform.FindChild("Text").GetComponent<UILabel>();
			if ((bool)component4)
			{
				text2 = component4.text;
			}
		}
		Transform transform3 = _parentObject.FindChild("Red");
		UILabel component5 = transform3.FindChild("Cost_Power").GetComponent<UILabel>();
		string text3 = component5.text;
		if (transform3.FindChild("Text Blink(Clone)") != null)
		{
			GameObject gameObject3 = transform3.FindChild("Text Blink(Clone)").gameObject;
			UILabel component6 = gameObject3.transform.FindChild("Text").GetComponent<UILabel>();
			if ((bool)component6)
			{
				text3 = component6.text;
			}
		}
		// Once affordable, TextBlink is pointed at this group and asked to remove it, and a
		// non-zero amount is written back to the plain label. Command "50" with 60 held restores
		// "50", while power "20" with 10 held makes the result false.
		if (text != null && text.Length != 0)
		{
			if (HUDdisplay.g_iCommand >= int.Parse(text))
			{
				TextBlink.getSharedInstance().setParentObject(transform);
				TextBlink.getSharedInstance().removeParentObject();
				if (int.Parse(text) != 0)
				{
					component.text = text;
				}
			}
			else
			{
				flag = false;
			}
		}
		if (text2 != null && text2.Length != 0)
		{
			if (HUDdisplay.g_iResearch >= int.Parse(text2))
			{
				TextBlink.getSharedInstance().setParentObject(transform2);
				TextBlink.getSharedInstance().removeParentObject();
				if (int.Parse(text2) != 0)
				{
					component3.text = text2;
				}
			}
			else
			{
				flag3 = false;
			}
		}
		if (text3 != null && text3.Length != 0)
		{
			if (HUDdisplay.g_iPower >= int.Parse(text3))
			{
				TextBlink.getSharedInstance().setParentObject(transform3);
				TextBlink.getSharedInstance().removeParentObject();
				if (int.Parse(text3) != 0)
				{
					component5.text = text3;
				}
			}
			else
			{
				flag2 = false;
			}
		}
		if (flag && flag3 && flag2)
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Formats a second count as hours, minutes and seconds with at least two digits each. Total
	/// hours are not wrapped at 24, so 93784 seconds gives "26:03:04".
	/// </summary>
	private string GetFormattedTimeRemaining(int seconds)
	{
		TimeSpan timeSpan = new TimeSpan(0, 0, 0, seconds, 0);
		int totalHours = (int)timeSpan.TotalHours;
		return string.Format("{0:D2}:{1:D2}:{2:D2}", totalHours, timeSpan.Minutes, timeSpan.Seconds);
	}
}
