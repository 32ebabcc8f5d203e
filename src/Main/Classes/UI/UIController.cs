/*
 * Holds the state of the game's menu layer: references to panels, buttons, cameras and info
 * components, lists and lookups of room, store, training and assignment data, and booleans that
 * record where the player came from. The EUIState enum names the screens and menus used as states,
 * and m_eState together with oldState holds them. Field initializers run before the constructor
 * body, so every collection that has an initializer already exists when the constructor calls
 * SetState. The constructor then resets the state to None. If no root object is set yet, it finds
 * the "GameUI" scene object and enables achievement display. Static fields such as the cameras,
 * the scroll views and m_bIsFromShipView are shared by every instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;


public partial class UIController : IEventListener {

    /// <summary>
    /// Root of the menu hierarchy. It has no initializer, so it starts null, and the constructor
    /// looks it up by name when it is still null.
    /// </summary>
    public GameObject m_ptrGameObject;//game object
    private  UICenterOnChild m_ptrCenterOnChild;//center
    /// <summary>
    /// Starts at the enum default, None, which is the first member and has value 0. The constructor
    /// then sets None again through SetState.
    /// </summary>
    private  EUIState m_eState;//Current state to set the panel
    public GameObject m_ptrdeviceBackbutton;//back button
    public  PopUp m_ptrIpopUp;
    public  NativePopups m_ptrINativePopUp;

    //----------------------------------------------------------

    public static Camera camera_main; //camera  
    /// <summary>
    /// Static, so one reference is shared by all instances. It starts null and must be assigned
    /// before use.
    /// </summary>
    public static Camera camera_nui = null;
    private static int m_iMainCameraCullingMask = 0;

    //------------------------------------------------------------
    private OfficersItem m_ptrIOfficers;
    public OfficerPanelInfo m_ptrIOfficerpanelInfo;//officer info center
    public RoomScreenInfo m_ptrIScreenInfo;//roominfo
    public SpecialRoomScreen m_ptrISpecialScreenInfo;
    public PvPStoreShipInfo m_ptrIPvPShipInfo;
    public PvPStoreShipsScreenDetails m_ptrIPvPShipsScreen;
    //--------------------------------------------------------------
    public List<BaseRoom> m_pszBaseRooms = new List<BaseRoom>();

    /// <summary>
    /// Maps each scroll item to the room it shows, so one item can point to only one room. Adding
    /// an existing key with Add throws, while assigning through the indexer replaces the old room.
    /// </summary>
    private Dictionary<ScrollItem, BaseRoom> m_pszRoomsScroll = new Dictionary<ScrollItem, BaseRoom>();
    /// <summary>
    /// Follows the same one-entry-per-key rule, pairing each store item with its data.
    /// </summary>
    private Dictionary<PVPStoreItem, PVPStoreItemData> m_pszStoreItemsDict = new Dictionary<PVPStoreItem, PVPStoreItemData>();
    public List<OfficerTrainingInfo> m_pszOfficerTrainingInfos = new List<OfficerTrainingInfo>();
    public List<ShipCapabilities> m_pszShipCapabilites = new List<ShipCapabilities>();

    public List<AssignmentsStructData> m_pszAssignmentsData = new List<AssignmentsStructData>();

    public bool isDilithiumUsageOn = true;
    /// <summary>
    /// The three notification switches below all start enabled, so every notification type is on
    /// until something turns it off.
    /// </summary>
    public bool g_bIsTasksNotificationTypeStatus = true;
    public bool g_bIsAllNotificationTypeStatus = true;
    public bool g_bIsExplorationNotificationTypeStatus = true;
    /// <summary>
    /// Holds text rather than a bool and starts as "0", so any test of it must compare strings.
    /// </summary>
    public string m_sUnlockHolodeckOnlyWithDilithium = "0";
    /// <summary>
    /// Keyed by EUIState, so it keeps at most one EventDelegate per state. Because ApplicationMenu
    /// and MainMenu share one value, they also share one entry.
    /// </summary>
    public Dictionary<EUIState, EventDelegate> m_pszEventdelegateSave = new Dictionary<EUIState, EventDelegate>();
    private List<GameObject> m_PreviousState = new List<GameObject>();
    /// <summary>
    /// A non-generic Hashtable whose keys and values are plain objects. Reads need a cast, and
    /// reading a missing key returns null instead of throwing.
    /// </summary>
    private Hashtable m_pszSetpreviousState = new Hashtable();
    //-----------------------------------------
    public GameObject m_ptrMainMenu;//main menu panel
    public GameObject m_ptrStorePanel;
    private GameObject m_ptrExplorationMapMenu;//expolaration map menu
    public GameObject m_ptrChallengeMenu_1_4_0;
    public GameObject m_ptrChallengeMenu_1_5_0;
    public GameObject m_ptrFederationRoom;//federation room
    private GameObject m_ptrTrexilianCantina;//trex
    public GameObject m_ptrStarBase;//star base
    private GameObject m_ptrMaprootObject;//probing object
    private GameObject m_ptrMiniGameShip;
    private GameObject m_ptrTeleportingGrid;


    //---------------------------------------------
    public GameObject m_ptrOfficerTrainingInfoPanel;
    public GameObject m_ptrOfficerTrainingPanel;
    public GameObject m_ptrNextGenerationShipInfo;
    public GameObject m_ptrBoostactive;
    public GameObject m_ptrBoostInactive;
    public GameObject m_ptrHolodeckRoommenuPanel;
    public GameObject m_ptrVIPofficersPanel;
    public GameObject m_ptrEmptyRoomClickMenu;//empty room click meny
    public GameObject m_ptrEmptyRoomClickMenu_PVP;//empty room click meny
    public GameObject m_ptrMainMenuBottomPanel;//bottom panel
    public GameObject m_ptrMainMenuBottomRightPanel;//right panel
    public GameObject m_ptrMainMenuBottomRightPanelBG;//right panel bg
    public GameObject m_ptrMainMenuBottomRightPanelBG1;//right panel bg
    public GameObject m_ptrbtnInfo;//info button
    public GameObject m_ptrbtnUpgrade;//upgrade button

    //===================Work Schedule Timer=============
    public GameObject m_ptrWorkScheduleCompleteTime;
    public GameObject m_ptrWorkScheduleText;
    //------------------------------------------
    //------pop up Menu----------
    public GameObject m_ptrPopupMenu;
    public GameObject m_ptrPopupMenuPanel;
    private GameObject m_ptrTileMap;//tilemap
    public GameObject m_ptrMoveMenu;//move
    private GameObject m_ptrRoomtext;
    //--------------------------------------
    public GameObject m_ptrStaticRoomsMenu;//Standard Rooms
    public GameObject m_ptrTrainRoomsMenu;//Training Rooms
    public GameObject m_ptrUpgradeMenu;//upgrade
    public GameObject m_ptrConstructRoomsMenu;//construction
    public GameObject m_ptrRoomScreenInfo;//roominfo
    public GameObject m_ptrPvPStoreShipInfo;
    public GameObject m_ptrPvPStoreShipsScreen;
    public GameObject m_ptrRoomDestructionPanel;//RoomDestruction
    private GameObject m_ptrRoomConstructTime;
    /// <summary>
    /// These six scroll views are static, so they are shared by all instances and outlive any
    /// single one. A reference to a destroyed Unity object compares equal to null under Unity's
    /// overloaded ==.
    /// </summary>
    private static GameObject m_ptrScrollviewforOperations;//Operations ScrollView
    private static GameObject m_ptrScrollviewforPersonnel;//Personnel ScrollView
    private static GameObject m_ptrScrollviewforScience;//Science ScrollView
    private static GameObject m_ptrScrollviewforSecurity;//Security ScrollView
    private static GameObject m_ptrScrollviewforShips;//Ships ScrollView
    private static GameObject m_ptrScrollviewforCards;//Cards ScrollView
    public GameObject m_ptrCharacterInfoBottom;//character info bottom panel
    public GameObject m_ptrCharacterInfoRecruit;//character info recruit panel
    public GameObject m_ptrCharacterInfoSick;//character info sick panel
    public GameObject m_ptrCharacterInfoVIPBottom;//charcter info recruit panel - VIP
    //----------------
    private  GameObject m_ptrRecruitArrows;//up and down arrows for the officer scroll in recruit panel
    private GameObject m_ptrOfficerArrows;//up and down arrows for the officer scroll inofficers panel
    private GameObject m_ptrVIPRecruitArrows;
    public GameObject m_ptrPanelProbing;//probing panel
    public GameObject m_ptrPanelUnexplored;//unexplored panel
    private GameObject m_ptrOfficersScreen;//officers screen

    private GameObject m_ptrGridOperations;//Operations panel
    private GameObject m_ptrGridPersonnel;//Personnel panel
    private GameObject m_ptrGridScience;//science panel
    private GameObject m_ptrGridSecurity;//security panel
    private GameObject m_ptrGridShips;//ships panel
    private GameObject m_ptrGridCards;//cards panel
    private GameObject m_ptrOfficersBottomPanel;//officers bottom panel
    public GameObject m_ptrOfficersInfoPanel;//officers info panel

    private GameObject m_ptrAvatrTrain;//avatr training
    private GameObject m_ptrUpgradeTime;//upgrade time for every room
    private GameObject m_ptrRepairTime;//repair time
    private GameObject m_ptrNoOfficersPanel;//no officers panel
    private GameObject m_ptrIconmediPack;//icon chmdi
    private GameObject m_ptrIconfire;//icon fire
    public GameObject m_ptrOfficerInfoCenterPanel;//officer info center panel
    public GameObject m_ptrOfficerInfoLeftPanel;//officer info left panel
    public GameObject m_ptrFleetPanel;//fleet panel

    private GameObject m_ptrCommandPanel;//command panel
    private GameObject m_ptrResearchPanel;//research panel
    private GameObject m_ptrPowerPanel;//power panel
    private GameObject m_ptrFleetBadgePanel;//icon badge

    private GameObject m_ptrMenu;//menu
    private GameObject m_ptrMenuSettings;
    public GameObject m_ptrMenuSocial;
    public GameObject m_ptrAssignmentsPanel;//assignments panel
    private GameObject m_ptrCredits;//applause
    private GameObject m_ptrContactUs;//contact US
    private GameObject m_ptrGallery;

    private GameObject m_ptrDilithiumPanel;//dilithium
    private GameObject m_ptrSickOfficersPanel;//officer sick panel
    private GameObject m_ptrSendMessagePanel;//send message
    private GameObject m_ptrNotificationsPanel;//notifications
    public GameObject m_ptrSickCrewPanel;//crew sick panel

    public GameObject g_ptrRateTheAppPanel;
    public GameObject m_ptrNextGenerationScreen;//beta
    public GameObject g_ptrProcessingBar;//Processing beta

    public GameObject m_ptrSpecialRoomScreenInfo;//SPecial room screen info

    private GameObject m_ptrMenuBtnOperations;//menu operation
    private GameObject m_ptrMenuBtnPersonnel;//menu perssonnel
    private GameObject m_ptrMenuBtnScience;//menu in science
    private GameObject m_ptrMenuBtnSecurity;//menu in security
    private GameObject m_ptrMenuBtnShips;//menu in ship
    private GameObject m_ptrMenuBtnCards;//menu in card
    private GameObject m_ptrProbesbtn;//probe
    private GameObject m_ptrShipviewbtn;//ship view
    private GameObject m_ptrExplorationbtn;//exploration btn
    public GameObject m_ptrMiniGamePlaybtn;//minigame play button
    public GameObject m_ptrMiniGameExitbtn;//minig exit btn
    public GameObject m_ptrLcarsdisablebtn;//lcars disable
    public GameObject m_ptrLcarsEnablebtn;//lcars enable
    public GameObject m_ptrMiniGamePlaybtndisable;//minigame play disable
    public GameObject m_ptrScreenShotCam;//screenshot
    public GameObject m_ptrAimSymbol;
    public GameObject m_ptrMinigameExitSymbol;
    public GameObject m_ptrFreeDilithiumBtn;
    public GameObject m_ptreFreeDilSymbol;
    public GameObject m_ptrVideoAdSymbol;
    public GameObject m_ptrOfficersbtn;//officers button
    public GameObject m_ptrActivecrewbtn;//active officers button

    private GameObject m_ptrUniformsPanel;//uniformes panel
    private GameObject m_ptrShipPanel;
    private GameObject m_ptrAchievementPanel;//acieevement panel

    private GameObject m_ptrcommandbtn;//command button
    private GameObject m_ptrresearchbtn;//research button
    private GameObject m_ptrpowerbtn;//power button
    private GameObject m_ptrdilithiumbtn;//dilithium button
    private GameObject m_ptrfleetbadgebtn;//fleet badge button
    private GameObject m_ptrmenubtn;//menu button
    private GameObject m_ptrStorebtn;//Store button
    private GameObject m_ptrShipseriesScreen;//ship serie screen
    private GameObject m_ptrbtnAssignment;//assignment button
    private GameObject m_ptrBtnActiveCrew;//button active crew
    private GameObject m_ptrBtnXpCount;//xp button
    private GameObject m_ptrBtnXpCount1;//xpcount button
    private GameObject m_ptrBtnCamera;//camera button
    private GameObject m_ptrRoomInfobuildbtn;//roominfobuildbutton
    private GameObject m_ptrRoomInfoupgradebtn;//roominfoupgradebutton
    /// <summary>
    /// Declares two separate private fields on one line.
    /// </summary>
    private GameObject m_ptrRoomDestructbtn, m_ptrSpecialRoomDestructbtn;//roomdestruction
    private GameObject m_ptrRoomDestructionCrewQuarter;
    private GameObject m_ptrSpecialRoomInfobuildbtn;//specialroominfobuildbuton
    private GameObject m_ptrSpecialRoomInfoupgradebtn;//specialroominfoupgradebutton
    private GameObject m_ptrSpecialRoomInfoUpgradeTimer;
    private GameObject m_ptrRoomInfoUpgradeTimer;
    //AWAY MISSION
    public GameObject m_ptrAwayMissionCharacterSelectionPanel;//away mission panel

    private GameObject m_ptrassign;
    private GameObject m_ptrReassign;
    private GameObject m_ptrBoostbtn;
    private GameObject m_ptrBoostcover;
    private GameObject m_ptrNonresource;
    public GameObject m_ptrDamage;
    public GameObject m_ptrRepair;
    private GameObject m_ptrassignmentCnt;
    private GameObject m_ptrStarfleetnotfound;
    private GameObject m_ptrTrainbutton;//trainbutton

    public GameObject m_powerhourbutton;
    public GameObject m_ptrXpPanel;//xppanel
    public GameObject m_ptrCrewbtnPanel;//crewbuttonpanel
	public GameObject m_ptrMiniGamePanel;
	public GameObject m_ptrHudBottomCurveBg;

    private int m_ptrChallengeID;

    private GameObject m_ptrOfficerStorySpeedupPanel;
    private GameObject m_ptrMainMenuBottomRightBlackBg;
    /// <summary>
    /// Static, so the type keeps a single UIController reference rather than one per instance.
    /// </summary>
    private static UIController m_ptrIUIcontroller;

    /// <summary>
    /// With System.Threading imported, Timer resolves to System.Threading.Timer unless another
    /// Timer type is in scope. In that case its callback runs on a thread-pool thread, not on
    /// Unity's main thread.
    /// </summary>
    private Timer m_ptrItimer;
    private Tile m_ptrItile;
    public RoomTrainingCompleted m_ptrIroomTrainComleted;
    private RecruitPanelInfo m_ptrIrecruitPanelInfo;

    private UnlockingScrollItems m_ptrUnlockScrollItems;

    public RoomStoreInfo m_RoomDataOperations;
    public RoomStoreInfo m_RoomDataPersonnel;
    public RoomStoreInfo m_RoomDataScience;
    public RoomStoreInfo m_RoomDataSecurity;

    //---------------------
    private OfficerTrainingInfo m_ptrIdiplomatic;
    private OfficerTrainingInfo m_ptrIScientific;
    private OfficerTrainingInfo m_ptrIEngineering;
    private OfficerTrainingInfo m_ptrIStarfleet;
    private OfficerTrainingInfo m_ptrIAdvancedStartfleet;
    private OfficerTrainingInfo m_ptrICombat;
    private Assignments m_ptrIassignments;
    private TranspoterRoomManager m_ptrIVIProomManager;
    /// <summary>
    /// Has no initializer, so it stays null until assigned. Calling Add or Count on it before then
    /// throws a NullReferenceException.
    /// </summary>
    private List<string> m_pszActiveNReserverOfficers;

    private Timer m_popupTimer;
    private GameObject m_ptrVIPTextImage;

    public HotSpots m_TransporterPadPosition;
    public GameObject m_ptrvideoAd;
    public GameObject m_ptrArenaButton;
    public GameObject m_ptrChallengeButton;

    /// <summary>
    /// All of these screen-origin and mode flags start false.
    /// </summary>
    public bool isRoomInfo = false;
    public bool isRoomStore = false;
    public bool isFromHolodeckPopUp = false;
    public bool isFromRoomStore = false;
    public bool isFromRoomInfo = false;
    public bool isFromPlanetaryView = false;
    public bool isFromSystemComplete = false;
    public bool _isRoomCanUpgrade = false;
    public bool isOfficerStorySpeedPanelDisplayed = false;

    public bool g_bIsMyFleet = false;
    public bool isHolodeckUnlock = false;
    public bool isFromRoomUpgradeSpeedUp = false;
    public bool m_bIsRateTheAppScreen = false;
    public bool isCostDetails = false;
    //----------------------------------------
    public GameObject m_ptrhullShip1;
    //-------------------
    private bool m_IsRoomUpgrade = false;
    public bool m_bIsRoomPlaced = false;
    public bool m_bIsFromHolodeckPopupLike = false;
    public bool m_bIsFromAssignmentsLike = false;
    /// <summary>
    /// Static, so the flag is shared by every instance and keeps its value when a new UIController
    /// is created.
    /// </summary>
    public static bool m_bIsFromShipView = false;
    /// <summary>
    /// Starts at zero.
    /// </summary>
    public int g_iNumberOfFriendsInvited = 0;
    //---------------------
    private Timer quitPromptTimerDestroy = null;
    public GameObject PVPROOT;
    public UILabel lbl_SandBox;
    public bool isDefaultCardsAddedToSession = false;
    public bool isDefaultShipsAddedToSession = false;

    /// <summary>
    /// Vector3 is a struct, so this field holds its own copy of a position rather than a link to a
    /// transform.
    /// </summary>
    private Vector3 m_ptrCamPosition;

    public bool m_bMiniGamePanelShow = false;
    public bool holodeckunlock = false;
    /// <summary>
    /// An uninitialized float field, so it starts at 0.
    /// </summary>
    private float _orthographicSize;



    private OfficerTrainingInfo tempInfo;


    /// <summary>
    /// Starts at zero until a cost is assigned.
    /// </summary>
    private int boostCost = 0;
    public bool m_bVIPIconZoomed = false;
    public bool m_bisVIPiconplaced = false;

    /// <summary>
    /// Has no access modifier, so it is private. It defaults to EUIState.None, because None is the
    /// first member and has value 0.
    /// </summary>
    EUIState oldState;

    /// <summary>
    /// Members without explicit values are numbered in declaration order from 0, so None is 0,
    /// ShipView is 1 and MainMenu is 52. Inserting or removing a member shifts the numbers of every
    /// member after it. That changes the meaning of any state stored as an integer.
    /// </summary>
    public enum EUIState //different menu type
    {
        None,
        ShipView,
        StarBase,
        StandardRooms,
        TrainingRooms,
        Upgrade,
        Construction,
        RoomInfo,
        RoomDestruction,
        OfficersScreen,
        OfficersSickScreen,
        SendMessage,
        Notifications,
        PvPstoreScreenInfo,
        Arena,
        FederationHQ,
        TeleportingGrid,
        Officers,
        Fleet,
        Power,
        CrewBtnPanel,
        FleetPanel,
        Store,
        AchievementScreen,
        AchievementScreenExit,
        AnnouncementExit,
        AnnouncementShow,
        AssignmentsScreen,
        AwayMissionCharacterSelectionScreen,
        Challenge,
        ChallengeOld,
        CommandMenu,
        ConstructRoomMenu,
        ContactUs,
        Credits,
        DeconstructionScreen,
        DeconstructionScreenForCrew,
        DeconstructionScreenForWorkSchedule,
        DilithiumMenu,
        EmptyRoomClickMenu,
        EmptyRoomClickMenu_PVP,
        ExplorationMap,
        ExplorationMissionReady,
        ExplorationProbe,
        ExplorationStartexplored,
        ExplorationSystemCompleted,
        FederationRoom,
        FleetBadgeMenu,
        Gallery,
        Gallery_ImageClick,
        Hide,
        HolodeckRoomMenu,
        MainMenu,
        ApplicationMenu = MainMenu, // the ship view's state, as ViewDrag names it
        /// <summary>
        /// Because ApplicationMenu takes MainMenu's value, numbering continues from there: MainMenu
        /// and ApplicationMenu are both 52, and MapScreen is 53. The two names compare equal,
        /// ToString may return either name, and a switch cannot list both as separate cases.
        /// </summary>
        MapScreen,
        Menu,
        MenuSettingsScreen,
        MenuSocial,
        MiniGameMenu,
        MissionInfoScreen,
        MyFleet,
        NextGenerationPackScreen,
        NextGenerationShipInfoScreen,
        NoOfficersScreen,
        OfferPackScreen,
        OfficerButtonClick,
        OfficerStoryInfoScreen,
        OfficerTrainScreenInfo,
        OfficerTrainingScreen,
        OriginalSeriesShipInfoScreen,
        PVPBattle,
        PVPStoreInfo,
        PVPStoreShipInfo,
        PVPStoreShipsScreen,
        PlayerScreen,
        PopUpMenu,
        PowerMenu,
        RecruitScreen,
        ResearchMenu,
        RoomMoveMenu,
        RoomScreenInfo,
        ShipSeriesScreen,
        ShipsScreen,
        SickOfficerInfoScreen,
        SickOfficersScreen,
        SickCrewScreen,
        SpecialRoomScreenInfo,
        StaticRoomsMenu,
        Story,
        TrexilianCantina,
        UniformsScreen,
        VIPPurchaseButtonClick,
        VIPofficersScreen
    };

    /// <summary>
    /// Runs after all field initializers, so the lists, dictionaries and default flags are already
    /// set when SetState is called.
    /// </summary>
    public UIController() {
        // Called before the GameUI lookup, so m_ptrGameObject is still null while SetState runs.
        SetState(EUIState.None);

        // The lookup happens only when the field is still null, so a root object assigned during
        // SetState is kept.
        if (m_ptrGameObject == null) {
            // GameObject.Find matches by name and returns only an active object. If no active
            // object is named "GameUI", the field stays null.
            m_ptrGameObject = GameObject.Find("GameUI");
           // Set only inside the null branch, so achievement display is switched on only when this
           // constructor performed the lookup, whether or not Find succeeded.
           AchievementManager.GetSharedInstance().m_CanShowAchievement = true;
        }
    }

}
