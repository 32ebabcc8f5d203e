/*
 * Builds room hotspot layouts for officers from loaded entity data and caches them by officer
 * rank. The constructor reads one entry's hashtable and expands its comma-separated hotspot codes
 * through HashTableRetrieval into HotSpots values. It also parses the officer position and looks
 * up its room in StaticRoomInfo.g_StaticRooms, so that dictionary must be filled before any
 * instance is built. GetAllOfficersHotSpots builds every entry of group "oc107" on its first call
 * and returns the same dictionary afterward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OfficerRoomHotSpots 
{
	public string categoryCode;
	public string code;
	public Hashtable defaultAnimation;
	public List<HotSpots> hotSpots;
	public string label;
	public Vector3 officerPosition;
	public string officerLinkID;
	public List<HotSpots> roomHotSpots;
	public string roomName;
	public BaseRoom room;
	
	public OfficerRoomHotSpots(Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		defaultAnimation = HashTableRetrieval.GetHashTableFromStringCode(loadData["defaultanimation"].ToString());
			
		hotSpots = new List<HotSpots>();
		string[] spots = loadData["hotSpots"].ToString().Split(',');
		foreach(string item in spots)
		{
			// Only codes containing "-o" are kept here, while the room list below expands every
			// item, empty ones included.
			if(item.Contains("-o"))
			{
				Hashtable test = HashTableRetrieval.GetHashTableFromStringCode(item);
				hotSpots.Add(new HotSpots(test));
			}
		}
		
		label = loadData["label"].ToString();
		
		// Expects at least three comma-separated numbers: "1.5,0,-2" gives (1.5, 0, -2). Fewer
		// parts throw IndexOutOfRangeException, and extra parts are ignored.
		string[] position = loadData["officerposition"].ToString().Split(',');
		
		float x = float.Parse(position[0]);
		float y = float.Parse(position[1]);
		float z = float.Parse(position[2]);
		
		officerPosition = new Vector3(x,y,z);
		
		officerLinkID = loadData["offierLinkId"].ToString();
		
		roomHotSpots = new List<HotSpots>();
		
		string[] roomspots = loadData["roomhotspot"].ToString().Split(',');
		foreach(string item in roomspots)
		{
			Hashtable test = HashTableRetrieval.GetHashTableFromStringCode(item);
			roomHotSpots.Add(new HotSpots(test));
		}
		roomName =loadData["roomname"].ToString();
		
		// The indexer throws KeyNotFoundException when no room is registered for the tile type.
		// Any unmatched name maps to AnotherSomething, so that entry is looked up in the same way.
		room = StaticRoomInfo.g_StaticRooms[StaticRoomInfo.GetTileTypeFromStringCode(roomName.Trim())];
		
	}
	
	private static Dictionary< EOfficerRank , OfficerRoomHotSpots > g_AllOfficerRoomHotSpots = null;
	
	public static Dictionary<EOfficerRank, OfficerRoomHotSpots> GetAllOfficersHotSpots()
	{
		// The dictionary is built once, so later changes to the entity group are not picked up.
		// Two entries with the same rank make Dictionary.Add throw after the field is already
		// assigned, and later calls then return the partly filled dictionary.
		if( g_AllOfficerRoomHotSpots == null )
		{
			g_AllOfficerRoomHotSpots = new Dictionary<EOfficerRank, OfficerRoomHotSpots>();
			Hashtable ht = (MainDriver.g_hashEntityGroups["oc107"] as Hashtable)["entities"] as Hashtable;
			foreach( string code in ht.Keys )
			{
				OfficerRoomHotSpots ors = new OfficerRoomHotSpots( ht[code] as Hashtable );
				g_AllOfficerRoomHotSpots.Add( Avatar.GetRankByStringCode(ors.officerLinkID) , ors );
			}
		}
		return g_AllOfficerRoomHotSpots;
	}
}
