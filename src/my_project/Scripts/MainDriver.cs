using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/*
 * The game's start within the Loader scene, on the object "MainDriver" (which also holds
 * BundleDownloader, AsynchrounousLoader and the video player). It loads the session, reads the
 * GameInfo plist into the tables once BundleDownloader has the bundle, owns the scene controller,
 * ticks the input manager and the UI state machine, and starts the ad SDKs and Facebook.
 */
public partial class MainDriver : MonoBehaviour, IEventListener
{
	private static MainDriver m_ptrMainDriver;

	// Game data (the GameInfo plist)
	public static Hashtable g_hashEntityGroups = new Hashtable();
	public Hashtable g_hashMasterValue;
	public Hashtable g_hashStories = new Hashtable();
	public ArrayList g_pszLevelArray = new ArrayList();
	public Hashtable g_hashGridInfo = new Hashtable();
	public static ArrayList g_pszShipTutorialInfo = new ArrayList();
	public static ArrayList g_pszChallengeTutorialInfo = new ArrayList();
	public static ArrayList g_pszNewChallengeTutorialInfo = new ArrayList();
	public List<DilithiumPurchaseInfo> g_dilithiumPurchaseInfo = new List<DilithiumPurchaseInfo>();
	public List<ShipPackPurchasesStructsInfo> g_shipPackPurchaseInfo = new List<ShipPackPurchasesStructsInfo>();
	public List<GenerationInfo> g_generationPurchaseInfo = new List<GenerationInfo>();
	public List<Guilds> Guild = new List<Guilds>();
	public List<Achievements> g_AllAchievements = new List<Achievements>();

	// Purchases
	public bool g_isIAPLoading = false;
	public Hashtable g_hashCurrentIAPDetails = new Hashtable();
	public List<GooglePurchase> g_FailedTransactionsList;
	public bool m_isFromOffer = false;
	public string m_OfferTitle = string.Empty;
	public string m_OfferID = "-1";
	public string m_OfferCode = string.Empty;

	// Scene state
	public GameObject m_ptrLoaderUiRoot;
	public SceneController m_ptrISceneController;
	public InputManager m_ptrIInputManager;
	public bool _gameLoadedCompletely = false;
	public bool m_bIsTrainingChallenge = false;
	public bool m_bIsBattleRunning = false;
	public UIAtlas roomAtlases;
	public string PVPResourcePath = "PVP/";
	public MediaPlayerBehavior m_mediaPlayerObj;
	public string[] videosCutScene = new string[] { "intro.mp4", "episode1.mp4", "episode2.mp4", "outro.mp4" };

	public static bool g_bIsShipTutorialRunning = false;
	public static bool g_bHasAvatarLoadingStarted = false;
	public static bool g_bIsIntroMissionFinished = false;
	public static bool g_bIsIntroChallengeCaptainsLog = false;
	public static bool g_bIsAnnouncementDownloaded = false;
	public static bool g_bIsAnnouncementShown = false;
	bool m_bAnnouncementPicked = false;
	public static bool TutorialEpsiodeSuccess = false;
	public static bool m_bisPVP = false;
	public static bool m_bisShipView = false;
	public static bool m_bisChallenge = false;
	public static bool m_bisMiniGame = false;
	public static bool m_bIsQuickTask = false;
	public static int g_iDamagedRoomsCount = 0;
	public static int loadGameInfoInitializingTime = 0;
	public static int assetStartTime = 0;
	public static UIAtlas packsAtlas;
	public static string[] packageInfo = new string[] { Application.version, "1" };

	private ShipViewStarsController m_ptrShipViewStars;
	private MiniGameManager m_ptrMiniGameManager;
	private Camera m_ptrSavedCamera;
	private Vector3 m_v3SavedCameraPosition;
	private float m_fSavedOrthographicSize;
	private bool m_bCameraSaved = false;
	private bool m_bVideoAdsStarted = false;

	public static MainDriver GetSharedInstance()
	{
		if (m_ptrMainDriver == null)
		{
			GameObject go = GameObject.Find("MainDriver");
			if (go != null)
				m_ptrMainDriver = go.GetComponent<MainDriver>();
		}
		return m_ptrMainDriver;
	}

	void Awake()
	{
		m_ptrMainDriver = this;
		DontDestroyOnLoad(gameObject);
		m_ptrLoaderUiRoot = GameObject.Find("Root");
		m_mediaPlayerObj = GetComponent<MediaPlayerBehavior>();
	}

	void Start()
	{
		SessionManager.SharedInstance();
		m_ptrISceneController = new SceneController();
		m_ptrIInputManager = new InputManager();
		// Billing starts with the game (IAPEvents_Callbacks, on this object, takes its answers).
		ST_GPIAP.getInstance();
		try
		{
			ST_FB.getInstance().init();
		}
		catch (Exception e)
		{
			Debug.Log("ST_FB init failed: " + e.Message);
		}
	}

	void Update()
	{
		if (m_ptrIInputManager != null)
			m_ptrIInputManager.Update();
		if (!_gameLoadedCompletely)
			return;
		UpdateGame();
		if (UIController.GetSharedInstance() != null)
			UIController.GetSharedInstance().PollDeviceBackButton();
	}

	// The game's parts that are plain classes: the driver ticks them once a frame (the MonoBehaviours,
	// TimerController and the rest, run themselves; ChallengeControl is ticked by the episode, away
	// mission or red alert that runs it, and a running episode ticks its own away mission).
	void UpdateGame()
	{
		Map.GetSharedInstance().Update();
		CharacterControl.SharedInstance().Update();
		OfficerStoryControl.SharedInstance().Update();
		LevelManager.SharedInstance().Update();
		TutorialController.getSharedInstance().Update();
		ExplorationControl.SharedInstance().Update();
		if (EpisodeControl.SharedInstance().GetCurrentEpisode() == null)
			AwayMissionControl.SharedInstance().Update();
		EpisodeControl.SharedInstance().Update();
		RedAlertControl.SharedInstance().Update();
		DailyBonusManager.GetSharedInstance().Update();
		AchievementManager.GetSharedInstance().Update();
		// A downloaded announcement: isTextAnnouncemnt picks the offer to show once, when the download is in;
		// ShowAnnouncement shows it (if any) the first frame the ship view is free for it.
		if (g_bIsAnnouncementDownloaded && !m_bAnnouncementPicked)
		{
			m_bAnnouncementPicked = true;
			OfferManager.GetSharedInstance().isTextAnnouncemnt();
		}
		if (m_bAnnouncementPicked && !g_bIsAnnouncementShown && OfferManager.GetSharedInstance().GetOfferToDisplay().m_alertType != -1)
			OfferManager.GetSharedInstance().ShowAnnouncement();
		HintLoopManager.GetSharedInstance().Update();
		if (HUDdisplay.GetSharedInstance() != null)
			HUDdisplay.GetSharedInstance().Update();
		if (m_ptrShipViewStars != null)
			m_ptrShipViewStars.Update();
		if (m_ptrMiniGameManager != null)
			m_ptrMiniGameManager.Update();
	}

	// The asteroid mini-game runs from its HUD button until its exit button: the driver makes its manager, which
	// starts the asteroids coming, ticks it, and ends it.
	public void Event_Handler_Callback(EventId type, object data)
	{
		if (type == EventId.EVENT_MINIGAME_START && m_ptrMiniGameManager == null)
		{
			m_bisMiniGame = true;
			m_ptrMiniGameManager = new MiniGameManager();
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MINIGAME_START_ASTEROID_GENERATION);
		}
		else if (type == EventId.EVENT_MINIGAME_EXITCLICK && m_ptrMiniGameManager != null)
		{
			m_ptrMiniGameManager.Destroy();
			m_ptrMiniGameManager = null;
			m_bisMiniGame = false;
		}
	}

	// Once the game scene is in: the UI finds its screens, the HUD takes the player's resources
	// (the first level's income for a new player, the saved ones otherwise), the UI goes to its main
	// state, and the ship tutorial makes the map and the crew (a new player is at its first step).
	void OnLevelWasLoaded(int level)
	{
		if (level != (int)SceneID.SCENE_GAME)
			return;
		if (m_ptrISceneController != null)
			m_ptrISceneController.OnLoadComplete(SceneID.SCENE_GAME);
		StartGame();
	}

	void StartGame()
	{
		UIController ui = UIController.GetSharedInstance();
		ui.FindPanels();
		ui.InitMaprootObject();
		SetDefaultDressCode();
		HUDdisplay.SetSharedInstance(ui.m_ptrMainMenu, new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level0")));
		HUDdisplay.GetSharedInstance().IncreaseLevel();
		// The room store's items show each room's cost at the player's level.
		ui.LoadGameTables();
		m_ptrShipViewStars = new ShipViewStarsController();
		ExplorationControl.SharedInstance().Init();
		// The exploration map is built while loading, before the UI hides it: systems saved as probed
		// or on a mission go on.
		ExplorationControl.SharedInstance().ShowExplorationPanel();
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_APPLICATION_START);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MINIGAME_START, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MINIGAME_EXITCLICK, this);
		m_bisShipView = true;
		// A new player first sees the blast sequence (no art here, so it ends at once) and its end starts the
		// intro narration, whose last tap starts the ship tutorial.
		if (!SessionManager.SharedInstance().getOpeningMissionStatus() && SessionManager.SharedInstance().getCurrentTutorialStatus() == 0)
			TutorialController.getSharedInstance().blastSequenceFinished();
		else
			TutorialController.getSharedInstance().startShipTutorial();
		RestorePlacedRooms();
		DailyBonusManager.GetSharedInstance().CheckDailyBonus();
		// Dilithium spent in a challenge that the last run closed on goes back to the player.
		ChallengeControl.SharedInstance().returnAllUnusedCurrenciesToUser();
		// The launch announcements: asked of the server now, shown once in (see UpdateGame).
		OfferManager.GetSharedInstance().Initialize();
		AnnouncementDownloader.SharedInstance();
		OfferManager.GetSharedInstance().GetOfferListFromServer();
		if (m_ptrLoaderUiRoot != null)
			m_ptrLoaderUiRoot.SetActive(false);
		_gameLoadedCompletely = true;
		// The game loaded, the hull flown is on the ship view (a new player's map is made later, by CreateMap).
		if (Map.g_sMapRootObject != null)
			ShipSelectionManager.GetSharedInstance().LoadShipHull();
		Debug.Log("Game started: level " + HUDdisplay.g_icurrentLevel + ", " + Map.m_pszTileArray.Count + " tiles, tutorial step " + SessionManager.SharedInstance().getCurrentTutorialStatus());
	}

	// The player's resources and level are saved when the game goes to the background or quits.
	void OnApplicationPause(bool paused)
	{
		if (paused)
			SaveGame();
	}

	void OnApplicationQuit()
	{
		SaveGame();
		// The ad SDKs' listeners go with the game.
		if (m_bVideoAdsStarted)
			AdQueueController.SharedInstance().Destroy();
	}

	void SaveGame()
	{
		if (_gameLoadedCompletely && HUDdisplay.GetSharedInstance() != null)
			SessionManager.SharedInstance().UpdateHUDDetailsKey();
	}

	void OnDestroy()
	{
		if (m_ptrMainDriver == this)
			m_ptrMainDriver = null;
	}

	#region Game info

	public void StartinitGameInfo()
	{
		loadGameInfoInitializingTime = (int)Time.time;
		StartCoroutine(initGameInfo());
	}

	IEnumerator initGameInfo()
	{
		yield return null;
		Hashtable gameInfo = ReadGameInfoBundle();
		bool parsed = gameInfo != null;
		if (parsed)
			LoadGameInfo(gameInfo);
		BundleDownloader.GetSharedInstance().m_initializeGameInfoSuccessful = parsed;
		Debug.Log("GameInfo " + (parsed ? "loaded: " + g_hashEntityGroups.Count + " entity groups, " + g_pszLevelArray.Count + " levels" : "missing"));
		if (!parsed)
			yield break;

		try
		{
			AdQueueController.SharedInstance().initializeDataForVideoAds();
			AdQueueController.SharedInstance().initializeVideoAdSdks();
			m_bVideoAdsStarted = true;
		}
		catch (Exception e)
		{
			Debug.LogError("Video ads not started: " + e.Message);
		}

		while (!BundleDownloader.GetSharedInstance().bIsDownloadComplete)
			yield return null;
		if (Application.levelCount > (int)SceneID.SCENE_GAME)
			m_ptrISceneController.SwitchScene(SceneID.SCENE_GAME);
		else
			Debug.Log("MainDriver: all bundles in; the game scene is not in the build");
	}

	// The GameInfo bundle's plists: GameInfo.plist's keys, any other plist's keys merged in, and a
	// plist named after an entity group (ocNNN) taken as that group. Null when none is readable.
	Hashtable ReadGameInfoBundle()
	{
		AssetBundle bundle = BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.GAME_INFO);
		if (bundle == null)
			return null;
		Hashtable gameInfo = new Hashtable();
		Hashtable groups = new Hashtable();
		bool any = false;
		foreach (UnityEngine.Object asset in bundle.LoadAll(typeof(TextAsset)))
		{
			TextAsset text = asset as TextAsset;
			if (text == null)
				continue;
			Hashtable table = new Hashtable();
			if (!PListManager.ParsePListText(text.text, ref table))
				continue;
			any = true;
			string name = text.name.Substring(text.name.LastIndexOf('/') + 1);
			if (name.StartsWith("oc") && table.ContainsKey("entities"))
			{
				groups[name] = table;
				continue;
			}
			foreach (DictionaryEntry entry in table)
				gameInfo[entry.Key] = entry.Value;
		}
		if (!any)
			return null;
		Hashtable entityGroups = gameInfo["EntityGroups"] as Hashtable ?? new Hashtable();
		foreach (DictionaryEntry entry in groups)
			entityGroups[entry.Key] = entry.Value;
		gameInfo["EntityGroups"] = entityGroups;
		return gameInfo;
	}

	// Reads the GameInfo plist's tables.
	public void LoadGameInfo(Hashtable gameInfo)
	{
		g_hashEntityGroups = gameInfo["EntityGroups"] as Hashtable ?? new Hashtable();
		foreach (DictionaryEntry entry in gameInfo)
		{
			string key = entry.Key.ToString();
			if (key.StartsWith("oc") && entry.Value is Hashtable)
				g_hashEntityGroups[key] = entry.Value;
		}
		g_hashMasterValue = gameInfo["MasterValues"] as Hashtable ?? new Hashtable();
		RoomBoostValues.LoadFromMasterValues(g_hashMasterValue);
		g_pszLevelArray = gameInfo["Levels"] as ArrayList ?? new ArrayList();
		g_hashStories = gameInfo["Stories"] as Hashtable ?? new Hashtable();
		g_hashGridInfo = gameInfo["Grids"] as Hashtable ?? new Hashtable();
		g_pszShipTutorialInfo = gameInfo["ShipTutorial"] as ArrayList ?? new ArrayList();
		g_pszChallengeTutorialInfo = gameInfo["ChallengeTutorial"] as ArrayList ?? new ArrayList();
		g_pszNewChallengeTutorialInfo = gameInfo["NewChallengeTutorial"] as ArrayList ?? new ArrayList();

		g_dilithiumPurchaseInfo.Clear();
		foreach (Hashtable entity in EntitiesOf(Const.DILITHIUM_PURCHASE_CATEGORY_CODE))
			g_dilithiumPurchaseInfo.Add(new DilithiumPurchaseInfo(entity));
		g_shipPackPurchaseInfo.Clear();
		// oc100 holds the series packs and the aliens' avatars (OfficerInfo's AvatarAlienInfo): the packs are the ones with a name.
		foreach (Hashtable entity in EntitiesOf(Const.SERIES_PACKS_CATEGORY_CODE))
			if (entity.ContainsKey("packName"))
				g_shipPackPurchaseInfo.Add(new ShipPackPurchasesStructsInfo(entity));
		g_generationPurchaseInfo.Clear();
		foreach (Hashtable entity in EntitiesOf(Const.GENERATION_UNIFORM_PACKS_CATEGORY_CODE))
			g_generationPurchaseInfo.Add(new GenerationInfo(entity));
		// The achievements (entity group oc17): each joins its type's list in AchievementManager, with the saved progress.
		g_AllAchievements.Clear();
		foreach (Hashtable entity in EntitiesOf("oc17"))
			g_AllAchievements.Add(new Achievements(entity));
		// The PvP battle groups (oc134), the first one first.
		Guild.Clear();
		foreach (Hashtable entity in EntitiesOf("oc134"))
			Guild.Add(new Guilds(entity));
	}

	// The entities of a group, in the order of their codes.
	public static List<Hashtable> EntitiesOf(string groupCode)
	{
		List<Hashtable> result = new List<Hashtable>();
		Hashtable group = g_hashEntityGroups[groupCode] as Hashtable;
		Hashtable entities = group != null ? group["entities"] as Hashtable : null;
		if (entities == null)
			return result;
		List<string> keys = new List<string>();
		foreach (object key in entities.Keys)
			keys.Add(key.ToString());
		keys.Sort(StringComparer.Ordinal);
		foreach (string key in keys)
		{
			Hashtable entity = entities[key] as Hashtable;
			if (entity != null)
				result.Add(entity);
		}
		return result;
	}

	// The rooms the player placed go back on their tiles from the session (PlacedObjects); a room whose
	// building had ended by now is built at once (nothing left to announce), one still being built goes on for
	// its time left, and so do an upgrade and a crew assignment under way.
	void RestorePlacedRooms()
	{
		Hashtable placed = SessionManager.SharedInstance().GetPlacedObjects();
		List<string> keys = new List<string>();
		foreach (object key in placed.Keys)
			keys.Add(key.ToString());
		keys.Sort(StringComparer.Ordinal);
		int now = TimerController.SharedInstance().GetTimeStamp();
		List<Tile> unfinished = new List<Tile>();
		Dictionary<Tile, PlacedObjectsInfo> working = new Dictionary<Tile, PlacedObjectsInfo>();
		List<Timer> left = new List<Timer>();
		TimerController.SharedInstance().m_bHoldNotifications = true;
		foreach (string key in keys)
		{
			PlacedObjectsInfo info = new PlacedObjectsInfo((Hashtable)placed[key]);
			string[] point = info.LowestPoint.Split(',');
			Tile tile = Tile.getTilePtr(int.Parse(point[0]), int.Parse(point[1]));
			if (tile == null || tile.m_ptrICurrentRoom != null || !Map.GetSharedInstance().PlaceRoom(tile, info.code, Tile.ETileState.Constructing))
			{
				Debug.Log("MainDriver: saved room " + info.code + " at " + info.LowestPoint + " not restored");
				continue;
			}
			tile.setUpgradeLevel(info.level_id);
			bool built = info.WorkSchedule != Tile.ETileState.Constructing.ToString() || now - info.timeStamp >= info.TotalTimeDuration;
			if (built && tile.timeToconstruct != null)
			{
				tile.timeToconstruct.SetRemainingTimetoCurrent(null);
				// Only crew quarters finish on their timer with no builder: another built room is finished here.
				if (info.code != "o1922")
				{
					EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_COMPLETE, new Hashtable { { "tile", tile } });
					tile.timeToconstruct = null;
				}
			}
			else if (!built && tile.timeToconstruct != null)
			{
				tile.timeToconstruct.SetStartTime(info.timeStamp);
				left.Add(tile.timeToconstruct);
				if (info.code != "o1922")
					unfinished.Add(tile);
			}
			if (info.WorkSchedule == Tile.ETileState.Upgrading.ToString() || info.WorkSchedule == Tile.ETileState.ResourceAssign.ToString())
				working[tile] = info;
		}
		TimerController.SharedInstance().m_bHoldNotifications = false;
		foreach (Timer timer in left)
			TimerController.SharedInstance().Reschedule(timer);
		if (keys.Count > 0)
			Debug.Log("MainDriver: " + keys.Count + " placed rooms restored");
		if (unfinished.Count > 0 || working.Count > 0)
			StartCoroutine(SendBuilders(unfinished, working));
	}

	// A room restored under construction gets its builder as Map.BuildRoom gives one: a free crew member walks there.
	// An upgrade under way starts again as its button starts it, a crew assignment as the room's Assign does, each
	// counting from its saved start. The crew come aboard with their quarters, on the next frame.
	IEnumerator SendBuilders(List<Tile> tiles, Dictionary<Tile, PlacedObjectsInfo> working)
	{
		yield return null;
		foreach (Tile tile in tiles)
		{
			Avatar builder = CharacterControl.SharedInstance().SetClosestFreeCrewMemberOnPath(tile);
			if (builder != null)
				tile.setAssignedCrew(builder);
		}
		foreach (KeyValuePair<Tile, PlacedObjectsInfo> work in working)
		{
			if (work.Value.WorkSchedule == Tile.ETileState.ResourceAssign.ToString())
			{
				((ResourceRoom)work.Key.m_ptrICurrentRoom).ResourceRoomAssignment(null, work.Value.timeStamp);
				continue;
			}
			TimerController.SharedInstance().m_bHoldNotifications = true;
			Map.GetSharedInstance().StartRoomUpgrade(work.Key);
			TimerController.SharedInstance().m_bHoldNotifications = false;
			work.Key.timeToupgrade.SetStartTime(work.Value.timeStamp);
			TimerController.SharedInstance().Reschedule(work.Key.timeToupgrade);
			SessionManager.SharedInstance().AddPlacedObject(work.Key);
		}
	}

	// A new player's officers and crew wear the first uniform generation (oc89, by its order).
	void SetDefaultDressCode()
	{
		Hashtable hud = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		if (hud["officersDressCode"] != null && hud["officersDressCode"].ToString().Length > 0)
			return;
		Generation first = null;
		foreach (Hashtable entity in EntitiesOf("oc89"))
		{
			Generation generation = new Generation(entity);
			if (first == null || generation.order < first.order)
				first = generation;
		}
		if (first != null)
			hud["officersDressCode"] = first.code;
	}

	#endregion

	#region Ship map, tutorial and PvP cards

	// The ship's map, made once from the grid data: Map.Init makes the tiles and announces the map ready,
	// which sets the officers loading. frameTime is the time of the frame that asked, for the log.
	public void CreateMap(float frameTime)
	{
		if (g_bHasAvatarLoadingStarted || Map.GetSharedInstance().GetLoading())
			return;
		g_bHasAvatarLoadingStarted = true;
		float started = Time.realtimeSinceStartup;
		Map.GetSharedInstance().Init();
		ShipSelectionManager.GetSharedInstance().LoadShipHull();
		Debug.Log("Map created: " + Map.m_pszTileArray.Count + " tiles in " + (Time.realtimeSinceStartup - started).ToString("0.000") + "s (asked at a frame of " + frameTime.ToString("0.000") + "s)");
		// The map is in: the loading screen (shown again after the intro narration) goes.
		if (m_ptrLoaderUiRoot != null)
			m_ptrLoaderUiRoot.SetActive(false);
	}

	// "No" to the quit-game popup: the popup open, if any, closes and the game goes on where it was
	// (the PvP tutorial's battle closes it when it starts and ends).
	public void OnClickNo()
	{
		if (UIController.GetSharedInstance() != null)
			UIController.GetSharedInstance().GetPopupSharedInstance().DestroyPopup();
	}

	// The PvP cards (entity group oc132) whose card level is one of the levels given, in the order of their codes.
	public List<CardsInfo> GetCardsBasedOnCardsLevels(string[] levels)
	{
		List<CardsInfo> cards = new List<CardsInfo>();
		if (levels == null)
			return cards;
		List<int> wanted = new List<int>();
		foreach (string level in levels)
		{
			int value;
			if (int.TryParse(level.Trim(), out value))
				wanted.Add(PVP_MainDriver.ClampMinvalue(value, 1));
		}
		foreach (Hashtable entity in EntitiesOf("oc132"))
		{
			CardsInfo card = new CardsInfo(entity);
			if (wanted.Contains(card.cardLevel))
				cards.Add(card);
		}
		return cards;
	}

	#endregion

	#region Helpers

	public string GetAppCurrentVersion()
	{
		return Application.version;
	}

	public Coroutine StartExternalCoroutine(IEnumerator routine)
	{
		return StartCoroutine(routine);
	}

	// True once the player has passed the third level (the tutorial bundle is then not needed).
	public bool isCrossedThirdLevel()
	{
		if (!SessionManager.SharedInstance().CheckSessionExists())
			return false;
		Hashtable hud = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
		return hud != null && hud.ContainsKey("LevelNumber") && Convert.ToInt32(hud["LevelNumber"]) > 3;
	}

	public void ChangeLayer(Transform root, int layer)
	{
		if (root == null)
			return;
		root.gameObject.layer = layer;
		foreach (Transform child in root)
			ChangeLayer(child, layer);
	}

	public void SetGameRatedStatus(bool rated)
	{
		PlayerPrefs.SetInt("GameRated", rated ? 1 : 0);
		PlayerPrefs.Save();
	}

	public bool IsGameRatedAlredy()
	{
		return PlayerPrefs.GetInt("GameRated", 0) == 1;
	}

	public void SetCameraToCurrentState()
	{
		Camera cam = Camera.main;
		if (cam == null)
			return;
		m_ptrSavedCamera = cam;
		m_v3SavedCameraPosition = cam.transform.position;
		m_fSavedOrthographicSize = cam.orthographicSize;
		m_bCameraSaved = true;
	}

	public void ResetCameraToPreviousState()
	{
		if (!m_bCameraSaved || m_ptrSavedCamera == null)
			return;
		m_ptrSavedCamera.transform.position = m_v3SavedCameraPosition;
		m_ptrSavedCamera.orthographicSize = m_fSavedOrthographicSize;
		m_bCameraSaved = false;
	}

	#endregion
}
