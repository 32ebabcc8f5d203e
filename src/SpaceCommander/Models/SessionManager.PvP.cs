using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/*
 * The PvP part of the save game that PVP_SessionManager does not hold: the events (their systems' battles and
 * times, stories read, completion and upload), the events' decks and lives, the arena deck's slots, the ships'
 * favourites, the store's purchase counters, the guilds reached, the bots played and the power hour's
 * statistics. It lives in the "PvP" table of the session file (SessionDetails.plist); the fleet's own tables
 * (ships, arena, cards) and the player's data (profile, ships repaired) stay in PVP_SessionManager's
 * Session.plist and are saved through it.
 */
public partial class SessionManager
{
	#region helpers

	Hashtable PvPTable(string key)
	{
		return SubTable(SubTable(m_hashSessionDetails, "PvP"), key);
	}

	static string InvariantText(float value)
	{
		return value.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	// The fleet's tables are PVP_SessionManager's: saving any ship writes its whole file.
	void SavePvPFleet(ShipsInfo ship)
	{
		PVP_SessionManager.instance.SaveShipInformation(ship);
	}

	void SavePvPFleet()
	{
		PVP_SessionManager.instance.Save();
	}

	#endregion

	#region battles

	public void ShipsDestroyed()
	{
		ShipsDestroyed(1);
	}

	public void ShipsDamaged()
	{
		ShipsDamaged(1);
	}

	#endregion

	#region events (tournaments)

	Hashtable ChallengeTable(string id)
	{
		return SubTable(PvPTable("Challenges"), id);
	}

	Hashtable ChallengeSystemTable(string id, string systemCode)
	{
		return SubTable(SubTable(ChallengeTable(id), "Systems"), systemCode);
	}

	// Registers a system of an event, with the tasks already done there.
	public void AddchallengeData(string id, string systemCode, int completedTasks)
	{
		Hashtable system = ChallengeSystemTable(id, systemCode);
		if (!system.ContainsKey("Completed"))
		{
			system["Completed"] = completedTasks;
			SaveAchievementDetailsDic();
		}
	}

	// The tasks (decks beaten) done in a system of an event.
	public int Getcompletedtasklist(string id, string systemCode)
	{
		return Utility.IntOf(ChallengeSystemTable(id, systemCode)["Completed"]);
	}

	public void Setchallengetaskcompleted(string id, string systemCode)
	{
		Hashtable system = ChallengeSystemTable(id, systemCode);
		system["Completed"] = Utility.IntOf(system["Completed"]) + 1;
		SaveAchievementDetailsDic();
	}

	public void Addbattlecountforsystem(string id, string systemCode)
	{
		Hashtable system = ChallengeSystemTable(id, systemCode);
		system["Battles"] = Utility.IntOf(system["Battles"]) + 1;
		SaveAchievementDetailsDic();
	}

	public int GettotalbattleinPlanets(string id, string systemCode)
	{
		return Utility.IntOf(ChallengeSystemTable(id, systemCode)["Battles"]);
	}

	public void AddPlanettime(string id, string systemCode, float seconds)
	{
		Hashtable system = ChallengeSystemTable(id, systemCode);
		system["Time"] = InvariantText(Utility.FloatOf(system["Time"]) + seconds);
		SaveAchievementDetailsDic();
	}

	public float GetPlanetDuration(string id, string systemCode)
	{
		return Utility.FloatOf(ChallengeSystemTable(id, systemCode)["Time"]);
	}

	// The seconds of battle spent in an event.
	public void Addchallengetimestamp(string id, float seconds)
	{
		Hashtable challenge = ChallengeTable(id);
		challenge["Time"] = InvariantText(Utility.FloatOf(challenge["Time"]) + seconds);
		SaveAchievementDetailsDic();
	}

	public float Getchallengetimestamp(string id)
	{
		return Utility.FloatOf(ChallengeTable(id)["Time"]);
	}

	public void ReadchallengeStory(string id)
	{
		ChallengeTable(id)["StoryRead"] = true.ToString();
		SaveAchievementDetailsDic();
	}

	public bool IsReadchallengeStory(string id)
	{
		return Utility.BoolOf(ChallengeTable(id)["StoryRead"]);
	}

	public void ChallengeCompleted(string id)
	{
		ChallengeTable(id)["Completed"] = true.ToString();
		SaveAchievementDetailsDic();
	}

	public bool ISchallengecomplted(string id)
	{
		return Utility.BoolOf(ChallengeTable(id)["Completed"]);
	}

	// When the player accepted a default event (server time, seconds).
	public void AddDefaultchallengetime(string id, int timestamp)
	{
		ChallengeTable(id)["DefaultStart"] = timestamp;
		SaveAchievementDetailsDic();
	}

	public int GetDefaultchallengetime(string id)
	{
		return Utility.IntOf(ChallengeTable(id)["DefaultStart"]);
	}

	// Whether the event's result reached the server (true) or must be sent again (false).
	public void Userchalllengedatafailed(string id, bool uploaded)
	{
		ChallengeTable(id)["Uploaded"] = uploaded.ToString();
		SaveAchievementDetailsDic();
	}

	public bool GetuserchallengeDatastatus(string id)
	{
		return Utility.BoolOf(ChallengeTable(id)["Uploaded"]);
	}

	// The event's deck: its ships by unique id, each with its slot and its hit points as the fleet has them now.
	public Hashtable GetChallengdeckships(string id)
	{
		Hashtable deck = SubTable(ChallengeTable(id), "Deck");
		foreach (Hashtable entry in deck.Values)
		{
			Hashtable ship = GetAllShips()[entry["uniqueID"]] as Hashtable;
			if (ship != null)
				entry["hitPoints"] = ship["hitPoints"];
		}
		return deck;
	}

	public void AddshiptoChallengeDeck(string id, ShipsInfo ship, int slot)
	{
		Hashtable entry = new Hashtable();
		entry["uniqueID"] = ship.uniqueID;
		entry["code"] = ship.code;
		entry["Decknumber"] = slot;
		GetChallengdeckships(id)[ship.uniqueID] = entry;
		SaveAchievementDetailsDic();
	}

	public void RemoveShipfromChallengedeck(string id, ShipsInfo ship)
	{
		if (ship == null)
			return;
		GetChallengdeckships(id).Remove(ship.uniqueID);
		SaveAchievementDetailsDic();
	}

	// The lives of the events: how many are left and when they were counted (server time).
	public void AddTimestampforchallengelifes(int timestamp, int lives, bool saveTime)
	{
		Hashtable table = PvPTable("ChallengeLives");
		if (saveTime || !table.ContainsKey("Time"))
			table["Time"] = timestamp;
		table["Lives"] = lives;
		SaveAchievementDetailsDic();
	}

	public int GetchallengeLifes()
	{
		return Utility.IntOf(PvPTable("ChallengeLives")["Lives"]);
	}

	public int GetchallengetimestampLifes()
	{
		return Utility.IntOf(PvPTable("ChallengeLives")["Time"]);
	}

	#endregion

	#region player

	// The PvP player's data (PVP_SessionManager's): "playerDetails" once the profile is made.
	public Hashtable GetPvPUserData()
	{
		return PVP_SessionManager.instance.GetUserData();
	}

	public Hashtable GetPlayerDetails()
	{
		return GetPvPUserData()["playerDetails"] as Hashtable;
	}

	public void SavePlayerDetails(string name, string email, string dpName, int isNameModified)
	{
		Hashtable details = new Hashtable();
		details["name"] = name ?? string.Empty;
		details["email"] = email ?? string.Empty;
		details["dpName"] = string.IsNullOrEmpty(dpName) ? "0" : dpName;
		details["isNameModified"] = isNameModified;
		GetPvPUserData()["playerDetails"] = details;
		SavePvPFleet();
		if (PVP_MainDriver.GetSharedInstance() != null)
			PVP_MainDriver.GetSharedInstance().SendScores();
	}

	public string GetPlayerName()
	{
		Hashtable details = GetPlayerDetails();
		return details != null && details["name"] != null ? details["name"].ToString() : string.Empty;
	}

	public string GetPlayerDpName()
	{
		Hashtable details = GetPlayerDetails();
		return details != null && details["dpName"] != null ? details["dpName"].ToString() : "0";
	}

	// The guilds (battle groups) reached, by code, each with its index.
	public Hashtable GetGuildsReachedData()
	{
		return PvPTable("GuildsReached");
	}

	public void SaveGuildAchievements(string guildCode, int guildIndex)
	{
		GetGuildsReachedData()[guildCode] = guildIndex;
		SaveAchievementDetailsDic();
	}

	// The bot deck of a guild that the player fought last (the next battle takes the next one).
	public int GetGuildBotPlayedIndex(string guildCode)
	{
		return Utility.IntOf(PvPTable("GuildBotPlayed")[guildCode]);
	}

	public void SetGuildBotPlayedIndex(string guildCode, int index)
	{
		PvPTable("GuildBotPlayed")[guildCode] = index;
		SaveAchievementDetailsDic();
	}

	#endregion

	#region officers

	// The crew's officers that PvP may take: those bought whose code (or its blueprint part) the list names,
	// each with its key in the session.
	public Dictionary<OfficerInfo, string> GetAvailableOfficersList(List<string> unlockableCodes)
	{
		Dictionary<OfficerInfo, string> available = new Dictionary<OfficerInfo, string>();
		Hashtable officers = GetOfficerDetailsSession();
		Hashtable purchased = officers != null ? officers["PurchasedOfiicerCodes"] as Hashtable : null;
		if (purchased == null)
			return available;
		HashSet<string> codes = new HashSet<string>();
		foreach (string code in unlockableCodes)
		{
			string trimmed = code.Trim();
			if (trimmed.Length == 0)
				continue;
			codes.Add(trimmed);
			codes.Add(trimmed.Substring(trimmed.LastIndexOf('-') + 1));
		}
		foreach (DictionaryEntry entry in purchased)
		{
			Hashtable details = entry.Value as Hashtable;
			if (details == null)
				continue;
			string key = entry.Key.ToString();
			string blueprint = key.Substring(key.LastIndexOf('-') + 1);
			if (!codes.Contains(key) && !codes.Contains(blueprint))
				continue;
			available.Add(new OfficerInfo(details), key);
		}
		return available;
	}

	#endregion

	#region fleet and decks

	public Hashtable GetShipInfoFromSession(string uniqueID)
	{
		return GetAllShips()[uniqueID] as Hashtable;
	}

	// The arena deck: the ship in the slot given.
	public void AddShiptoArena(ShipsInfo ship, int slot)
	{
		AddShiptoArena(ship);
		Hashtable entry = GetAllShipsInArena()[ship.uniqueID] as Hashtable;
		if (entry != null)
		{
			entry["Decknumber"] = slot;
			SavePvPFleet(ship);
		}
	}

	public void RemoveShipsInArena()
	{
		GetAllShipsInArena().Clear();
		SavePvPFleet();
	}

	// A ship repaired or sold leaves the arena deck and every event's deck.
	public void Removeshipfromalldecks(ShipsInfo ship)
	{
		if (ship == null)
			return;
		GetAllShipsInArena().Remove(ship.uniqueID);
		foreach (DictionaryEntry entry in PvPTable("Challenges"))
		{
			Hashtable challenge = entry.Value as Hashtable;
			Hashtable deck = challenge != null ? challenge["Deck"] as Hashtable : null;
			if (deck != null)
				deck.Remove(ship.uniqueID);
		}
		SaveAchievementDetailsDic();
		SavePvPFleet(ship);
	}

	void ClearShipsList(string key)
	{
		foreach (DictionaryEntry entry in GetAllShips())
		{
			Hashtable ship = entry.Value as Hashtable;
			ArrayList list = ship != null ? ship[key] as ArrayList : null;
			if (list != null)
				list.Clear();
		}
		SavePvPFleet();
	}

	public void RemoveAssignedOfficersFromShips()
	{
		ClearShipsList("officersAssigned");
	}

	public void RemoveAssignedCardsFromShips()
	{
		ClearShipsList("CardsAssigned");
	}

	public void SetShipAsFavourite(ShipsInfo ship)
	{
		Hashtable entry = GetShipInfoFromSession(ship.uniqueID);
		if (entry == null)
			return;
		entry["isfavourite"] = ship.isFavourite.ToString();
		SavePvPFleet(ship);
	}

	// A ship bought (alone or from a pack): it joins the fleet, and the store counts it.
	public void AddShipAfterPurchase(ShipsInfo ship, string packCode)
	{
		if (string.IsNullOrEmpty(ship.uniqueID))
			ship.uniqueID = Guid.NewGuid().ToString();
		if (!GetAllShips().ContainsKey(ship.uniqueID))
			AddSelectedship(ship);
		Hashtable purchased = PvPTable("ShipsPurchased");
		purchased[ship.code] = Utility.IntOf(purchased[ship.code]) + 1;
		SaveAchievementDetailsDic();
	}

	public bool CheckIsShipPurchasedBasedShipCode(string shipCode)
	{
		if (Utility.IntOf(PvPTable("ShipsPurchased")[shipCode]) > 0)
			return true;
		foreach (DictionaryEntry entry in GetAllShips())
		{
			Hashtable ship = entry.Value as Hashtable;
			if (ship != null && ship["code"] != null && ship["code"].ToString() == shipCode)
				return true;
		}
		return false;
	}

	// The ships of that code in the fleet.
	public int CheckShipPurchasedCount(string shipCode)
	{
		int count = 0;
		foreach (DictionaryEntry entry in GetAllShips())
		{
			Hashtable ship = entry.Value as Hashtable;
			if (ship != null && ship["code"] != null && ship["code"].ToString() == shipCode)
				count++;
		}
		return count;
	}

	public void SavePurchasedShipSkins(ArrayList purchasedShipCodes)
	{
		RetrieveHUDDetailsValue()["PurchasedShipCodes"] = purchasedShipCodes;
		SaveAchievementDetailsDic();
	}

	#endregion

	#region store counters

	Hashtable ShipsPackTable(string packCode)
	{
		return SubTable(PvPTable("ShipsPacks"), packCode);
	}

	// A ship pack (ticket) bought: how many times, and the normal and rare ships it has given.
	public void AddShipsPack(string packCode, int timesPurchased, int normalShipsGiven, int rareShipsGiven)
	{
		Hashtable pack = ShipsPackTable(packCode);
		pack["Times"] = timesPurchased;
		pack["Normal"] = normalShipsGiven;
		pack["Rare"] = rareShipsGiven;
		SaveAchievementDetailsDic();
	}

	public int GetNumberOfTimesPurchasedSameShipPack(string packCode)
	{
		return Utility.IntOf(ShipsPackTable(packCode)["Times"]);
	}

	public int GetAllNormalShipsPurchasedCount(string code)
	{
		Hashtable normal = PvPTable("NormalShipsPurchased");
		return normal.ContainsKey(code) ? Utility.IntOf(normal[code]) : Utility.IntOf(ShipsPackTable(code)["Normal"]);
	}

	public void SaveNormalShipsPurchased(string code, int count)
	{
		PvPTable("NormalShipsPurchased")[code] = count;
		SaveAchievementDetailsDic();
	}

	public int GetAllRareShipsPurchasedCount(string packCode)
	{
		return Utility.IntOf(ShipsPackTable(packCode)["Rare"]);
	}

	int GetStoreCounter(string key)
	{
		return Utility.IntOf(PvPTable("StoreCounters")[key]);
	}

	void SetStoreCounter(string key, int value)
	{
		PvPTable("StoreCounters")[key] = value;
		SaveAchievementDetailsDic();
	}

	public int GetNoOfTimesPurchasedEveryShip() { return GetStoreCounter("EveryShip"); }
	public void SetNoOfTimesPurchasedEveryShip(int count) { SetStoreCounter("EveryShip", count); }
	public int GetNoOfTimesPurchasedEveryRareShip() { return GetStoreCounter("EveryRareShip"); }
	public void SetNoOfTimesPurchasedEveryRareShip(int count) { SetStoreCounter("EveryRareShip", count); }
	public int GetPurchasedCountToGiveNormalShips() { return GetStoreCounter("CountToGiveNormalShips"); }
	public void SetPurchasedCountToGiveNormalShips(int count) { SetStoreCounter("CountToGiveNormalShips", count); }
	public int GetPurchasedCountToGiveRareShips() { return GetStoreCounter("CountToGiveRareShips"); }
	public void SetPurchasedCountToGiveRareShips(int count) { SetStoreCounter("CountToGiveRareShips", count); }

	// A cards pack bought: how many times, and how many of its cards were given.
	public void AddCardsPack(string packCode, int timesPurchased, int cardsGiven)
	{
		Hashtable pack = SubTable(PvPTable("CardsPacks"), packCode);
		pack["Times"] = timesPurchased;
		pack["Count"] = cardsGiven;
		SaveAchievementDetailsDic();
	}

	public int GetNumberOfTimesPurchasedSameCardsPack(string packCode)
	{
		return Utility.IntOf(SubTable(PvPTable("CardsPacks"), packCode)["Times"]);
	}

	public int GetSameCardsPackPurchasedCount(string packCode)
	{
		return Utility.IntOf(SubTable(PvPTable("CardsPacks"), packCode)["Count"]);
	}

	#endregion

	#region power hour statistics

	public void Addbattlecountforpowerhour()
	{
		m_hashPowerhour["Battles"] = GettotalbattlesForpowerhour() + 1;
		SaveAchievementDetailsDic();
	}

	public void AddBattlewonForpowerhour()
	{
		m_hashPowerhour["Wins"] = GettotalBattlewinForpowerhour() + 1;
		SaveAchievementDetailsDic();
	}

	public void AddDurationrpowerhour(float seconds)
	{
		m_hashPowerhour["Duration"] = InvariantText(GettotalDuratiomForpowerhour() + seconds);
		SaveAchievementDetailsDic();
	}

	public int GettotalbattlesForpowerhour()
	{
		return Utility.IntOf(m_hashPowerhour["Battles"]);
	}

	public int GettotalBattlewinForpowerhour()
	{
		return Utility.IntOf(m_hashPowerhour["Wins"]);
	}

	public float GettotalDuratiomForpowerhour()
	{
		return Utility.FloatOf(m_hashPowerhour["Duration"]);
	}

	// A power hour over: its statistics start again.
	public void Clearpowerhourdata()
	{
		m_hashPowerhour.Clear();
		SaveAchievementDetailsDic();
	}

	#endregion
}
