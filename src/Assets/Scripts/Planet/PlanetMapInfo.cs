/*
 * Builds one planet map node from a loaded Hashtable. Optional numeric fields default to 0 when
 * null or blank. Linked codes are resolved through HashTableRetrieval into backgrounds, a story, a
 * reward officer, a challenge and a scenario object. Parent nodes are built recursively, so
 * constructing a node also builds its ancestors. Comma- or pipe-separated text fields become
 * lists. Two nodes compare equal when both categoryCode and code match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlanetMapInfo
{
    public int damageInterval;
    public int difficulty;
    public Background challengeBackground;
    public StoryInfo additionalStory;
    public int additionalStoryId;
    public ArrayList images;
    public bool isOptional;
    public Cost cheat;
    public Cost income;
    public Cost thresholdPoint;
    public string label;
    public OfficerInfo officerReward;
    public List<char> planetaryDialogueSequence;
    public string description;
    public ChallengeData challenge;
    public BaseScenario scenarioType;
    public ExplorationType explorationType;
    public string descriptionTitle;
    public string successDescriptionCharacter;
    public Background additionalBackground;
    public List<PlanetMapInfo> parentNode;
    public List<string> planetaryDialogueCharacters;
    public List<int> planetaryDialogueDurations;
    public string successDescripiton;
    public int duration;
    public Vector2 grid;
    public string descriptionCharacter;
    public List<string> planetaryDialogues;
    
    public string code;
    public List<string> aliens;
    public string categoryCode;

    /// <summary>
    /// Set in the constructor: "explorationpopup", in any case and with surrounding whitespace,
    /// selects ExplorationPopUp, and every other value selects Challenge.
    /// </summary>
    public enum ExplorationType
    {
        Challenge,
        ExplorationPopUp
    }

    public PlanetMapInfo(Hashtable loadData)
    {
        categoryCode = loadData["categoryCode"].ToString();
        code = loadData["code"].ToString();
        // The blank check trims, but int.Parse gets the raw string. Its default number style
        // allows surrounding whitespace, so " 5 " parses as 5.
        damageInterval = loadData["damageInterval"] != null && loadData["damageInterval"].ToString().Trim().Length > 0 ? int.Parse(loadData["damageInterval"].ToString()) : 0;
        difficulty = loadData["difficulty"] != null && loadData["difficulty"].ToString().Length > 0 ? int.Parse(loadData["difficulty"].ToString()) : 0;

        challengeBackground = loadData["challengeBackground"] != null && loadData["challengeBackground"].ToString().Trim().Length > 0 ? new Background(HashTableRetrieval.GetHashTableFromStringCode(loadData["challengeBackground"].ToString())) : null;

        Hashtable additionalStoryHashTable = loadData["additionalStory"] != null && loadData["additionalStory"].ToString().Trim().Length > 0 ? HashTableRetrieval.GetHashTableFromStringCode(loadData["additionalStory"].ToString()) : null;
        if (additionalStoryHashTable != null)
        {
            additionalStory = new StoryInfo(additionalStoryHashTable);
        }
        additionalStoryId = loadData["additionalStoryId"] != null && loadData["additionalStoryId"].ToString().Trim().Length > 0 ? int.Parse(loadData["additionalStoryId"].ToString()) : 0;
        images = (ArrayList)loadData["images"];
        isOptional = (loadData["isOptional"] != null && loadData["isOptional"].ToString().Trim().Length > 0 && int.Parse(loadData["isOptional"].ToString()) == 1) ? true : false;
        // The cheat, income and thresholdPoint tables all come from the first element of the
        // "cost" array.
        cheat = new Cost((((ArrayList)loadData["cost"])[0] as Hashtable)["cheat"] as Hashtable);
        income = new Cost((((ArrayList)loadData["cost"])[0] as Hashtable)["income"] as Hashtable);
        thresholdPoint = new Cost((((ArrayList)loadData["cost"])[0] as Hashtable)["thresholdPoint"] as Hashtable);
        label = loadData["label"].ToString();

        // The reward is built as a full OfficerInfo, which itself reads the global entity table
        // for fallback values.
        officerReward = loadData["officerReward"] != null && loadData["officerReward"].ToString().Trim().Length > 0 ? new OfficerInfo(HashTableRetrieval.GetHashTableFromStringCode(loadData["officerReward"].ToString())) : null;

        // Only trimmed entries exactly one character long are kept, so "A, B,CD" gives ['A', 'B'].
        planetaryDialogueSequence = new List<char>();
        string[] s_planetaryDialogueSequence = loadData["planetaryDialogueSequence"].ToString().Split(',');
        foreach (string code in s_planetaryDialogueSequence)
        {
            string c = code.Trim();
            if (c.Length == 1)
            {
                planetaryDialogueSequence.Add(System.Convert.ToChar(c));
            }
        }               

        description = loadData["description"].ToString().Trim();

        challenge = loadData["challenge"] != null && loadData["challenge"].ToString().Trim().Length > 0 ? new ChallengeData(HashTableRetrieval.GetHashTableFromStringCode(loadData["challenge"].ToString())) : null;

        Hashtable scenarioTypeHashTable = loadData["scenarioType"] != null && loadData["scenarioType"].ToString().Trim().Length > 0 ? HashTableRetrieval.GetHashTableFromStringCode(loadData["scenarioType"].ToString()) : null;
        // The scenario class is chosen by the looked-up table's categoryCode: "oc127" gives
        // Scenarios_1_5_0 and "oc111" gives Scenarios_1_4_1. Any other code leaves scenarioType
        // unassigned.
        if (scenarioTypeHashTable != null)
        {
            switch (scenarioTypeHashTable["categoryCode"].ToString())
            {
                case "oc127": scenarioType = new Scenarios_1_5_0(scenarioTypeHashTable); break;
                case "oc111": scenarioType = new Scenarios_1_4_1(scenarioTypeHashTable); break;
            }
        }
        else
        {
            scenarioType = null;
        }

        explorationType = (loadData["explorationType"].ToString().Trim().ToLower() == "explorationpopup") ? ExplorationType.ExplorationPopUp : ExplorationType.Challenge;
        descriptionTitle = loadData["descriptionTitle"].ToString();
        successDescriptionCharacter = loadData["successDescriptionCharacter"] != null && loadData["successDescriptionCharacter"].ToString().Trim().Length > 0 ? loadData["successDescriptionCharacter"].ToString() : null;
        additionalBackground = loadData["additionalBackground"] != null && loadData["additionalBackground"].ToString().Trim().Length > 0 ? new Background(HashTableRetrieval.GetHashTableFromStringCode(loadData["additionalBackground"].ToString())) : null;

        // Each parent code is trimmed and looked up, and codes with no table are skipped. Every
        // found parent runs this constructor too, so the whole ancestor chain is built.
        parentNode = new List<PlanetMapInfo>();
        string[] a_parentNode = loadData["parentNode"].ToString().Split(',');
        foreach (string code in a_parentNode)
        {
            string c = code.Trim();
            Hashtable entityHasTable = HashTableRetrieval.GetHashTableFromStringCode(c);
            if (entityHasTable != null)
            {
                parentNode.Add(new PlanetMapInfo(entityHasTable));
            }
        }

        planetaryDialogueCharacters = new List<string>();
        // The character names are neither trimmed nor filtered, so an empty field gives one empty
        // entry.
        string[] a_planetaryDialogueCharacters = loadData["planetaryDialogueCharacters"].ToString().Split(',');
        foreach (string code in a_planetaryDialogueCharacters)
        {
            planetaryDialogueCharacters.Add(code);
        }

        planetaryDialogueDurations = new List<int>();
        // Durations are trimmed and empty entries skipped, so "3, 5," gives [3, 5].
        string[] s_planetaryDialogueDurations = loadData["planetaryDialogueDurations"].ToString().Split(',');
        foreach (string code in s_planetaryDialogueDurations)
        {
            string c = code.Trim();
            if (c.Length > 0)
            {
                planetaryDialogueDurations.Add(int.Parse(c));
            }
        }

        successDescripiton = loadData["successDescription"].ToString().Trim();
        duration = loadData["duration"] != null && loadData["duration"].ToString().Trim().Length > 0 ? int.Parse(loadData["duration"].ToString()) : 0;

        // Missing or blank grid coordinates default to 0.
        int gridx = loadData["gridx"] != null && loadData["gridx"].ToString().Trim().Length > 0 ? int.Parse(loadData["gridx"].ToString()) : 0;
        int gridy = loadData["gridy"] != null && loadData["gridy"].ToString().Trim().Length > 0 ? int.Parse(loadData["gridy"].ToString()) : 0;
        grid = new Vector2(gridx, gridy);

        descriptionCharacter = loadData["descriptionCharacter"].ToString();

        planetaryDialogues = new List<string>();
        // Dialogues are split on '|' rather than ','. Blank entries are dropped, and kept entries
        // stay untrimmed.
        string[] a_planetaryDialogues = loadData["planetaryDialogues"].ToString().Split('|');
        foreach (string code in a_planetaryDialogues)
        {
            string c = code.Trim();
            if (c.Length > 0)
            {
                planetaryDialogues.Add(code);
            }
        }        
        
        aliens = new List<string>();
        // Blank alien entries are dropped, and kept entries stay untrimmed.
        string[] alienList = loadData["aliens"].ToString().Split(',');
        foreach (string code in alienList)
        {
            string c = code.Trim();
            if (c.Length > 0)
            {
                aliens.Add(code);
            }
        }
    }
    /// <summary>
    /// The casts to object make the null checks use reference comparison instead of calling this
    /// operator again.
    /// </summary>
    public static bool operator ==(PlanetMapInfo lhs, PlanetMapInfo rhs)
    {
        //both null
        if ((object)lhs == null && (object)rhs == null)
            return true;
        //one null
        if (((object)lhs == null && (object)rhs != null) || ((object)lhs != null && (object)rhs == null))
            return false;
        //both same
        if (lhs.categoryCode == rhs.categoryCode && lhs.code == rhs.code)
            return true;
        return false;
    }
    public static bool operator !=(PlanetMapInfo lhs, PlanetMapInfo rhs) { return !(lhs == rhs); }
}
