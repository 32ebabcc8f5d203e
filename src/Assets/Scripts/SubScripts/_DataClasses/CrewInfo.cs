using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Sets its own fields plus the inherited room fields. Optional keys are ObjectUnlockingParamas,
/// isExpansionBasedLimit, ispremium and the two spritesheet keys. All others must be present.
/// </summary>
public class CrewRoomInfo : BaseRoom
{
		public int roomXp;//!< Represents the amount of xp points that one will able to garners on building a room.
        public string categoryCode; //!< category code of the crew room.
		public string code;		//!< Segment code, is generally used to identify the room and is always constant.
		public int level_id;
		public List<HotSpots> hotspots;	//!< Contains information about the hotspots of the room.
		public string imagelinkedid ;	//!< Segment code for images which will be shown in the room.
		public ArrayList images	;	//!< Arraylist of string to get ids of images to be used in the crew room.
		public bool ispremium;
		public int populationadded;//!< Represents the amount of population to be added on construction of a room or department of that particular type.
		public string spritesheetPlist;
		public string spritesheetPNG;
		public int currentUnlocklevel;
		public int nextUnlocklevel;    
        /// <summary>
        /// LoadData is a hashtable with all information of a crew room. 
        /// </summary>
        /// <param name="loadData">Load data.</param>
		public CrewRoomInfo (Hashtable loadData):base(loadData)
		{
		    if (loadData["ObjectUnlockingParamas"] != null)
            {
                objectUnlockingPattern = new ObjectUnlockingPattern((Hashtable)loadData["ObjectUnlockingParamas"]);
            }
            else
            {
                objectUnlockingPattern = null;
            }
			this.roomXp = int.Parse (loadData["RoomXP"].ToString());
			this.categoryCode = loadData["categoryCode"].ToString();
			this.code = loadData["code"].ToString();
			this.unlocklevel =  int.Parse(loadData["unlockLevel"].ToString());
			// True only when the value parses to exactly 1. A missing or empty value gives false,
			// and non-numeric text throws.
			this.isExpansionBasedLimit = (loadData["isExpansionBasedLimit"]!=null && loadData["isExpansionBasedLimit"].ToString().Length>0 && int.Parse(loadData["isExpansionBasedLimit"].ToString())==1) ? true : false;
			this.roomcost = new List<RoomCost> ();
			// "cost" is a hashtable keyed per entry. Hashtable enumeration order is unspecified,
			// so roomcost is not ordered by level here.
			foreach (Hashtable hData in ((Hashtable)loadData["cost"]).Values)
			{
				this.roomcost.Add(new RoomCost (hData));
			}
			this.description = loadData["description"].ToString();
			this.hotspots = new List<HotSpots>(); 
			// Hotspot codes are comma separated. Empty pieces, such as those from an empty string
			// or a trailing comma, are skipped, but pieces are not trimmed.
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
			// A missing key means not premium. A present key must parse as an integer, and only 1
			// counts.
			this.ispremium = (loadData.ContainsKey("ispremium") && int.Parse(loadData["ispremium"].ToString()) ==1) ? true : false ;
			this.populationadded = int.Parse(loadData["populationAdded"].ToString());
			this.roominfodetails = loadData["roominfodetails"].ToString();
		if (loadData.ContainsKey("spritesheetplist"))
        {
                this.spritesheetPlist = loadData["spritesheetplist"].ToString();
		}
		else
        {
			this.spritesheetPlist = null;
		}
		if (loadData.ContainsKey("spritesheetpng"))
        {
			this.spritesheetPNG =loadData["spritesheetpng"].ToString();
			}
		else
        {
			this.spritesheetPNG =null;
		}
			// Both unlock levels always start at 0 and are never read from the data.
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
