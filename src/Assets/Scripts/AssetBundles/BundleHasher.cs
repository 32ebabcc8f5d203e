using System.Collections.Generic;

/// <summary>
/// One record's fields are copied into this struct. Every key read here without a null check must
/// be present, because calling ToString on a missing Hashtable entry throws NullReferenceException.
/// The numeric fields throw FormatException when their text is not an integer.
/// </summary>
public struct OfficerTrainingInfo
{
	public int engineering;
	
	/// <summary>
	/// The same ArrayList object taken from the record is stored here, so changes made through
	/// either reference show up in both.
	/// </summary>
	public System.Collections.ArrayList images;

	/// <summary>
	/// Holds only the challenge codes that pass the filter in the constructor. Codes are kept in
	/// their order in the source string.
	/// </summary>
	public List<string> alternativeChallenge;
	
	public int premiumbonus;
	
	public string requireRoom;
	
	public int Combat;
	
	public List<OfficerTrainingCost> Costlist;
	
	public string categoryCode;
	
	public string label;
	
	public string code;
	
	public string trainingType;

	public int diplomacy;
	
	public string specialAbility;

	public int science;

	public string description;
	
	public string minimumLevel;
	
	public string premiumbonusdescription;
	
	public string trainingtime;
	
	public OfficerTrainingInfo(System.Collections.Hashtable loadData)
	{
		engineering = int.Parse(loadData["Engineering"].ToString());
		images = (System.Collections.ArrayList)loadData["images"];
		alternativeChallenge = new List<string>();
        // Nothing is trimmed, so a space next to a comma stays part of the code that is passed to
        // the lookup.
        string[] challengeList = loadData["alternativechallenge"].ToString().Split(',');

        foreach (string item in challengeList)
        {
            // This is a substring test, so any entry that contains this code anywhere is dropped
            // before its record is looked up.
            if (item.Contains("o2261"))
            {
                continue;
            }
            // An entry is kept only when its looked-up record has a status whose text is exactly
            // "1". For example, "0" or " 1" excludes it.
            if (HashTableRetrieval.GetHashTableFromStringCode(item)["status"].ToString() == "1")
            {
                alternativeChallenge.Add(item);
            }
        }

		premiumbonus = int.Parse(loadData["premiumbonus"].ToString());
		Combat = int.Parse(loadData["Combat"].ToString());
		Costlist = new List<OfficerTrainingCost>();
		// The explicit Hashtable type in the foreach casts each element, so an element of any
		// other type throws InvalidCastException. Costs keep the order of the source array.
		foreach (System.Collections.Hashtable cost in (System.Collections.ArrayList)loadData["cost"])
		{
			Costlist.Add(new OfficerTrainingCost(cost));
		}
		requireRoom = loadData["requireroom"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		label = loadData["label"].ToString();
		code = loadData["code"].ToString();
		trainingType = loadData["trainingType"].ToString();
		diplomacy = int.Parse(loadData["Diplomacy"].ToString());
		specialAbility = loadData["specialAbility"].ToString();
		science = int.Parse(loadData["Science"].ToString());
		description = loadData["description"].ToString();
		minimumLevel = loadData["minimumLevel"].ToString();
		premiumbonusdescription = loadData["premiumbonusdescription"].ToString();
		// The source value is an integer that is multiplied by 60 and stored as text. For example,
		// 5 becomes "300".
		int temp = int.Parse(loadData["trainingtime"].ToString());
		trainingtime = (temp*60).ToString();
	}
}

/// <summary>
/// Pairs one parsed Cost with the level id from the same record. The record must contain both
/// "cost" and "level_id".
/// </summary>
public class OfficerTrainingCost
{
	
	public Cost cost;
	
	public int level_id;
	
	public OfficerTrainingCost(System.Collections.Hashtable loadData)
	{
		cost = new Cost((System.Collections.Hashtable)loadData["cost"]);
		level_id = int.Parse(loadData["level_id"].ToString());	
	}
}

/// <summary>
/// The constructor also fills label, categoryCode and code, which are inherited from BaseTasks.
/// </summary>
public class RedAlertInfo : BaseTasks
{
	
	public List<string> aliens;
	
	public string background;

	public ChallengeData challenge;
	
	public int difficulty;
	
	public int diplomacySkillReward;
	public int combatSkillReward;
	public int engineeringSkillReward;
	public int scienceSkillReward;
	
	public Cost income;
	
	public Cost cost;
	
	public int level_id;
	
	public int damageInterval;
	
	public int delay;

	public int duration;
	
	public System.Collections.ArrayList images;
	
	public string officerRewards;
	
	/// <summary>
	/// Keeps every raw entry from the "officers" string, including empty ones, so that
	/// UpdateAvatarList can rebuild officers later without the record.
	/// </summary>
	public string[] officersRanks;
	
	/// <summary>
	/// Each entry is "categoryCode-code" of the officer assigned at a rank. When no officer is
	/// assigned, the entry is the rank string itself if it starts with "oc110". Ranks matching
	/// neither case are dropped.
	/// </summary>
	public List<string> officers;

	public string popupTitle;

	public string rescueDescription;
	
	public BaseScenario scenarioType;
	
	public string startDescription;

	public string startDescriptionCharacter;
	
	public int failureCrewConsequence;
	public string failureDescription;
	public int failureRoomConsequence;

	public int successCrewConsequence;
	public string successDescription;

	public string successDescriptionCharacter;
	public int successRoomConsequence;

	public string quadrantCode;
	public string quadrantLabel;
	
	public bool vipNotRequired;
	
	public RedAlertInfo(System.Collections.Hashtable loadData)
	{
		label = loadData["label"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		background = loadData["background"].ToString();
		aliens = new List<string>();
		
		// A null or empty value leaves aliens as an empty list instead of splitting. Empty pieces
		// are skipped, so "a,,b," yields ["a","b"].
		string[] aliensArray = (loadData["aliens"] != null && loadData["aliens"].ToString().Length > 0) ? (loadData["aliens"].ToString().Split(',')) : null;
		if (aliensArray != null)
		{
			for (int i = 0; i < aliensArray.Length; i++)
			{
				if (aliensArray[i].Length > 0)
				{
					aliens.Add(aliensArray[i]);
				}
			}
		}
		
		// The key must be present. An empty string gives a null challenge, and any other string is
		// looked up and wrapped in ChallengeData.
		string strchallenge = loadData["challenge"].ToString();
		if (strchallenge.Length > 0)
		{
			System.Collections.Hashtable challengeHash = HashTableRetrieval.GetHashTableFromStringCode(strchallenge);
			challenge = new ChallengeData(challengeHash);
		}
		else
		{
			challenge = null;	
		}
		// Difficulty falls back to 1 when the key is missing, empty or whitespace only. int.Parse
		// accepts surrounding whitespace by default, so " 3 " parses to 3.
		difficulty = (loadData["difficulty"] != null && loadData["difficulty"].ToString().Trim().Length > 0) ? int.Parse(loadData["difficulty"].ToString()) : 1;
		
		diplomacySkillReward = int.Parse(loadData["diplomacySkillReward"].ToString());
		combatSkillReward = int.Parse(loadData["combatSkillReward"].ToString());
		// The data key here is "enggSkillReward", which differs from the field name.
		engineeringSkillReward = int.Parse(loadData["enggSkillReward"].ToString());
		scienceSkillReward = int.Parse(loadData["scienceSkillReward"].ToString());
		
		// Only the first element of the "cost" array is read, and the rest are ignored. An empty
		// array throws ArgumentOutOfRangeException. A value that is not an ArrayList turns into
		// null through "as" and then throws on indexing.
		System.Collections.Hashtable hashLoad = (loadData["cost"] as System.Collections.ArrayList)[0] as System.Collections.Hashtable;
		income = new Cost((System.Collections.Hashtable)hashLoad["income"]);
		cost = new Cost((System.Collections.Hashtable)hashLoad["cost"]);
		level_id = int.Parse(hashLoad["level_id"].ToString());
		
		damageInterval = int.Parse(loadData["damageInterval"].ToString());
		delay = int.Parse(loadData["delay"].ToString());
		duration = int.Parse(loadData["duration"].ToString());
		
		images = (System.Collections.ArrayList)loadData["images"];
		officerRewards = loadData["officerReward"].ToString();
		
		// Split keeps empty pieces. An empty string yields one empty rank, which matches neither
		// case in the loop below.
		officersRanks = loadData["officers"].ToString().Split(',');
		
		officers = new List<string>();
		
		// Resolves ranks against the officer assignments as they stand at construction time.
		// UpdateAvatarList repeats this later.
		foreach(string strRank in officersRanks)
		{
			Avatar avatar = Avatar.GetAssignedOfficerAtRank(strRank);
			if (avatar != null)
			{
				officers.Add(avatar.GetOfficerInfo().categoryCode + "-" + avatar.GetOfficerInfo().code);
			}
			else if (strRank.StartsWith("oc110"))
			{
				officers.Add(strRank);
			}
		}
		
		popupTitle = loadData["popupTitle"].ToString();
		rescueDescription = loadData["rescueDescription"].ToString();
		string strscenario = loadData["scenarioType"].ToString();

		// Only the two category codes below create a scenario object. An empty string or any other
		// code leaves scenarioType null.
		if(strscenario.Length > 0)
		{
			System.Collections.Hashtable scenarioHash = HashTableRetrieval.GetHashTableFromStringCode(strscenario);
			switch(scenarioHash["categoryCode"].ToString())
			{
			case "oc127":
				scenarioType = new Scenarios_1_5_0(scenarioHash);
				break;
			case "oc111":
				scenarioType = new Scenarios_1_4_1(scenarioHash);
				break;
			}
		}
		
		startDescription = loadData["startDescription"].ToString();
		startDescriptionCharacter = loadData["startDescriptionCharacter"].ToString();
		// The keys are read as "successCewConsequence" and "failureCewConsequence", so the data
		// must use exactly these spellings.
		successCrewConsequence = int.Parse(loadData["successCewConsequence"].ToString());
		successDescription = loadData["successDescription"].ToString();
		successDescriptionCharacter = loadData["successDescriptionCharacter"].ToString();
		successRoomConsequence = int.Parse(loadData["successRoomConsequence"].ToString());
		failureCrewConsequence = int.Parse(loadData["failureCewConsequence"].ToString());
		failureDescription = loadData["failureDescription"].ToString();
		failureRoomConsequence = int.Parse(loadData["failureRoomConsequence"].ToString());
		// The flag is true only when the key exists, its text is non-empty and it parses to 1. For
		// example, "1" gives true, while "0", "2" or "" give false. Non-numeric text throws
		// FormatException.
		vipNotRequired = (!loadData.ContainsKey("vipNotRequired") || loadData["vipNotRequired"].ToString().Length < 1 || int.Parse(loadData["vipNotRequired"].ToString()) != 1) ? false : true;
	}
	
	/// <summary>
	/// Rebuilds officers from the stored ranks using the current assignments. The list is cleared
	/// first so repeated calls do not add duplicates. The same list instance is refilled, so code
	/// holding a reference to it sees the new contents.
	/// </summary>
	public void UpdateAvatarList()
	{
		officers.Clear();
		foreach(string strRank in officersRanks)
		{
			Avatar avatar = Avatar.GetAssignedOfficerAtRank(strRank);
			if (avatar != null)
			{
				officers.Add(avatar.GetOfficerInfo().categoryCode + "-" + avatar.GetOfficerInfo().code);
			}
			else
			{
				if (strRank.StartsWith("oc110"))
				{
					officers.Add(strRank);
				}
			}
		}
	}
}

// Shop Information according to IAP identifier

public struct DilithiumPurchaseInfo
{
	public string categoryCode;

	public string iapidentifier;

	public string value;

	public string code;
	
	public string name;

	public string order;

	public string convertCost;
	
	/// <summary>
	/// Both codes are taken from Const. An identifier equal to Const.UNIFORM_IAP_IDENTIFIER is
	/// replaced by Const.UNIFORM_IAP_IDENTIFIER_NEW, using an ordinal, case-sensitive string
	/// comparison.
	/// </summary>
	public DilithiumPurchaseInfo(System.Collections.Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		iapidentifier = loadData["iapidentifier"].ToString();
		
		if (iapidentifier.Equals(Const.UNIFORM_IAP_IDENTIFIER))
		{
			iapidentifier = Const.UNIFORM_IAP_IDENTIFIER_NEW;
		}
		
		value = loadData["value"].ToString();
		code = loadData["code"].ToString();
		name = loadData["name"].ToString();
		order = loadData["order"].ToString();
		convertCost = loadData["convertCost"].ToString();
	}
}


/// <summary>
/// cost and level_id are parallel lists. Index i of both comes from element i of the "cost" array.
/// PowerInfo, ResearchInfo and FleetBadgesInfo below parse the same way.
/// </summary>
public struct CommandPurchaseInfo
{
	public string categoryCode;

	public string iapidentifier;

	public string value;

	public string code;
	
	public string name;

	public string order;

	public string convertCost;
	
	public List<Cost> cost;
	
	public List<int> level_id;

	public CommandPurchaseInfo(System.Collections.Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		iapidentifier = loadData["iapidentifier"].ToString();
		value = loadData["value"].ToString();
		code = loadData["code"].ToString();
		name = loadData["name"].ToString();
		order = loadData["order"].ToString();
		convertCost = loadData["convertCost"].ToString();
		
		cost = new List<Cost>();
		
		// If "cost" is missing or not an ArrayList, "as" yields null and reading Count throws
		// NullReferenceException.
		System.Collections.ArrayList temp = loadData["cost"] as System.Collections.ArrayList;
		for (int i = 0; i < temp.Count; i++)
		{
			cost.Add(new Cost((temp[i] as System.Collections.Hashtable)["cost"] as System.Collections.Hashtable));
		}
		
		level_id = new List<int>();
		// After the first loop cost.Count equals temp.Count, so each index reads its level_id from
		// the same element its Cost came from.
		for (int i = 0; i < cost.Count; i++)
		{
			level_id.Add(int.Parse((temp[i] as System.Collections.Hashtable)["level_id"].ToString()));
		}
	}
}

public struct PowerInfo
{
	public string categoryCode;

	public string iapidentifier;

	public string value;

	public string code;
	
	public string name;

	public string order;

	public string convertCost;
	
	public List<Cost> cost;
	
	public List<int> level_id;

	public PowerInfo(System.Collections.Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		iapidentifier = loadData["iapidentifier"].ToString();
		value = loadData["value"].ToString();
		code = loadData["code"].ToString();
		name = loadData["name"].ToString();
		order = loadData["order"].ToString();
		convertCost = loadData["convertCost"].ToString();
		
		cost = new List<Cost>();
		
		// The same "as" rule applies: a missing or non-ArrayList "cost" value makes Count throw.
		System.Collections.ArrayList temp = loadData["cost"] as System.Collections.ArrayList;
		for (int i = 0; i < temp.Count; i++)
		{
			cost.Add(new Cost((temp[i] as System.Collections.Hashtable)["cost"] as System.Collections.Hashtable));
		}
		
		level_id = new List<int>();
		// The loop bound equals temp.Count, which keeps level_id aligned with cost by index.
		for (int i = 0; i < cost.Count; i++)
		{
			level_id.Add(int.Parse((temp[i] as System.Collections.Hashtable)["level_id"].ToString()));
		}
	}
}

public struct ResearchInfo
{
	public string categoryCode;

	public string iapidentifier;

	public string value;

	public string code;
	
	public string name;

	public string order;

	public string convertCost;
	
	public List<Cost> cost;
	
	public List<int> level_id;

	public ResearchInfo(System.Collections.Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		iapidentifier = loadData["iapidentifier"].ToString();
		value = loadData["value"].ToString();
		code = loadData["code"].ToString();
		name = loadData["name"].ToString();
		order = loadData["order"].ToString();
		convertCost = loadData["convertCost"].ToString();
		
		cost = new List<Cost>();
		
		// Each element must be a Hashtable holding a "cost" table and a "level_id" value.
		System.Collections.ArrayList temp = loadData["cost"] as System.Collections.ArrayList;
		for (int i = 0; i < temp.Count; i++)
		{
			cost.Add(new Cost((temp[i] as System.Collections.Hashtable)["cost"] as System.Collections.Hashtable));
		}
		
		level_id = new List<int>();
		// Parallel to cost, with one level id per cost element in the same order.
		for (int i = 0; i < cost.Count; i++)
		{
			level_id.Add(int.Parse((temp[i] as System.Collections.Hashtable)["level_id"].ToString()));
		}
	}
}

public struct FleetBadgesInfo
{
	public string categoryCode;

	public string iapidentifier;

	public string value;

	public string code;
	
	public string name;

	public string order;

	public string convertCost;
	
	public List<Cost> cost;
	
	public List<int> level_id;

	public FleetBadgesInfo(System.Collections.Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		iapidentifier = loadData["iapidentifier"].ToString();
		value = loadData["value"].ToString();
		code = loadData["code"].ToString();
		name = loadData["name"].ToString();
		order = loadData["order"].ToString();
		convertCost = loadData["convertCost"].ToString();
		
		cost = new List<Cost>();
		
		// Parsing matches the other purchase structs, with element i giving both cost[i] and
		// level_id[i].
		System.Collections.ArrayList temp = loadData["cost"] as System.Collections.ArrayList;
		for (int i = 0; i < temp.Count; i++)
		{
			cost.Add(new Cost((temp[i] as System.Collections.Hashtable)["cost"] as System.Collections.Hashtable));
		}
		
		level_id = new List<int>();
		// level_id[i] is parsed from the same array element as cost[i].
		for (int i = 0; i < cost.Count; i++)
		{
			level_id.Add(int.Parse((temp[i] as System.Collections.Hashtable)["level_id"].ToString()));
		}
	}
}

/// <summary>
/// The base constructor receives the same Hashtable first. This constructor then assigns several
/// inherited fields, such as objectUnlockingPattern, unlocklevel, roomcost, description,
/// roominfodetails and upgradeUnlocklevel.
/// </summary>
public class ResourceRoomInfo : BaseRoom
{
	public string roomXp;
	
	public string categoryCode;
	
	public string code;
	
	public List<HotSpots> hotspots;
	
	public string imagelinkedid;
	
	public System.Collections.ArrayList images;
	
	public string resourcetype;
	
	public List<string> requiredRooms;
	
	public ResourceRoomInfo(System.Collections.Hashtable loadData) : base(loadData as System.Collections.Hashtable)
	{
		// The data key is spelled "ObjectUnlockingParamas". When it is absent,
		// objectUnlockingPattern is null.
		if (loadData["ObjectUnlockingParamas"] != null)
		{
			objectUnlockingPattern = new ObjectUnlockingPattern((System.Collections.Hashtable)loadData["ObjectUnlockingParamas"]);
		}
		else
		{
			objectUnlockingPattern = null;	
		}
		
		unlocklevel = int.Parse(loadData["unlockLevel"].ToString());
		// The same three-step check as vipNotRequired applies: the value is true only for a
		// present, non-empty value that parses to 1.
		isExpansionBasedLimit = (loadData["isExpansionBasedLimit"] != null && loadData["isExpansionBasedLimit"].ToString().Length > 0 && int.Parse(loadData["isExpansionBasedLimit"].ToString()) == 1) ? true : false;
		
		roomXp = loadData["RoomXP"].ToString();
		
		categoryCode = loadData["categoryCode"].ToString();
		
		code = loadData["code"].ToString();
		
		roomcost = new List<RoomCost>();
		
		// Each value of the "cost" table becomes one RoomCost. Hashtable enumeration order is
		// unspecified, so roomcost order does not follow the keys or levels.
		foreach (System.Collections.Hashtable cost in ((System.Collections.Hashtable)loadData["cost"]).Values)
		{
			roomcost.Add(new RoomCost(cost));
		}
		
		description = loadData["description"].ToString();
		
		hotspots = new List<HotSpots>();
		// Empty pieces are skipped, and each remaining code is looked up and wrapped in HotSpots
		// in string order.
		string[] hotSpotString = loadData["hotspots"].ToString().Split(',');
		foreach (string spot in hotSpotString)
		{
			if (spot.Length > 0)
			{
				System.Collections.Hashtable hashTable = HashTableRetrieval.GetHashTableFromStringCode(spot);
				hotspots.Add(new HotSpots(hashTable));
			}
		}
		
		imagelinkedid = loadData["imagelinkid"].ToString();
		
		images = (System.Collections.ArrayList)loadData["images"];
		
		resourcetype = loadData["resourcetype"].ToString();
		
		roominfodetails = loadData["roominfodetails"].ToString();
		
		requiredRooms = new List<string>();
		
		// A missing "requiredRoom" key leaves an empty list. Empty pieces from extra commas are
		// skipped.
		if (loadData["requiredRoom"] != null)
		{
			string[] rmRoom = loadData["requiredRoom"].ToString().Split(',');
			
			foreach (string rRoom in rmRoom)
			{
				if(rRoom.Length > 0)
					requiredRooms.Add(rRoom);
			}
		}
		
		upgradeUnlocklevel = new List<int>();
		// When the key is missing or null, the list defaults to the single level 1. Each piece is
		// parsed with int.Parse, so "1,3,5" gives [1,3,5], while an empty piece such as a trailing
		// comma throws FormatException.
		string[] upgradeUnlockLevelString = (loadData.Contains("upgradeUnlockLevels") && loadData["upgradeUnlockLevels"] != null) ? loadData["upgradeUnlockLevels"].ToString().Split(',') : new string[]{"1"};
		foreach (string level in upgradeUnlockLevelString)
		{
			upgradeUnlocklevel.Add(int.Parse(level));
		}
	}
	
	/// <summary>
	/// Reads hotspots[0], which throws ArgumentOutOfRangeException when the room has no hotspots.
	/// </summary>
	public void WriteToLog()
	{
		UnityEngine.Debug.Log("Code " + code);
		UnityEngine.Debug.Log("Cost");
		UnityEngine.Debug.Log("Hotspot" + hotspots[0].label);
	}
}

/// <summary>
/// Each value of the table becomes a RoomExpansion, and the keys are used only to fetch the values.
/// Sorting by unlockAtLevel removes the dependence on Hashtable order. The loop then links each
/// expansion to the level of the next one.
/// </summary>
public sealed class ObjectUnlockingPattern
{
	public List<RoomExpansion> Expansions;
	
	public ObjectUnlockingPattern(System.Collections.Hashtable loadData)
	{
		Expansions = new List<RoomExpansion>();
		
        foreach (string key in loadData.Keys)
		{
			Expansions.Add(new RoomExpansion((System.Collections.Hashtable)loadData[key]));
		}
		
		// List.Sort is not stable, so expansions with equal unlockAtLevel keep no fixed relative
		// order.
		Expansions.Sort((RoomExpansion x, RoomExpansion y) => { return x.unlockAtLevel.CompareTo(y.unlockAtLevel); });
		
		// For example, levels 5, 1 and 10 sort to 1, 5, 10 and get nextUnlockLevel values of 5, 10
		// and -1.
		for (int i = 0; i < Expansions.Count; i++)
		{
			if (i < Expansions.Count - 1)
			{
				Expansions[i].nextUnlockLevel = Expansions[i+1].unlockAtLevel;
			}
			else
			{
				Expansions[i].nextUnlockLevel = -1;
			}
		}
	}
}

/// <summary>
/// nextUnlockLevel is -1 until ObjectUnlockingPattern links it to the next expansion. It stays -1
/// for the highest one.
/// </summary>
public class RoomExpansion
{
	public int maxObjectsCount;
	public int unlockAtLevel;
	public int nextUnlockLevel;
	
	public RoomExpansion(System.Collections.Hashtable loadData)
	{
		maxObjectsCount = int.Parse(loadData["maxObjectsCount"].ToString());
		unlockAtLevel = int.Parse(loadData["unlockAtLevel"].ToString());
		nextUnlockLevel = -1;
	}
}

/// <summary>
/// levelId, cost, income and recurring are overwritten on every tile, so only the tile enumerated
/// last supplies them. Upgrades accumulates entries from all tiles.
/// </summary>
public struct ResourceRoomCost
{
	public Cost cost;
	public Cost income;
	public int levelId;
	public Cost recurring;
	public List<Cost> Upgrades;
	
	public ResourceRoomCost(System.Collections.Hashtable loadDataCost)
	{
		// Every field is assigned before the loop. An empty table therefore yields levelId 0 and
		// empty Cost values.
		levelId = 0;
		income = new Cost();
		cost = new Cost();
		recurring = new Cost();
		Upgrades = new List<Cost>();
		foreach (System.Collections.Hashtable costTile in loadDataCost.Values)
		{
			levelId = int.Parse(costTile["level_id"].ToString());
			if (costTile.ContainsKey("cost"))
			{
				cost = new Cost((System.Collections.Hashtable)costTile["cost"]);
			}
			else
			{
				cost = new Cost();	
			}
			
			if (costTile.ContainsKey("income"))
			{
				income = new Cost((System.Collections.Hashtable)costTile["income"]);
			}
			else
			{
				income = new Cost();
			}
			
			if (costTile.ContainsKey("recurring"))
			{
				recurring = new Cost((System.Collections.Hashtable)costTile["recurring"]);
			}
			else
			{
				recurring = new Cost();
			}
			
			// Upgrades are appended in a fixed key order: upgrade1 to 4, then upgradec1 to 4, then
			// upgraderc1 to 4. Absent keys are skipped, so later positions shift. For example, a
			// tile with only upgrade1 and upgradec1 gives index 0 = upgrade1 and index 1 =
			// upgradec1.
			if (costTile.ContainsKey("upgrade1"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgrade1"]));
			}
			if (costTile.ContainsKey("upgrade2"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgrade2"]));
			}
			if (costTile.ContainsKey("upgrade3"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgrade3"]));
			}
			if (costTile.ContainsKey("upgrade4"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgrade4"]));
			}
			if (costTile.ContainsKey("upgradec1"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgradec1"]));
			}
			if (costTile.ContainsKey("upgradec2"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgradec2"]));
			}
			if (costTile.ContainsKey("upgradec3"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgradec3"]));
			}
			if (costTile.ContainsKey("upgradec4"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgradec4"]));
			}
			if (costTile.ContainsKey("upgraderc1"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgraderc1"]));
			}
			if (costTile.ContainsKey("upgraderc2"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgraderc2"]));
			}
			if (costTile.ContainsKey("upgraderc3"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgraderc3"]));
			}
			if (costTile.ContainsKey("upgraderc4"))
			{
				Upgrades.Add(new Cost((System.Collections.Hashtable)costTile["upgraderc4"]));
			}
			
			
		}
	}
}

/// <summary>
/// The base constructor receives the same Hashtable before the fields below are filled.
/// </summary>
public class RoomComboInfo : BaseRoom
{
	public List<RewardItem> Reward;
	
	public string Categorycode;
	
	public string code;
	
	public System.Collections.ArrayList images;
	
	public string linkedRoom;
	
	public List<string> roomObjectsList;
	
	public RoomComboInfo(System.Collections.Hashtable loadData) : base(loadData as System.Collections.Hashtable)
	{
		Reward = new List<RewardItem>();
		// Only the first element of the "Reward" array is read, so Reward holds exactly one item.
		// An empty array throws ArgumentOutOfRangeException.
		Reward.Add(new RewardItem((System.Collections.Hashtable)((System.Collections.ArrayList)loadData["Reward"])[0]));
		
		Categorycode = loadData["categoryCode"].ToString();
		
		code = loadData["code"].ToString();
		
		images = (System.Collections.ArrayList)loadData["images"];
		
		linkedRoom = loadData["linkedRoom"].ToString();
		
		roomObjectsList = new List<string>();
		
		// Pieces are not filtered. "a,,b" keeps an empty entry, and an empty string yields one
		// empty entry.
		string[] loadObjectCodes = loadData["roomsObject"].ToString().Split(',');
		foreach (string loadObject in loadObjectCodes)
		{
			roomObjectsList.Add(loadObject);
		}
	}
	
	/// <summary>
	/// Logs the badges amount of each reward's income, one line per reward.
	/// </summary>
	public void WriteToLog()
	{
		UnityEngine.Debug.Log("Code " + code);
		UnityEngine.Debug.Log("Cost");
		
		for (int i = 0; i < this.Reward.Count; i++)
		{
			RewardItem temp = this.Reward[i];

			UnityEngine.Debug.Log(temp.income.badges);
		}
	}
}

/// <summary>
/// Unlike the other cost types, the level id is kept as text here and is not parsed.
/// </summary>
public struct RewardItem
{
	public Cost income;
	
	public string levelId;
	
	public RewardItem(System.Collections.Hashtable loadData)
	{
		income = new Cost((System.Collections.Hashtable)loadData["income"]);
		levelId = loadData["level_id"].ToString();
	}
}

/// <summary>
/// Each list starts with a base value and then adds the numbered upgrades of the same kind.
/// Upgrades holds every numbered upgrade of all three kinds.
/// </summary>
public struct RoomCost
{
	public Cost cost;
	public Cost income;
	public int levelId;
	public Cost recurring;
	public List<Cost> Upgrades;
	public List<Cost> Upgrade;
	public List<Cost> UpgradeRc;
	public List<Cost> UpgradeC;
	
	public RoomCost(System.Collections.Hashtable loadDataCost)
	{
		Upgrades = new List<Cost>();
		Upgrade = new List<Cost>();
		UpgradeRc = new List<Cost>();
		UpgradeC = new List<Cost>();
		
		
		// level_id is read only when a "cost" key exists. A table with only "income" gets levelId
		// 1, even if it contains a level_id.
		levelId = loadDataCost.ContainsKey("cost") ? int.Parse(loadDataCost["level_id"].ToString()) : 1;
		if (loadDataCost.ContainsKey("cost"))
		{
			cost = new Cost((System.Collections.Hashtable)loadDataCost["cost"]);
		}
		else
		{
			cost = new Cost();	
		}
		
		if (loadDataCost.ContainsKey("income"))
		{
			income = new Cost((System.Collections.Hashtable)loadDataCost["income"]);
		}
		else
		{
			income = new Cost();
		}
		
		if (loadDataCost.ContainsKey("recurring"))
		{
			recurring = new Cost((System.Collections.Hashtable)loadDataCost["recurring"]);
		}
		else
		{
			recurring = new Cost();
		}
		
		// Upgrades uses the same key order as ResourceRoomCost: upgrade1 to 4, then upgradec1 to
		// 4, then upgraderc1 to 4. Missing keys shift later entries forward.
		if (loadDataCost.ContainsKey("upgrade1"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade1"]));
		}
		if (loadDataCost.ContainsKey("upgrade2"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade2"]));
		}
		if (loadDataCost.ContainsKey("upgrade3"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade3"]));
		}
		if (loadDataCost.ContainsKey("upgrade4"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade4"]));
		}
		if (loadDataCost.ContainsKey("upgradec1"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec1"]));
		}
		if (loadDataCost.ContainsKey("upgradec2"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec2"]));
		}
		if (loadDataCost.ContainsKey("upgradec3"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec3"]));
		}
		if (loadDataCost.ContainsKey("upgradec4"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec4"]));
		}
		if (loadDataCost.ContainsKey("upgraderc1"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc1"]));
		}
		if (loadDataCost.ContainsKey("upgraderc2"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc2"]));
		}
		if (loadDataCost.ContainsKey("upgraderc3"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc3"]));
		}
		if (loadDataCost.ContainsKey("upgraderc4"))
		{
			Upgrades.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc4"]));
		}
	
		// Base income comes first, so with all keys present Upgrade[0] is the income and
		// Upgrade[n] is upgrade n. Each list builds its own Cost from the source table.
		if (loadDataCost.ContainsKey("income"))
		{
			Upgrade.Add(new Cost((System.Collections.Hashtable)loadDataCost["income"]));
		}
		if (loadDataCost.ContainsKey("upgrade1"))
		{
			Upgrade.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade1"]));
		}
		if (loadDataCost.ContainsKey("upgrade2"))
		{
			Upgrade.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade2"]));
		}
		if (loadDataCost.ContainsKey("upgrade3"))
		{
			Upgrade.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade3"]));
		}
		if (loadDataCost.ContainsKey("upgrade4"))
		{
			Upgrade.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgrade4"]));
		}

		
		
		// Base cost comes first, followed by upgradec1 to upgradec4 where present.
		if (loadDataCost.ContainsKey("cost"))
		{
			UpgradeC.Add(new Cost((System.Collections.Hashtable)loadDataCost["cost"]));
		}
		if (loadDataCost.ContainsKey("upgradec1"))
		{
			UpgradeC.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec1"]));
		}
		if (loadDataCost.ContainsKey("upgradec2"))
		{
			UpgradeC.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec2"]));
		}
		if (loadDataCost.ContainsKey("upgradec3"))
		{
			UpgradeC.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec3"]));
		}
		if (loadDataCost.ContainsKey("upgradec4"))
		{
			UpgradeC.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgradec4"]));
		}
		
		
		
		
		// The base recurring cost comes first, followed by upgraderc1 to upgraderc4. A missing
		// base key makes index 0 the first upgrade present.
		if (loadDataCost.ContainsKey("recurring"))
		{
			UpgradeRc.Add(new Cost((System.Collections.Hashtable)loadDataCost["recurring"]));
		}
		if (loadDataCost.ContainsKey("upgraderc1"))
		{
			UpgradeRc.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc1"]));
		}
		if (loadDataCost.ContainsKey("upgraderc2"))
		{
			UpgradeRc.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc2"]));
		}
		if (loadDataCost.ContainsKey("upgraderc3"))
		{
			UpgradeRc.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc3"]));
		}
		if (loadDataCost.ContainsKey("upgraderc4"))
		{
			UpgradeRc.Add(new Cost((System.Collections.Hashtable)loadDataCost["upgraderc4"]));
		}
	}
}
