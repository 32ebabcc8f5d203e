/*
 * Builds a VIP room description from a loaded Hashtable. It first lets BaseRoom read the same
 * data, then sets or overwrites the room fields. Cost entries and hotspot codes are expanded into
 * RoomCost and HotSpots objects. The unlock-level counters start at zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VIPRoomInfo : BaseRoom
{
	public string categoryCode;
	public string code;
	public List<HotSpots> hotspots;
	public string imagelinkedid;
	public ArrayList images;
	public int currentUnlocklevel;
	public int nextUnlocklevel;


	public VIPRoomInfo(Hashtable loadData) : base(loadData)
	{
		// The key is read as spelled. A missing key makes the Hashtable indexer return null, which
		// leaves no unlocking pattern.
		if(loadData["ObjectUnlockingParamas"] != null)
		{
			objectUnlockingPattern = new ObjectUnlockingPattern((Hashtable) loadData["ObjectUnlockingParamas"]);
		}
		else
		{
			objectUnlockingPattern = null;
		}

		categoryCode = loadData["categoryCode"].ToString();
		// True only for a non-empty value that parses to 1. A missing or empty value gives false.
		isExpansionBasedLimit = (loadData["isExpansionBasedLimit"]!=null && loadData["isExpansionBasedLimit"].ToString().Length > 0 && int.Parse(loadData["isExpansionBasedLimit"].ToString()) == 1) ? true : false;	
		code = loadData["code"].ToString();
		unlocklevel = int.Parse (loadData["unlockLevel"].ToString());
		roomcost = new List<RoomCost>();
		foreach(Hashtable hs in ((Hashtable)loadData["cost"]).Values)
		{
			roomcost.Add(new RoomCost(hs));
		}
		description = loadData["description"].ToString();
		hotspots = new List<HotSpots>();
		// Empty segments are skipped, so "a,,b," resolves two hotspots.
		string[] hotspotsData = loadData["hotspots"].ToString().Split(',');
		
		foreach(string s in hotspotsData)
		{
				if(s.Length > 0)		
				{
						Hashtable hsHotSpotsCode = HashTableRetrieval.GetHashTableFromStringCode(s);		
						hotspots.Add(new HotSpots(hsHotSpotsCode));
				}
		}
		imagelinkedid = loadData["imagelinkid"].ToString();
		images = (ArrayList)loadData["images"];
		roominfodetails = loadData["roominfodetails"].ToString();
		currentUnlocklevel = 0;
		nextUnlocklevel = 0;

	}

}
