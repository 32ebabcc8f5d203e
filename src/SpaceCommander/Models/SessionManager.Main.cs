using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/*
 * The save game. The session's tables live in Session/SessionDetails.plist in the save folder
 * (exploration, officers, achievements, HUD, settings, the PvP flags), the assignment and story
 * lists in PlayerPrefs (as the first-commit part writes them), and the PvP ships, cards and battle
 * counts in PVP_SessionManager's Session/Session.plist, to which the PvP members hand on.
 */
public partial class SessionManager
{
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

	public static void SafeAdd(ref Hashtable table, object key, object value)
	{
		if (table == null)
			table = new Hashtable();
		table[key] = value;
	}

	public static void SafeAdd(ref ArrayList list, object value)
	{
		if (list == null)
			list = new ArrayList();
		list.Add(value);
	}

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

	public void LoadSession()
	{
		m_hashSessionDetails = new Hashtable();
		if (File.Exists(SessionPath))
			PListManager.ParsePListFile(SessionPath, ref m_hashSessionDetails);
		BindSessionTables();

		m_hashAssignment = LoadPrefsTable("Assignment");
		m_hashCompletedAssignment = LoadPrefsTable("CompletedAssignment");
		m_hashAssignmentAddedToList = LoadPrefsTable("AssignmentAddedToList");
		if (!(m_hashAssignmentAddedToList["PendingList"] is ArrayList))
			m_hashAssignmentAddedToList["PendingList"] = new ArrayList();

		m_hashStoryPendingList = LoadPrefsTable("StoryPendingList");
		if (!(m_hashStoryPendingList["InProgress"] is ArrayList))
			m_hashStoryPendingList["InProgress"] = new ArrayList();
		if (!(m_hashStoryPendingList["Completed"] is ArrayList))
			m_hashStoryPendingList["Completed"] = new ArrayList();
		if (!(m_hashStoryPendingList["CollectReward"] is Hashtable))
			m_hashStoryPendingList["CollectReward"] = new Hashtable();
		m_hashStoryInProgress = (ArrayList)m_hashStoryPendingList["InProgress"];
		m_hashStoryCompleted = (ArrayList)m_hashStoryPendingList["Completed"];
		m_hashStoryCollectReward = (Hashtable)m_hashStoryPendingList["CollectReward"];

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
		if (m_hashHUDDetails.Count == 0)
			FillDefaultHUDDetails();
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
		m_hashHUDDetails["GenerationCodes"] = new ArrayList();
		m_hashHUDDetails["PurchasedPacks"] = new ArrayList();
		m_hashHUDDetails["PurchasedShipCodes"] = new ArrayList();
		m_hashHUDDetails["officersDressCode"] = string.Empty;
		m_hashHUDDetails["shipCode"] = string.Empty;
	}

	// Writes the whole session file (the first-commit parts call it after every change).
	public void SaveAchievementDetailsDic()
	{
		if (!Directory.Exists(Application.persistentDataPath + SESSION_FOLDER))
			Directory.CreateDirectory(Application.persistentDataPath + SESSION_FOLDER);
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
		m_hashHUDDetails["LastSaved"] = TimerController.SharedInstance().GetTimeStamp();
		SaveAchievementDetailsDic();
	}

	public Hashtable RetrieveHUDDetailsValue()
	{
		return m_hashHUDDetails;
	}

	#endregion

	#region Settings and flags

	public bool getOpeningMissionStatus()
	{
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
		return m_hashSettings.ContainsKey("UserEnteredIntoArena") && Convert.ToInt32(m_hashSettings["UserEnteredIntoArena"]) == 1;
	}

	public void SetIsUserEnteredIntoArena(int value)
	{
		m_hashSettings["UserEnteredIntoArena"] = value;
		SaveSettings();
	}

	// -1 until the PvP tutorial has started.
	public int GetCurrentPVPTutorialStatus()
	{
		return m_hashSettings.ContainsKey("PVPTutorialStatus") ? Convert.ToInt32(m_hashSettings["PVPTutorialStatus"]) : -1;
	}

	public void UpdatePVPTutorialStatus(int step)
	{
		m_hashSettings["PVPTutorialStatus"] = step;
		SaveSettings();
	}

	public void MarkPvPAssignmentAsComplete(string code)
	{
		Hashtable completed = SubTable(m_hashSessionDetails, "CompletedPvPAssignments");
		completed[code] = TimerController.SharedInstance().GetTimeStamp();
		SaveAchievementDetailsDic();
	}

	public bool IsPvPAssignmentComplete(string code)
	{
		Hashtable completed = m_hashSessionDetails["CompletedPvPAssignments"] as Hashtable;
		return completed != null && completed.ContainsKey(code);
	}

	#endregion

	#region Power hour

	public void AddDilithiumSpentInPowerhour(int dilithium)
	{
		m_hashPowerhour["DilithiumSpent"] = GetTotalDilithiumSpentInPowerhour() + dilithium;
		SaveAchievementDetailsDic();
	}

	public int GetTotalDilithiumSpentInPowerhour()
	{
		return m_hashPowerhour.ContainsKey("DilithiumSpent") ? Convert.ToInt32(m_hashPowerhour["DilithiumSpent"]) : 0;
	}

	#endregion

	#region PvP (held by PVP_SessionManager)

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

	#region Reset and upload

	// Forgets the whole save game: the session files and the game's PlayerPrefs.
	public void ClearAllData()
	{
		string folder = Application.persistentDataPath + SESSION_FOLDER;
		if (Directory.Exists(folder))
			Directory.Delete(folder, true);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		m_Instance = null;
		SharedInstance();
	}

	// Back to the default settings (sound, notifications, dilithium usage), keeping the progress.
	public void ResetAllSettings()
	{
		m_hashSettings.Remove("Sound");
		m_hashSettings.Remove("Music");
		m_hashSettings.Remove("Notifications");
		m_hashSettings.Remove("DilithiumUsage");
		PlayerPrefs.DeleteKey("SoundStatus");
		PlayerPrefs.DeleteKey("MusicStatus");
		PlayerPrefs.DeleteKey("NotificationStatus");
		if (UIController.GetSharedInstance() != null)
		{
			UIController.GetSharedInstance().isDilithiumUsageOn = true;
			UIController.GetSharedInstance().g_bIsAllNotificationTypeStatus = true;
			UIController.GetSharedInstance().g_bIsTasksNotificationTypeStatus = true;
			UIController.GetSharedInstance().g_bIsExplorationNotificationTypeStatus = true;
		}
		SaveSettings();
	}

	// Zips the session folder and uploads it to the game's server.
	public void zipAndUploadFiles()
	{
		SaveAchievementDetailsDic();
		string folder = Application.persistentDataPath + SESSION_FOLDER;
		if (!Directory.Exists(folder))
			return;
		string zipPath = Application.persistentDataPath + "/SessionUpload.zip";
		if (File.Exists(zipPath))
			File.Delete(zipPath);
		ZipUtil.Zip(zipPath, Directory.GetFiles(folder, "*", SearchOption.AllDirectories));
		MainDriver.GetSharedInstance().StartExternalCoroutine(UploadSession(zipPath));
	}

	IEnumerator UploadSession(string zipPath)
	{
		WWWForm form = new WWWForm();
		form.AddBinaryData("file", File.ReadAllBytes(zipPath), "session.zip");
		string url = DownloadContentManager.getInstance().getSKServer() + "/users/add-static-session.json?username=" + DownloadContentManager.getInstance().getSKUserID();
		WWW www = new WWW(url, form);
		yield return www;
		if (www.error != null)
			Debug.Log("Session upload failed: " + www.error);
		else
			Debug.Log("Session uploaded: " + www.text);
	}

	#endregion
}
