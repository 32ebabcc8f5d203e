/*
 * Describes one map expansion read from a Hashtable: its cost and level_id both come from the
 * first element of the "cost" array, and each "RoomsToExpand" entry is a grid string code resolved
 * into a GridInfo.
 */
using System.Collections;
using System.Collections.Generic;

public struct MapExpansionsStruct
{
	public string categoryCode;
	public string code;
	public string unlockLevel;
	public string label;
	public ArrayList images;
	public Cost cost;
	public int level_id;
	
	public List<GridInfo> lst_RoomsToExpand;
	
	public MapExpansionsStruct(Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		images = (ArrayList) loadData["images"];
		label = loadData["label"].ToString();
		
		cost = new Cost( (((Hashtable) ( (ArrayList)loadData["cost"] )[0])["cost"]) as Hashtable);
		
		level_id = int.Parse(((Hashtable) ( (ArrayList)loadData["cost"] )[0])["level_id"].ToString());
		
		unlockLevel = loadData["unlockLevel"].ToString();
		
		lst_RoomsToExpand = new List<GridInfo>();
		
		// Rooms are added in array order, and an empty array gives an empty list.
		for (int i= 0; i < ((ArrayList)loadData["RoomsToExpand"]).Count; i++)
		{
			string tmp = ((ArrayList)loadData["RoomsToExpand"])[i].ToString();
			lst_RoomsToExpand.Add(new GridInfo(  (HashTableRetrieval.GetHashTableFromStringCode(tmp))));
			
		}
	}
	
}
