/*
 * Builds a trait room description on top of BaseRoom's own parsing of the same table. It follows
 * the same steps as the training room, but also reads optional upgrade unlock levels and reads no
 * premium or population fields. Required keys are read with ToString or int.Parse and throw when
 * absent. Both unlock level counters start at 0.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Trait Room Info.
/// </summary>
public class TraitRoomInfo : BaseRoom {
	public TraitRoomInfo(Hashtable loadData) : base(loadData)
	{
		this.categoryCode            =   loadData["categoryCode"].ToString();
		this.code                    =   loadData["code"].ToString();
		if(loadData["ObjectUnlockingParamas"]!=null)
		{
			this.objectUnlockingPattern   =  new ObjectUnlockingPattern((Hashtable)loadData["ObjectUnlockingParamas"]);
		}
		else
		{
			this.objectUnlockingPattern   =  null;
		}
		this.roomXp					 =  loadData["RoomXP"].ToString();
		
		this.isExpansionBasedLimit	 =   loadData["isExpansionBasedLimit"]!=null  && 
			loadData["isExpansionBasedLimit"].ToString().Length > 0 && int.Parse(loadData["isExpansionBasedLimit"].ToString()) ==1
				? true:false;
		this.roomcost				 =   new List<RoomCost>();
		this.unlocklevel             =	 int.Parse(loadData["unlockLevel"].ToString());
		foreach(Hashtable itemcost in ((Hashtable)loadData["cost"]).Values)
		{
			this.roomcost.Add(new RoomCost(itemcost));
		}
		this.description             =	 loadData["description"].ToString();
		this.hotspots				 =	 new List<HotSpots>();
		// Empty entries are skipped, so a blank hotspots value yields an empty list.
		string[] hotspotIDs          =	 loadData["hotspots"].ToString().Split(new char[]{','});
		foreach(string Hotspotcode in hotspotIDs)
		{
			if(Hotspotcode.Length > 0)
			{
				Hashtable itemHash = HashTableRetrieval.GetHashTableFromStringCode(Hotspotcode);
				this.hotspots.Add(new HotSpots(itemHash));
			}
		}
		this.imagelinkedid			 =	loadData["imagelinkid"].ToString();
		this.images					 =	(ArrayList)loadData["images"];
		// When the key is absent, upgradeUnlocklevel is not assigned here. Otherwise each
		// comma-separated entry must be an integer, because empty entries are not skipped as they
		// are for hotspots: "2,5,9" gives [2,5,9], but "2,5," throws.
		if(loadData["upgradeUnlockLevels"] != null)
		{
			this.upgradeUnlocklevel		 =	new List<int>();
			string[] unlocklevels		 =   loadData["upgradeUnlockLevels"].ToString().Split(new char[]{','});
			foreach(string unlocklevel in unlocklevels)
			{
				upgradeUnlocklevel.Add(int.Parse(unlocklevel));
			}
		}
		this.roominfodetails		 =	loadData["roominfodetails"].ToString();
		this.specialability			 =  loadData["specialAbility"].ToString();
		currentUnlocklevel			 = 0;
		nextUnlocklevel              =  0;

	}
	
	public void WriteToLog()
	{
		Debug.Log("Code " + this.code);
		Debug.Log("Cost");
		// Needs at least one hotspot to avoid an index error.
		Debug.Log("Hotspot" + hotspots[0].label);
	}
	
	/// Current unlock level
	public int 		currentUnlocklevel;
	/// Room Xp
	public string      roomXp;
	/// Category Code.
	public string 		categoryCode;
	/// Code of Object.
	public string 		code;
	/// Hotspot for the objects
	public List<HotSpots>  	hotspots;
	/// Image link.
	public string		imagelinkedid;
	/// Images list
	public ArrayList	images;
	/// Next Unlock level
	public int nextUnlocklevel;
	/// Special Ability
	public string		specialability;
	
}
