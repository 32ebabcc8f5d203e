/*
 * Builds a mission task from a Hashtable, setting the inherited categoryCode, code and label plus
 * officer count, skill rewards, rating, descriptions and four Cost values. Four trait lists hold
 * OfficerTraits built from comma-separated string codes resolved through
 * HashTableRetrieval.GetHashTableFromStringCode. Keys read directly with ToString are required.
 * isRepeatable, FailureCount, the trait lists and requireroomlevel fall back to defaults when
 * absent. Keys are matched exactly as written, for example "noofofficer" and "skillPointRewards".
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MissionInfo : BaseTasks
{
	public List<OfficerTraits> criticalSuccessChanceModifierTrait;
	public List<OfficerTraits> dangerChanceModifierTrait;
	public  int dangerValue;
	public int failureCount;
	public List<OfficerTraits> failureChanceModifierTrait;
	public string failureDescription;
	public ArrayList images;
	public int injureOfficers;
	public bool isRepeatable;
	public int level_id;
	public int noOfOfficers;
	public string popupTitle;
	public int rating;
	public int requireRoomLevel;
	public int skillPointsReward;
	public string skillType;
	public string startDescription;
	public List<OfficerTraits> successChanceModifierTrait;
	public string successDescription;
	public int successSkillThreshold;
	public int successValue;
	
	public Cost cheatCost;
	public Cost cost;
	public Cost income;
	public Cost thresholdPoint;
	/// <summary>
	/// isSuccess is not read from the data and starts false.
	/// </summary>
	public bool isSuccess = false;
	
	/// <summary>
	/// Leaves every field at its C# default, so the lists stay null until assigned.
	/// </summary>
	public MissionInfo()
	{
	}
	
	public MissionInfo(Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		injureOfficers = int.Parse(loadData["injureOfficers"].ToString());
		// True only when the value is present, non-empty and parses to 1; "0" or "2" give false,
		// and text that is not a number makes int.Parse throw.
		isRepeatable = (loadData["isRepeatable"] != null && loadData["isRepeatable"].ToString().Length>0)&& int.Parse(loadData["isRepeatable"].ToString() ) == 1? true : false;
		label = loadData["label"].ToString();
		level_id = int.Parse(loadData["level_id"].ToString());
		noOfOfficers = int.Parse(loadData["noofofficer"].ToString());
		popupTitle = loadData["popupTitle"].ToString();
		rating = int.Parse(loadData["rating"].ToString());
		
		skillPointsReward = int.Parse(loadData["skillPointRewards"].ToString());
		skillType = loadData["skillType"].ToString();
		startDescription = loadData["startDescription"].ToString();
		successDescription = loadData["successDescription"].ToString();
		failureDescription = loadData["failureDescription"].ToString();
		successSkillThreshold = int.Parse(loadData["successSkillThreshold"].ToString());
		successValue = int.Parse(loadData["successValue"].ToString());
		dangerValue = int.Parse(loadData["dangerValue"].ToString());
		// Without a "FailureCount" key, failureCount stays 0.
		if(loadData.ContainsKey("FailureCount"))
		{
			failureCount = int.Parse(loadData["FailureCount"].ToString());
		}
		
		// images keeps the loaded ArrayList, and a value of another type makes the cast throw.
		images = (ArrayList)loadData["images"];
		
		// Each trait list is created empty first, so a missing or empty key still leaves a usable
		// list; otherwise each comma piece becomes one OfficerTraits in order, and "a,b" gives two
		// entries.
		criticalSuccessChanceModifierTrait = new List<OfficerTraits>();
		if(loadData["criticalSuccessChanceModifierTrait"] != null && loadData["criticalSuccessChanceModifierTrait"].ToString().Length>0)
		{
			string[] localCriticalSuccessChanceModifierTraits = loadData["criticalSuccessChanceModifierTrait"].ToString().Split(',');
			foreach(string localCriticalSuccessChanceModifierTrait in localCriticalSuccessChanceModifierTraits)
			{
				Hashtable localCriticalSuccessChanceModifierTraitTable = HashTableRetrieval.GetHashTableFromStringCode(localCriticalSuccessChanceModifierTrait);
				
				criticalSuccessChanceModifierTrait.Add(new OfficerTraits(localCriticalSuccessChanceModifierTraitTable));
			}
		}
		
		dangerChanceModifierTrait = new List<OfficerTraits>();
		if(loadData["dangerChanceModifierTrait"] != null && loadData["dangerChanceModifierTrait"].ToString().Length>0)
		{
			string[] localDangerChanceModifierTraits = loadData["dangerChanceModifierTrait"].ToString().Split(',');
			foreach(string localDangerChanceModifierTrait in localDangerChanceModifierTraits)
			{
				Hashtable localDangerChanceModifierTraitTable = HashTableRetrieval.GetHashTableFromStringCode(localDangerChanceModifierTrait);
				
				dangerChanceModifierTrait.Add(new OfficerTraits(localDangerChanceModifierTraitTable));
			}
		}
		
		successChanceModifierTrait = new List<OfficerTraits>();
		if(loadData["successChanceModifierTrait"] != null && loadData["successChanceModifierTrait"].ToString().Length>0)
		{
			string[] localSuccessChanceModifierTraits = loadData["successChanceModifierTrait"].ToString().Split(',');
			foreach(string localSuccessChanceModifierTrait in localSuccessChanceModifierTraits)
			{
				Hashtable localSuccessChanceModifierTraitTable = HashTableRetrieval.GetHashTableFromStringCode(localSuccessChanceModifierTrait);
				
				successChanceModifierTrait.Add(new OfficerTraits(localSuccessChanceModifierTraitTable));
			}
		}
		
		failureChanceModifierTrait = new List<OfficerTraits>();
		if(loadData["failureChanceModifierTrait"] != null && loadData["failureChanceModifierTrait"].ToString().Length>0)
		{
			string[] localFailureChanceModifierTraits = loadData["failureChanceModifierTrait"].ToString().Split(',');
			foreach(string localFailureChanceModifierTrait in localFailureChanceModifierTraits)
			{
				Hashtable localFailureChanceModifierTraitTable = HashTableRetrieval.GetHashTableFromStringCode(localFailureChanceModifierTrait);
				
				failureChanceModifierTrait.Add(new OfficerTraits(localFailureChanceModifierTraitTable));
			}
		}
		// A missing or empty "requireroomlevel" gives 0.
		requireRoomLevel = (loadData["requireroomlevel"] != null && loadData["requireroomlevel"].ToString().Length>0) ? int.Parse(loadData["requireroomlevel"].ToString()):0;
		
		// All four Costs come from sub-tables of the first element of the "cost" array ("cheat",
		// "cost", "income" and "thresholdPoint"), and later elements are ignored.
		cheatCost = new Cost( (((Hashtable) ( (ArrayList)loadData["cost"] )[0])["cheat"]) as Hashtable);
		
		cost = new Cost( (((Hashtable) ( (ArrayList)loadData["cost"] )[0])["cost"]) as Hashtable);
		
		income = new Cost( (((Hashtable) ( (ArrayList)loadData["cost"] )[0])["income"]) as Hashtable);
		
		thresholdPoint = new Cost( (((Hashtable) ( (ArrayList)loadData["cost"] )[0])["thresholdPoint"]) as Hashtable);
		
	}
}
