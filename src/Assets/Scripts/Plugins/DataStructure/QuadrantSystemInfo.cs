/*
 * Describes one quadrant system read from a Hashtable: grid position, label placement, durations,
 * stories, costs and PvP settings. Its tasks list is built by resolving each comma-separated task
 * code to a table and choosing a BaseTasks subclass from that table's categoryCode. PvP decks are
 * not built in the constructor. LoadPVPDeck must be called afterwards to fill PVPDecks from the
 * stored PVP_BotDeck string.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
public class QuadrantSystemInfo
{
	public string categoryCode;
	public string code;
	public int collectionDuration;
	public string explorationDescription;
	public int explorationDuration;
	public Vector2 grid;
	public ArrayList images;
	public string label;
	public Vector2 labelPosition;
	public int level_id;
	public string systemCompletedStory;
	public string systemExploredStory;
	public List<BaseTasks> tasks;
	public string[] unlockedvip;
	//PVP Variables
	public Cost cheatCost;
	public  Cost cost;
	public Cost collections;
	public Cost reward;
	public string PVP_AI_Difficulty;
	public string PVP_BotDeck;
	public List<DecksInfo> PVPDecks = new List<DecksInfo>();
	public List<GameObject> points = new List<GameObject>();
	
	public GameObject obj;
	public bool Avaiable;
	
	/// <summary>
	/// Stays Medium unless the constructor parses a difficulty.
	/// </summary>
	public AiLevel m_Aidiffculty = AiLevel.Medium;
	
	public QuadrantSystemInfo(Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		
		collectionDuration = int.Parse(loadData["collectionDuration"].ToString());
		
		if(loadData["explorationDescription"] != null)
		{
			explorationDescription = loadData["explorationDescription"].ToString();
		}
		else
		{
			explorationDescription = null;
		}
		explorationDuration = int.Parse(loadData["explorationDuration"].ToString());
		
		// Both coordinates are parsed as int before they are stored in the float Vector2.
		grid = new Vector2(int.Parse(loadData["gridx"].ToString()), int.Parse(loadData["gridy"].ToString()));
		images = (ArrayList) loadData["images"];
		
		label = loadData["label"].ToString();
		
		level_id = int.Parse(loadData["level_id"].ToString());
		
		if(loadData["labelposition"] != null)
		{
			// The value must be "x,y", so "120, 40" trims to 120 and 40; a present value with
			// fewer than two pieces or with non-integer text throws.
			string[] st = loadData["labelposition"].ToString().Split(',');
			labelPosition = new Vector2(int.Parse(st[0].Trim()),int.Parse(st[1].Trim()));
		}
		else
		{
			labelPosition = new Vector2(0, 0);
		}
		
		if(loadData["systemCompletedStory"] != null)
		{
			systemCompletedStory = loadData["systemCompletedStory"].ToString();
		}
		else
		{
			systemCompletedStory = null;
		}
		
		if(loadData["systemExploredStory"] != null)
		{
			systemExploredStory = loadData["systemExploredStory"].ToString();
		}
		else
		{
			systemExploredStory = null;
		}
		
		tasks = new List<BaseTasks>();
		if(loadData["tasks"] != null)
		{
			string[] localTasks = loadData["tasks"].ToString().Split(',');
			
			foreach(string localTask in localTasks)
			{
				Hashtable localTaskTable = HashTableRetrieval.GetHashTableFromStringCode(localTask);
				
				// Codes that resolve to no table are skipped.
				if(localTaskTable != null)
				{
					// A table with no categoryCode is treated as "s" and becomes an
					// OfficerStoryInfo; a category other than the five listed adds no task.
					string localCategoryCode = localTaskTable["categoryCode"] != null ? localTaskTable["categoryCode"].ToString() : "s";
					localCategoryCode.Trim();
					switch(localCategoryCode)
					{
					case "oc11":
						tasks.Add(new EpisodesInfo (localTaskTable));
						break;
					case "s":
						tasks.Add(new OfficerStoryInfo(localTaskTable));
						break;
					case "oc105":
						tasks.Add(new MissionInfo(localTaskTable));
						break;
					case "oc12":
						tasks.Add(new RedAlertInfo(localTaskTable));
						break;
					case "oc13":
						tasks.Add(new AwayMissionInfo(localTaskTable));
						break;
					}
				}
			}
		}
		
		// Null when missing or empty; otherwise the raw comma pieces, untrimmed.
		unlockedvip = (loadData["unlockedvip"] != null && loadData["unlockedvip"].ToString().Length > 0) ? loadData["unlockedvip"].ToString().Split(',') : null;
		
		// Each Cost here comes from the first element of the "cost" array, using its "cheat",
		// "cost", "collections" and "reward" sub-tables.
		cheatCost = new Cost(((Hashtable)((ArrayList)loadData["cost"])[0])["cheat"] as Hashtable);
		
		cost = new Cost(((Hashtable)((ArrayList)loadData["cost"])[0])["cost"] as Hashtable);
		
		collections = new Cost(((Hashtable)((ArrayList)loadData["cost"])[0])["collections"] as Hashtable);
		
		reward = new Cost(((Hashtable)((ArrayList)loadData["cost"])[0])["reward"] as Hashtable);
		
		PVP_AI_Difficulty = loadData["pvpAiDifficulty"].ToString();
		
		PVP_BotDeck = loadData["challengeDecks"].ToString();
		
		// Values of two characters or fewer keep Medium, so a short numeric string is never
		// parsed; longer text must be an AiLevel name or number, or Enum.Parse throws.
		if(PVP_AI_Difficulty.Length > 2)
		{
			m_Aidiffculty = (AiLevel)(int)Enum.Parse(typeof(AiLevel), PVP_AI_Difficulty); 
		}
	}
	
	public void LoadPVPDeck()
	{
		// Each call appends to PVPDecks without clearing it, so calling twice holds every deck
		// twice.
		string[] localTasks = PVP_BotDeck.Split(',');
		for (int i = 0; i < localTasks.Length; i++) {
			Debug.Log("Deck Code: "+localTasks[i]);
			DecksInfo aitasks = new DecksInfo(HashTableRetrieval.GetHashTableFromStringCode(localTasks[i]));
			PVPDecks.Add(aitasks);
		}
		
	}
}
