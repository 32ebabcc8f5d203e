/*
 * Extends BaseRoom with medical room data: the base constructor runs on the same Hashtable first,
 * then this one sets the unlocking pattern, hotspots, images, lowest grid point, officer and room
 * type.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
public class MedicalRoomInfo : BaseRoom
{
	public string roomXp;
	public string categoryCode;
	public string code;
	public List<HotSpots> hotspots;
	public ArrayList images;
	public GridInfo lowestpoint;
	public string officer;
	public string roomtype;
	
	public MedicalRoomInfo(Hashtable loadData) : base (loadData)
	{
		
		// A missing "ObjectUnlockingParamas" key leaves objectUnlockingPattern null.
		if(loadData["ObjectUnlockingParamas"] != null)
		{
			objectUnlockingPattern = new ObjectUnlockingPattern((Hashtable)loadData["ObjectUnlockingParamas"]);
		}
		else
		{
			objectUnlockingPattern = null;
		}
		
		roomXp = loadData["RoomXP"].ToString();
		
		categoryCode = loadData["categoryCode"].ToString();
		
		code = loadData["code"].ToString();
		
		hotspots = new List<HotSpots>();
		string[] localhotspots = loadData["hotspots"].ToString().Split(',');
		foreach(string localhotspot in localhotspots)
		{
			// Empty pieces are skipped, so an empty "hotspots" string gives an empty list.
			if(localhotspot.Length > 0)
			{
				Hashtable localhotspotTable = HashTableRetrieval.GetHashTableFromStringCode(localhotspot);
				hotspots.Add(new HotSpots(localhotspotTable));
			}
		}
		
		
		images = (ArrayList)loadData["images"];
		
		// Prefixing "grid " turns the stored value into a grid code with the same prefix
		// GridInfo.GetGridInfoFromTile uses.
		lowestpoint = new GridInfo(HashTableRetrieval.GetHashTableFromStringCode("grid " + loadData["lowestPoint"].ToString()));
		
		officer = loadData["officer"].ToString();
		
		roomtype = loadData["roomType"].ToString();
	}
	
	public void WriteToLog()
	{
		Debug.Log("Code "+code);
		Debug.Log("Cost");
		
		// Reads hotspots[0], so this needs at least one hotspot.
		Debug.Log("Hotspot"+hotspots[0].label);
	}
}
