using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The driver of the PvP part (on the PvP root, beside its Lives and NetworkManager): it sets the PvP screens going,
/// keeps the player's rank and guild, makes the PvP popups, runs the battle each frame, and answers the buttons that
/// name it (the events' list, their systems and stories, the ship repairs, the end of a battle).
/// </summary>
public class PVP_MainDriver : MonoBehaviour
{
	private static PVP_MainDriver m_Instance;

	public static bool ChallengeMode = false;
	public static NetworkManager m_MultiplayerComponent;
	// the PvP game info (GameInfo.plist) that SkserverHandler reads
	public static Hashtable g_HashGameInfo
	{
		get
		{
			if (SkserverHandler.g_HashGameInfo == null)
			{
				SkserverHandler.g_HashGameInfo = new Hashtable();
			}
			return SkserverHandler.g_HashGameInfo;
		}
	}
	public static ArrayList g_pszTutorialInfo = new ArrayList();
	public static bool isFromPvPVictory = false;
	public static bool m_bLoading = false;
	public static List<Assignment> m_pszPvPAssignments = new List<Assignment>();

	public PVP_SoundManger m_pvpsoundmanger;
	public CardsSelection m_cardSelection;
	public ShipSelection m_ShipSelection;
	public OfficerSelection m_OfficerSelection;
	public ProfileManager Profile_Manger;
	public ShipsInfo selcetedship;

	public int CurrentRank;
	public int CurrentGuild;
	public int tempcurrentcguild;
	public List<int> Guilds = new List<int>();		// the rank points that each guild (battle group) asks
	public string DeckName = string.Empty;
	public string ResourcePath = "PVP/";
	public int Repairtime = 60;		// seconds of repair for each Repairvalue hit points
	public int Repairvalue = 10;
	public int badgeRewardToShow;
	public bool isFromBattleRewars = false;

	public GameObject Popup;
	public EventDelegate Backevent;
	public GameObject challengebackground;

	public static PVP_MainDriver GetSharedInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = FindObjectOfType<PVP_MainDriver>();
		}
		return m_Instance;
	}

	#region statics
	public static int ClampMinvalue(int _value, int _min = 0)
	{
		return _value < _min ? _min : _value;
	}

	public static int Clampvalue(int _value, int _max)
	{
		return _value > _max ? _max : _value;
	}

	public static void SetLayer(Transform _root, string _layerName)
	{
		int layer = LayerMask.NameToLayer(_layerName);
		if (layer >= 0)
		{
			MainDriver.GetSharedInstance().ChangeLayer(_root, layer);
		}
	}

	/// <summary>
	/// The player's guild (battle group), as an index of MainDriver's guilds.
	/// </summary>
	public static int GetCurrentGuildIndex()
	{
		int guild = SessionManager.SharedInstance().GetCurrentGuild();
		int count = MainDriver.GetSharedInstance().Guild.Count;
		if (count == 0)
		{
			return 0;
		}
		return Mathf.Clamp(guild, 0, count - 1);
	}
	#endregion

	#region life cycle
	void Awake()
	{
		m_Instance = this;
		ResourcePath = MainDriver.GetSharedInstance().PVPResourcePath;
		m_MultiplayerComponent = Ensure<NetworkManager>();
		Profile_Manger = Ensure<ProfileManager>();
		Ensure<PVP_UIController>();
		Ensure<Lives>();
		// the fleet's repairs run on the root; the prefab serializes its ship as an empty one until a ship is set
		ShipRepair repair = Ensure<ShipRepair>();
		if (repair._Ship == null)
		{
			repair.SetShip(new ShipsInfo(null, true));
		}
		Hashtable master = MainDriver.GetSharedInstance().g_hashMasterValue;
		if (master != null)
		{
			Repairtime = Utility.GetInt(master, "PVPRepairTime", Repairtime);
			Repairvalue = Mathf.Max(1, Utility.GetInt(master, "PVPRepairValue", Repairvalue));
		}
		LoadPvPAssignments();
	}

	/// <summary>
	/// The PvP assignments among the game's assignments (ispvpstory), with those the session has completed.
	/// </summary>
	public static void LoadPvPAssignments()
	{
		if (m_pszPvPAssignments.Count > 0)
		{
			return;
		}
		foreach (AssignmentsStructData data in UIController.GetSharedInstance().m_pszAssignmentsData)
		{
			if (data.isPvPAssignment)
			{
				Assignment assignment = new Assignment(data);
				assignment.isCompleted = SessionManager.SharedInstance().IsPvPAssignmentComplete(data.code);
				m_pszPvPAssignments.Add(assignment);
			}
		}
	}

	// The PvP root's components: the prefab's own, else added.
	T Ensure<T>() where T : Component
	{
		T component = GetComponent<T>();
		if (component == null)
		{
			component = gameObject.AddComponent<T>();
		}
		return component;
	}

	void Start()
	{
		m_pvpsoundmanger = PVP_SoundManger.GetsharedInstance();
		GetRankDetails();
		tempcurrentcguild = CurrentGuild;
		m_OfficerSelection = new OfficerSelection();
		m_cardSelection = new CardsSelection();
		m_ShipSelection = ShipSelection.GetsharedInstance();
		if (!ChallengeMode)
		{
			// the arena deck as the session holds it (an event's deck loads when the event is chosen)
			m_bLoading = true;
			DeckCreationMenuAction.LoadFromSession();
		}
		if (ChallengeMode)
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.ChallengeSelection);
			PVP_UIController.GetSharedInstance().LoadingStatus(true);
			ChallengeManger.GetSharedInstance().Init();
		}
		else
		{
			PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.DeckSelectionScreen);
			Backevent = new EventDelegate(new EventDelegate.Callback(ReturnToMainGame));
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(Backevent);
		}
		CreateProfileIfNone();
		SendScores();
		UpdateUserDetails();
	}

	// a player past the PvP tutorial with no profile makes one first (its OK goes on to the deck or the events):
	// on entering the arena, or back on the deck from the tutorial's battle
	void CreateProfileIfNone()
	{
		if (PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted() && SessionManager.SharedInstance().GetPlayerDetails() == null)
		{
			Profile_Manger.CreateProfileScreen();
		}
	}

	void Update()
	{
		if (MainDriver.GetSharedInstance().m_bIsBattleRunning)
		{
			PvPBattle.GetSharedInstance().Update();
		}
		if (ChallengeMode)
		{
			ChallengeManger.GetSharedInstance().Update();
		}
	}

	void OnDestroy()
	{
		if (m_Instance == this)
		{
			m_Instance = null;
		}
	}

	public Coroutine StartExternalCoroutine(IEnumerator _routine)
	{
		return StartCoroutine(_routine);
	}
	#endregion

	#region player details
	/// <summary>
	/// The rank points and guild from the session, and the rank points each guild asks.
	/// </summary>
	public void GetRankDetails()
	{
		CurrentRank = SessionManager.SharedInstance().GetRank();
		CurrentGuild = GetCurrentGuildIndex();
		Guilds.Clear();
		foreach (var guild in MainDriver.GetSharedInstance().Guild)
		{
			Guilds.Add(guild.RankPoints);
		}
		GameObject rankDetails = PVP_UIController.GetSharedInstance().RankDetails;
		if (rankDetails != null && Guilds.Count > CurrentGuild)
		{
			rankDetails.transform.FindChild("Text_Probe").GetComponent<UILabel>().text = CurrentRank + "/" + Guilds[CurrentGuild];
		}
	}

	public void ShowGuild()
	{
		GetRankDetails();
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.Guild);
	}

	/// <summary>
	/// The PvP menu's assignments: the screen (PVPAssignmentsAction) on the PvP root, the menu's buttons off until its exit.
	/// </summary>
	public void ShowPvPAssignments()
	{
		PVP_UIController.GetSharedInstance().SetMenuColliders(false);
		PVP_UIController.GetSharedInstance().EnableShipSlots(false);
		PVP_UIController.GetSharedInstance().EnableFindMatch(false);
		GameObject screen = Instantiate(Resources.Load<GameObject>(ResourcePath + "Prefabs/PvPAssignmentsScreen")) as GameObject;
		screen.transform.parent = transform;
	}

	/// <summary>
	/// The PvP menu's statistics: the screen (Statistics) on the PvP root, until its exit.
	/// </summary>
	public void ShowStatistics()
	{
		GameObject screen = Instantiate(Resources.Load<GameObject>(ResourcePath + "Prefabs/Statistics")) as GameObject;
		screen.transform.parent = transform;
	}

	/// <summary>
	/// The player's standing for the server's leader board: the profile's name and picture, level, guild and rank points.
	/// </summary>
	public void SendScores()
	{
		Hashtable details = SessionManager.SharedInstance().GetPlayerDetails();
		if (details == null || MainDriver.GetSharedInstance().Guild.Count == 0)
		{
			return;
		}
		Hashtable scores = new Hashtable();
		scores["shipname"] = details["name"];
		scores["imageindex"] = details["dpName"];
		scores["level"] = HUDdisplay.g_icurrentLevel;
		scores["guild"] = MainDriver.GetSharedInstance().Guild[GetCurrentGuildIndex()].code;
		scores["guildrankpoints"] = SessionManager.SharedInstance().GetRank();
		SocialConnect.SharedInstance().updateScores(scores);
	}

	/// <summary>
	/// The resources on the PvP menu: dilithium, fleet badges, rank.
	/// </summary>
	public void UpdateUserDetails()
	{
		PVP_UIController ui = PVP_UIController.GetSharedInstance();
		if (ui == null)
		{
			return;
		}
		if (ui.m_dilithiumButton != null)
		{
			ui.m_dilithiumButton.transform.FindChild("Text_DilithiumNo").GetComponent<UILabel>().text = HUDdisplay.g_iDilithium.ToString();
		}
		if (ui.m_badgesButton != null)
		{
			ui.m_badgesButton.transform.FindChild("Label").GetComponent<UILabel>().text = HUDdisplay.g_iFleetBadges.ToString();
		}
		if (ui.m_shipsButton != null)
		{
			ui.m_shipsButton.transform.FindChild("Label").GetComponent<UILabel>().text = CurrentRank.ToString();
		}
	}

	/// <summary>
	/// Adds or takes resources (HUDdisplay.ChangeCostValues: command, research, power, dilithium, discount, fleet badges) and shows them.
	/// </summary>
	public void ChangesCostValues(bool _isIncrease, int _command, int _research, int _power, int _dilithium, int _discount, int _fleetBadges)
	{
		HUDdisplay.ChangeCostValues(_isIncrease, _command, _research, _power, _dilithium, _discount, _fleetBadges);
		UpdateUserDetails();
	}
	#endregion

	#region popups
	/// <summary>
	/// A PvP popup: the header, sub header and message; the positive button (button2, or button1 alone) calls _event1,
	/// the other _event2 (closing the popup when none); a cost is shown beside the positive button.
	/// </summary>
	public void CreatePopUp(string _type, string _header, string _subHeader, string _message, string _button1, string _button2,
		EventDelegate _event1, EventDelegate _event2 = null, string _costText = "", int _cost = 0)
	{
		if (Popup != null)
		{
			Destroy(Popup);
		}
		Popup = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/" + _type);
		PVP_UIController.m_RaiseTouchEvents = false;
		Popup.transform.parent = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform;
		Popup.transform.localScale = Vector3.one;
		Popup.transform.localPosition = new Vector3(0, 0, -500);
		Transform center = Popup.transform.FindChild("InsufficientFund_Center");
		center.FindChild("lbl_Expansion").GetComponent<UILabel>().text = _header;
		center.FindChild("lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = _subHeader;
		center.FindChild("lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = _message;

		bool twoButtons = !string.IsNullOrEmpty(_button1) && !string.IsNullOrEmpty(_button2);
		Transform positive = center.FindChild("Btn_Ok");
		Transform negative = center.FindChild("Btn_Empty");
		string positiveText = string.IsNullOrEmpty(_button2) ? _button1 : _button2;
		positive.FindChild("lbl_OK").GetComponent<UILabel>().text = positiveText;
		negative.FindChild("lbl_OK").GetComponent<UILabel>().text = twoButtons ? _button1 : string.Empty;
		negative.gameObject.SetActive(twoButtons);

		UIButton positiveButton = positive.GetComponent<UIButton>();
		positiveButton.onClick.Clear();
		positiveButton.onClick.Add(_event1 ?? new EventDelegate(DestroyPopUp));
		UIButton negativeButton = negative.GetComponent<UIButton>();
		negativeButton.onClick.Clear();
		negativeButton.onClick.Add(_event2 ?? new EventDelegate(DestroyPopUp));

		string cost = _cost > 0 ? _cost.ToString() : _costText;
		Transform costIcon = center.FindChild("lbl_Expansion/tex_reserch");
		costIcon.gameObject.SetActive(!string.IsNullOrEmpty(cost));
		costIcon.FindChild("lbl_cost").GetComponent<UILabel>().text = cost ?? string.Empty;

		GameObject deviceBack = UIController.GetSharedInstance().m_ptrdeviceBackbutton;
		UIButton backButton = deviceBack != null ? deviceBack.GetComponent<UIButton>() : null;
		if (Backevent == null && backButton != null && backButton.onClick.Count > 0)
		{
			Backevent = backButton.onClick[0];
		}
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(twoButtons ? negativeButton.onClick[0] : positiveButton.onClick[0]);
	}

	public void DestroyPopUp()
	{
		if (Popup != null)
		{
			Destroy(Popup);
			Popup = null;
		}
		PVP_UIController.m_RaiseTouchEvents = true;
		PVP_UIController.GetSharedInstance().Resetbackevent();
	}

	public void DestoryGameobject(GameObject _object)
	{
		if (_object != null)
		{
			Destroy(_object);
		}
		PVP_UIController.GetSharedInstance().Resetbackevent();
	}

	// the PvP menu's leader board: the players ranked by the server (its back button destroys it)
	public void OnClickLeaderBoard()
	{
		GameObject board = Instantiate(Resources.Load<GameObject>(ResourcePath + "Prefabs/LeaderBoard")) as GameObject;
		board.name = "LeaderBoard";
		board.transform.parent = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform;
		board.transform.localScale = Vector3.one;
		PVP_UIController.GetSharedInstance().SetState(PVP_UIController.EUIState.Hide);
	}

	// the PvP menu's profile: the player's name and picture changed
	public void OnClickProfile()
	{
		Profile_Manger.CreateProfileScreen(SessionManager.SharedInstance().GetPlayerDpName(), SessionManager.SharedInstance().GetPlayerName(), true);
	}
	#endregion

	#region events (ChallengeManger)
	public void OnclickChallenge(string _id)
	{
		m_pvpsoundmanger.PlayAudioClip("Misc_CardTap2");
		ChallengeManger.GetSharedInstance().ChallengeSelected(_id);
	}

	public void Onselectedsystem(string _code)
	{
		ChallengeManger.GetSharedInstance().Systemselected(_code);
	}

	public void StartChallengecombat()
	{
		PVP_UIController.GetSharedInstance().Resetbackevent();
		ChallengeManger.GetSharedInstance().StartSystemCombat();
	}

	public void Destroychallengestory(bool _toSystems)
	{
		PVP_UIController.GetSharedInstance().Resetbackevent();
		ChallengeManger.GetSharedInstance().Removestory(_toSystems);
	}

	public void AcceptStory()
	{
		PVP_UIController.GetSharedInstance().Resetbackevent();
		ChallengeManger.GetSharedInstance().ChallengeAccepted();
		ChallengeManger.GetSharedInstance().Removestory(false);
		ChallengeManger.GetSharedInstance().Movetosystem();
	}

	/// <summary>
	/// Closes the event's popup or its battle's result, back to the events' list.
	/// </summary>
	public void Challengeclosed()
	{
		DestroyPopUp();
		CloseVictoryScreen();
		if (MainDriver.GetSharedInstance().m_bIsBattleRunning)
		{
			ResetBattle();
		}
		ChallengeManger.GetSharedInstance().Closesystems();
		UpdateDeck();
	}

	/// <summary>
	/// The deck's ships as the session has them now (after a battle or a repair).
	/// </summary>
	public void UpdateDeck()
	{
		DeckCreationMenuAction.UpdateDeckShipDetails();
		UpdateUserDetails();
	}
	#endregion

	#region fleet
	public int GetShipRepairtime(ShipsInfo _ship)
	{
		return ShipSelection.GetsharedInstance().GetShipRepairtime(_ship.hitPoints, _ship.maxHitPoints);
	}

	public int GetDamagedShipsCountInArena()
	{
		return DeckCreationMenuAction.m_ShipsList.Count(x => x != null && !x.isEmptyShip && x.hitPoints < x.maxHitPoints);
	}

	/// <summary>
	/// A deck can fight when it has a ship that is whole enough to fight and has cards, none in repair;
	/// in an event, none above the event's battle group.
	/// </summary>
	public bool Checkdeckqualifiedforbattle()
	{
		string problem = null;
		List<ShipsInfo> deck = DeckCreationMenuAction.m_ShipsList.Where(x => x != null && !x.isEmptyShip).ToList();
		if (deck.Count == 0)
		{
			problem = "Add at least one ship to your deck.";
		}
		else if (deck.Any(x => x.inRepair || x.hitPoints <= 0))
		{
			problem = "Ships in your deck are destroyed or under repair. Repair them or remove them from the deck.";
		}
		else if (!deck.Any(x => x.selectedcards.Count > 0))
		{
			problem = "Assign cards to your ships before a battle.";
		}
		else if (ChallengeMode && ChallengeManger.GetSharedInstance().selectedchallenge != null
			&& deck.Any(x => x.GuildNumber > ChallengeManger.GetSharedInstance().selectedchallenge.RecommendedBattlegroup))
		{
			problem = "Only ships up to battle group " + ChallengeManger.GetSharedInstance().selectedchallenge.RecommendedBattlegroup + " can join this event.";
		}
		if (problem != null)
		{
			CreatePopUp("PopupType1", "Deck not ready", string.Empty, problem, string.Empty, "OK", new EventDelegate(DestroyPopUp), null);
			return false;
		}
		return true;
	}

	public void ShipsellConfirmation()
	{
		ShipsInfo ship = DeckCreationMenuAction.CurrentSelectedShip;
		if (ship == null)
		{
			return;
		}
		CreatePopUp("PopupType1", "Sell Ship", string.Empty, "Do you want to sell the ship, " + ship.label + "?", "NO", "YES",
			new EventDelegate(SellSelectedShip), new EventDelegate(DestroyPopUp));
	}

	/// <summary>
	/// The sale: the ship leaves the decks, the fleet and the session; its repair cost in badges comes back.
	/// </summary>
	public void SellSelectedShip()
	{
		DestroyPopUp();
		ShipsInfo ship = DeckCreationMenuAction.CurrentSelectedShip;
		if (ship == null)
		{
			return;
		}
		if (DeckCreationMenuAction.m_ShipsList.Contains(ship))
		{
			DeckCreationMenuAction.RemoveSelectedShip(false, true);
		}
		SessionManager.SharedInstance().Removeshipfromalldecks(ship);
		SessionManager.SharedInstance().RemoveShip(ship);
		SessionManager.SharedInstance().GetAllShips().Remove(ship.uniqueID);
		PVP_SessionManager.instance.Save();
		ShipSelection.m_AllShips.Remove(ship);
		ShipSelection.GetsharedInstance().RemoveShip();
		ChangesCostValues(true, 0, 0, 0, 0, 0, ship.RepairCost / 2);
		m_pvpsoundmanger.PlayAudioClip("RemovingShip");
		DeckCreationMenuAction.CurrentSelectedShip = null;
	}

	public void StartShipRepairProcess()
	{
		DestroyPopUp();
		ShipSelection.GetsharedInstance().StartRepair();
	}

	/// <summary>
	/// Ends a repair at once for dilithium (one for each quarter hour left).
	/// </summary>
	public void SpeedUpShipRepairProcess()
	{
		DestroyPopUp();
		if (selcetedship == null || selcetedship.Repairtimer == null)
		{
			return;
		}
		int cost = Mathf.CeilToInt(selcetedship.Repairtimer.GetTimeRemaining() / 900000f);
		if (HUDdisplay.g_iDilithium < cost)
		{
			CreatePopUp("PopupType1", "NOT ENOUGH RESOURCES", string.Empty, "You do not have the required amount of dilithium to speed up.", string.Empty, "Ok",
				new EventDelegate(DestroyPopUp), null, string.Empty, 0);
			return;
		}
		ChangesCostValues(false, 0, 0, 0, cost, 0, 0);
		ShipSelection.GetsharedInstance().SpeedUpButtonAction();
	}
	#endregion

	#region battle
	public void LoadCombatShipsBundle()
	{
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSCOMBAT, null);
		BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO, null);
	}

	/// <summary>
	/// true: the running turn stops (its timers pause); false: the player's turn ends and the other side plays.
	/// </summary>
	public void PausePvPBattle(bool _pause)
	{
		PvPBattle battle = PvPBattle.GetSharedInstance();
		if (battle.m_gameover)
		{
			return;
		}
		if (_pause)
		{
			battle.m_bIsPaused = true;
			if (battle.TurnTimer != null)
			{
				battle.TurnTimer.PauseTimer();
			}
			if (battle.OpponentTimer != null)
			{
				battle.OpponentTimer.PauseTimer();
			}
			if (!battle.MyTurn && battle.BattleWithAi)
			{
				StartExternalCoroutine(BotPlaysPausedTurn());
			}
			return;
		}
		battle.m_bIsPaused = false;
		if (battle.TurnTimer != null)
		{
			battle.TurnTimer.Destroy();
		}
		battle.ShiftTurn();
	}

	/// <summary>
	/// The bot that takes over a paused turn plays its cards, then the turn's clock runs again.
	/// </summary>
	IEnumerator BotPlaysPausedTurn()
	{
		PvPBattle battle = PvPBattle.GetSharedInstance();
		yield return StartExternalCoroutine(AISelectMenuAction.GetSharedInstance().AssingRandomCardsToAiship());
		battle.m_bIsPaused = false;
		if (battle.TurnTimer != null)
		{
			battle.TurnTimer.ResumeTimer();
		}
		if (battle.OpponentTimer != null)
		{
			battle.OpponentTimer.ResumeTimer();
		}
	}

	/// <summary>
	/// Runs after each change of turn: on the bot's turn the bot plays its cards.
	/// </summary>
	public IEnumerator Skipturn()
	{
		PvPBattle battle = PvPBattle.GetSharedInstance();
		yield return new WaitForSeconds(1.0f);
		if (battle.m_gameover || battle.MyTurn || !battle.BattleWithAi || battle.m_bIsPaused)
		{
			yield break;
		}
		yield return StartExternalCoroutine(AISelectMenuAction.GetSharedInstance().AssingRandomCardsToAiship());
	}

	/// <summary>
	/// Hides the card details of the battle and of the deck.
	/// </summary>
	// the officer and card selection's Done
	public void BackorDoneButtonAction()
	{
		m_OfficerSelection.BackorDoneButtonAction();
	}

	// the ship details' close
	public void CloseButtonAction()
	{
		m_ShipSelection.CloseButtonAction();
	}

	public void CloseDeck()
	{
		GameObject battleScreen = PVP_UIController.GetSharedInstance().m_BattleScreenPanel;
		Transform cardsInfo = battleScreen.transform.FindChild("CardsInfo");
		if (cardsInfo != null)
		{
			cardsInfo.gameObject.SetActive(false);
		}
		Deactivecarddetails();
	}

	public void Deactivecarddetails()
	{
		Transform details = PVP_UIController.GetSharedInstance().m_OfficerSelectionPanel.transform.FindChild("TopPanel/CardDetails");
		if (details != null)
		{
			details.gameObject.SetActive(false);
		}
	}

	public void EnableColliders()
	{
		PVP_UIController ui = PVP_UIController.GetSharedInstance();
		ui.SetMenuColliders(true);
		ui.EnableShipSlots(true);
		ui.EnableFindMatch(true);
		ui.EnableCardsInBattle(true);
		ui.EnableCollidersForButtonsInBattle(true);
	}

	/// <summary>
	/// After a battle: no battle runs, the rank and guild are read again, the deck shows its ships' state.
	/// </summary>
	public void ResetBattle()
	{
		MainDriver.GetSharedInstance().m_bIsBattleRunning = false;
		GetRankDetails();
		if (CurrentGuild > tempcurrentcguild)
		{
			tempcurrentcguild = CurrentGuild;
		}
		DeckCreationMenuAction.UpdateDeckShipDetails();
		UpdateUserDetails();
		SendScores();
	}

	void CloseVictoryScreen()
	{
		Transform victoryScreen = PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("VictoryScreen");
		if (victoryScreen != null)
		{
			victoryScreen.gameObject.SetActive(false);
		}
	}

	public void ExitGame()
	{
		CloseVictoryScreen();
		PVP_UIController.GetSharedInstance().Resetbackevent();
		if (MainDriver.GetSharedInstance().m_bIsBattleRunning)
		{
			ResetBattle();
		}
		PVP_UIController.GetSharedInstance().SetState(ChallengeMode ? PVP_UIController.EUIState.ChallengeTaskSelection : PVP_UIController.EUIState.DeckSelectionScreen);
		// Find Match and the power hour, hidden when the match was sought (NetworkManager.FindMatch), come back on the arena's deck.
		if (!ChallengeMode)
		{
			PVP_UIController.GetSharedInstance().m_DeckCreationScreen.transform.FindChild("FindMatch").gameObject.SetActive(true);
			if (PowerhourPVP.GetSharedInstance().powerhourobj != null)
			{
				PowerhourPVP.GetSharedInstance().powerhourobj.SetActive(true);
			}
		}
		UpdateDeck();
		CreateProfileIfNone();
	}

	/// <summary>
	/// After a victory: the badges won (paid already) on the reward screen, which adds the power hour's bonus
	/// while one runs; its end (OnRewardsClosed) goes back to the deck.
	/// </summary>
	public void ShowRewards()
	{
		CloseVictoryScreen();
		isFromBattleRewars = true;
		isFromPvPVictory = true;
		Cost rewards = Cost.zero;
		rewards.fleetBadges = badgeRewardToShow;
		LevelManager.SharedInstance().PlayCongratulations(rewards, null, null, null, string.Empty, false);
	}

	public void OnRewardsClosed()
	{
		UIController.GetSharedInstance().PVPROOT.SetActive(true);
		isFromBattleRewars = false;
		isFromPvPVictory = false;
		badgeRewardToShow = 0;
		ExitGame();
	}

	public void OnClickShareVictory()
	{
		ST_FB facebook = ST_FB.getInstance();
		facebook.PostWithAuthCheck(facebook.STARTREK_FB_APP_PAGE, "Victory!", "I won a fleet battle in " + Const.GAME_NAME + ".",
			"My fleet won with " + CurrentRank + " rank points.", string.Empty);
	}

	/// <summary>
	/// The rewards of an event completed: its ships join the fleet, its officers the crew, its VIPs are unlocked.
	/// </summary>
	public IEnumerator SaveEventCompletetionRewards(List<ShipsInfo> _ships, List<string> _officers, List<string> _vips)
	{
		for (int i = 0; i < _ships.Count; i++)
		{
			ShipsInfo ship = _ships[i];
			ship.uniqueID = Guid.NewGuid().ToString();
			SessionManager.SharedInstance().AddSelectedship(ship);
			ShipSelection.m_AllShips.Add(ship);
			ShipSelection.GetsharedInstance().CreateNewShip(ship.code, ship.uniqueID);
			yield return null;
		}
		for (int i = 0; i < _officers.Count; i++)
		{
			Avatar avatar = CharacterControl.SharedInstance().InitAvatar(_officers[i], true);
			CharacterControl.SharedInstance().m_pszOfficerAvatarList.Add(avatar);
			SessionManager.SharedInstance().AddPurchasedOfficers(avatar);
			SessionManager.SharedInstance().SaveReservedOfficer(avatar);
			yield return null;
		}
		for (int i = 0; i < _vips.Count; i++)
		{
			Hashtable vip = HashTableRetrieval.GetHashTableFromStringCode(_vips[i]);
			if (vip != null)
			{
				SessionManager.SharedInstance().AddUnlockedVip(new OfficerInfo(vip));
			}
			yield return null;
		}
		SessionManager.SharedInstance().zipAndUploadFiles();
	}
	#endregion

	#region tutorial and main game
	/// <summary>
	/// The PvP tutorial's steps, from the PvP game info ("PVPTutorial": an array of steps, each a table).
	/// </summary>
	public void LoadPVPTutorialInfo()
	{
		g_pszTutorialInfo = new ArrayList();
		ArrayList steps = null;
		if (g_HashGameInfo != null)
		{
			steps = g_HashGameInfo["PVPTutorial"] as ArrayList;
		}
		if (steps == null)
		{
			return;
		}
		for (int i = 0; i < steps.Count; i++)
		{
			if (steps[i] is Hashtable)
			{
				g_pszTutorialInfo.Add(steps[i]);
			}
		}
	}

	/// <summary>
	/// The main game's camera as it was before PvP, and its drag back.
	/// </summary>
	public void SetCameraPropertiesWhileGoingMainGameFromPvP()
	{
		MainDriver.GetSharedInstance().ResetCameraToPreviousState();
		if (UIController.camera_main != null)
		{
			ViewDrag drag = UIController.camera_main.GetComponent<ViewDrag>();
			if (drag != null)
			{
				drag.enabled = true;
				drag.m_bDisableTouch = false;
			}
		}
	}

	/// <summary>
	/// Leaves PvP for the ship: the PvP root goes, the main game's state comes back.
	/// </summary>
	public void ReturnToMainGame()
	{
		DestroyPopUp();
		ChallengeMode = false;
		ChallengeManger.GetSharedInstance()._Destroy();
		// the fleet's, cards' and officers' parts stop listening to the game's events
		m_ShipSelection.Destory();
		m_cardSelection.Destroy();
		m_OfficerSelection.Destroy();
		MainDriver.m_bisPVP = false;
		SetCameraPropertiesWhileGoingMainGameFromPvP();
		UIController.GetSharedInstance().SetState(UIController.EUIState.MainMenu);
		UIController.GetSharedInstance().ClearAlldelegates();
		Destroy(gameObject);
	}
	#endregion
}
