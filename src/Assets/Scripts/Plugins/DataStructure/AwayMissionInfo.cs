/*
 * Builds an away-mission task from a loaded Hashtable, filling the inherited categoryCode, code
 * and label along with rewards, story, officer crew, planet maps, background and three dialogue
 * texts with their speakers. Nested data arrives as string codes, which the constructor resolves
 * through HashTableRetrieval.GetHashTableFromStringCode and wraps in StoryInfo, PlanetMapInfo or
 * Background. Officer rank codes become Avatar instances through Avatar.GetAssignedOfficerAtRank.
 * A key read with ToString is required, because Hashtable returns null for a missing key and the
 * call then throws.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
public class AwayMissionInfo : BaseTasks
{
	public Cost income;	
	public Cost cost;
	public  int combatSkillReward;
	public int diplomacySkillReward;
	public int engineeringSkillReward;
	public int scienceSkillReward;
	public StoryInfo story;
	public int storyId;
	public ArrayList images;	
	public string officerReward;
	public string[] officersRankCodes;
	public List<Avatar> officers;
	public List<PlanetMapInfo> planetMap;
	public Background planetaryBackground;
	public string popupTitle;
	public string rescueDescription;
	public string failureDescription;
	public Avatar failureDescriptionCharacter;
	public string startDescription;
	public Avatar startDescriptionCharacter;
	public string successDescription;
	public Avatar successDescriptionCharacter;
	public string quadrantCode;
	public string quadrantLabel;
	
	public AwayMissionInfo(Hashtable loadData)
	{
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		// Income and cost both come from the first element of the "cost" array, which holds
		// sub-tables keyed "income" and "cost"; any later elements are ignored.
		income = new Cost( (((Hashtable) ( (ArrayList)loadData["cost"] )[0])["income"]) as Hashtable);
		cost = new Cost( (((Hashtable) ( (ArrayList)loadData["cost"] )[0])["cost"]) as Hashtable);
		combatSkillReward = int.Parse(loadData["combatSkillReward"].ToString());
		diplomacySkillReward = int.Parse(loadData["diplomacySkillReward"].ToString());
		// The engineering reward is read from the key "enggSkillReward", not
		// "engineeringSkillReward".
		engineeringSkillReward = int.Parse(loadData["enggSkillReward"].ToString());
		scienceSkillReward = int.Parse(loadData["scienceSkillReward"].ToString());
		string localStory = loadData["story"].ToString();
		// An empty story string leaves story null and skips the lookup.
		if(localStory.Length > 0)
		{
			story = new StoryInfo(HashTableRetrieval.GetHashTableFromStringCode(localStory));
		}
		storyId = int.Parse(loadData["storyId"].ToString());
		images = (ArrayList)loadData["images"];
		label = loadData["label"].ToString();
		officerReward = loadData["officerReward"].ToString();
		officers = new List<Avatar>();
		// officersRankCodes keeps every comma piece untrimmed, while officers gets only the pieces
		// that resolve to an assigned Avatar, so the two can differ in length.
		officersRankCodes = loadData["officers"].ToString().Split(',');
		foreach(string officersRankCode in officersRankCodes)
		{
			string trimmedCode = officersRankCode.Trim();
			// Pieces of one character or fewer after trimming are skipped, so blank entries from
			// "a, ,b" or a trailing comma add nothing.
			if(trimmedCode.Length > 1)
			{
				Avatar localAvatar = Avatar.GetAssignedOfficerAtRank(trimmedCode);
				if(localAvatar != null)
				{
					officers.Add(localAvatar);
				}
			}
		}
		// Each comma piece becomes one PlanetMapInfo, in the order given.
		string[] localPlanetMaps = loadData["planetMap"].ToString().Split(',');
		planetMap = new List<PlanetMapInfo>();
		foreach(string localPlanetMap in localPlanetMaps)
		{
			planetMap.Add(new PlanetMapInfo(HashTableRetrieval.GetHashTableFromStringCode(localPlanetMap)));
		}
		string localPlanetaryBackground = loadData["planetaryBackground"].ToString();
		if(localPlanetaryBackground.Length > 0)
		{
			Hashtable localPlanetaryBackgroundTable = HashTableRetrieval.GetHashTableFromStringCode(localPlanetaryBackground);
			// A background code that resolves to no table leaves planetaryBackground null.
			if(localPlanetaryBackgroundTable != null)
			{
				planetaryBackground = new Background(localPlanetaryBackgroundTable);
			}
		}
		
		popupTitle = loadData["popupTitle"].ToString();
		rescueDescription = loadData["rescueDescription"].ToString();
		
		failureDescription = loadData["failureDescription"].ToString();
		string localfailureDescriptionCharacter = loadData["failureDescriptionCharacter"].ToString();
		localfailureDescriptionCharacter = localfailureDescriptionCharacter.Trim();
		// Failure, start and success speakers follow the same rule: the rank code is trimmed, and
		// the field gets the assigned Avatar, or null when the code is blank or no officer holds
		// that rank.
		if(localfailureDescriptionCharacter.Length > 0 )
		{
			Avatar localAvatar = Avatar.GetAssignedOfficerAtRank(localfailureDescriptionCharacter);
			if(localAvatar != null)
			{
				failureDescriptionCharacter = localAvatar;
			}
			else
			{
				failureDescriptionCharacter = null;
			}
		}
		else
		{
			failureDescriptionCharacter = null;
		}
		
		startDescription = loadData["startDescription"].ToString();
		string localstartDescriptionCharacter = loadData["startDescriptionCharacter"].ToString();
		localstartDescriptionCharacter = localstartDescriptionCharacter.Trim();
		if(localstartDescriptionCharacter.Length > 0 )
		{
			Avatar localAvatar = Avatar.GetAssignedOfficerAtRank(localstartDescriptionCharacter);
			if(localAvatar != null)
			{
				startDescriptionCharacter = localAvatar;
			}
			else
			{
				startDescriptionCharacter = null;
			}
		}
		else
		{
			startDescriptionCharacter = null;
		}
		
		successDescription = loadData["successDescription"].ToString();		
		string localsuccessDescriptionCharacter = loadData["successDescriptionCharacter"].ToString();
		localsuccessDescriptionCharacter = localsuccessDescriptionCharacter.Trim();
		if(localsuccessDescriptionCharacter.Length > 0 )
		{
			Avatar localAvatar = Avatar.GetAssignedOfficerAtRank(localsuccessDescriptionCharacter);
			if(localAvatar != null)
			{
				successDescriptionCharacter = localAvatar;
			}
			else
			{
				successDescriptionCharacter = null;
			}
		}
		else
		{
			successDescriptionCharacter = null;
		}
		
	}
}
