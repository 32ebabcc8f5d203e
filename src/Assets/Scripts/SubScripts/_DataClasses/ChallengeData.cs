using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Built from one hashtable row. Every key read with ToString() must be present, and every key
/// passed to int.Parse must hold an integer, or the constructor throws. Only aliens, the four story
/// codes and noOfEnemies may be missing or empty.
/// </summary>
public class ChallengeData:BaseEpisodeBehaviour
{
	public List<string> aliens; //!< Contains the code of the aliens associated with this challenge data.
	public string background; //!< The background of the challenge.
	public string categoryCode; //!< The category code of the challenge.
	public string code; //!< The code of the challenge.
	public Cost cost;
	public Cost thresholdPoint;
	public int level_id;
	public string challengeFailureText; //!< Failure text.
	public string challengeIntroText; //!< Intro text.
	public string challengeSuccessText; //!< Success text.
	public EChallengeType challengeType; //!< The challenge type in enum format.
	public string challengeTypeString; //!< The challenge type in string format.
	public string customTitle; //!< The custom title of the challenge.
	public int damageInterval; //!< The damage interval of the challenge.
	public string description; //!< The description of the challenge.
	public int duration; //!< Duration of the challenge.
	public int healOverride; //!< The heal override amount.
	public ArrayList images; //!< Arraylist of image data(specifically name)
	public string label;//!< The label of challenge data set
	public string officerReward; //!< The award code for rewarding an officer.
	public string skill; //!< The skills.
	public StoryInfo startBehaviourStory;
	public int startBehaviourStoryId;
	public StoryInfo inChallengeBehaviourStory;
	public int inChallengeBehaviourStoryId;
	public StoryInfo failureBehaviourStory;
	public int failureBehaviourStoryId;
	public StoryInfo successBehaviourStory;
	public int successBehaviourStoryId;
	/// <summary>
	/// Defaults to 3 when the data leaves this key missing or blank.
	/// </summary>
	public int noOfEnemies;//!< Number of enemy portraits to be displayed on Challenge screen
    public ChallengeData(Hashtable loadData)
    {
    	// aliens
    	aliens = new  List<string>();
        // A missing or empty "aliens" value leaves the list empty instead of throwing. Entries are
        // split on commas, trimmed, and blanks dropped, so "a1, ,a2" gives two codes.
        string[] aLiens =(loadData["aliens"]!=null&&loadData["aliens"].ToString().Length>0)? loadData["aliens"].ToString().Split(','):null;
        if (aLiens != null)
        {
            for (int i = 0; i < aLiens.Length; i++)
            {
                string alienCode = aLiens[i].Trim();
                if (alienCode.Length > 0)
                {
                    aliens.Add(alienCode);
                }
            }
        }
    	// background
    	background = loadData ["background"].ToString ();
    	// categoryCode
    	categoryCode = loadData ["categoryCode"].ToString ();
    	// code
    	code = loadData ["code"].ToString ();
    	// cost
    	Hashtable costTable = ((ArrayList)loadData ["cost"]) [0] as Hashtable;
    	// Cost, thresholdPoint and level_id all come from the first element of the "cost" array,
    	// so that array must exist and be non-empty.
    	cost = new Cost ((Hashtable)costTable ["cost"]);
    	thresholdPoint = new Cost ((Hashtable)costTable ["thresholdPoint"]);
    	level_id = int.Parse (costTable ["level_id"].ToString ());
    	// challengeFailureText
    	challengeFailureText = loadData ["challengeFailureText"].ToString ();
    	// challengeIntroText
    	challengeIntroText = loadData ["challengeIntroText"].ToString ();
    	// challengeSuccessText
    	challengeSuccessText = loadData ["challengeSuccessText"].ToString ();
    	// challengeType
    	challengeTypeString = loadData ["challengeType"].ToString ();
        // Strings with no match map to NONE instead of throwing, and challengeTypeString keeps the
        // raw text.
        challengeType = GetChallengeTypeFromString(challengeTypeString);
    	// customTitle
    	customTitle = loadData ["customTitle"].ToString ();
    	// damageInterval
    	damageInterval = int.Parse (loadData ["damageInterval"].ToString ());
    	// description
    	description = loadData ["description"].ToString ();
    	// duration
    	duration = int.Parse (loadData ["duration"].ToString ());
    	// healOverride
    	healOverride = int.Parse (loadData ["healOverride"].ToString ());
    	// images are filenames of the image to be used with the challenge
    	images = (ArrayList)loadData ["images"];
    	// label
    	label = loadData ["label"].ToString ();
    	// officerReward
    	officerReward = loadData ["officerReward"].ToString ();
    	// skill
    	skill = loadData ["skill"].ToString ();
    	//startbehaviourStory
    	startBehaviourStory= (loadData["startBehaviorStory"]!=null&& loadData["startBehaviorStory"].ToString().Length>0)? new StoryInfo(HashTableRetrieval.GetHashTableFromStringCode(loadData["startBehaviorStory"].ToString())): null;
    	// A story is built only when its code key is non-empty, but the matching Id key is always
    	// parsed. The Id must therefore exist even when there is no story. Data keys are spelled
    	// "Behavior", while the fields use "Behaviour".
    	startBehaviourStoryId= int.Parse (loadData ["startBehaviorStoryId"].ToString ());
    	//inchallengebehaviourStory
    	inChallengeBehaviourStory=(loadData["inChallengeBehaviorStory"]!=null&& loadData["inChallengeBehaviorStory"].ToString().Length>0)? new StoryInfo(HashTableRetrieval.GetHashTableFromStringCode(loadData["inChallengeBehaviorStory"].ToString())): null;
    	inChallengeBehaviourStoryId= int.Parse (loadData ["inChallengeBehaviorStoryId"].ToString ());
    	//successbehaviourStory
    	successBehaviourStory=(loadData["successBehaviorStory"]!=null&& loadData["successBehaviorStory"].ToString().Length>0)? new StoryInfo(HashTableRetrieval.GetHashTableFromStringCode(loadData["successBehaviorStory"].ToString())): null;
    	successBehaviourStoryId= int.Parse (loadData ["successBehaviorStoryId"].ToString ());
    	//failurebehaviourStory
    	failureBehaviourStory=(loadData["failureBehaviorStory"]!=null&& loadData["failureBehaviorStory"].ToString().Length>0)? new StoryInfo(HashTableRetrieval.GetHashTableFromStringCode(loadData["failureBehaviorStory"].ToString())): null;
    	failureBehaviourStoryId= int.Parse (loadData ["failureBehaviorStoryId"].ToString ());
        //noOfEnemies is the number of alien images displayed in the challenge screen
        noOfEnemies = (loadData["noOfEnemies"]!=null&&loadData["noOfEnemies"].ToString().Trim().Length>0)?int.Parse(loadData ["noOfEnemies"].ToString()):3;

    }
    /// <summary>
    /// Gets the challenge type from the string value supplied.
    /// </summary>
    /// <returns>The challenge type from string.</returns>
    /// <param name="challengeTypeString">Challenge type string.</param>
    public static EChallengeType GetChallengeTypeFromString(string challengeTypeString)
    {
        // Matching is exact and case-sensitive, so "space combat" or a trailing space yields NONE.
        switch (challengeTypeString)
        {
            case "Space Combat":
                return EChallengeType.SPACE_COMBAT;
            case "Character Combat":
                return EChallengeType.CHARACTER_COMBAT;
            case "Diplomacy":
                return EChallengeType.DIPLOMACY;
            case "Engineering":
                return EChallengeType.ENGINEERING;
            case "Medical":
                return EChallengeType.MEDICAL;
            case "Science":
                return EChallengeType.SCIENCE;
            default:
                return EChallengeType.NONE;
        }
    }

}
