using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*
 * The main part of the UI state machine: the shared instance, the panels it finds under "GameUI",
 * the events it answers (each leading to SetState or to the screen it names), the Android back
 * button's event (its DeviceBackButton's onClick), and the small helpers the other parts call.
 */
public partial class UIController : IEventListener
{
	private bool m_bPanelsFound = false;
	private GameObject m_ptrCurrentRoomScroll;

	public static UIController GetSharedInstance()
	{
		if (m_ptrIUIcontroller == null)
		{
			m_ptrIUIcontroller = new UIController();
			m_ptrIUIcontroller.FindPanels();
			m_ptrIUIcontroller.RegisterEvents();
		}
		return m_ptrIUIcontroller;
	}

	// The parts call these unqualified, as a MonoBehaviour would.
	static Object Instantiate(Object original)
	{
		return Object.Instantiate(original);
	}

	static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
	{
		return Object.Instantiate(original, position, rotation);
	}

	static void Destroy(Object obj)
	{
		Object.Destroy(obj);
	}

	public GameObject ptrUIGameObject
	{
		get { return m_ptrGameObject; }
	}

	public PopUp GetPopupSharedInstance()
	{
		if (m_ptrIpopUp == null)
		{
			m_ptrIpopUp = new PopUp();
			m_ptrIpopUp.m_ptrGameObject = m_ptrGameObject;
			m_ptrIpopUp.Init();
		}
		return m_ptrIpopUp;
	}

	#region Panels

	GameObject FindPanel(string path)
	{
		if (m_ptrGameObject == null)
			return null;
		Transform t = m_ptrGameObject.transform.FindChild(path);
		return t != null ? t.gameObject : null;
	}

	// Finds the screens under GameUI's camera (the ones StateChange makes from prefabs are left to it).
	public void FindPanels()
	{
		if (m_ptrGameObject == null)
			m_ptrGameObject = GameObject.Find("GameUI");
		if (m_ptrGameObject == null || m_bPanelsFound)
			return;
		m_bPanelsFound = true;

		Transform cam = m_ptrGameObject.transform.FindChild("Camera");
		camera_nui = cam != null ? cam.GetComponent<Camera>() : null;
		camera_main = Camera.main;
		if (camera_main == null && GameObject.Find("Main Camera") != null)
			camera_main = GameObject.Find("Main Camera").GetComponent<Camera>();
		if (camera_main != null)
			m_iMainCameraCullingMask = camera_main.cullingMask;

		const string A = "Camera/Anchor/";
		m_ptrMainMenu = FindPanel(A + "MainMenu");
		m_ptrMainMenuBottomPanel = FindPanel(A + "MainMenu/Anchor - Bottom");
		m_ptrMainMenuBottomRightPanel = FindPanel(A + "MainMenu/Anchor - BottomRight");
		m_ptrMainMenuBottomRightPanelBG = FindPanel(A + "MainMenu/Anchor - BottomRight/BG");
		m_ptrMainMenuBottomRightPanelBG1 = FindPanel(A + "MainMenu/Anchor - BottomRight/BG1");
		m_ptrMainMenuBottomRightBlackBg = FindPanel(A + "MainMenu/Anchor - BottomRight/BlackBG");
		m_ptrHudBottomCurveBg = FindPanel(A + "MainMenu/Anchor - Bottom/CurveBG");
		m_ptrStorePanel = FindPanel(A + "Store");
		m_ptrExplorationMapMenu = FindPanel(A + "ExplorationMapPanel");
		m_ptrPanelProbing = FindPanel(A + "ExplorationMapPanel/PanelProbing");
		m_ptrPanelUnexplored = FindPanel(A + "ExplorationMapPanel/PanelUnexplored");
		// FederationRoom: StarBaseAction makes it from the VIP rooms bundle when a starbase room is first opened.
		m_ptrStarBase = FindPanel(A + "StarBase");
		m_ptrMiniGameShip = FindPanel(A + "MiniGameShip");
		m_ptrTeleportingGrid = FindPanel(A + "TeleportingGrid");
		m_ptrOfficerTrainingInfoPanel = FindPanel(A + "CharacterTrainScreen");
		m_ptrOfficerTrainingPanel = FindPanel(A + "OfficerTraining");
		m_ptrNextGenerationShipInfo = FindPanel(A + "NextGenerationInfoScreen");
		m_ptrHolodeckRoommenuPanel = FindPanel(A + "HolodeckRoomMenu");
		m_ptrVIPofficersPanel = FindPanel(A + "VIPOfficers");
		m_ptrEmptyRoomClickMenu = FindPanel(A + "EmptyRoomClickMenu");
		m_ptrEmptyRoomClickMenu_PVP = FindPanel(A + "EmptyRoomClickMenu_PVP");
		m_ptrPopupMenuPanel = FindPanel(A + "PopUpPanel");
		m_ptrPopupMenu = FindPanel(A + "PopUpPanel/Anchor - Center");
		m_ptrMoveMenu = FindPanel(A + "MoveMenu");
		m_ptrStaticRoomsMenu = FindPanel(A + "StaticRoomsMenu");
		m_ptrTrainRoomsMenu = FindPanel(A + "TrainRoomsMenu");
		m_ptrUpgradeMenu = FindPanel(A + "UpgradeMenu");
		m_ptrConstructRoomsMenu = FindPanel(A + "ConstructRoomsMenu");
		m_ptrRoomScreenInfo = FindPanel(A + "RoomScreenInfo");
		m_ptrSpecialRoomScreenInfo = FindPanel(A + "SpecialRoomScreenInfo");
		m_ptrPvPStoreShipInfo = FindPanel(A + "PvPStoreShipInfo");
		m_ptrPvPStoreShipsScreen = FindPanel(A + "PvPStoreShipsScreen");
		m_ptrRoomDestructionPanel = FindPanel(A + "RoomDestruction");
		m_ptrCharacterInfoBottom = FindPanel(A + "CharacterInfo/Bottom");
		m_ptrCharacterInfoRecruit = FindPanel(A + "CharacterInfo/Recruit");
		m_ptrCharacterInfoSick = FindPanel(A + "CharacterInfo/Sick");
		m_ptrCharacterInfoVIPBottom = FindPanel(A + "CharacterInfoPanel/CharacterVIPInfoScreen_Bottom");
		m_ptrOfficersScreen = FindPanel(A + "OfficersScreen");
		m_ptrOfficersBottomPanel = FindPanel(A + "OfficersScreen/BottomPanel");
		m_ptrOfficersInfoPanel = FindPanel(A + "OfficersInfo");
		m_ptrOfficerInfoCenterPanel = FindPanel(A + "OfficersInfo/CenterPanel");
		m_ptrOfficerInfoLeftPanel = FindPanel(A + "OfficersInfo/CharacterInfoScreen_Left");
		m_ptrNoOfficersPanel = FindPanel(A + "NoOfficers");
		m_ptrDilithiumPanel = FindPanel(A + "DilithiumPanel");
		m_ptrAssignmentsPanel = FindPanel(A + "Assignments");
		m_ptrSickOfficersPanel = FindPanel(A + "SickOfficersScreen");
		m_ptrSickCrewPanel = FindPanel(A + "SickCrew");
		g_ptrRateTheAppPanel = FindPanel(A + "RateTheApp");
		m_ptrNextGenerationScreen = FindPanel(A + "NextGenerationPackScreen");
		g_ptrProcessingBar = FindPanel(A + "ProcessingBar");
		m_ptrUniformsPanel = FindPanel(A + "SpecialUniformScreen");
		m_ptrShipPanel = FindPanel(A + "ShipsScreen");
		m_ptrAchievementPanel = FindPanel(A + "Achievements");
		m_ptrShipseriesScreen = FindPanel(A + "ShipsSeriesScreen");
		m_ptrAwayMissionCharacterSelectionPanel = FindPanel(A + "AwayMissionCharacterSelection");
		m_ptrOfficerStorySpeedupPanel = FindPanel(A + "OfficerStorySpeedup");
		m_ptrMiniGamePanel = FindPanel(A + "MiniGamePanel");
		m_ptrXpPanel = FindPanel(A + "MainMenu/Anchor - Top/XpPanel");
		m_ptrCrewbtnPanel = FindPanel(A + "MainMenu/Anchor - Top/CrewPanel");

		const string H = A + "MainMenu/Anchor - Bottom/";
		m_ptrbtnInfo = FindPanel(H + "btn_Info");
		m_ptrbtnUpgrade = FindPanel(H + "btn_Upgrade");
		m_ptrMenuBtnOperations = FindPanel(A + "EmptyRoomClickMenu/Anchor - Bottom/Panel/btn_operations");
		m_ptrMenuBtnPersonnel = FindPanel(A + "EmptyRoomClickMenu/Anchor - Bottom/Panel/btn_personnel");
		m_ptrMenuBtnScience = FindPanel(A + "EmptyRoomClickMenu/Anchor - Bottom/Panel/btn_science");
		m_ptrMenuBtnSecurity = FindPanel(A + "EmptyRoomClickMenu/Anchor - Bottom/Panel/btn_security");
		m_ptrMenuBtnShips = FindPanel(A + "EmptyRoomClickMenu_PVP/Anchor - Bottom/Panel/btn_ships");
		m_ptrMenuBtnCards = FindPanel(A + "EmptyRoomClickMenu_PVP/Anchor - Bottom/Panel/btn_cards");
		// The room store's scroll views: EmptyRoomClickMenu/Anchor - Bottom/ScrollPanel/ScrollViewForX/Grid
		// (a scroll item finds the menu four levels above its grid).
		const string R = A + "EmptyRoomClickMenu/Anchor - Bottom/ScrollPanel/";
		const string RP = A + "EmptyRoomClickMenu_PVP/Anchor - Bottom/ScrollPanel/";
		m_ptrScrollviewforOperations = FindPanel(R + "ScrollViewForOperations");
		m_ptrScrollviewforPersonnel = FindPanel(R + "ScrollViewForPersonnel");
		m_ptrScrollviewforScience = FindPanel(R + "ScrollViewForScience");
		m_ptrScrollviewforSecurity = FindPanel(R + "ScrollViewForSecurity");
		m_ptrScrollviewforShips = FindPanel(RP + "ScrollViewForShips");
		m_ptrScrollviewforCards = FindPanel(RP + "ScrollViewForCards");
		m_ptrGridOperations = FindPanel(R + "ScrollViewForOperations/Grid");
		m_ptrGridPersonnel = FindPanel(R + "ScrollViewForPersonnel/Grid");
		m_ptrGridScience = FindPanel(R + "ScrollViewForScience/Grid");
		m_ptrGridSecurity = FindPanel(R + "ScrollViewForSecurity/Grid");
		m_ptrGridShips = FindPanel(RP + "ScrollViewForShips/Grid");
		m_ptrGridCards = FindPanel(RP + "ScrollViewForCards/Grid");
		m_ptrProbesbtn = FindPanel(H + "btn_Probes");
		m_ptrShipviewbtn = FindPanel(H + "btn_ShipView");
		m_ptrExplorationbtn = FindPanel(H + "btn_Exploration");
		m_ptrMiniGamePlaybtn = FindPanel(H + "btn_MiniGamePlay");
		m_ptrMiniGameExitbtn = FindPanel(H + "btn_MiniGameExit");
		m_ptrLcarsdisablebtn = FindPanel(H + "btn_LcarsDisable");
		m_ptrLcarsEnablebtn = FindPanel(H + "btn_LcarsEnable");
		m_ptrMiniGamePlaybtndisable = FindPanel(H + "btn_MiniGamePlayDisable");
		m_ptrFreeDilithiumBtn = FindPanel(H + "btn_FreeDilithium");
		m_ptrvideoAd = FindPanel(A + "MainMenu/Anchor - Left/Panel/HudLeftShape_04");
		m_ptrOfficersbtn = FindPanel(H + "btn_Officers");
		m_ptrActivecrewbtn = FindPanel(H + "btn_ActiveCrew");
		m_ptrmenubtn = FindPanel(H + "btn_Menu");
		m_ptrStorebtn = FindPanel(H + "btn_Store");
		m_ptrBtnCamera = FindPanel(H + "btn_Camera");
		m_ptrbtnAssignment = FindPanel(H + "btn_Assignment");
		m_ptrassignmentCnt = FindPanel(H + "btn_Assignment/lbl_Count");
		m_ptrArenaButton = FindPanel(H + "btn_Arena");
		m_ptrChallengeButton = FindPanel(H + "btn_Challenge");
		m_powerhourbutton = FindPanel(H + "btn_Powerhour");
		const string T = A + "MainMenu/Anchor - Top/";
		m_ptrcommandbtn = FindPanel(T + "btn_Command");
		m_ptrresearchbtn = FindPanel(T + "btn_Research");
		m_ptrpowerbtn = FindPanel(T + "btn_Power");
		m_ptrdilithiumbtn = FindPanel(T + "btn_Dilithium");
		m_ptrfleetbadgebtn = FindPanel(T + "btn_FleetBadge");
		m_ptrBtnActiveCrew = FindPanel(T + "btn_ActiveCrew");
		m_ptrBtnXpCount = FindPanel(T + "btn_XpCount");
		m_ptrBtnXpCount1 = FindPanel(T + "btn_XpCount1");
		m_ptrScreenShotCam = FindPanel(H + "btn_Camera/Camera");
		m_ptrassign = FindPanel(A + "MoveMenu/btn_Assign");
		m_ptrReassign = FindPanel(A + "MoveMenu/btn_Reassign");
		m_ptrBoostbtn = FindPanel(A + "MoveMenu/btn_Boost");
		m_ptrBoostcover = FindPanel(A + "MoveMenu/BoostCover");
		m_ptrNonresource = FindPanel(A + "MoveMenu/NonResource");
		m_ptrRoomDestructionCrewQuarter = FindPanel(A + "RoomDestructionCrewQuarter");
		m_ptrRoomInfoupgradebtn = FindPanel(A + "RoomScreenInfo/Pannel/LabBottom/BottomPannel_05");
		m_ptrSpecialRoomInfoupgradebtn = FindPanel(A + "SpecialRoomScreenInfo/Pannel/UpgradeDetail_Bottom/BottomPannel_03");
		m_ptrTrainbutton = FindPanel(A + "CharacterTrainScreen/btn_Train");
		m_ptrStarfleetnotfound = FindPanel(A + "CharacterTrainScreen/StarfleetNotFound");
		m_ptrOfficerArrows = FindPanel(A + "OfficersScreen/Arrows");
		m_ptrRecruitArrows = FindPanel(A + "CharacterInfo/Recruit/Arrows");
		m_ptrVIPRecruitArrows = FindPanel(A + "CharacterInfoPanel/CharacterInfoScreen_Left/VIPRecruitArrows");
		m_ptrdeviceBackbutton = FindPanel(A + "DeviceBackButton");
		PVPROOT = GameObject.Find("PVPROOT");
	}

	// Shows the given panels and hides the others of the listed ones; with hideOthers the HUD's
	// screens not named are hidden too.
	public void UpdatePanels(GameObject[] show, GameObject[] hide, bool hideOthers)
	{
		List<GameObject> shown = new List<GameObject>();
		if (show != null)
			foreach (GameObject go in show)
				if (go != null)
					shown.Add(go);
		if (hideOthers)
		{
			// A screen that holds a panel to show (the HUD's bottom bar on the exploration map) stays.
			foreach (GameObject go in AllScreens())
				if (go != null && !shown.Contains(go) && !shown.Exists(s => s.transform.IsChildOf(go.transform)))
					go.SetActive(false);
		}
		if (hide != null)
			foreach (GameObject go in hide)
				if (go != null)
					go.SetActive(false);
		foreach (GameObject go in shown)
			go.SetActive(true);
		m_PreviousState = shown;
	}

	List<GameObject> AllScreens()
	{
		return new List<GameObject> {
			m_ptrMainMenu, m_ptrStorePanel, m_ptrExplorationMapMenu, m_ptrPanelProbing, m_ptrPanelUnexplored,
			m_ptrChallengeMenu_1_4_0, m_ptrChallengeMenu_1_5_0, m_ptrFederationRoom, m_ptrTrexilianCantina, m_ptrStarBase,
			m_ptrMiniGameShip, m_ptrTeleportingGrid, m_ptrOfficerTrainingInfoPanel, m_ptrOfficerTrainingPanel,
			m_ptrNextGenerationShipInfo, m_ptrHolodeckRoommenuPanel, m_ptrVIPofficersPanel, m_ptrEmptyRoomClickMenu,
			m_ptrEmptyRoomClickMenu_PVP, m_ptrMoveMenu, m_ptrStaticRoomsMenu, m_ptrTrainRoomsMenu, m_ptrUpgradeMenu,
			m_ptrConstructRoomsMenu, m_ptrRoomScreenInfo, m_ptrSpecialRoomScreenInfo, m_ptrPvPStoreShipInfo,
			m_ptrPvPStoreShipsScreen, m_ptrRoomDestructionPanel, m_ptrOfficersScreen, m_ptrOfficersInfoPanel,
			m_ptrNoOfficersPanel, m_ptrFleetPanel, m_ptrCommandPanel, m_ptrResearchPanel, m_ptrPowerPanel,
			m_ptrFleetBadgePanel, m_ptrDilithiumPanel, m_ptrMenu, m_ptrMenuSettings, m_ptrMenuSocial,
			m_ptrAssignmentsPanel, m_ptrCredits, m_ptrContactUs, m_ptrGallery, m_ptrSickOfficersPanel,
			m_ptrSickCrewPanel, m_ptrSendMessagePanel, m_ptrNotificationsPanel, m_ptrNextGenerationScreen,
			m_ptrUniformsPanel, m_ptrShipPanel, m_ptrAchievementPanel, m_ptrShipseriesScreen,
			m_ptrAwayMissionCharacterSelectionPanel, m_ptrMiniGamePanel
		};
	}

	public void SetPanel(GameObject panel, bool active)
	{
		if (panel != null)
			panel.SetActive(active);
	}

	// Hides the Command, Dilithium, Research and Power panels.
	public void DisableCDRP()
	{
		SetPanel(m_ptrCommandPanel, false);
		SetPanel(m_ptrDilithiumPanel, false);
		SetPanel(m_ptrResearchPanel, false);
		SetPanel(m_ptrPowerPanel, false);
		SetPanel(m_ptrFleetBadgePanel, false);
	}

	// Shows one category's scroll view of the empty-room menu.
	void ShowRoomCategory(GameObject scrollView)
	{
		GameObject[] all = { m_ptrScrollviewforOperations, m_ptrScrollviewforPersonnel, m_ptrScrollviewforScience,
			m_ptrScrollviewforSecurity, m_ptrScrollviewforShips, m_ptrScrollviewforCards };
		foreach (GameObject go in all)
			SetPanel(go, go == scrollView);
		m_ptrCurrentRoomScroll = scrollView;
	}

	#endregion

	#region Game tables

	private bool m_bTablesLoaded = false;

	// The tables the UI holds, read from the game data's entity groups by what each entity is: room
	// store categories (associatedRooms) and their rooms (with the store's scroll items), officer
	// trainings, ship capabilities and assignments.
	public void LoadGameTables()
	{
		if (m_bTablesLoaded || MainDriver.g_hashEntityGroups == null || MainDriver.g_hashEntityGroups.Count == 0)
			return;
		m_bTablesLoaded = true;
		m_pszBaseRooms.Clear();
		m_pszOfficerTrainingInfos.Clear();
		m_pszShipCapabilites.Clear();
		m_pszAssignmentsData.Clear();

		List<string> groupCodes = new List<string>();
		foreach (object key in MainDriver.g_hashEntityGroups.Keys)
			groupCodes.Add(key.ToString());
		groupCodes.Sort(System.StringComparer.Ordinal);
		foreach (string groupCode in groupCodes)
		{
			foreach (Hashtable entity in MainDriver.EntitiesOf(groupCode))
			{
				try
				{
					AddGameTableEntity(entity);
				}
				catch (System.Exception e)
				{
					Debug.Log("UIController: entity " + groupCode + "-" + entity["code"] + " not read: " + e.Message);
				}
			}
		}
		BuildRoomScrollItems();
		BuildPvPStoreItems();
		BuildTrainingItems();
	}

	// The training screen's course list: one item for each officer training, under the screen's draggable panel.
	void BuildTrainingItems()
	{
		Object prefab = Resources.Load("UI/Prefabs/TrainingItem");
		for (int i = 0; i < m_pszOfficerTrainingInfos.Count && m_ptrOfficerTrainingInfoPanel != null; i++)
			TrainingItem.SharedInstance().createTrainingPopUp(m_ptrOfficerTrainingInfoPanel, new Vector3(0f, -150f * i, 0f), m_pszOfficerTrainingInfos[i], prefab);
	}

	// The transporter room's VIP officers screen: its manager anew (it lets its events go when the screen is left), and
	// an item for each VIP the player has, whose story is to run (active) or has run (available), made once the VIP
	// rooms' bundle is there; the manager's loading then shows the screen.
	void ShowVIPOfficers()
	{
		if (m_ptrIVIProomManager != null)
			m_ptrIVIProomManager.Destroy();
		m_ptrIVIProomManager = new TranspoterRoomManager(m_ptrVIPofficersPanel);
		Object prefab = Resources.Load("UI/Prefabs/VIPOfficerItem");
		int active = 0, available = 0;
		foreach (KeyValuePair<string, string> vip in CharacterControl.SharedInstance().m_VIPStoryDict)
		{
			bool isActive = vip.Value != "Completed" && vip.Value != "Linked";
			List<string> list = isActive ? m_ptrIVIProomManager.listActiveVips : m_ptrIVIProomManager.listavailableVips;
			list.Add(vip.Key);
			TranspoterRoomManager.callbackpublic create = isActive ? (TranspoterRoomManager.callbackpublic)m_ptrIVIProomManager.CreateActiveVIPofficerItem : m_ptrIVIProomManager.CreateAvailableVIPofficerItem;
			int index = isActive ? active++ : available++;
			MainDriver.GetSharedInstance().StartCoroutine(m_ptrIVIProomManager.LoadVIPBundles(create, m_ptrVIPofficersPanel, new Vector3(0f, -120f * index, 0f), vip.Key, index == 0, prefab));
		}
		if (active + available == 0)
			SetState(EUIState.VIPofficersScreen);
	}

	// One scroll item for each room of the four store categories, under its category's grid.
	void BuildRoomScrollItems()
	{
		if (m_pszRoomsScroll.Count > 0)
			return;
		Object prefab = Resources.Load("UI/Prefabs/RoomScrollItem");
		RoomStoreInfo[] stores = { m_RoomDataOperations, m_RoomDataPersonnel, m_RoomDataScience, m_RoomDataSecurity };
		GameObject[] grids = { m_ptrGridOperations, m_ptrGridPersonnel, m_ptrGridScience, m_ptrGridSecurity };
		for (int i = 0; i < stores.Length; i++)
		{
			if (stores[i] == null || grids[i] == null || prefab == null)
				continue;
			for (int j = 0; j < stores[i].associatedRooms.Count; j++)
			{
				BaseRoom room = stores[i].associatedRooms[j];
				try
				{
					ScrollItem item = new ScrollItem(grids[i], new Vector3(j * 250f, 0f, 0f), room, prefab);
					m_pszRoomsScroll[item] = room;
				}
				catch (System.Exception e)
				{
					Debug.Log("UIController: no scroll item for room " + room.roomCode + ": " + e.Message);
				}
			}
		}
	}

	void AddGameTableEntity(Hashtable entity)
	{
		if (entity.ContainsKey("associatedRooms"))
		{
			RoomStoreInfo store = new RoomStoreInfo(entity);
			foreach (BaseRoom room in store.associatedRooms)
				if (GetBaseRoom(room.roomCode) == null)
					m_pszBaseRooms.Add(room);
			string label = store.label.ToLowerInvariant();
			if (label.Contains("operation"))
				m_RoomDataOperations = store;
			else if (label.Contains("personnel"))
				m_RoomDataPersonnel = store;
			else if (label.Contains("science"))
				m_RoomDataScience = store;
			else if (label.Contains("security"))
				m_RoomDataSecurity = store;
		}
		else if (entity.ContainsKey("trainingType") && entity.ContainsKey("alternativechallenge"))
		{
			m_pszOfficerTrainingInfos.Add(new OfficerTrainingInfo(entity));
		}
		else if (entity.ContainsKey("earningtype") && entity.ContainsKey("roomLevelRequirement"))
		{
			m_pszShipCapabilites.Add(new ShipCapabilities(entity));
		}
		else if (entity.ContainsKey("trigger") && entity.ContainsKey("tasktodo_cstm"))
		{
			m_pszAssignmentsData.Add(new AssignmentsStructData(entity));
		}
	}

	#endregion

	#region Back button

	public void AddDeviceBackbuttondelegate(EventDelegate del)
	{
		if (del == null)
			return;
		ClearAlldelegates();
		m_ptrdeviceBackbutton.GetComponent<UIButton>().onClick.Add(del);
		// kept for the state is a screen's event, not a popup's shown over it
		if (!PopUp.g_PopupExists)
			m_pszEventdelegateSave[m_eState] = del;
	}

	public void ClearAlldelegates()
	{
		m_ptrdeviceBackbutton.GetComponent<UIButton>().onClick.Clear();
	}

	public EventDelegate GetCurrentDelegateState(EUIState state)
	{
		EventDelegate del;
		return m_pszEventdelegateSave.TryGetValue(state, out del) ? del : null;
	}

	// The Android back key (Escape) calls the back button's event, which it uses up.
	public void PollDeviceBackButton()
	{
		if (!Input.GetKeyDown(KeyCode.Escape))
			return;
		OnDeviceBackButton();
	}

	public void OnDeviceBackButton()
	{
		List<EventDelegate> onClick = m_ptrdeviceBackbutton.GetComponent<UIButton>().onClick;
		if (onClick.Count == 0)
		{
			GetPopupSharedInstance().quitGameNativePopup("Quit", "Do you want to quit " + Const.GAME_NAME + "?", "Yes", "No");
			return;
		}
		EventDelegate del = onClick[0];
		onClick.Clear();
		del.Execute();
	}

	#endregion

	#region HUD helpers

	static void SetButtonColor(GameObject button, Color color)
	{
		if (button == null)
			return;
		UIButton btn = button.GetComponent<UIButton>();
		if (btn != null)
			btn.defaultColor = color;
		UISprite sprite = button.GetComponent<UISprite>();
		if (sprite != null)
			sprite.color = color;
	}

	public void ChangeCrewBtnColorToGreen(bool green, GameObject button)
	{
		SetButtonColor(button, green ? Color.green : Color.white);
	}

	public void ChangeOfficersColorToGreen(bool green, GameObject button)
	{
		ChangeCrewBtnColorToGreen(green, button);
	}

	public void UpdateHudButtonsColors(bool enable)
	{
		Color color = enable ? Color.white : Color.gray;
		GameObject[] buttons = { m_ptrcommandbtn, m_ptrresearchbtn, m_ptrpowerbtn, m_ptrdilithiumbtn, m_ptrfleetbadgebtn,
			m_ptrmenubtn, m_ptrStorebtn, m_ptrBtnCamera, m_ptrbtnAssignment };
		foreach (GameObject button in buttons)
			SetButtonColor(button, color);
		// The buttons that a screen over the HUD turned off come back with their colours (SetMainMenuColliders
		// does one or the other).
		if (enable)
			EnableExplorationFreeCrewAssignmentsButtons(true);
	}

	static void SetCollider(GameObject go, bool enable)
	{
		if (go != null && go.collider != null)
			go.collider.enabled = enable;
	}

	public void EnableExplorationFreeCrewAssignmentsButtons(bool enable)
	{
		SetCollider(m_ptrExplorationbtn, enable);
		SetCollider(m_ptrFreeDilithiumBtn, enable);
		SetCollider(m_ptrActivecrewbtn, enable);
		SetCollider(m_ptrbtnAssignment, enable);
	}

	public void DisableCollidersforTiles(bool enable)
	{
		foreach (Tile tile in Map.m_pszTileArray)
			if (tile.m_pGameObjectPtr != null && tile.m_pGameObjectPtr.collider != null)
				tile.m_pGameObjectPtr.collider.enabled = enable;
	}

	// One tile's collider (the tutorial lets the player touch that tile only).
	public void EnableColliderforTiles(int row, int col, bool enable)
	{
		Tile tile = Tile.getTilePtr(row, col);
		if (tile != null && tile.m_pGameObjectPtr != null && tile.m_pGameObjectPtr.collider != null)
			tile.m_pGameObjectPtr.collider.enabled = enable;
	}

	// The move menu's boost button: usable (its cover off) when enabled while the room still makes its
	// resource (timeRemaining, milliseconds, above zero); otherwise covered.
	public void setBoostRoomButtonEnable(bool enable, float timeRemaining)
	{
		bool usable = enable && timeRemaining > 0f;
		if (m_ptrBoostbtn != null)
		{
			m_ptrBoostbtn.SetActive(usable);
			SetCollider(m_ptrBoostbtn, usable);
		}
		if (m_ptrBoostcover != null)
			m_ptrBoostcover.SetActive(!usable);
	}

	// The ship tutorial's step (of the tutorial data's ShipTutorial) lets the player touch only what it points
	// at: the HUD's colliders go off and the step's trigger object, found by name under the UI, comes on.
	// Called as a group's steps run out (stepIndex past its last), it readies the next group's first step.
	public void SetMainCollidersforTutorial(int stepIndex, int stepCount)
	{
		if (stepCount < 0 || stepCount >= MainDriver.g_pszShipTutorialInfo.Count)
			return;
		Hashtable table = MainDriver.g_pszShipTutorialInfo[stepCount] as Hashtable;
		ArrayList steps = table != null ? table["Steps"] as ArrayList : null;
		if (steps != null && stepIndex == steps.Count)
		{
			SetMainCollidersforTutorial(0, stepCount + 1);
			return;
		}
		if (steps == null || stepIndex < 0 || stepIndex >= steps.Count)
			return;
		TutorialStepInfo step = new TutorialStepInfo(table, stepIndex);
		SetHudColliders(false);
		if (m_ptrGameObject != null && !string.IsNullOrEmpty(step.triggerObjectName))
			SetCollider(FindDescendant(m_ptrGameObject.transform, step.triggerObjectName), true);
		// A step whose object is a grid cell ("grid 58,5") lets that tile be touched too.
		Hashtable cell = step.objectCode.StartsWith("grid ") ? HashTableRetrieval.GetHashTableFromStringCode(step.objectCode) : null;
		if (cell != null)
		{
			GridInfo grid = new GridInfo(cell);
			EnableColliderforTiles(grid.row, grid.col, true);
		}
	}

	void ShowTutorialStepAgain(TutorialController tutorial)
	{
		int count = tutorial.shipTutorialStepsCount, index = tutorial.shipTutorialStepsIndex;
		if (count < 0 || count >= MainDriver.g_pszShipTutorialInfo.Count || index < 0 || index >= ((ArrayList)((Hashtable)MainDriver.g_pszShipTutorialInfo[count])["Steps"]).Count)
			return;
		SetMainCollidersforTutorial(index, count);
		TutorialStepInfo step = new TutorialStepInfo((Hashtable)MainDriver.g_pszShipTutorialInfo[count], index);
		if (tutorial.g_ptrArrowGameObject == null && step.popupDescription == tutorial.m_shipTutorialinfo.popupDescription)
			tutorial.showArrowToPointInShip();
	}

	static GameObject FindDescendant(Transform root, string name)
	{
		foreach (Transform child in root)
		{
			if (child.name == name)
				return child.gameObject;
			GameObject found = FindDescendant(child, name);
			if (found != null)
				return found;
		}
		return null;
	}

	public void SetAssignmentcount(int count)
	{
		if (m_ptrassignmentCnt == null)
			return;
		UILabel label = m_ptrassignmentCnt.GetComponent<UILabel>();
		if (label != null)
			label.text = count.ToString();
		m_ptrassignmentCnt.SetActive(count > 0);
	}

	public void SetCharacterInfoPanelButtonsStatus(bool enable)
	{
		GameObject[] panels = { m_ptrCharacterInfoBottom, m_ptrCharacterInfoRecruit, m_ptrCharacterInfoSick, m_ptrCharacterInfoVIPBottom };
		foreach (GameObject panel in panels)
		{
			if (panel == null)
				continue;
			foreach (Collider c in panel.GetComponentsInChildren<Collider>(true))
				c.enabled = enable;
		}
	}

	// The price label turns red when the player cannot pay it.
	public void CheckCostValueForPvPStoreItemInfo(int available, UILabel costLabel)
	{
		if (costLabel == null)
			return;
		int cost;
		if (!int.TryParse(costLabel.text.Replace(",", string.Empty), out cost))
			return;
		costLabel.color = cost > available ? Color.red : Color.white;
	}

	public void SetCameraPropertiesWhileGoingPvPFromOtherState()
	{
		MainDriver.GetSharedInstance().SetCameraToCurrentState();
		if (camera_main != null)
			camera_main.cullingMask = 0;
		SetPanel(PVPROOT, true);
	}

	public void UpdateProbingCost()
	{
		if (m_ptrPanelUnexplored == null)
			return;
		Transform cost = m_ptrPanelUnexplored.transform.FindChild("BottomPannel_03/Text_Probes");
		if (cost != null && cost.GetComponent<UILabel>() != null)
			cost.GetComponent<UILabel>().text = ExplorationControl.SharedInstance().m_AvailableProbes.ToString();
	}

	public Dictionary<ScrollItem, BaseRoom> GetRoomScrollInfo()
	{
		return m_pszRoomsScroll;
	}

	#endregion

	#region Speed-up prices

	// The dilithium the time left on a timer costs.
	static string PriceFor(Timer timer, Const.k_Dilithium_Type type)
	{
		if (timer == null)
			return "0";
		return RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)timer.GetTimeRemaining(), type).ToString();
	}

	// A room's construction or upgrade: the speed-up popup's YES asks for the price once its speed-up has ended the
	// timer, and pays what the popup quoted (Map.g_sQuotedSpeedUpPrice).
	static string RoomPriceFor(Timer timer, Const.k_Dilithium_Type type)
	{
		if (timer == null || timer.GetTimeRemaining() <= 0)
			return Map.g_sQuotedSpeedUpPrice;
		return PriceFor(timer, type);
	}

	public string GetDilithiumCnt()
	{
		Tile tile = Map.GetClickedTile();
		return RoomPriceFor(tile != null ? tile.timeToconstruct : null, Const.k_Dilithium_Type.kBuild);
	}

	public string GetDilithiumCntforUpgrade()
	{
		Tile tile = Map.GetClickedTile();
		return RoomPriceFor(tile != null ? tile.timeToupgrade : null, Const.k_Dilithium_Type.kUpgrade);
	}

	public string GetDilithiumCntforRepair()
	{
		Tile tile = Map.GetClickedTile();
		return PriceFor(tile != null ? tile.timeTorepair : null, Const.k_Dilithium_Type.kRepair);
	}

	public string GetDilithiumCntforTraining()
	{
		Tile tile = Map.GetClickedTile();
		return PriceFor(tile != null ? tile.timeTotrain : null, Const.k_Dilithium_Type.kOfficerTraining);
	}

	public string GetDilithiumCntforExlplorationSpeedup()
	{
		ExplorationMapMenuAction planet = ExplorationMapMenuAction.g_ptrClickedPlanet;
		return PriceFor(planet != null ? planet.GetSystemTimer() : null, Const.k_Dilithium_Type.kExploration);
	}

	public string GetDilithiumCntforInstantHeal()
	{
		int total = 0;
		foreach (Avatar avatar in Avatar.GetAllSickOfficers())
			if (avatar.m_ptrOfficerHealtimer != null)
				total += RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)avatar.m_ptrOfficerHealtimer.GetTimeRemaining(), Const.k_Dilithium_Type.kInjuredOfficer);
		return total.ToString();
	}

	#endregion

	#region Events

	// The store entity an event names by categoryCode and code, with both keys in it.
	static Hashtable EntityFor(Hashtable data)
	{
		if (data == null)
			return null;
		Hashtable entity = null;
		if (data["categoryCode"] != null && data["code"] != null)
			entity = HashTableRetrieval.GetHashTableFromStringCode(data["categoryCode"] + "-" + data["code"]);
		Hashtable result = entity != null ? new Hashtable(entity) : new Hashtable();
		foreach (DictionaryEntry entry in data)
			if (!result.ContainsKey(entry.Key))
				result[entry.Key] = entry.Value;
		return result;
	}

	// The room info screen for the room an event names (roomCode, isbuild, the enable flags, tile); a resource room's
	// first screen (EVENT_SHOW_ROOMSCREENINFO) is its level screen, whose room info button leads to its info screen.
	void ShowRoomScreenInfo(Hashtable data, bool levelScreen)
	{
		if (data == null || data["roomCode"] == null)
			return;
		string roomCode = data["roomCode"].ToString();
		bool isBuild = Utility.BoolOf(data["isbuild"]);
		Tile tile = data["tile"] as Tile;
		m_ptrItile = tile;
		int upgradeLevel = tile != null ? tile.getUpgradeLevel() : 0;
		_isRoomCanUpgrade = false;
		levelScreen = levelScreen && checkisResourceRoom(roomCode);
		if (!isBuild && tile != null && tile.m_ptrICurrentRoom != null)
		{
			m_ptrItimer = tile.timeToupgrade;
			SetRoomInfoDisplayData(roomCode, tile, levelScreen ? m_ptrSpecialRoomInfoupgradebtn : m_ptrRoomInfoupgradebtn);
			upgradeLevel = tile.getUpgradeLevel();
		}
		if (levelScreen)
		{
			m_ptrISpecialScreenInfo = new SpecialRoomScreen(m_ptrSpecialRoomScreenInfo, GetBaseRoom(roomCode), isBuild, upgradeLevel,
				Utility.BoolOf(data["itemenable"]), Utility.BoolOf(data["requireenable"]), Utility.BoolOf(data["maxlimitenable"]));
			// A placed room's level screen shows its deconstruct button: its room info is of the placed room, not the build.
			SpecialRoomScreenInfoAction.m_bdestructbtnShow = !isBuild;
			isRoomInfo = true;
			SetState(EUIState.SpecialRoomScreenInfo);
			return;
		}
		RoomCost cost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(roomCode, HUDdisplay.GetCurrentLevel());
		m_ptrIScreenInfo = new RoomScreenInfo(m_ptrRoomScreenInfo, GetBaseRoom(roomCode), isBuild, Utility.BoolOf(data["itemenable"]),
			Utility.BoolOf(data["requireenable"]), Utility.BoolOf(data["maxlimitenable"]), upgradeLevel, _isRoomCanUpgrade, cost);
		isRoomInfo = true;
		SetState(EUIState.RoomScreenInfo);
	}

	static readonly Dictionary<EventId, EUIState> s_eventStates = new Dictionary<EventId, EUIState>
	{
		{ EventId.EVENT_SHOW_MAINMENU, EUIState.MainMenu },
		{ EventId.EVENT_SHOW_STORE, EUIState.Store },
		{ EventId.EVENT_SHOW_EXPLORATIONMAPPANEL, EUIState.ExplorationMap },
		{ EventId.EVENT_EXPLORATION_LANDAUMAPCLICK, EUIState.ExplorationProbe },
		{ EventId.EVENT_TELEPORT_ENERGIZECLICK, EUIState.TeleportingGrid },
		{ EventId.EVENT_MINIGAME_EXITCLICK, EUIState.MainMenu },
		{ EventId.EVENT_MINIGAME_START, EUIState.MiniGameMenu },
		{ EventId.EVENT_TELEPORT_EXITCLICK, EUIState.MainMenu },
		{ EventId.EVENT_CHALLENGE_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_ENABLE_ROOMMOVE, EUIState.RoomMoveMenu },
		{ EventId.EVENT_ROOMMOVE_START, EUIState.RoomMoveMenu },
		{ EventId.EVENT_ROOMMOVE_CLOSE, EUIState.MainMenu },
		{ EventId.EVENT_EMPTYROOMPANEL_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_EMPTYROOMCLICK, EUIState.EmptyRoomClickMenu },
		{ EventId.EVENT_EMPTYROOMCLICK_PVP, EUIState.EmptyRoomClickMenu_PVP },
		{ EventId.EVENT_POPUP_SHOW, EUIState.PopUpMenu },
		{ EventId.EVENT_BRIGDEROOM_CLICK, EUIState.StarBase },
		{ EventId.EVENT_CONFERENCEROOM_CLICK, EUIState.FederationRoom },
		{ EventId.EVENT_STATICROOM_CLICK, EUIState.StaticRoomsMenu },
		{ EventId.EVENT_STATICROOM_CLOSE, EUIState.MainMenu },
		{ EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES, EUIState.MainMenu },
		{ EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKNO, EUIState.EmptyRoomClickMenu },
		{ EventId.EVENT_SHOW_CONSTRUCTIONPANEL, EUIState.ConstructRoomMenu },
		{ EventId.EVENT_CONSTRUCTIONPANEL_CLOSE, EUIState.MainMenu },
		{ EventId.EVENT_OFFICERSCLICK, EUIState.OfficersScreen },
		{ EventId.EVENT_OFFICERSINFO_REASSIGN, EUIState.OfficersScreen },
		{ EventId.EVENT_OFFICERINFO_COLLECT_CLICK, EUIState.MainMenu },
		{ EventId.EVENT_OFFICERSPANEL_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_OFFICERBUTTON_CLICK, EUIState.OfficerButtonClick },
		{ EventId.EVENT_MISSION_ACCEPT_CLICK, EUIState.ExplorationMissionReady },
		{ EventId.EVENT_OFFICERSINFO_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_OFFICERCATG_CLICK, EUIState.OfficersScreen },
		{ EventId.EVENT_OFFICER_SET, EUIState.MainMenu },
		{ EventId.EVENT_NOOFFICERS_PANEL, EUIState.NoOfficersScreen },
		{ EventId.EVENT_NOOFFICERS_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_OFFICERSRESERVE_CLICK, EUIState.OfficersScreen },
		{ EventId.EVENT_STORE_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_MENUCOMMAND_CLICK, EUIState.CommandMenu },
		{ EventId.EVENT_MENURESEARCH_CLICK, EUIState.ResearchMenu },
		{ EventId.EVENT_MENUPOWER_CLICK, EUIState.PowerMenu },
		{ EventId.EVENT_MENUFLEETBADGE_CLICK, EUIState.FleetBadgeMenu },
		{ EventId.EVENT_MENUDILITHIUM_CLICK, EUIState.DilithiumMenu },
		{ EventId.EVENT_MENU_CLICK, EUIState.Menu },
		{ EventId.EVENT_MENUSOCIAL_CLICK, EUIState.MenuSocial },
		{ EventId.EVENT_GALLERY_CLICK, EUIState.Gallery },
		{ EventId.EVENT_GALLERY_FULL_IMAGE_SCREEN, EUIState.Gallery_ImageClick },
		{ EventId.EVENT_SICKOFFICERS_CLICK, EUIState.SickOfficersScreen },
		{ EventId.EVENT_SPECIAL_CLICK, EUIState.UniformsScreen },
		{ EventId.EVENT_SHIP_CLICK, EUIState.ShipsScreen },
		{ EventId.EVENT_ACHIEVEMENT_CLICK, EUIState.AchievementScreen },
		{ EventId.EVENT_EXPLORATIONEXIT_CLICK, EUIState.MainMenu },
		{ EventId.EVENT_ROOMSCREEN_INFO_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_SHOW_SPECIAL_ROOMSCREENINFO, EUIState.SpecialRoomScreenInfo },
		{ EventId.EVENT_SHOW_SPECIAL_ROOMSCREENINFO_BACKCLICK, EUIState.StaticRoomsMenu },
		{ EventId.EVENT_SHOW_PVP_STORE_INFO, EUIState.PVPStoreInfo },
		{ EventId.EVENT_SHOW_PVP_STORE_SHIPS_TICKET_INFO, EUIState.PVPStoreInfo },
		{ EventId.EVENT_START_STORY, EUIState.Story },
		{ EventId.EVENT_OFFICERTRAININGINFO_CLICK, EUIState.OfficerTrainScreenInfo },
		{ EventId.EVENT_OFFICERTRAINING_CLICK, EUIState.OfficerTrainingScreen },
		{ EventId.EVENT_OFFICERTRAINING_BACKCLICK, EUIState.OfficerTrainScreenInfo },
		{ EventId.EVENT_TRAINOFFICER_CLICK, EUIState.MainMenu },
		{ EventId.EVENT_TRAININGPANEL_CLOSE, EUIState.MainMenu },
		{ EventId.EVENT_HIDE_UI_AND_GAME, EUIState.Hide },
		{ EventId.EVENT_INITIATE_MAPEXPANSION, EUIState.MainMenu },
		{ EventId.EVENT_INITIATE_ROOMDESTRUCTION, EUIState.MainMenu },
		{ EventId.EVENT_MISSION_INFO_UI, EUIState.MissionInfoScreen },
		{ EventId.EVENT_DECONSTRUCTION_PANEL, EUIState.DeconstructionScreen },
		{ EventId.EVENT_DECONSTRUCTIONFORCREW_PANEL, EUIState.DeconstructionScreenForCrew },
		{ EventId.EVENT_DECONSTRUCTIONFORWORSKSCHEDULE_PANEL, EUIState.DeconstructionScreenForWorkSchedule },
		{ EventId.EVENT_ROOM_CONSTRUCTION_SPEEDUPPOPUP_CLICKNO, EUIState.MainMenu },
		{ EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, EUIState.MainMenu },
		{ EventId.EVENT_OFFICER_STORY_INFO_UI, EUIState.OfficerStoryInfoScreen },
		{ EventId.EVENT_HOLODECK_ROOMCLICK, EUIState.HolodeckRoomMenu },
		{ EventId.EVENT_SICKCREWPANEL_CLICKEXIT, EUIState.MainMenu },
		{ EventId.EVENT_ENABLE_ROOMTRAINPANEL, EUIState.OfficerTrainingScreen },
		{ EventId.EVENT_ROOMTRAINING_SPEEPUP, EUIState.MainMenu },
		{ EventId.EVENT_SETTINGS_CLICK, EUIState.MenuSettingsScreen },
		{ EventId.EVENT_INITIATECHALLENGE_AFTERTRAINING, EUIState.Challenge },
		{ EventId.EVENT_ADDSKILLS_AFTERTRAINING, EUIState.MainMenu },
		{ EventId.EVENT_DESTROY_CAPTAINLOGS, EUIState.MainMenu },
		{ EventId.EVENT_INITATE_ROOMUPGRADE, EUIState.MainMenu },
		{ EventId.EVENT_UPGRADEPANEL_CLOSE, EUIState.MainMenu },
		{ EventId.EVENT_ROOMUPGRADATION_SPEEDUP, EUIState.MainMenu },
		{ EventId.EVENT_SERIESPACKSCREEN_ENABLE, EUIState.ShipSeriesScreen },
		{ EventId.EVENT_NEXTGENERATIONPACK_ENABLE, EUIState.NextGenerationPackScreen },
		{ EventId.EVENT_SICKOFFICER_INFO_SCREEN, EUIState.SickOfficerInfoScreen },
		{ EventId.EVENT_SHOW_ASSIGNMENTPANEL, EUIState.AssignmentsScreen },
		{ EventId.EVENT_ASSIGNMENTSPANEL_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_ASSIGNMENTSPANEL_HIDE, EUIState.MainMenu },
		{ EventId.EVENT_ASSIGNMENTSPANEL_PACK_EXIT, EUIState.AssignmentsScreen },
		{ EventId.EVENT_ASSIGNMENTSPANEL_EXIT_EXPLORATION, EUIState.ExplorationMap },
		{ EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK, EUIState.MainMenu },
		{ EventId.EVENT_INITIATE_ASSIGNMENT_CHEATCLICK, EUIState.MainMenu },
		{ EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_NO, EUIState.ExplorationStartexplored },
		{ EventId.EVENT_ENABLE_ROOMDAMAGEDPANEL, EUIState.RoomScreenInfo },
		{ EventId.EVENT_INITIATE_ROOMREPAIR, EUIState.MainMenu },
		{ EventId.EVENT_ENABLE_ROOMREPAIRINGPANEL, EUIState.RoomScreenInfo },
		{ EventId.EVENT_REPAIRINGPANEL_CLOSE, EUIState.MainMenu },
		{ EventId.EVENT_ROOMREPAIRING_SPEEDUP, EUIState.MainMenu },
		{ EventId.EVENT_SHOW_SENDMESSAGE_PANEL, EUIState.SendMessage },
		{ EventId.EVENT_SHOW_NOTIFICATIONS, EUIState.Notifications },
		{ EventId.EVENT_SHOW_CREDITS_PANEL, EUIState.Credits },
		{ EventId.EVENT_SHOW_CONTACTUS_PANEL, EUIState.ContactUs },
		{ EventId.EVENT_VIPOFFICERSSCREEN_EXIT, EUIState.MainMenu },
		{ EventId.EVENT_VIP_PURCHASED, EUIState.VIPPurchaseButtonClick },
		{ EventId.EVENT_HOLODECK_SELECT_CHALLENGEPOPUP_OK, EUIState.Challenge },
		{ EventId.EVENT_MY_FLEET_CLICK, EUIState.MyFleet },
		{ EventId.EVENT_SEND_INVITES_CLICK, EUIState.MenuSocial },
		{ EventId.EVENT_INVITE_FRIENDS_THROUGH_FACEBOOK, EUIState.MenuSocial },
		{ EventId.EVENT_SOCIAL_INVITEFRIENDSFROMFB, EUIState.MenuSocial },
		{ EventId.EVENT_ENTIRE_TUTORIAL_FINISHED, EUIState.MainMenu }
	};

	// Events that close a popup and go back to the screen under it.
	static readonly HashSet<EventId> s_backToPreviousEvents = new HashSet<EventId>
	{
		EventId.EVENT_POPUPPANEL_CLICKOK, EventId.EVENT_OKPOPUP_CLICKOK, EventId.EVENT_PACK_PURCHASE_POPUPCLICKNO,
		EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES, EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES,
		EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKNO, EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_NO,
		EventId.EVENT_INSTANTHEAL_CLICKYES, EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKYES, EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKNO,
		EventId.EVENT_HEALCREWPOPUP_CLICKNO, EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP,
		EventId.EVENT_INSUFFICIENT_DILITHIUM_OK, EventId.EVENT_REAL_PURCHASE_CONFORMATION, EventId.EVENT_DESTROY_POPUP,
		EventId.EVENT_SCREENSHOT_DELETE_NO, EventId.EVENT_SCREENSHOT_SAVE_NO, EventId.EVENT_UNLOCK_SECTOR_NO,
		EventId.EVENT_CONVERT_REWARD_NO, EventId.EVENT_FACEBOOK_POPUP_NO, EventId.EVENT_FACEBOOK_POPUP_YES,
		EventId.EVENT_DEFAULT_POPUP_OK, EventId.EVENT_TWITTER_POP_NO, EventId.EVENT_TWITTER_POPUP_YES,
		EventId.EVENT_NO_NETWORK, EventId.EVENT_QUIT_GAME_POPUP_NO, EventId.EVENT_HOLODECK_CHALLENGE_INSUFFICIENT_RESOURCEPOPUP_OK,
		EventId.EVENT_CREATE_RESOURCE_CONVERSION_SUCCESS_POPUP, EventId.EVENT_HOLODECK_UNLOCK_WITHOUT_FB_LIKE,
		EventId.EVENT_UNLOCKHOLODECK_CLICKYES, EventId.EVENT_UNLOCKHOLODECK_AFTERCOSTCHECK,
		EventId.EVENT_DILITHIUM_ROLL_BACK, EventId.EVENT_FB_LIKE
	};

	public void Event_Handler_Callback(EventId type, object data)
	{
		switch (type)
		{
			case EventId.EVENT_APPLICATION_START:
				FindPanels();
				LoadGameTables();
				// The saved settings: the holodeck unlocked, the notification switches, the dilithium usage.
				isHolodeckUnlock = SessionManager.SharedInstance().GetHolodeckunlockStatus();
				g_bIsAllNotificationTypeStatus = PlayerPrefs.GetInt("allNotification", 1) == 1;
				g_bIsTasksNotificationTypeStatus = PlayerPrefs.GetInt("tasksNotifications", 1) == 1;
				g_bIsExplorationNotificationTypeStatus = PlayerPrefs.GetInt("explorationNotifications", 1) == 1;
				isDilithiumUsageOn = PlayerPrefs.GetInt("dilithiumUsage", 1) == 1;
				// The screens' own controllers, listening from the start.
				if (m_ptrUnlockScrollItems == null)
					m_ptrUnlockScrollItems = new UnlockingScrollItems();
				if (m_ptrIVIProomManager == null && m_ptrVIPofficersPanel != null)
					m_ptrIVIProomManager = new TranspoterRoomManager(m_ptrVIPofficersPanel);
				SetState(EUIState.MainMenu);
				return;

			case EventId.EVENT_SET_UI_PREVIOUSSTATE:
			{
				Hashtable table = data as Hashtable;
				if (table != null && table["state"] is EUIState)
					SetState((EUIState)table["state"]);
				else
					SetState(GetPreviousState());
				return;
			}

			case EventId.EVENT_SHOW_ROOMSCREENINFO:
			case EventId.EVENT_SHOW_ROOMSCREENINFO_FORRESOURCE:
				ShowRoomScreenInfo(data as Hashtable, type == EventId.EVENT_SHOW_ROOMSCREENINFO);
				return;

			// The purchase popups (a ship hull, a pack) over the screen that asked, with the data that names them.
			case EventId.EVENT_PURCHASEPOPUPS_ENABLE:
				GetPopupSharedInstance().m_ptrGameObject = m_ptrGameObject;
				GetPopupSharedInstance().Init();
				GetPopupSharedInstance().CreatePurchasePopUps(data as Hashtable);
				return;

			// The ship hull's info screen shows the ship whose code the event names.
			case EventId.EVENT_NEXTGENERATIONSHIPINFO_ENABLE:
				m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Center/lblShipCode").GetComponent<UILabel>().text = (data as Hashtable)["code"].ToString();
				SetState(EUIState.NextGenerationShipInfoScreen);
				return;

			// A PvP store item's info (a ship, a cards pack or a ship ticket) on the room store's info screen; its back as RoomScreenInfoMenuAction says.
			case EventId.EVENT_SHOW_PVP_STORE_INFO:
			case EventId.EVENT_SHOW_PVP_STORE_SHIPS_TICKET_INFO:
			{
				bool ticket = type == EventId.EVENT_SHOW_PVP_STORE_SHIPS_TICKET_INFO;
				m_ptrIScreenInfo = new RoomScreenInfo(m_ptrRoomScreenInfo, null, false, false, false, false, 0, false, default(RoomCost), ticket ? null : EntityFor(data as Hashtable),
					new EventDelegate(m_ptrRoomScreenInfo.GetComponent<RoomScreenInfoMenuAction>(), "OnClickPvPStoreInfoBack"), ticket ? EntityFor(data as Hashtable) : null);
				SetState(EUIState.PVPStoreInfo);
				return;
			}

			case EventId.EVENT_SHOW_PVP_STORE_SHIP_INFO:
				m_ptrIPvPShipInfo = new PvPStoreShipInfo(m_ptrPvPStoreShipInfo, EntityFor(data as Hashtable));
				SetState(EUIState.PVPStoreShipInfo);
				return;

			case EventId.EVENT_SHOW_PVP_STORE_SHIPS_SCREEN_DETAILS:
				m_ptrIPvPShipsScreen = new PvPStoreShipsScreenDetails(m_ptrPvPStoreShipsScreen, EntityFor(data as Hashtable));
				SetState(EUIState.PVPStoreShipsScreen);
				// The ticket's ships, listed on its screen (its back stops the listing and clears them).
				m_ptrPvPStoreShipsScreen.GetComponent<PvPShipScreenMenuAction>().StartCoroutine("CreateShipItems");
				return;

			case EventId.EVENT_ASSIGNMENT_INITIATE_PANEL_ENABLE:
			{
				// The assignment's initiate popup: to accept it, or, completed, to take its rewards.
				Hashtable table = data as Hashtable;
				AssignmentsStructData assignment = table != null && table["code"] != null ? AssignmentManager.GetSharedInstance().GetAssignmentData(table["code"].ToString()) : null;
				if (assignment != null)
					GetPopupSharedInstance().CreateAssignmentInitatePopup(assignment.objective, assignment.description, assignment.tasktodo_cstm,
						table["isCompleted"] is bool && (bool)table["isCompleted"], assignment.assignmentCost.income, assignment.code);
				return;
			}

			// An OK popup by its number (PopUp.CreateOKpopups), over the screen that asked.
			case EventId.EVENT_SHOW_OKPOPUPS:
				if (data is Hashtable && ((Hashtable)data)["id"] is int)
					GetPopupSharedInstance().CreateOKpopups((int)((Hashtable)data)["id"]);
				return;

			case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP:
			{
				// The probing's speed-up (id 3) asks here, a room's in Map: the popup over the screen, which stays.
				Hashtable table = data as Hashtable;
				ExplorationMapMenuAction planet = ExplorationMapMenuAction.g_ptrClickedPlanet;
				if (table != null && table["id"] is int && (int)table["id"] == 3 && planet != null)
					GetPopupSharedInstance().CreateRoomConstructionSpeedUpPopup("Finish exploring " + planet.GetQuadrantSystemInfo().label + " now?",
						table["dil"] + " dilithium", null, null, 3);
				// The sick officers screen's heal (id 13) asks here too, for the dilithium their remaining time costs.
				else if (table != null && table["id"] is int && (int)table["id"] == 13)
					GetPopupSharedInstance().CreateRoomConstructionSpeedUpPopup("Heal the injured officers now?", table["dil"] + " dilithium", null, null, 13);
				// The sick crew panel's speed-up (id 17) of the shown crew member's heal.
				else if (table != null && table["id"] is int && (int)table["id"] == 17)
					SickCrewManager.GetSharedInstance().AskToSpeedUp(table["dil"].ToString());
				return;
			}

			// Its yes heals them all, for that dilithium.
			case EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKYES:
				m_ptrSickOfficersPanel.GetComponent<SickCrewPanelMenuAction>().HealAllOfficers();
				break;

			// The holodeck popup's dilithium button: the unlock's confirmation at its cost, whose YES checks the dilithium held.
			case EventId.EVENT_UNLOCKHOLODECK_WITHDILITHIUM:
			{
				string cost = RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost().ToString();
				GetPopupSharedInstance().CreateHolodeckUnlockDilPopUp("UNLOCK HOLODECK", "Unlock the Holodeck for " + cost + " Dilithium?", cost);
				return;
			}

			case EventId.EVENT_DILITHIUM_ROLL_BACK:
			{
				// The roll-back's popup (its title, message and the dilithium returned, with an OK button); the
				// dilithium goes back to the player. Without data the event closes a popup.
				Hashtable table = data as Hashtable;
				if (table == null || table["cost"] == null)
					break;
				HUDdisplay.ChangeCostValues(true, 0, 0, 0, int.Parse(table["cost"].ToString()));
				GetPopupSharedInstance().CreateHolodeckUnlockDilPopUp(table["title"].ToString(), table["message"].ToString(), table["cost"].ToString());
				return;
			}

			case EventId.EVENT_ENABLE_AVATARTRAINCOMPLETED:
				if (data is Hashtable)
				{
					if (m_ptrIroomTrainComleted != null)
						m_ptrIroomTrainComleted.UnRegisterEvents();
					m_ptrIroomTrainComleted = new RoomTrainingCompleted((Hashtable)data);
					m_ptrIroomTrainComleted.EnablePanel();
				}
				return;

			// The training's holographic test is over: the officer's skills rise and the training rewards show.
			case EventId.EVENT_ADDSKILLS_AFTERTRAINING:
				if (m_ptrIroomTrainComleted != null && data is Hashtable)
				{
					m_ptrIroomTrainComleted.SetAvatarTrainingInfo((Hashtable)data);
					m_ptrIroomTrainComleted.EnableSkills();
				}
				break;
			case EventId.EVENT_DESTROY_CAPTAINLOGS:
				if (m_ptrIroomTrainComleted != null)
				{
					m_ptrIroomTrainComleted.Destroy();
					m_ptrIroomTrainComleted = null;
				}
				break;

			case EventId.EVENT_OFFICERCATG_CLICK:
			{
				// An officer category picked on the officers menu (or the rank of an officer just recruited): the
				// officers screen shows that rank's reserve officers, with their assign and train buttons.
				Hashtable catg = data as Hashtable;
				if (catg == null || catg["officerCatg"] == null)
					return;
				if (m_ptrIOfficerpanelInfo != null)
					m_ptrIOfficerpanelInfo.UnRegisterEvents();
				SetState(EUIState.OfficerButtonClick);
				m_ptrIOfficerpanelInfo = new OfficerPanelInfo(null, catg["officerCatg"].ToString(), m_ptrOfficerInfoCenterPanel.transform, m_ptrOfficerInfoLeftPanel.transform, null, null);
				return;
			}

			// An officer's name tapped on the officers menu: the info panel shows that officer; the reserve button: the
			// reserve officers, each with its assign button.
			case EventId.EVENT_OFFICERBUTTON_CLICK:
			case EventId.EVENT_OFFICERSRESERVE_CLICK:
			{
				Hashtable item = data as Hashtable;
				if (m_ptrIOfficerpanelInfo != null)
					m_ptrIOfficerpanelInfo.UnRegisterEvents();
				// An empty reserve: the no-officers screen, as for a category with none.
				int reserved = 0;
				foreach (ArrayList ranked in ((Hashtable)SessionManager.SharedInstance().GetOfficerDetailsSession()["ReserveOfficers"]).Values)
					reserved += ranked.Count;
				if (type == EventId.EVENT_OFFICERSRESERVE_CLICK && reserved == 0)
				{
					SetState(EUIState.NoOfficersScreen);
					return;
				}
				SetState(EUIState.OfficerButtonClick);
				m_ptrIOfficerpanelInfo = new OfficerPanelInfo(item != null ? item["officerItem"] as string : null, null, m_ptrOfficerInfoCenterPanel.transform, m_ptrOfficerInfoLeftPanel.transform, null, null);
				return;
			}

			case EventId.EVENT_RECRUITSCREEN_ENABLE:
			{
				if (m_ptrIrecruitPanelInfo != null)
					m_ptrIrecruitPanelInfo.UnRegisterEvents();
				EUIState before = m_eState;
				m_ptrIrecruitPanelInfo = new RecruitPanelInfo(m_ptrOfficerInfoCenterPanel.transform, m_ptrOfficerInfoLeftPanel.transform, m_ptrCharacterInfoRecruit.transform);
				// With no officer to recruit the panel has sent the player to the no-officers screen.
				if (m_eState == before)
					SetState(EUIState.RecruitScreen);
				return;
			}

			// The transporter's tile (and the starbase's exit back to it, as "TELEPORTING") opens the VIP officers screen.
			case EventId.EVENT_STATICROOM_CLICK:
				if (data is Hashtable && ((Hashtable)data)["roomName"] != null && ((Hashtable)data)["roomName"].ToString().ToUpperInvariant() == "TELEPORTING")
				{
					ShowVIPOfficers();
					return;
				}
				// The sick bay's tile opens the sick crew panel.
				if (data is Hashtable && ((Hashtable)data)["roomName"] != null && ((Hashtable)data)["roomName"].ToString() == Tile.ETileType.SickBay.ToString())
				{
					SetState(EUIState.SickCrewScreen);
					return;
				}
				break;

			// The room store opens: each room's item shows its lock state (level, limits, required rooms) and cost.
			case EventId.EVENT_EMPTYROOMCLICK:
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCK_SCROLLITEMS);
				SetState(EUIState.EmptyRoomClickMenu);
				return;

			// A tap on a room being upgraded: its screen, whose upgrade button offers the speed-up (SetRoomInfoDisplayData).
			case EventId.EVENT_ENABLE_ROOMUPGRADEPANEL:
			{
				Tile tile = data is Hashtable ? ((Hashtable)data)["tile"] as Tile : null;
				if (tile != null && tile.m_RoomData != null)
					ShowRoomScreenInfo(new Hashtable { { "roomCode", tile.m_RoomData.roomCode }, { "isbuild", false }, { "tile", tile } }, true);
				return;
			}

			// A finished room's move menu: an idle resource room offers its Assign button.
			case EventId.EVENT_ENABLE_ROOMMOVE:
			{
				SetState(EUIState.RoomMoveMenu);
				Tile tile = data as Tile;
				SetPanel(m_ptrassign, tile != null && tile.m_ptrICurrentRoom is ResourceRoom && tile.getTileState() == Tile.ETileState.Occupied);
				return;
			}

			case EventId.EVENT_EMPTYROOMPANEL_PERSONNEL:
				ShowRoomCategory(m_ptrScrollviewforPersonnel);
				return;
			case EventId.EVENT_EMPTYROOMPANEL_OPERATIONS:
				ShowRoomCategory(m_ptrScrollviewforOperations);
				return;
			case EventId.EVENT_EMPTYROOMPANEL_SECURITY:
				ShowRoomCategory(m_ptrScrollviewforSecurity);
				return;
			case EventId.EVENT_EMPTYROOMPANEL_SCIENCE:
				ShowRoomCategory(m_ptrScrollviewforScience);
				return;
			case EventId.EVENT_EMPTYROOMCLICK_PVP_SHIPS:
				ShowRoomCategory(m_ptrScrollviewforShips);
				return;
			case EventId.EVENT_EMPTYROOMCLICK_PVP_CARDS:
				ShowRoomCategory(m_ptrScrollviewforCards);
				return;
			case EventId.EVENT_PERSONNELROOMSCROLL_CLICK:
				ShowRoomCategory(m_ptrScrollviewforPersonnel);
				return;

			case EventId.EVENT_PROBEREQUIRED_EXPLORATION:
				// No probe left: the probing panel's ENGAGE says so and takes no tap (a probe back puts it again).
				if (m_ptrPanelUnexplored != null)
				{
					m_ptrPanelUnexplored.transform.FindChild("BottomPannel_04/Text_engage").GetComponent<UILabel>().text = "PROBE REQUIRED";
					m_ptrPanelUnexplored.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().enabled = false;
				}
				return;
			case EventId.EVENT_ENABLE_CDRP_BUTTONS:
				EnableExplorationFreeCrewAssignmentsButtons(true);
				UpdateHudButtonsColors(true);
				return;
			case EventId.EVENT_DISABLE_MOVE_BUTTON:
				SetPanel(m_ptrMoveMenu, false);
				return;
			case EventId.EVENT_CREW_REACHED_DESTINATION:
				if (m_eState == EUIState.RoomMoveMenu)
					SetState(EUIState.MainMenu);
				return;
			case EventId.EVENT_TOUCH_END:
				if (m_eState == EUIState.RoomMoveMenu && m_ptrMoveMenu != null && !m_ptrMoveMenu.activeSelf)
					SetPanel(m_ptrMoveMenu, true);
				return;
			case EventId.EVENT_TAKE_SCREENSHOT:
				SetPanel(m_ptrScreenShotCam, true);
				SocialConnect.m_bScreenshotTaken = true;
				MainDriver.GetSharedInstance().StartCoroutine(SocialConnect.SharedInstance().CaptureScreenShot());
				return;
			case EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED:
			case EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY:
				SetAssignmentcount(AssignmentManager.GetSharedInstance().GetCurrentLevelAssignments(HUDdisplay.GetCurrentLevel()).Count);
				// The reward's or level's congratulation turned the HUD's buttons off; once it is over they answer again.
				// In the ship tutorial, the step's own button answers again, and the step, hidden for the level-up, shows again.
				if (type == EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED && !MainDriver.g_bIsShipTutorialRunning)
					SetHudColliders(true);
				else if (type == EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED && TutorialController.b_IsShipTutorial)
					ShowTutorialStepAgain(TutorialController.getSharedInstance());
				// A PvP victory's rewards (or its battle group's, or a PvP assignment's) hid the PvP part: it comes back, on the deck.
				if (type == EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED && MainDriver.m_bisPVP)
					PVP_MainDriver.GetSharedInstance().OnRewardsClosed();
				return;
			case EventId.EVENT_ENABLE_CHEATSCREEN:
			case EventId.EVENT_FIRST:
				return;

			// The HUD's free dilithium: Facebook's popup, which the button's flag words as the invitation to connect and
			// invite friends to the fleet.
			case EventId.EVENT_FREE_DILITHIUM_CLICK:
				GetPopupSharedInstance().m_ptrGameObject = m_ptrGameObject;
				GetPopupSharedInstance().Init();
				GetPopupSharedInstance().faceboockNativePopup(Const.FB_LOGIN_ALERT_TITLE, Const.FB_LOGIN_ALERT_MESSAGE, "Yes", "No");
				return;

			// The social screen's fleet button: Facebook's friend selector, to invite friends; the social screen stays.
			case EventId.EVENT_SOCIAL_INVITEFRIENDSFROMFB:
				ST_FB.getInstance().CallAppRequestAsFriendSelector();
				break;

			// A like asked for (the holodeck popup's like): signed in, the game's page is opened and the like kept
			// (ST_FB's OnAuth asks again once a sign-in that this started succeeds).
			case EventId.EVENT_FB_LIKE:
				if (!SocialConnect.IsFacebookConnected())
				{
					ST_FB.getInstance().login();
					break;
				}
				ST_FB.getInstance().LikePage();
				ST_FB.getInstance().CheckFBLike();
				m_bIsFromHolodeckPopupLike = m_bIsFromAssignmentsLike = false;
				break;

			case EventId.EVENT_TIMER_DESTROYED:
				if (data != null && data == m_popupTimer)
				{
					m_popupTimer = null;
					SetState(GetPreviousState());
				}
				else if (data != null && data == quitPromptTimerDestroy)
				{
					quitPromptTimerDestroy = null;
				}
				return;
		}

		if (s_backToPreviousEvents.Contains(type))
		{
			if (m_eState == EUIState.PopUpMenu)
				SetState(GetPreviousState());
			return;
		}

		// In the arena an assignment's accept goes back to its deck (PVPAssignmentsAction), not to the ship view.
		if (type == EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK && MainDriver.m_bisPVP)
			return;

		EUIState state;
		if (s_eventStates.TryGetValue(type, out state))
			SetState(state);
	}

	#endregion
}
