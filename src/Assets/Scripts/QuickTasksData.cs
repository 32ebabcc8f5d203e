using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Quick tasks Info class
/// </summary>
public class QuickTasksInfo
{
    /// CategoryCode of tasks
    public  string categoryCode;
    /// Code of tasks
	public	string code;
	/// Cost of quicktask Info.
	public	Cost cost;
	/// Cheat code
	public Cost cheat;
	//collections code objects
	public Cost collections;
	/// Reward for the Task.
	public	Cost reward;
	/// Unlock Level
	public	int	level_id;
	/// HotSpot for the Task.
	public	List<HotSpots> hotspots;
	/// Boolean to check whether is room based or not.
	public	bool isRoomBased;
	/// Label for the Class
	public	string label;
	/// Maximum Assigned Count
	public int maximumassigncount;
	/// Maximum Need for Launch
	public int maximumneedforlaunch;
	/// Quick Task type
	public	string quicktasktype;
	/// Required room
	public	string requiredroom;
	/// Speech array
	public  string[] speech;
	
	/// <summary>
	/// Cost, cheat, collections, reward and level_id all come from the first entry of the "cost"
	/// array. A missing array or sub-table throws.
	/// </summary>
	public  QuickTasksInfo(Hashtable loadData)
	{
		this.categoryCode        =   loadData["categoryCode"].ToString();
		this.code                =   loadData["code"].ToString(); 
		ArrayList costList       =   ((loadData["cost"])                  as ArrayList);
		this.cheat               =   new Cost((costList[0] as Hashtable)["cheat"] as Hashtable);
		this.cost                =   new Cost((costList[0] as Hashtable)["cost"] as Hashtable);
		this.collections         =   new Cost((costList[0] as Hashtable)["collections"] as Hashtable);
		this.reward              =   new Cost((costList[0] as Hashtable)["reward"] as Hashtable);
		this.level_id            =   int.Parse((costList[0] as Hashtable)["level_id"].ToString());
		hotspots				 =	 new List<HotSpots>();
		// Values of length 0 or 1 mean no hotspots. Here empty segments are not skipped, so "a,,b"
		// passes an empty code to the lookup.
		string[] hotspotIDs =  loadData["hotspots"] != null && loadData["hotspots"].ToString().Length > 1?loadData["hotspots"].ToString().Split(new char[]{','}):null;
		if(hotspotIDs != null)
		{
			foreach(string Hotspotcode in hotspotIDs)
			{
				Hashtable itemHash   =   HashTableRetrieval.GetHashTableFromStringCode(Hotspotcode);
				hotspots.Add(new HotSpots(itemHash));
			}
		}
	    // True only when the value parses to 1. Missing or empty gives false.
	    this.isRoomBased         =   loadData["isroombased"] != null && loadData["isroombased"].ToString().Length > 0 && int.Parse(loadData["isroombased"].ToString()) == 1 ? true : false ;
		this.label               =   loadData["label"].ToString();
		this.maximumassigncount  =   int.Parse(loadData["maximumassigncount"].ToString());
		this.maximumneedforlaunch=   int.Parse(loadData["maximumneedforlaunch"].ToString());
		this.quicktasktype       =   loadData["quicktasktype"].ToString();
		this.requiredroom        =   loadData["requiredroom"].ToString();
		// Split on '|' after trimming the outer whitespace. An empty value yields one empty line.
		this.speech              =   (loadData["speech"].ToString().Trim()).Split(new char[]{'|'});
	}
	
	
}


/// <summary>
/// Hints Structure
/// </summary>
[Serializable]
public struct HintLoops
{
	public string categoryCode;
	public string code;
	public string description;
	public string hintType;
	public string label;
	public string title;
	/// <summary>
	/// All six keys are required, and a missing one throws.
	/// </summary>
	public HintLoops (Hashtable loadData)
	{
		this.categoryCode		= loadData["categoryCode"].ToString();
		this.code				= loadData["code"].ToString();
		this.description		= loadData["description"].ToString();
		this.hintType			= loadData["hintType"].ToString();
		this.label				= loadData["label"].ToString();
		this.title				= loadData["title"].ToString();
	}
}
