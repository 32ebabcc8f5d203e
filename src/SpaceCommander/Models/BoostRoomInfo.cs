/*
 * Builds a boost room definition from a parsed Hashtable after the BaseRoom constructor has run on
 * the same table. Besides its own fields, the constructor assigns fields it does not declare, such
 * as objectUnlockingPattern, unlocklevel, roomcost, description and roominfodetails. Hotspots and
 * combo resource types come from comma-separated strings, and empty entries are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoostRoomInfo : BaseRoom 
{
    public string roomXp;
	public string categoryCode;
	public string code;
	public List<HotSpots> hotspots;
	public string imagelinkedid;
    public ArrayList images;
	public string roomCombolist;
	public List<string> roomComboresourceType;
    //Level transition parameters
    public int currentUnlocklevel;
    public int nextUnlocklevel;
	
	public BoostRoomInfo(Hashtable loadData) : base (loadData)
	{
        // The key is spelled "ObjectUnlockingParamas" and must match exactly. Without it the
        // pattern is null.
        if(loadData["ObjectUnlockingParamas"] != null){
            objectUnlockingPattern = new ObjectUnlockingPattern((Hashtable)loadData["ObjectUnlockingParamas"]);
        }else{
            objectUnlockingPattern = null;
        }

        roomXp = loadData["RoomXP"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
        isExpansionBasedLimit = (loadData["isExpansionBasedLimit"] != null && loadData["isExpansionBasedLimit"].ToString().Length > 0 && int.Parse(loadData["isExpansionBasedLimit"].ToString()) == 1) ? true : false;
		code = loadData["code"].ToString();
        unlocklevel = int.Parse(loadData["unlockLevel"].ToString());
		//cost
		roomcost = new List<RoomCost>();
		// Creates one RoomCost for each value in the "cost" table. Hashtable enumeration order is
		// unspecified, so roomcost order need not follow the source.
		foreach(Hashtable req in ((Hashtable)loadData["cost"]).Values)
		{
			roomcost.Add(new RoomCost(req));   
		}
		description = loadData["description"].ToString();
		//hotspot
		hotspots = new List<HotSpots>();
		// Each non-empty comma-separated hotspot code is resolved to a Hashtable. For example,
		// "h1,,h2," gives two hotspots.
		string[] astrhp = loadData["hotspots"].ToString().Split(new char[]{','});
		foreach(string str_hotspot in astrhp){
			if(str_hotspot.Length > 0){
				Hashtable chotspot = HashTableRetrieval.GetHashTableFromStringCode(str_hotspot);
				hotspots.Add(new HotSpots(chotspot));
			}
		}
		imagelinkedid = loadData["imagelinkid"].ToString();
		images = (ArrayList)(loadData["images"]);
		roomCombolist = loadData["roomComboList"].ToString();
		//seperate by "," for compounded Room Combo 
		string[] temparr = loadData["roomcomboresourcetype"].ToString().Split(new char[]{','});
		roomComboresourceType = new List<string>();
		foreach (string s in temparr) {
			if(s.Length > 0){
				roomComboresourceType.Add(s); 	
			}
		}
		roominfodetails = loadData["roominfodetails"].ToString();

        // Both transition levels start at 0 and are not read from the data.
        currentUnlocklevel = 0;
        nextUnlocklevel = 0;
	}
	
	public void WriteToLog(){
		Debug.Log("Code " + code);
        Debug.Log("Cost");
        // The hotspots list must have at least one entry, or this line throws
        // ArgumentOutOfRangeException.
        Debug.Log("Hotspot" + hotspots[0].label);
    }
}
