/*
 * Holds room store entries, the base room data shared by room types, and PVP store item data.
 * RoomStoreInfo splits its associated-room codes, expands each one through HashTableRetrieval, and
 * picks a BaseRoom subclass by the expanded entry's category code. BaseRoom's hashtable
 * constructor fills the common identity fields for subclasses such as StaticRoomInfo and
 * StarBaseRoomInfo. PVPStoreItemData resolves its guild reference and derives a required level
 * from the guild's position in the shared guild list.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class RoomStoreInfo
{
	
	public List<BaseRoom> associatedRooms;
	public string categoryCode;
	public string code;
	public string label;
	
	public RoomStoreInfo(Hashtable loadData)
	{
		associatedRooms = new List<BaseRoom>();
		string[] associatedroom = loadData["associatedRooms"].ToString().Split(',');
		foreach(string item in associatedroom)
		{
			// Empty items, such as the one after a trailing comma, are skipped.
			if(item.Length>0)
			{
				Hashtable test = HashTableRetrieval.GetHashTableFromStringCode(item);

				// Category codes not listed here fall through without adding anything, so
				// associatedRooms can be shorter than the code list.
				switch(test["categoryCode"].ToString())
				{
				case "oc113":
					associatedRooms.Add(new CrewRoomInfo(test));
					break;
				case "oc112":
					associatedRooms.Add(new ResourceRoomInfo(test));
					break;
				case "oc114":
					associatedRooms.Add(new TrainingRoomInfo(test));
					break;
				case "oc119":
					associatedRooms.Add(new ExamsRoomInfo(test));
					break;
				case "oc116":
					associatedRooms.Add(new BoostRoomInfo(test));
					break;
				case "oc115":
					associatedRooms.Add(new TraitRoomInfo(test));
					break;
				case "oc135":
					associatedRooms.Add(new VIPRoomInfo(test));
					break;
				}
			}
		}
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		label = loadData["label"].ToString();
		
	}

	public void WriteToLog()
	{
		Debug.Log("Code "+code);
		Debug.Log("Cost"+categoryCode);
		
	}
}

public class BaseRoom
{
	public string description = string.Empty;
	
	public string roomCode;
	public string roomCategoryCode;
	public string roomLabel;
	public string linkId;
	public string roominfodetails;
	public ObjectUnlockingPattern objectUnlockingPattern;
	public int unlocklevel;
	public bool isExpansionBasedLimit;
	public List<RoomCost> roomcost;
	public List<int> upgradeUnlocklevel;
		
	/// <summary>
	/// Leaves every field at its default value.
	/// </summary>
	public BaseRoom()
	{
	}
	
	public BaseRoom(Hashtable loadData)
	{
		roomCode = loadData["code"].ToString().Trim();
		roomCategoryCode = loadData["categoryCode"].ToString().Trim();
		roomLabel = loadData["label"].ToString();
		// Keeps the segment after the first '-': "a-b" gives "b", "a-b-c" also gives "b", a value
		// without '-' is kept whole, and a missing key gives null.
		linkId = loadData["imagelinkid"] != null ? (loadData["imagelinkid"].ToString().Contains("-") ? loadData["imagelinkid"].ToString().Split('-')[1] : loadData["imagelinkid"].ToString()) : null;
	}	
}

public class PVPStoreItemData
{
	public string description = string.Empty;
	
	public string code;
	public string categoryCode;
	public string titleLabel;
	public string linkId;
	public string roominfodetails;
	public ObjectUnlockingPattern objectUnlockingPattern;
	public int requiredGuildLevel;
	public bool isExpansionBasedLimit;
	public List<RoomCost> roomcost;
	public List<int> upgradeUnlocklevel;
	public Cost itemCost;
	public string belongsToGuild;
	public string guildCode;
	public string guildCategoryCode;

	public PVPStoreItemData(Hashtable loadData)
	{
		code = loadData["code"].ToString().Trim();
		categoryCode = loadData["categoryCode"].ToString().Trim();
		titleLabel = loadData["label"].ToString();
		// The value must contain '-' and splits into category then code; a value without '-'
		// throws IndexOutOfRangeException.
		if(loadData.ContainsKey("belongsToGuild") && (loadData["belongsToGuild"].ToString() != string.Empty))
		{
			belongsToGuild = loadData["belongsToGuild"].ToString();
			guildCode = belongsToGuild.Split('-')[1];
			guildCategoryCode = belongsToGuild.Split('-')[0];
			// FindIndex returns -1 when no guild matches, which gives level 0; a match at index 2
			// gives level 3.
			requiredGuildLevel = (MainDriver.GetSharedInstance().Guild.FindIndex(delegate(Guilds x) { return x.code == belongsToGuild.Split('-')[1]; })) + 1;
			
		}

		// This block runs after the belongsToGuild block, so when both keys are set,
		// linkedToGuild's values win.
		if(loadData.ContainsKey("linkedToGuild") && (loadData["linkedToGuild"].ToString () != string.Empty))
		{
			belongsToGuild = loadData["linkedToGuild"].ToString();
			guildCode = belongsToGuild.Split('-')[1];
			guildCategoryCode = belongsToGuild.Split('-')[0];
			requiredGuildLevel = (MainDriver.GetSharedInstance().Guild.FindIndex(delegate(Guilds x) { return x.code == belongsToGuild.Split('-')[1]; })) + 1;
			
		}

		// Only the first element of the cost list is read, and its inner "cost" table is used.
		// Without the key, the cost is Cost.zero.
		itemCost = loadData.Contains("cost") ? new Cost(((Hashtable)(loadData["cost"] as ArrayList)[0])["cost"] as Hashtable) : Cost.zero;	
	}
}
