using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Same layout as CrewRoomInfo, except that roomXp and populationadded stay strings. It reads
/// special-unlock keys instead of premium and spritesheet keys.
/// </summary>
public class ExamsRoomInfo : BaseRoom
{
		public string roomXp;//!< Represents the amount of xp points that one will able to garners on building a room.
        public string categoryCode; //!< category code of the exam room.
		public string code;		//!< Segment code, is generally used to identify the room and is always constant.
		public bool isHolodeckunlock;
		public List<HotSpots> hotspots;	//!< Contains information about the hotspots of the room.
		public string imagelinkedid ;	//!< Segment code for images which will be shown in the room.
		public ArrayList images	;	//!< Arraylist of string to get ids of images to be used in the exam room.
		public string populationadded	;//!< Represents the amount of population to be added on construction of a room or department of that particular type.
		public string specialability	;
		public string specialUnlockvalue;
		public string specialUnlocks; 
		public int currentUnlocklevel;
		public int nextUnlocklevel;    
        /// <summary>
        /// LoadData is a hashtable with all information of a exam room. 
        /// </summary>
        /// <param name="loadData">Load data.</param>
		public ExamsRoomInfo (Hashtable loadData):base(loadData)
		{
		    if (loadData["ObjectUnlockingParamas"] != null)
		    {
		        objectUnlockingPattern = new ObjectUnlockingPattern((Hashtable)loadData["ObjectUnlockingParamas"]);
		    }
		    else
		    {
		        objectUnlockingPattern = null;
		    }
			this.roomXp = loadData["RoomXP"].ToString();
			this.categoryCode = loadData["categoryCode"].ToString();
			this.code = loadData["code"].ToString();
			this.unlocklevel =  int.Parse(loadData["unlockLevel"].ToString());
			this.isExpansionBasedLimit = (loadData["isExpansionBasedLimit"]!=null && loadData["isExpansionBasedLimit"].ToString().Length>0 && int.Parse(loadData["isExpansionBasedLimit"].ToString())==1)? true : false;
			this.roomcost = new List<RoomCost> ();
			foreach (Hashtable hData in ((Hashtable)loadData["cost"]).Values)
			{
				this.roomcost.Add(new RoomCost (hData));
			}
            // Sorted ascending by levelId because hashtable Values come in no set order, so
            // roomcost[0] holds the lowest level.
            this.roomcost.Sort((RoomCost x,RoomCost y) => { return x.levelId.CompareTo(y.levelId); });
			this.description = loadData["description"].ToString();
			this.hotspots = new List<HotSpots>(); 
			
			// Empty pieces are skipped, but pieces are not trimmed before lookup.
			string [] hotspotsStringArray= loadData["hotspots"].ToString().Split(new char[]{','});

			foreach(string hotspotString in hotspotsStringArray)
			{
				if(hotspotString.Length>0)
				{
					Hashtable hotspotTable = HashTableRetrieval.GetHashTableFromStringCode(hotspotString);
					hotspots.Add (new HotSpots(hotspotTable));
				}
			}
			this.imagelinkedid = loadData["imagelinkid"].ToString();

                this.images = (ArrayList)loadData["images"];
			this.populationadded = loadData["populationAdded"].ToString();
			this.roominfodetails = loadData["roominfodetails"].ToString();
		this.specialability = loadData["specialAbility"].ToString();
			
		// specialUnlocks is read only when specialUnlockValue exists, and must then be present
		// too. When it is absent, both stay null.
		if (loadData["specialUnlockValue"] != null)
		{
				this.specialUnlockvalue = loadData["specialUnlockValue"].ToString();
			this.specialUnlocks = loadData["specialUnlocks"].ToString();
		}
		else
		{
			this.specialUnlockvalue = null;
			this.specialUnlocks =null;
		}
			this.currentUnlocklevel = 0; 
			this.nextUnlocklevel = 0;    

		}

        /// <summary>
        /// Logs the info to unity console.Was used for debugging purposes.
        /// </summary>
		public void WriteToLog()
		{
			Debug.Log ("Code "+this.code);
			Debug.Log ("Cost");
			// Needs at least one hotspot; an empty list throws here.
			Debug.Log ("Hotspot"+this.hotspots[0].label);
		}

}
