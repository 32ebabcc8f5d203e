/*
 * Holds episode content parsed from loaded Hashtables. BaseEpisodeBehaviour and BaseScenario are
 * empty common types, so EpisodesInfo can keep challenge, away-mission and story entries in one
 * list and the two scenario configs in another. The EpisodesInfo constructor splits
 * comma-separated string codes and turns each into a Hashtable through HashTableRetrieval. It then
 * picks the concrete class from that table's categoryCode. Character and officer avatars are
 * looked up through Avatar during construction, and UpdateOfficers repeats those lookups later
 * from the stored strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class BaseEpisodeBehaviour
{
    public BaseEpisodeBehaviour()
    {
    }

    /// <summary>
    /// Accepts a table but reads nothing from it.
    /// </summary>
    public BaseEpisodeBehaviour(Hashtable loadData)
    {
    }
}

public class BaseScenario
{
    public BaseScenario()
    {
    }

    public BaseScenario(Hashtable loadData)
    {
    }
}

/// <summary>
/// Scenario settings for the oc111 category. Every numeric field goes through int.Parse, so a
/// missing key or non-integer text throws.
/// </summary>
public class Scenarios_1_4_1:BaseScenario
{
		public string categoryCode;
		public string code;
		public string label;
		public ArrayList images;
		public bool doubleIconsButton;
		public int damageTime;
		public int healthBarSize;
		public int progressIcons;
		public int progressPercentage;
		public int repairIcons;
		public int repairValue;
		public int totalChallengeTime;
		public int totalIcons;

		public Scenarios_1_4_1 (Hashtable loadData)
		{
		this.categoryCode = loadData ["categoryCode"].ToString ();
		this.code = loadData ["code"].ToString ();
		this.label = loadData ["label"].ToString ();
		this.images = (ArrayList)loadData ["images"];
		// Only the value 1 turns the double-icons button on; any other integer turns it off.
		this.doubleIconsButton =  int.Parse(loadData ["doubleiconsbutton"].ToString ()) ==1 ? true :false;
		this.damageTime = int.Parse (loadData ["damagetime"].ToString ());
		this.healthBarSize = int.Parse (loadData ["healthbarsize"].ToString ());
		this.progressIcons = int.Parse (loadData ["progressicons"].ToString ());
		this.progressPercentage = int.Parse (loadData ["progresspercentage"].ToString ());
		this.repairIcons = int.Parse (loadData ["repairicons"].ToString ());
		this.repairValue = int.Parse (loadData ["repairvalue"].ToString ());
		this.totalChallengeTime = int.Parse (loadData ["totalchallengetime"].ToString ());
			this.totalIcons = int.Parse (loadData ["totalicons"].ToString ());
		}
}

/// <summary>
/// Scenario settings for the oc127 category, read from lowercase keys. Unlike DailyBonusStructInfo,
/// last_reset, level_id and status are parsed as integers here.
/// </summary>
public class Scenarios_1_5_0:BaseScenario
{
		public int timeIntervalForAttackCubeGeneration;
		public ArrayList sprites;
		public int timeIntervalForEnemyAttack;
		public string unlockedByQuestId;
		public int timeIntervalForRepairCubeGeneration;
		public int defaultThresholdRepairValue;
		public int officersHealthPoints;
		public ArrayList images;
		public string bundle_id;
		public string categoryCode;
		public int defaultThresholdDamageValue;
		public int lastReset;
		public int level_id;
		public string questId;
		public string code;
		public int enemyHealthPoints;
		public int status;
		public int enemyAttackDamagePercentage;
		public int totalImages;
		public string parent ;
		public string spriteId;
		public string labelEn;
		
		public Scenarios_1_5_0 (Hashtable loadData)
		{
			this.timeIntervalForAttackCubeGeneration = int.Parse(loadData ["timeintervalforattackcubegeneration"].ToString ());
			this.sprites = (ArrayList)loadData ["sprites"];
			this.timeIntervalForEnemyAttack = int.Parse(loadData ["timeintervalforenemyattack"].ToString ());
			this.unlockedByQuestId =loadData ["unlockedByQuestId"].ToString ();
			this.timeIntervalForRepairCubeGeneration = int.Parse(loadData ["timeintervalforrepaircubegeneration"].ToString ());
			this.defaultThresholdRepairValue = int.Parse(loadData ["defaultthresholdrepairvalue"].ToString ());
			this.officersHealthPoints = int.Parse(loadData ["officershealthpoints"].ToString ());
			this.images = (ArrayList)loadData ["images"];
			this.bundle_id = loadData ["bundle_id"].ToString ();
			this.categoryCode = loadData ["categoryCode"].ToString ();
			this.defaultThresholdDamageValue = int.Parse (loadData ["defaultthresholddamagevalue"].ToString ());
			this.lastReset = int.Parse (loadData ["last_reset"].ToString ());
			this.level_id = int.Parse (loadData ["level_id"].ToString ());
			this.questId = loadData ["questId"].ToString ();
			this.code = loadData ["code"].ToString ();
			this.enemyHealthPoints = int.Parse (loadData ["enemyhealthpoints"].ToString ());
			this.status = int.Parse (loadData ["status"].ToString ());
			this.enemyAttackDamagePercentage = int.Parse (loadData ["enemyattackdamagepercentage"].ToString ());
			this.totalImages = int.Parse (loadData ["totalImages"].ToString ());
			this.parent = loadData ["parent"].ToString ();
			this.spriteId = loadData ["sprite_id1"].ToString ();
			this.labelEn= loadData ["label_en"].ToString ();
		}
}

/// <summary>
/// An episode's full definition built from one loaded table. categoryCode, code and label are
/// assigned here but not declared here, so they are inherited.
/// </summary>
public class EpisodesInfo : BaseTasks
{
    /// <summary>
    /// Raw comma-split behavior codes, kept alongside the parsed behaviour list.
    /// </summary>
    public string[] behaviourStrings;
    public List<BaseEpisodeBehaviour> behaviour;
    public string captainsLog;
    public Avatar captainsLogCharacter;
    public string captainsLogCharacterClass;
    public int combatSkillReward;
    public Cost income;
    public Cost cost;
    public int level_id;
    public List<int> difficulty;
    public int diplomacySkillReward;
    public int engineeringSkillReward;
    public int episodeNumber;
    public string failureDescription;
    public Avatar failureDescriptionCharacter;
    public string failureDescriptionCharacterClass;
    public ArrayList images;
    public string officerReward;
    /// <summary>
    /// Raw officer codes. UpdateOfficers rebuilds the officers list from these rather than from the
    /// table.
    /// </summary>
    public string[] officersCodes;
    public List<string> officers;
    public string popupTitle;
    public List<BaseScenario> scenarioType;
    public int scienceSkillReward;
    public string startDescription;
    public Avatar startDescriptionCharacter;
    public string startDescriptionCharacterClass;
    public string successDescription;
    public Avatar successDescriptionCharacter;
    public string successDescriptionCharacterClass;
    public string quadrantCode;
    public string quadrantLabel;

    public EpisodesInfo(Hashtable loadData)
    {
        this.behaviour = new List<BaseEpisodeBehaviour>();
        this.behaviourStrings = loadData["behavior"].ToString().Split(',');
        foreach (string hashString in behaviourStrings)
        {
            Hashtable tempTable = HashTableRetrieval.GetHashTableFromStringCode(hashString);
            // The category picks the class: oc10 builds ChallengeData, oc13 AwayMissionInfo and
            // oc75 StoryInfo. Any other category is dropped, so behaviour can be shorter than
            // behaviourStrings.
            switch (tempTable["categoryCode"].ToString())
            {
                case "oc10":
                    this.behaviour.Add(new ChallengeData(tempTable));
                    break;
                case "oc13":
                    this.behaviour.Add(new AwayMissionInfo(tempTable));
                    break;
                case "oc75":
                    this.behaviour.Add(new StoryInfo(tempTable));
                    break;
            }

        }

        this.captainsLog = loadData["captainsLog"].ToString();
        this.captainsLogCharacterClass = loadData["captainsLogCharacter"].ToString();
        // Each character is kept both as its class string and as the avatar currently assigned at
        // that rank; UpdateOfficers recomputes the avatar from the string.
        this.captainsLogCharacter = Avatar.GetAssignedOfficerAtRank(this.captainsLogCharacterClass);
        this.categoryCode = loadData["categoryCode"].ToString();
        this.code = loadData["code"].ToString();
        this.combatSkillReward = int.Parse(loadData["combatSkillReward"].ToString());
        // Income, cost and level_id all come from the first element of the cost list, so an empty
        // list throws.
        income = new Cost((Hashtable)((Hashtable)((ArrayList)loadData["cost"])[0])["income"]);
        cost = new Cost((Hashtable)((Hashtable)((ArrayList)loadData["cost"])[0])["cost"]);
       
        level_id = int.Parse(((Hashtable) ((ArrayList) loadData["cost"])[0])["level_id"].ToString());
        this.difficulty = new List<int>();
        // Every piece must be an integer. "1, 2,3" gives [1, 2, 3] because int.Parse allows
        // surrounding spaces, but an empty string or a trailing comma makes it throw.
        string[] temp = loadData["difficulty"].ToString().Split(',');
        foreach (string onestring in temp)
        {
            difficulty.Add(int.Parse(onestring));
        }
        this.diplomacySkillReward = int.Parse(loadData["diplomacySkillReward"].ToString());
        this.engineeringSkillReward = int.Parse(loadData["enggSkillReward"].ToString());
        this.episodeNumber = int.Parse(loadData["episodeNumber"].ToString());
        this.failureDescription = loadData["failureDescription"].ToString();
        this.failureDescriptionCharacterClass = loadData["failureDescriptionCharacter"].ToString();
        this.failureDescriptionCharacter =  Avatar.GetAssignedOfficerAtRank(this.failureDescriptionCharacterClass);
        this.images = (ArrayList)loadData["images"];
        this.label = loadData ["label"].ToString ();
        this.officerReward = loadData["officerReward"].ToString().Trim();
        this.officers = new List<string>();
        this.officersCodes = loadData["officers"].ToString().Split(',');
        // Codes without the oc prefix are looked up as officer codes, and the others as the
        // officer assigned at that rank. Either way the officer's info is stored as
        // categoryCode-code, and a code that finds no avatar is left out.
        foreach (string s in officersCodes)
        {
            // The prefix test runs before trimming, so a code with a leading space takes this
            // branch.
            if (!s.StartsWith("oc"))
            {
                string temp2 = s.Trim();
                Avatar ofName = Avatar.GetAvatarByOfficerCode(temp2);

                if (ofName != null)
                {
                    officers.Add(ofName.GetOfficerInfo().categoryCode + "-" + ofName.GetOfficerInfo().code);
                }

            }
            else
            {
                string temp2 = s.Trim();
                Avatar ofName = Avatar.GetAssignedOfficerAtRank(temp2);
                if (ofName != null)
                {
                    officers.Add(ofName.GetOfficerInfo().categoryCode + "-" + ofName.GetOfficerInfo().code);
                }
            }

        }
        this.popupTitle = loadData["popupTitle"].ToString().Trim();
        this.scenarioType = new List<BaseScenario>();
        // Pieces containing a dash are resolved and built by category. A piece without a dash,
        // such as "0", still adds an empty BaseScenario in its place.
        string[] scenarioStrings = loadData["scenarioType"].ToString().Split(',');
        foreach (string onestring in scenarioStrings)
        {
            if (onestring.Contains("-"))
            {
                Hashtable tempTable = HashTableRetrieval.GetHashTableFromStringCode(onestring);
                // A dashed code whose category is neither oc127 nor oc111 adds nothing.
                switch (tempTable["categoryCode"].ToString())
                {
                    case "oc127":
                        this.scenarioType.Add(new Scenarios_1_5_0(tempTable));
                        break;
                    case "oc111":
                        this.scenarioType.Add(new Scenarios_1_4_1(tempTable));
                        break;
                }
            }
            else
            {
                this.scenarioType.Add(new BaseScenario());
            }
        }
        this.scienceSkillReward = int.Parse(loadData["scienceSkillReward"].ToString());
        this.startDescription = loadData["startDescription"].ToString();
        this.startDescriptionCharacterClass = loadData["startDescriptionCharacter"].ToString();
        this.startDescriptionCharacter = Avatar.GetAssignedOfficerAtRank(this.startDescriptionCharacterClass);
        this.successDescription = loadData["successDescription"].ToString();
        this.successDescriptionCharacterClass = loadData["successDescriptionCharacter"].ToString();
        this.successDescriptionCharacter = Avatar.GetAssignedOfficerAtRank(this.successDescriptionCharacterClass);
    }
    /// <summary>
    /// Updates the officers. Run this method after assigning officers.
    /// </summary>
    /// <returns>The officers.</returns>
    public List<string> UpdateOfficers()
    {
        // Every episode except this one fixed code re-resolves the four characters and the officer
        // list from the stored class and code strings.
        if (this.code!="o1120")
        {
            captainsLogCharacter = Avatar.GetAssignedOfficerAtRank(captainsLogCharacterClass);
            failureDescriptionCharacter = Avatar.GetAssignedOfficerAtRank(failureDescriptionCharacterClass);
            successDescriptionCharacter = Avatar.GetAssignedOfficerAtRank(successDescriptionCharacterClass);
            startDescriptionCharacter = Avatar.GetAssignedOfficerAtRank(startDescriptionCharacterClass);
            officers.Clear();
            foreach (string s in officersCodes)
            {
                // Unlike the constructor, plain officer codes are not looked up. Each is trimmed
                // and given the oc90 prefix, so "o7" becomes "oc90-o7" even if no such avatar
                // exists.
                if (!s.StartsWith("oc"))
                {
                    string temp2 = "oc90-" + s.Trim();
                    officers.Add(temp2);

                }
                else
                {
                    string temp2 = s.Trim();
                    Avatar ofName = Avatar.GetAssignedOfficerAtRank(temp2);
                    // Rank codes with no assigned officer are skipped, so the list can shrink.
                    if (ofName != null)
                        officers.Add(ofName.GetOfficerInfo().categoryCode + "-" + ofName.GetOfficerInfo().code);
                }

            }
        }
        else
        {
            // For this episode the list is a fixed set of five officers, and all four character
            // avatars are cleared.
            officers.Clear();
            officers.Add("oc110-o1992");
            officers.Add("oc110-o1844");
            officers.Add("oc110-o1850");
            officers.Add("oc110-o1861");
            officers.Add("oc110-o1999");
          
            this.captainsLogCharacter = null;
            this.failureDescriptionCharacter = null;
            this.successDescriptionCharacter = null;
            this.startDescriptionCharacter = null;
        }
        // Returns the field itself, not a copy, so later calls change a list the caller already
        // holds.
        return officers;
    }
}
