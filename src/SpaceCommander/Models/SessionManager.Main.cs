using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/*
 * The save game. The session's tables live in Session/SessionDetails.plist in the save folder
 * (exploration, officers, achievements, HUD, settings, the PvP flags), the assignment and story
 * lists in PlayerPrefs (as SessionManager.cs writes them), and the PvP ships, cards and battle
 * counts in PVP_SessionManager's Session/Session.plist, to which the PvP members hand on.
 */
public partial class SessionManager
{
	/// <summary>
	/// Public, so setting it to null forces the next SharedInstance call to load again from disk,
	/// as ClearAllData does.
	/// </summary>
	public static SessionManager m_Instance;

	const string SESSION_FOLDER = "/Session";
	const string SESSION_FILE = "/Session/SessionDetails.plist";

	private Hashtable m_hashSessionDetails;
	private Hashtable m_hashExplorationSession;
	private Hashtable m_hashOfficerDetailsKey;
	private Hashtable m_hashAchievementDetails;
	private Hashtable m_hashHUDDetails;
	private Hashtable m_hashSettings;
	private Hashtable m_hashPowerhour;

	private Hashtable m_hashCompletedAssignment;
	private Hashtable m_hashAssignment;
	private Hashtable m_hashAssignmentAddedToList;

	private Hashtable m_hashStoryPendingList;
	private ArrayList m_hashStoryInProgress;
	private ArrayList m_hashStoryCompleted;
	private Hashtable m_hashStoryCollectReward;

	/// <summary>
	/// The instance is created lazily and loaded once. Every table field is only bound after
	/// LoadSession has run.
	/// </summary>
	public static SessionManager SharedInstance()
	{
		if (m_Instance == null)
		{
			m_Instance = new SessionManager();
			m_Instance.LoadSession();
		}
		return m_Instance;
	}

	static string SessionPath
	{
		get { return Application.persistentDataPath + SESSION_FILE; }
	}

	#region Helpers

	/// <summary>
	/// Writes through the indexer, so a repeated key replaces its value instead of throwing. The
	/// ref parameter hands a newly created table back to the caller's field.
	/// </summary>
	public static void SafeAdd(ref Hashtable table, object key, object value)
	{
		if (table == null)
			table = new Hashtable();
		table[key] = value;
	}

	/// <summary>
	/// Always appends, so duplicates are kept.
	/// </summary>
	public static void SafeAdd(ref ArrayList list, object value)
	{
		if (list == null)
			list = new ArrayList();
		list.Add(value);
	}

	/// <summary>
	/// Returns the nested table stored in the parent, so writes to it go into the saved tree. A
	/// missing value, or one that is not a Hashtable, is replaced by a new empty table.
	/// </summary>
	static Hashtable SubTable(Hashtable parent, string key)
	{
		Hashtable table = parent[key] as Hashtable;
		if (table == null)
		{
			table = new Hashtable();
			parent[key] = table;
		}
		return table;
	}

	/// <summary>
	/// An absent key gives a new empty table, never null.
	/// </summary>
	static Hashtable LoadPrefsTable(string key)
	{
		Hashtable table = new Hashtable();
		if (PlayerPrefs.HasKey(key))
			PListManager.ParseJSONText(PlayerPrefs.GetString(key), ref table);
		return table;
	}

	#endregion

	#region Loading and saving

	public bool CheckSessionExists()
	{
		return File.Exists(SessionPath);
	}

	/// <summary>
	/// With no file the tree starts empty and gets the defaults. BindSessionTables must run after
	/// parsing so the field tables point into the parsed tree, which is the tree that gets saved.
	/// </summary>
	public void LoadSession()
	{
		m_hashSessionDetails = new Hashtable();
		if (File.Exists(SessionPath))
			PListManager.ParsePListFile(SessionPath, ref m_hashSessionDetails);
		BindSessionTables();

		m_hashAssignment = LoadPrefsTable("Assignment");
		m_hashCompletedAssignment = LoadPrefsTable("CompletedAssignment");
		m_hashAssignmentAddedToList = LoadPrefsTable("AssignmentAddedToList");
		// Fixes the expected shapes so later code can cast these entries without checking.
		if (!(m_hashAssignmentAddedToList["PendingList"] is ArrayList))
			m_hashAssignmentAddedToList["PendingList"] = new ArrayList();

		m_hashStoryPendingList = LoadPrefsTable("StoryPendingList");
		if (!(m_hashStoryPendingList["InProgress"] is ArrayList))
			m_hashStoryPendingList["InProgress"] = new ArrayList();
		if (!(m_hashStoryPendingList["Completed"] is ArrayList))
			m_hashStoryPendingList["Completed"] = new ArrayList();
		if (!(m_hashStoryPendingList["CollectReward"] is Hashtable))
			m_hashStoryPendingList["CollectReward"] = new Hashtable();
		// These fields alias the lists inside m_hashStoryPendingList, so changes to them are
		// serialized with that table.
		m_hashStoryInProgress = (ArrayList)m_hashStoryPendingList["InProgress"];
		m_hashStoryCompleted = (ArrayList)m_hashStoryPendingList["Completed"];
		m_hashStoryCollectReward = (Hashtable)m_hashStoryPendingList["CollectReward"];

		// Runs last, on every load, including the reload after ClearAllData.
		PVP_SessionManager.instance.Init();
	}

	void BindSessionTables()
	{
		m_hashExplorationSession = SubTable(m_hashSessionDetails, "ExplorationSession");
		m_hashOfficerDetailsKey = SubTable(m_hashSessionDetails, "OfficerDetails");
		m_hashAchievementDetails = SubTable(m_hashSessionDetails, "AchievementDetails");
		m_hashHUDDetails = SubTable(m_hashSessionDetails, "HUDDetails");
		m_hashSettings = SubTable(m_hashSessionDetails, "Settings");
		m_hashPowerhour = SubTable(m_hashSessionDetails, "Powerhour");
		// The defaults only fill an empty HUD table, as in a new game. A saved table is never
		// merged with them.
		if (m_hashHUDDetails.Count == 0)
			FillDefaultHUDDetails();
		EnsureOfficerTables();
	}

	void FillDefaultHUDDetails()
	{
		m_hashHUDDetails["LevelNumber"] = 1;
		m_hashHUDDetails["CommandNumber"] = 0;
		m_hashHUDDetails["ResearchNumber"] = 0;
		m_hashHUDDetails["PowerNumber"] = 0;
		m_hashHUDDetails["BadgeNumber"] = 0;
		m_hashHUDDetails["FleetBadgeNumber"] = 0;
		m_hashHUDDetails["ExperiencePoints"] = 0;
		// The uniform generation that the store's first tab shows as owned (the Original Series) is a new player's.
		m_hashHUDDetails["GenerationCodes"] = new ArrayList { "o882" };
		m_hashHUDDetails["PurchasedPacks"] = new ArrayList();
		// A new player's ship is the one the ship code's default names (the Original Series), owned from the start.
		m_hashHUDDetails["PurchasedShipCodes"] = new ArrayList { Const.SHIP_TOS_CODE };
		m_hashHUDDetails["officersDressCode"] = string.Empty;
		m_hashHUDDetails["shipCode"] = Const.SHIP_TOS_CODE;
	}

	// Writes the whole session file (the other parts call it after every change).
	public void SaveAchievementDetailsDic()
	{
		// The folder does not exist before the first save, and the write would fail without it.
		if (!Directory.Exists(Application.persistentDataPath + SESSION_FOLDER))
			Directory.CreateDirectory(Application.persistentDataPath + SESSION_FOLDER);
		// Every save writes the entire tree, whichever part changed.
		PListManager.SavePlistToFile(SessionPath, m_hashSessionDetails);
	}

	void SaveSettings()
	{
		SaveAchievementDetailsDic();
	}

	#endregion

	#region HUD

	public void UpdateHUDDetailsKey()
	{
		m_hashHUDDetails["LevelNumber"] = HUDdisplay.g_icurrentLevel;
		m_hashHUDDetails["CommandNumber"] = HUDdisplay.g_iCommand;
		m_hashHUDDetails["ResearchNumber"] = HUDdisplay.g_iResearch;
		m_hashHUDDetails["PowerNumber"] = HUDdisplay.g_iPower;
		m_hashHUDDetails["BadgeNumber"] = HUDdisplay.g_iDilithium;
		m_hashHUDDetails["FleetBadgeNumber"] = HUDdisplay.g_iFleetBadges;
		m_hashHUDDetails["ExperiencePoints"] = HUDdisplay.g_iXP;
		m_hashHUDDetails["TotalCrew"] = HUDdisplay.g_iTotalCrew;
		m_hashHUDDetails["AvailableCrew"] = HUDdisplay.g_iAvailableCrew;
		m_hashHUDDetails["TotalProbes"] = HUDdisplay.g_iTotalProbes;
		m_hashHUDDetails["AvailableProbes"] = HUDdisplay.g_iAvailableProbes;
		m_hashHUDDetails["SickCrew"] = HUDdisplay.g_iSickCrew;
		m_hashHUDDetails["DamagedRoomsCount"] = MainDriver.g_iDamagedRoomsCount;
		m_hashHUDDetails["ExpansionCount"] = MapExpansions.GetSharedInstance().ExpansionCount;
		m_hashHUDDetails["AppVersion"] = Application.version;
		int now = TimerController.SharedInstance().GetTimeStamp();
		if (!m_hashHUDDetails.ContainsKey("FirstSaved"))
			m_hashHUDDetails["FirstSaved"] = now;
		m_hashHUDDetails["LastSaved"] = now;
		// FirstSaved is written only once. SaveCount goes from absent to 1, then from 4 to 5.
		m_hashHUDDetails["SaveCount"] = (m_hashHUDDetails.ContainsKey("SaveCount") ? Convert.ToInt32(m_hashHUDDetails["SaveCount"]) : 0) + 1;
		// A saved game holds 21 keys or more (HUDdisplay reads fewer as a new game).
		SaveAchievementDetailsDic();
	}

	/// <summary>
	/// Returns the live table, not a copy, so edits to it go into the next save.
	/// </summary>
	public Hashtable RetrieveHUDDetailsValue()
	{
		return m_hashHUDDetails;
	}

	#endregion

	#region Settings and flags

	public bool getOpeningMissionStatus()
	{
		// An absent key means false. The (bool) cast throws if a non-bool was stored under the
		// key.
		return m_hashSettings.ContainsKey("OpeningMissionCompleted") && (bool)m_hashSettings["OpeningMissionCompleted"];
	}

	public void updateOpeningMissionStatus(bool status)
	{
		m_hashSettings["OpeningMissionCompleted"] = status;
		SaveSettings();
	}

	public void SetFacebookLikeStatus(bool status)
	{
		m_hashSettings["FacebookLike"] = status;
		SaveSettings();
	}

	public bool GetFaceboolLikeStatus()
	{
		return m_hashSettings.ContainsKey("FacebookLike") && (bool)m_hashSettings["FacebookLike"];
	}

	public void SetHolodeckunlockStatus(bool status)
	{
		m_hashSettings["HolodeckUnlocked"] = status;
		SaveSettings();
	}

	public bool GetHolodeckunlockStatus()
	{
		return m_hashSettings.ContainsKey("HolodeckUnlocked") && (bool)m_hashSettings["HolodeckUnlocked"];
	}

	public bool IsUserEnteredIntoArena()
	{
		// Stored as an int; only the value 1 counts as entered.
		return m_hashSettings.ContainsKey("UserEnteredIntoArena") && Convert.ToInt32(m_hashSettings["UserEnteredIntoArena"]) == 1;
	}

	public void SetIsUserEnteredIntoArena(int value)
	{
		m_hashSettings["UserEnteredIntoArena"] = value;
		SaveSettings();
	}

	// The PvP tutorial's step: a new player is at its first step (0); -1 once it is completed.
	public int GetCurrentPVPTutorialStatus()
	{
		return m_hashSettings.ContainsKey("PVPTutorialStatus") ? Convert.ToInt32(m_hashSettings["PVPTutorialStatus"]) : 0;
	}

	public void UpdatePVPTutorialStatus(int step)
	{
		m_hashSettings["PVPTutorialStatus"] = step;
		SaveSettings();
	}

	// PvP assignments are completed with the others (SaveCompletedAssignment's record).
	public void MarkPvPAssignmentAsComplete(string code)
	{
		AssignmentsStructData data = AssignmentManager.GetSharedInstance().GetAssignmentData(code);
		// An unknown code (null data) is ignored, and an assignment already completed is not
		// recorded twice.
		if (data != null && !IsPvPAssignmentComplete(code))
			SaveCompletedAssignment(data);
	}

	public bool IsPvPAssignmentComplete(string code)
	{
		return GetCompletedAssignments().ContainsKey(code);
	}

	// An accepted assignment's progress, kept in its entry of the pending list.
	public int GetAssignmentProgress(string code)
	{
		Hashtable entry = PendingAssignment(code);
		// Returns 0 both when the assignment is not pending and when it has no progress yet.
		return entry != null && entry["progress"] != null ? Convert.ToInt32(entry["progress"]) : 0;
	}

	public void SaveAssignmentProgress(string code, int progress)
	{
		Hashtable entry = PendingAssignment(code);
		// Progress for an assignment that is not in the pending list is dropped.
		if (entry == null)
			return;
		entry["progress"] = progress;
		// Only the pending list's PlayerPrefs string is rewritten; the session plist is not
		// written.
		PlayerPrefs.SetString("AssignmentAddedToList", PListManager.SaveHashToString(m_hashAssignmentAddedToList));
	}

	Hashtable PendingAssignment(string code)
	{
		// Returns the first Hashtable entry whose "code" matches; entries that are not tables are
		// skipped.
		foreach (object entry in GetPendingAssignments())
			if (entry is Hashtable && code == Convert.ToString(((Hashtable)entry)["code"]))
				return (Hashtable)entry;
		return null;
	}

	#endregion

	#region Power hour

	public void AddDilithiumSpentInPowerhour(int dilithium)
	{
		// A running total: 30 spent, then 20 more, stores 50. Nothing here resets it.
		m_hashPowerhour["DilithiumSpent"] = GetTotalDilithiumSpentInPowerhour() + dilithium;
		SaveAchievementDetailsDic();
	}

	public int GetTotalDilithiumSpentInPowerhour()
	{
		return m_hashPowerhour.ContainsKey("DilithiumSpent") ? Convert.ToInt32(m_hashPowerhour["DilithiumSpent"]) : 0;
	}

	#endregion

	#region Challenges, achievements, offers, daily bonus and purchases

	// Set while a challenge is played from the holodeck (a replay: no mission progress, no costs).
	public bool isChallengeFromHolodeck;

	// The dilithium spent in the mission being played, by mission code (given back if the game closed mid-mission); null clears it.
	public void saveDilithiumUsedForMissions(Hashtable usage)
	{
		// An empty table clears the entry too, so the getter returns null instead of an empty
		// table.
		if (usage == null || usage.Count == 0)
			m_hashSessionDetails.Remove("DilithiumUsedForMissions");
		else
			m_hashSessionDetails["DilithiumUsedForMissions"] = usage;
		SaveAchievementDetailsDic();
	}

	public Hashtable getDilithiumUsedForMissions()
	{
		return m_hashSessionDetails["DilithiumUsedForMissions"] as Hashtable;
	}

	// The achievements' progress, by achievement code.
	public Hashtable GetAchievementsDetails()
	{
		return m_hashAchievementDetails;
	}

	public void AddToAchievementDetailsDic(Achievements achievement)
	{
		Hashtable details = new Hashtable();
		details["code"] = achievement.code;
		details["acheivementtype"] = Achievements.AchievementTypeToString(achievement.acheivementtype);
		details["acheivementsubtype"] = Achievements.AchievementSubTypeToString(achievement.acheivementsubtype);
		details["acheivementcurrencytype"] = Achievements.AchievementCurrencyTypeToString(achievement.acheivementcurrencytype);
		details["numberofobject"] = achievement.numberofobject;
		// The objects are copied into a new list, so later changes to achievement.objects only
		// reach the save on the next call.
		details["objects"] = new ArrayList(achievement.objects);
		details["CompletedPercentage"] = achievement.achievementCompletionPercentage;
		// Keyed by code, so adding the same achievement again replaces its record.
		m_hashAchievementDetails[achievement.code] = details;
		SaveAchievementDetailsDic();
	}

	// The PvP ships repaired so far, counted in PVP_SessionManager's user data as each repair ends.
	public int GetShipsRepaired()
	{
		return Utility.IntOf(GetPvPUserData()["ShipsRepaired"]);
	}

	public void ShipRepaired()
	{
		// Stored as a string: "3" becomes "4". The count lives in the PvP file, so that file is
		// saved rather than the session plist.
		GetPvPUserData()["ShipsRepaired"] = (GetShipsRepaired() + 1).ToString();
		PVP_SessionManager.instance.Save();
	}

	// The offers' record ("offersUsed": the ids of the offers taken); null before the first.
	public Hashtable GetOfferDetail()
	{
		return m_hashSessionDetails["OfferDetails"] as Hashtable;
	}

	public void AddOfferDetails(Hashtable details)
	{
		m_hashSessionDetails["OfferDetails"] = details;
		SaveAchievementDetailsDic();
	}

	// The daily bonus: BONUS_DAY and BONUS_REF_TIME (the time stamp it counts from); null before the first.
	public Hashtable GetDailyBonusDetail()
	{
		return m_hashSessionDetails["DailyBonusDetails"] as Hashtable;
	}

	public void AddDailyBonusDetails(Hashtable details)
	{
		m_hashSessionDetails["DailyBonusDetails"] = details;
		SaveAchievementDetailsDic();
	}

	public void SetIsUserMadeIAP(bool madeIAP)
	{
		m_hashSettings["UserMadeIAP"] = madeIAP;
		SaveSettings();
	}

	#endregion

	#region PvP (held by PVP_SessionManager)

	/// <summary>
	/// The PvP members only hand on to PVP_SessionManager and keep nothing in the session tables.
	/// </summary>
	public int GetCurrentGuild() { return PVP_SessionManager.instance.GetCurrentGuild(); }
	public void SetCurrentGuild(int guild) { PVP_SessionManager.instance.SetCurrentGuild(guild); }
	public int GetRank() { return PVP_SessionManager.instance.GetRank(); }
	public void SetRank(int rank) { PVP_SessionManager.instance.SetRank(rank); }
	public Hashtable GetAllShips() { return PVP_SessionManager.instance.GetAllShips(); }
	public Hashtable GetAllcards() { return PVP_SessionManager.instance.GetAllcards(); }
	public Hashtable GetAllShipsInArena() { return PVP_SessionManager.instance.GetAllShipsInArena(); }
	public void AddBattleCount(int count) { PVP_SessionManager.instance.AddBattleCount(count); }
	public int GetTotalBattle() { return PVP_SessionManager.instance.GetTotalBattle(); }
	public void BattleWin(int count) { PVP_SessionManager.instance.BattleWin(count); }
	public int GetBattleWinCount() { return PVP_SessionManager.instance.GetBattleWinCount(); }
	public void BattleLost(int count) { PVP_SessionManager.instance.BattleLost(count); }
	public int GetBattleLostCount() { return PVP_SessionManager.instance.GetBattleLostCount(); }
	public void ShipsDamaged(int count) { PVP_SessionManager.instance.ShipsDamaged(count); }
	public int GetShipsDamagedCount() { return PVP_SessionManager.instance.GetShipsDamagedCount(); }
	public void ShipsDestroyed(int count) { PVP_SessionManager.instance.ShipsDestroyed(count); }
	public int GetShipsDestroyedCount() { return PVP_SessionManager.instance.GetShipsDestroyedCount(); }
	public void AddSelectedship(ShipsInfo ship) { PVP_SessionManager.instance.AddSelectedship(ship); }
	public void RemoveShip(ShipsInfo ship) { PVP_SessionManager.instance.RemoveShip(ship); }
	public void AddOfficer(ShipsInfo ship, OfficerInfo officer) { PVP_SessionManager.instance.AddOfficer(ship, officer); }
	public void RemoveOfficer(ShipsInfo ship, OfficerInfo officer) { PVP_SessionManager.instance.RemoveOfficer(ship, officer); }
	public void AddCardsToShip(ShipsInfo ship, CardsInfo card) { PVP_SessionManager.instance.AddCardsToShip(ship, card); }
	public void RemoveCardFromDeck(ShipsInfo ship, CardsInfo card) { PVP_SessionManager.instance.RemoveCardFromDeck(ship, card); }
	public void RemoveCardFromDeck(CardsInfo card) { PVP_SessionManager.instance.RemoveCardFromDeck(card); }
	public void AddCardToDeck(CardsInfo card) { PVP_SessionManager.instance.AddCardToDeck(card); }
	public void SaveShipInformation(ShipsInfo ship) { PVP_SessionManager.instance.SaveShipInformation(ship); }
	public void AddShiptoArena(ShipsInfo ship) { PVP_SessionManager.instance.AddShiptoArena(ship); }
	public void AddBadges(int badges) { PVP_SessionManager.instance.AddBadges(badges); }
	public void ReduceBadges(int badges) { PVP_SessionManager.instance.ReduceBadges(badges); }
	public int GetBadges() { return PVP_SessionManager.instance.GetBadges(); }

	#endregion

	/*
	 * The ship's part of the save game, kept in the session tables loaded and saved above
	 * (Session/SessionDetails.plist):
	 * - OfficerDetails: PurchasedOfiicerCodes (officer code -> the officer's record, an oc110 entity with
	 *   its skills and current process, read back by new OfficerInfo(record)); ActiveOfficers (rank code
	 *   -> the assigned officer's code); ReserveOfficers, SickOfficers, BusyInMissions (rank code -> list of
	 *   officer codes); OwnedVIPCodes (VIP code -> its string code); UnlockedVIPsOfficers (the VIP entity's
	 *   officerClass -> list of VIP codes); InIntroMissionVIPsOfficers (VIP code -> its introductory story).
	 * - ExplorationSession: systemExplorationStatus (quadrant system code -> status, tasks done), written
	 *   by SessionManager.cs; sectorExplorationStatus (sector code -> status and times);
	 *   missionExplorationStatus (mission code -> status, times, officers, failures).
	 * - PlacedObjects: "row,col" of a room's tile -> the room's record in PlacedObjectsInfo's keys.
	 * - Settings: ShipTutorialStatus (the ship tutorial's step, -1 once done).
	 */
	static readonly string[] OFFICER_RANK_CODES = { "oc66", "oc67", "oc68", "oc69", "oc70", "oc71", "oc72", "oc73" };

	#region Officers' tables

	// The officers' tables the game reads without checking: every rank has its (maybe empty) lists.
	void EnsureOfficerTables()
	{
		// Creates any of the eight officer tables that are missing.
		foreach (string key in new string[] { "PurchasedOfiicerCodes", "ReserveOfficers", "ActiveOfficers", "SickOfficers", "BusyInMissions", "OwnedVIPCodes", "UnlockedVIPsOfficers", "InIntroMissionVIPsOfficers" })
			SubTable(m_hashOfficerDetailsKey, key);
		// The three by-rank tables get a list for each of the eight rank codes. ActiveOfficers
		// maps a rank to a single code, so it gets none.
		foreach (string key in new string[] { "ReserveOfficers", "SickOfficers", "BusyInMissions" })
		{
			Hashtable byRank = (Hashtable)m_hashOfficerDetailsKey[key];
			foreach (string rank in OFFICER_RANK_CODES)
				if (!(byRank[rank] is ArrayList))
					byRank[rank] = new ArrayList();
		}
	}

	Hashtable OfficerTable(string key)
	{
		return SubTable(m_hashOfficerDetailsKey, key);
	}

	/// <summary>
	/// If the class lookup yields an empty string, the trimmed officerClassCode is used. The
	/// officer is filed under whatever this returns, even an empty string.
	/// </summary>
	static string RankCodeOf(OfficerInfo info)
	{
		string rank = OfficerInfo.GetRankByStringCode(info.officerClass);
		if (rank.Length == 0 && info.officerClassCode != null)
			rank = info.officerClassCode.Trim();
		return rank;
	}

	/// <summary>
	/// Keeps what follows the last dash: "cat-123" gives "123". A code without a dash comes back
	/// unchanged.
	/// </summary>
	static string OfficerCodeOf(string code)
	{
		return code != null && code.Contains("-") ? code.Substring(code.LastIndexOf('-') + 1) : code;
	}

	/// <summary>
	/// Creates and stores the rank's list if it is missing, so callers can add to it directly.
	/// </summary>
	ArrayList RankList(string tableKey, string rank)
	{
		Hashtable byRank = OfficerTable(tableKey);
		ArrayList list = byRank[rank] as ArrayList;
		if (list == null)
		{
			list = new ArrayList();
			byRank[rank] = list;
		}
		return list;
	}

	/// <summary>
	/// Walks backwards so RemoveAt doesn't skip the next entry. Every copy of the code is removed,
	/// compared by ToString.
	/// </summary>
	static void RemoveCode(ArrayList list, string code)
	{
		for (int i = list.Count - 1; i >= 0; i--)
			if (list[i] != null && list[i].ToString() == code)
				list.RemoveAt(i);
	}

	/// <summary>
	/// True if the code is in the list of any rank.
	/// </summary>
	static bool ListsHold(Hashtable byRank, string code)
	{
		foreach (DictionaryEntry entry in byRank)
		{
			ArrayList list = entry.Value as ArrayList;
			if (list == null)
				continue;
			foreach (object item in list)
				if (item != null && item.ToString() == code)
					return true;
		}
		return false;
	}

	// The officer's record: its oc110 entity with the officer's skills and current process.
	static Hashtable OfficerRecord(OfficerInfo info, Hashtable previous)
	{
		Hashtable record = previous;
		if (record == null)
		{
			Hashtable entities = MainDriver.g_hashEntityGroups["oc110"] is Hashtable ? ((Hashtable)MainDriver.g_hashEntityGroups["oc110"])["entities"] as Hashtable : null;
			Hashtable entity = entities != null ? entities[info.code] as Hashtable : null;
			// A new record starts as a shallow Clone of the master entity, so the master table's
			// own keys are not changed. Nested tables are still shared with it.
			record = entity != null ? (Hashtable)entity.Clone() : new Hashtable();
		}
		record["code"] = info.code;
		record["categoryCode"] = info.categoryCode;
		WriteSkills(record, info);
		WriteProcess(record, info);
		return record;
	}

	static void WriteSkills(Hashtable record, OfficerInfo info)
	{
		record["Combat"] = info.Combat.ToString();
		record["Diplomacy"] = info.Diplomacy.ToString();
		record["Engineering"] = info.Engineering.ToString();
		record["Science"] = info.Science.ToString();
	}

	static void WriteProcess(Hashtable record, OfficerInfo info)
	{
		// Null strings are stored as "0", the same value the clearing paths write.
		record["OfficerCurrentProcessTime"] = info.currentProcessTime ?? "0";
		record["OfficerCurrentProcessType"] = info.currentProcessType;
		record["trainingCode"] = info.trainingCode ?? "0";
		record["OfficerLocatonPointKey"] = info.OfficerLocatonPointKey ?? "0";
	}

	/// <summary>
	/// Creates the record only when it is missing. An existing record is returned unchanged, so
	/// callers write skills and process afterwards.
	/// </summary>
	Hashtable PurchasedRecord(OfficerInfo info)
	{
		Hashtable purchased = OfficerTable("PurchasedOfiicerCodes");
		Hashtable record = purchased[info.code] as Hashtable;
		if (record == null)
		{
			record = OfficerRecord(info, null);
			purchased[info.code] = record;
		}
		return record;
	}

	// The live officer of that code, when its info is another object than the one given (a mission's copy).
	static OfficerInfo LiveOfficerInfo(OfficerInfo info)
	{
		Avatar avatar = CharacterControl.SharedInstance() != null ? Avatar.GetAvatarByOfficerCode(info.code) : null;
		return avatar != null && avatar.GetOfficerInfo() != null && avatar.GetOfficerInfo() != info ? avatar.GetOfficerInfo() : null;
	}

	#endregion

	#region Purchased, assigned and reserve officers

	public void AddPurchasedOfficers(Avatar officer)
	{
		if (officer != null && officer.GetOfficerInfo() != null)
			AddPurchasedOfficers(officer.GetOfficerInfo());
	}

	public void AddPurchasedOfficers(OfficerInfo info)
	{
		if (info == null)
			return;
		Hashtable purchased = OfficerTable("PurchasedOfiicerCodes");
		// Merges into the existing record rather than starting over, so keys written elsewhere
		// survive.
		purchased[info.code] = OfficerRecord(info, purchased[info.code] as Hashtable);
		SaveAchievementDetailsDic();
	}

	public bool GetIsOfficerPurchased(string code)
	{
		// Accepts either a "category-code" string or a bare code.
		return OfficerTable("PurchasedOfiicerCodes").ContainsKey(OfficerCodeOf(code));
	}

	// The officer leaves the ship's lists and records (the tutorial's spare captains).
	public void RemovePurchasedOfficer(Avatar officer)
	{
		if (officer == null || officer.GetOfficerInfo() == null)
			return;
		string code = officer.GetOfficerInfo().code;
		OfficerTable("PurchasedOfiicerCodes").Remove(code);
		Hashtable active = OfficerTable("ActiveOfficers");
		// Iterates over a copy of the keys, because removing from a Hashtable while enumerating it
		// throws.
		foreach (object rank in new ArrayList(active.Keys))
			if (active[rank] != null && active[rank].ToString() == code)
				active.Remove(rank);
		// Only the lists are changed inside this loop, not the tables being enumerated.
		foreach (string key in new string[] { "ReserveOfficers", "SickOfficers", "BusyInMissions" })
			foreach (DictionaryEntry entry in OfficerTable(key))
				if (entry.Value is ArrayList)
					RemoveCode((ArrayList)entry.Value, code);
		SaveAchievementDetailsDic();
	}

	public void SaveReservedOfficer(Avatar officer)
	{
		if (officer != null && officer.GetOfficerInfo() != null)
			SaveReservedOfficer(officer.GetOfficerInfo());
	}

	// The officer waits in the reserve of its rank (no longer the assigned one).
	public void SaveReservedOfficer(OfficerInfo info)
	{
		if (info == null)
			return;
		// Makes sure the reserve officer has a purchased record.
		PurchasedRecord(info);
		string rank = RankCodeOf(info);
		Hashtable active = OfficerTable("ActiveOfficers");
		if (active[rank] != null && active[rank].ToString() == info.code)
			active.Remove(rank);
		ArrayList reserve = RankList("ReserveOfficers", rank);
		if (!reserve.Contains(info.code))
			reserve.Add(info.code);
		SaveAchievementDetailsDic();
	}

	// The officer is the assigned one of its rank; the one it replaces goes to the reserve.
	public void SaveAssignedOfficer(Avatar officer)
	{
		if (officer == null || officer.GetOfficerInfo() == null)
			return;
		OfficerInfo info = officer.GetOfficerInfo();
		PurchasedRecord(info);
		string rank = RankCodeOf(info);
		Hashtable active = OfficerTable("ActiveOfficers");
		ArrayList reserve = RankList("ReserveOfficers", rank);
		// The displaced officer joins the reserve once, and only if it is a different officer.
		if (active[rank] != null && active[rank].ToString() != info.code && !reserve.Contains(active[rank].ToString()))
			reserve.Add(active[rank].ToString());
		active[rank] = info.code;
		// Runs after the displaced officer is added, so the newly assigned officer never stays in
		// its own reserve.
		RemoveCode(reserve, info.code);
		SaveAchievementDetailsDic();
	}

	// An officer sent on an exploration mission is busy in it; back from it (returned) it is free again.
	public void SetOfficerOnMission(OfficerInfo info, bool returned)
	{
		if (info == null)
			return;
		ArrayList busy = RankList("BusyInMissions", RankCodeOf(info));
		// Removing first keeps at most one entry whether the officer is leaving or returning.
		RemoveCode(busy, info.code);
		if (!returned)
			busy.Add(info.code);
		SaveAchievementDetailsDic();
	}

	#endregion

	#region Officers' skills, processes and sickness

	// The officer's skills (raised by missions and training) and current process go to its record.
	public void SaveOfficerDetails(Avatar officer)
	{
		if (officer != null && officer.GetOfficerInfo() != null)
			SaveOfficerDetails(officer.GetOfficerInfo());
	}

	public void SaveOfficerDetails(OfficerInfo info)
	{
		if (info == null)
			return;
		// Skills are copied onto the live avatar's object, so a mission's copy and the ship's
		// officer agree. The process comes from the live object when there is one.
		OfficerInfo live = LiveOfficerInfo(info);
		if (live != null)
		{
			live.Combat = info.Combat;
			live.Diplomacy = info.Diplomacy;
			live.Engineering = info.Engineering;
			live.Science = info.Science;
		}
		Hashtable record = PurchasedRecord(info);
		WriteSkills(record, info);
		WriteProcess(record, live != null ? live : info);
		SaveAchievementDetailsDic();
	}

	// The officer's current process (healing, training) and the time it ends or started go to its record;
	// a sick officer's healing ends when its heal timer does.
	public void SaveOfficerProcessTime(OfficerInfo info)
	{
		if (info == null)
			return;
		Avatar avatar = Avatar.GetAvatarByOfficerCode(info.code);
		if (avatar != null && avatar.GetAvatarIsSick() && avatar.m_ptrOfficerHealtimer != null)
		{
			info.currentProcessType = (int)EPROCESSTYPE.kHealing;
			// Stores the heal's end time: now 1000 with 90000 left on the timer (divided by 1000)
			// gives "1090".
			info.currentProcessTime = (TimerController.SharedInstance().GetTimeStamp() + (int)(avatar.m_ptrOfficerHealtimer.GetTimeRemaining() / 1000f)).ToString();
			// Keeps the avatar's own info in step when it is another object than the one given.
			if (avatar.GetOfficerInfo() != info)
			{
				avatar.GetOfficerInfo().currentProcessType = info.currentProcessType;
				avatar.GetOfficerInfo().currentProcessTime = info.currentProcessTime;
			}
		}
		WriteProcess(PurchasedRecord(info), info);
		SaveAchievementDetailsDic();
	}

	// The officer falls sick (healed false: in the sick list of its rank, healing until its heal timer ends)
	// or is healed (out of the list, no process).
	public void SaveSickOfficers(Avatar officer, bool healed)
	{
		if (officer == null || officer.GetOfficerInfo() == null)
			return;
		OfficerInfo info = officer.GetOfficerInfo();
		ArrayList sick = RankList("SickOfficers", RankCodeOf(info));
		RemoveCode(sick, info.code);
		if (!healed)
		{
			sick.Add(info.code);
			if (officer.m_ptrOfficerHealtimer != null)
			{
				info.currentProcessType = (int)EPROCESSTYPE.kHealing;
				info.currentProcessTime = (TimerController.SharedInstance().GetTimeStamp() + (int)(officer.m_ptrOfficerHealtimer.GetTimeRemaining() / 1000f)).ToString();
			}
		}
		else if (info.currentProcessType == (int)EPROCESSTYPE.kHealing)
		{
			info.currentProcessType = (int)EPROCESSTYPE.kNone;
			info.currentProcessTime = "0";
		}
		WriteProcess(PurchasedRecord(info), info);
		SaveAchievementDetailsDic();
	}

	public bool GetOfficerIsSick(OfficerInfo info)
	{
		return info != null && ListsHold(OfficerTable("SickOfficers"), info.code);
	}

	// The officer's training is over: no process left in its record, and the map forgets its training room.
	public void RemoveTrainingInfo(Avatar officer)
	{
		if (officer == null || officer.GetOfficerInfo() == null)
			return;
		OfficerInfo info = officer.GetOfficerInfo();
		// The process is only cleared if it is training. The training code and location point are
		// cleared in every case.
		if (info.currentProcessType == (int)EPROCESSTYPE.kStarFleetAcademy)
		{
			info.currentProcessType = (int)EPROCESSTYPE.kNone;
			info.currentProcessTime = "0";
		}
		info.trainingCode = "0";
		info.OfficerLocatonPointKey = "0";
		Map.GetSharedInstance().RemoveAvatrTrainingInfo(info.code);
		WriteProcess(PurchasedRecord(info), info);
		SaveAchievementDetailsDic();
	}

	#endregion

	#region VIPs

	public void AddOwnedVip(OfficerInfo info)
	{
		if (info == null)
			return;
		// The value is "category-code", the form GetIsOfficerPurchased and AddUnlockedVip also
		// accept.
		OfficerTable("OwnedVIPCodes")[info.code] = info.categoryCode + "-" + info.code;
		SaveAchievementDetailsDic();
	}

	// A VIP bought whose introductory story is still to play.
	public void AddInIntroMissionVIPsOfficers(OfficerInfo info)
	{
		if (info == null)
			return;
		OfficerTable("InIntroMissionVIPsOfficers")[info.code] = info.introductoryChallenge != null ? info.introductoryChallenge.code : string.Empty;
		SaveAchievementDetailsDic();
	}

	// The VIP is unlocked (its story done, or linked to one bought), listed under its entity's officerClass.
	public void AddUnlockedVip(OfficerInfo info)
	{
		if (info == null)
			return;
		Hashtable entity = HashTableRetrieval.GetHashTableFromStringCode(info.categoryCode + "-" + info.code);
		// Falls back to officerClassCode when the entity or its officerClass is missing.
		string officerClass = entity != null && entity["officerClass"] != null ? entity["officerClass"].ToString() : info.officerClassCode;
		Hashtable unlocked = OfficerTable("UnlockedVIPsOfficers");
		ArrayList list = unlocked[officerClass] as ArrayList;
		if (list == null)
		{
			list = new ArrayList();
			unlocked[officerClass] = list;
		}
		if (!list.Contains(info.code))
			list.Add(info.code);
		// Unlocking ends the intro-story state.
		OfficerTable("InIntroMissionVIPsOfficers").Remove(info.code);
		SaveAchievementDetailsDic();
	}

	#endregion

	#region Placed rooms

	// The rooms placed on the ship, by their tile's "row,col" (the records AddPlacedObject writes).
	public Hashtable GetPlacedObjects()
	{
		return SubTable(m_hashSessionDetails, "PlacedObjects");
	}

	// The room on the tile as PlacedObjectsInfo reads it back, under its tile's "row,col"; a tile left with
	// no room (moved away, destroyed) loses its record.
	public void AddPlacedObject(Tile tile)
	{
		if (tile == null)
			return;
		Hashtable placed = SubTable(m_hashSessionDetails, "PlacedObjects");
		string key = tile.getRow() + "," + tile.getCol();
		// A tile with no room data or room type None has its record removed instead of written.
		if (tile.m_RoomData == null || tile.GetRoomType() == Tile.ERoomType.None)
		{
			placed.Remove(key);
			SaveAchievementDetailsDic();
			return;
		}
		// A resource room's crew assignment runs on the room's own timer.
		Timer timer = tile.getTileState() == Tile.ETileState.ResourceAssign ? tile.m_ptrICurrentRoom.GetTileTimer()
			: tile.timeToconstruct ?? tile.timeToupgrade ?? tile.timeTorepair ?? tile.timeTotrain;
		// The timer is the room's own for a crew assignment; otherwise it is the first of
		// construct, upgrade, repair and train that is set.
		int now = TimerController.SharedInstance().GetTimeStamp();
		int elapsed = timer != null ? (int)(timer.GetCurrentTime() / 1000f) : 0;
		Avatar crew = tile.getAssignedAvatar();

		Hashtable record = new Hashtable();
		record["code"] = tile.m_RoomData.roomCode;
		record["categoryCode"] = tile.m_RoomData.roomCategoryCode ?? string.Empty;
		record["label"] = tile.m_RoomData.roomLabel ?? string.Empty;
		if (tile.m_RoomData.linkId != null)
			record["linkID"] = tile.m_RoomData.linkId;
		record["level_id"] = tile.getUpgradeLevel();
		record["roomType"] = tile.GetRoomType().ToString();
		record["LowestPoint"] = key;
		record["TaskName"] = tile.TileStateToTaskNameCode();
		record["WorkSchedule"] = tile.getTileState().ToString();
		record["TotaltimeDuration"] = timer != null ? (int)(timer.GetDuration() / 1000f) : 0;
		record["ElapsedtimeDuration"] = elapsed;
		// The start time: now 5000 with 120 s elapsed gives "4880".
		record["timeStamp"] = (now - elapsed).ToString();
		// 1 only when no timer runs on the tile.
		record["isActive"] = timer == null ? 1 : 0;
		// An officer is saved as "category-code". Plain crew is saved as "crew" with its id in
		// AvatarID.
		record["AssignedAvatar"] = crew == null ? string.Empty : (crew.GetOfficerInfo() != null ? crew.GetOfficerInfo().categoryCode + "-" + crew.GetOfficerInfo().code : "crew");
		if (crew != null && crew.GetOfficerInfo() == null)
			record["AvatarID"] = crew.GetCrewUniqueId().ToString();
		record["boostUpgradeRate"] = tile.m_bboost6Henable;
		record["boostUpgradeTimer"] = tile.m_ptrboosttimer != null ? (int)(tile.m_ptrboosttimer.GetTimeRemaining() / 1000f) : 0;
		if (timer != null && timer.GetTimerStatus())
			record["pausedDuration"] = (int)((timer.GetDuration() - timer.GetCurrentTime()) / 1000f);
		placed[key] = record;
		SaveAchievementDetailsDic();
	}

	#endregion

	#region Ship tutorial

	// The ship tutorial's step: 0 for a new game, -1 once it is over.
	public int getCurrentTutorialStatus()
	{
		return m_hashSettings.ContainsKey("ShipTutorialStatus") ? Convert.ToInt32(m_hashSettings["ShipTutorialStatus"]) : 0;
	}

	public void updateTutorialStatus(int step)
	{
		m_hashSettings["ShipTutorialStatus"] = step;
		SaveSettings();
	}

	#endregion

	#region Exploration

	// The sectors' statuses, by sector code: Status, and while a probe explores it its start and end times.
	public Hashtable GetSystemExplorationStatus()
	{
		return SubTable(m_hashExplorationSession, "sectorExplorationStatus");
	}

	public void SaveExplorationSectorStatus(ExplorationInfo sector, string status)
	{
		if (sector == null)
			return;
		Hashtable sectors = GetSystemExplorationStatus();
		Hashtable details = sectors[sector.code] as Hashtable;
		if (details == null)
		{
			details = new Hashtable();
			sectors[sector.code] = details;
		}
		details["Status"] = status;
		// Start and end times exist only while exploring; any other status removes them.
		if (status == "statusExploring")
		{
			int now = TimerController.SharedInstance().GetTimeStamp();
			details["ExplorationStartSeconds"] = now.ToString();
			details["ExplorationEndSeconds"] = (now + sector.explorationDuration).ToString();
		}
		else
		{
			details.Remove("ExplorationStartSeconds");
			details.Remove("ExplorationEndSeconds");
		}
		SaveAchievementDetailsDic();
	}

	// A quadrant system's saved status (as SaveQuadrantSystemStatus writes it), or null.
	public Hashtable GetQuadrantSystemStatus(string systemCode)
	{
		Hashtable systems = m_hashExplorationSession["systemExplorationStatus"] as Hashtable;
		return systems != null && systemCode != null ? systems[systemCode] as Hashtable : null;
	}

	public Hashtable GetExplorationMissionStatus(string missionCode)
	{
		Hashtable missions = m_hashExplorationSession["missionExplorationStatus"] as Hashtable;
		return missions != null && missionCode != null ? missions[missionCode] as Hashtable : null;
	}

	// A mission's status: its failures and result, and while it runs ("InProgress") its times and the
	// officers sent (read back by MissionControl.RestoreMission); any other status ends the run.
	public void SaveExplorationMissionStatus(MissionInfo mission, QuadrantSystemInfo system, string status, List<MissionOfficers> officers)
	{
		if (mission == null)
			return;
		Hashtable missions = SubTable(m_hashExplorationSession, "missionExplorationStatus");
		Hashtable details = missions[mission.code] as Hashtable;
		if (details == null)
		{
			details = new Hashtable();
			missions[mission.code] = details;
		}
		details["Status"] = status;
		details["FailureCount"] = mission.failureCount;
		details["ExplorationMissionResult"] = mission.isSuccess ? 1 : 0;
		if (system != null)
			details["SystemCode"] = system.code;
		if (status == "InProgress")
		{
			int now = TimerController.SharedInstance().GetTimeStamp();
			details["ExplorationStartSeconds"] = now.ToString();
			// The mission's cost time is divided by 60: a cost time of 3600 gives an end of now +
			// 60.
			details["ExplorationEndSeconds"] = (now + mission.cost.time / 60).ToString();
			Hashtable sent = new Hashtable();
			if (officers != null)
			{
				foreach (MissionOfficers officer in officers)
				{
					if (officer != null && officer.m_bSelected && officer.GetAvatar() != null)
						sent[sent.Count.ToString()] = officer.GetAvatar().categoryCode + "-" + officer.GetAvatar().code;
				}
			}
			details["officers"] = sent;
		}
		else
		{
			details.Remove("ExplorationStartSeconds");
			details.Remove("ExplorationEndSeconds");
			details.Remove("officers");
		}
		SaveAchievementDetailsDic();
	}

	// The episodes, red alerts and away missions done at the systems (from the systems' completed tasks),
	// each under its string code: a list whose first entry names the challenge, its kind and its system.
	public Hashtable GetFinishedChallengesList()
	{
		Hashtable systems = m_hashExplorationSession["systemExplorationStatus"] as Hashtable;
		// Returns null, not an empty table, when no system status was ever saved.
		if (systems == null)
			return null;
		Hashtable finished = new Hashtable();
		foreach (DictionaryEntry system in systems)
		{
			Hashtable details = system.Value as Hashtable;
			ArrayList done = details != null ? details["systemCompletedTasksString"] as ArrayList : null;
			if (done == null)
				continue;
			foreach (object task in done)
			{
				string taskCode = task.ToString();
				int dash = taskCode.IndexOf('-');
				// Tasks without a dash are skipped, and so is any prefix other than oc11, oc12 and
				// oc13.
				if (dash < 0)
					continue;
				string type = taskCode.Substring(0, dash);
				if (type != "oc11" && type != "oc12" && type != "oc13")
					continue;
				Hashtable challenge = new Hashtable();
				challenge["challengeCode"] = taskCode.Substring(dash + 1);
				challenge["challengeType"] = type;
				challenge["challengeSystemCode"] = system.Key.ToString();
				ArrayList entry = new ArrayList();
				entry.Add(challenge);
				// Keyed by system and task together, so the same task done at two systems is
				// counted twice.
				finished[system.Key + ":" + taskCode] = entry;
			}
		}
		return finished;
	}

	#endregion

	#region Reset and upload

	// Forgets the whole save game: the session files and the game's PlayerPrefs.
	public void ClearAllData()
	{
		// Deletes the whole folder recursively. DeleteAll also clears every PlayerPrefs key,
		// settings included.
		string folder = Application.persistentDataPath + SESSION_FOLDER;
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		m_Instance = null;
		// Recreates the instance from the now empty storage, which fills the new-game defaults and
		// runs the PvP Init.
		SharedInstance();
	}

	// Back to the default settings (sounds, notifications, dilithium usage: the keys the settings screens write), keeping the progress.
	public void ResetAllSettings()
	{
		foreach (string key in new string[] { "soundEffects", "music", "doorSound", "allNotification", "tasksNotifications", "explorationNotifications", "dilithiumUsage" })
			PlayerPrefs.DeleteKey(key);
		PlayerPrefs.Save();
		// The in-memory flags are set back to on, matching the deleted keys.
		SoundManager.SharedInstance.isSFXEnable = SoundManager.SharedInstance.isMusicEnable = SoundManager.SharedInstance.isDoorSFXEnable = true;
		if (UIController.GetSharedInstance() != null)
		{
			UIController.GetSharedInstance().isDilithiumUsageOn = true;
			UIController.GetSharedInstance().g_bIsAllNotificationTypeStatus = true;
			UIController.GetSharedInstance().g_bIsTasksNotificationTypeStatus = true;
			UIController.GetSharedInstance().g_bIsExplorationNotificationTypeStatus = true;
		}
	}

	// Zips the session folder and uploads it to the game's server.
	public void zipAndUploadFiles()
	{
		// Saves first so the zip holds the current state.
		SaveAchievementDetailsDic();
		string folder = Application.persistentDataPath + SESSION_FOLDER;
		if (!Directory.Exists(folder))
			return;
		string zipPath = Application.persistentDataPath + "/SessionUpload.zip";
		// A zip left from an earlier upload is deleted first.
		if (File.Exists(zipPath))
			File.Delete(zipPath);
		ZipUtil.Zip(zipPath, Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
		// SessionManager is created with new rather than as a MonoBehaviour, so a MonoBehaviour
		// has to run the coroutine.
		MainDriver.GetSharedInstance().StartExternalCoroutine(UploadSession(zipPath));
	}

	IEnumerator UploadSession(string zipPath)
	{
		WWWForm form = new WWWForm();
		form.AddBinaryData("staticFile", File.ReadAllBytes(zipPath), "session.zip");
		// The user id is URL-escaped; a null id is sent as empty.
		string url = DownloadContentManager.getInstance().getSKServer() + "/users/add-static-session.json?username=" + WWW.EscapeURL(DownloadContentManager.getInstance().getSKUserID() ?? string.Empty);
		WWW www = new WWW(url, form);
		yield return www;
		// A failed upload is only logged; nothing retries it.
		if (www.error != null)
			Debug.Log("Session upload failed: " + www.error);
		else
			Debug.Log("Session uploaded: " + www.text);
	}

	#endregion
}
