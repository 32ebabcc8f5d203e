/*
 * Builds one achievement from a Hashtable of string-valued fields and files it with the shared
 * AchievementManager. The constructor copies the text fields and turns the comma-separated object
 * list into a list with no empty entries. It then maps the type, sub-type and currency-type
 * strings onto enums, adding the object to the manager collection that matches its type. Finally
 * it reads the saved completion percentage from SessionManager's achievement details and registers
 * the object as completed at exactly 100. The static ToString helpers map each enum back to the
 * same strings the constructor accepts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Creating an instance has side effects on the shared AchievementManager, so it should be built
/// only when the achievement is meant to be registered there.
/// </summary>
public class Achievements
{
    /// <summary>
    /// The constructor parses the type from the data's display strings, not from these numbers;
    /// UNKNOWN is 0, so it is also the field's default value.
    /// </summary>
    public enum ACHIEVEMENT_TYPE {
        UNKNOWN = 0,
        ROOM = 1,
        OFFICER = 2,
        EXPLORE = 3,
        CREW = 4,
        MINIGAME = 5,
        EXPAND = 6,
        PROBE = 7,
        FRIEND_INVITE = 8,
        SEND_GIFT = 9,
        PLAYER_LEVEL_UP = 10,
        DAILY_BONUS = 11,
        CURRENCY_AMOUNT = 12,
        WIN_BATTLE = 13,
        LOSE_BATTLE = 14,
        SHIP_STATE = 15
    };

    /// <summary>
    /// Set from the "acheivementsubtype" string; any string the constructor does not list maps to
    /// UNKNOWN.
    /// </summary>
    public enum ACHIEVEMENT_SUB_TYPE {
        UNKNOWN = 0,
        REPAIR = 1,
        DESTROY = 2,
        PURCHASE = 3,
        COLLECT = 4,
        EXPLORE_SYSTEM = 5,
        EXPLORE_SECTOR = 6,
        TYPE_SICK = 7,
        _TYPE_DAMAGE = 8,
        BATTLE_TIME = 9
    };

    /// <summary>
    /// Set from the "acheivementcurrencytype" string; any string without a case in the constructor
    /// maps to UNKNOWN.
    /// </summary>
    public enum ACHIEVEMENT_CURRENCY_TYPE {
        UNKNOWN = 0,
        COMBAT = 1,
        DIPLOMACY = 2,
        ENGINEERING = 3,
        SCIENCE = 4,
        COMMAND = 5,
        RESEARCH = 6,
        POWER = 7,
        DILITHIUM = 8,
        FLEETBADGES = 9
    };

    public ACHIEVEMENT_TYPE acheivementtype;
    public ACHIEVEMENT_SUB_TYPE acheivementsubtype;
    public ACHIEVEMENT_CURRENCY_TYPE acheivementcurrencytype;
    public string barcolor;
    public string categoryCode;
    public string code;
    public string description;
    /// <summary>
    /// Kept as the raw string from the data, not parsed to a number.
    /// </summary>
    public string gamecenterPoints;
    /// <summary>
    /// Filled from the lowercase key "gamecenterid"; Hashtable keys are case-sensitive by default,
    /// so the data must use that exact spelling.
    /// </summary>
    public string gameCenterId;
    public string label;
    public string numberofobject;
    /// <summary>
    /// Built by the constructor from a comma-separated string; it never holds empty entries and is
    /// empty, not null, when the source string is blank.
    /// </summary>
    public List<string> objects;
    public string title;
    /// <summary>
    /// The constructor never sets this, so it stays false unless other code changes it.
    /// </summary>
    public bool newlyAddedAchievement = false;

    public bool achievementComplete;

    /// <summary>
    /// Stays 0 when the session details have no entry for this code; otherwise it is parsed from
    /// "CompletedPercentage".
    /// </summary>
    public int achievementCompletionPercentage;

    /// <summary>
    /// Every key read here must be present and non-null, since a Hashtable returns null for a
    /// missing key and calling ToString on it throws. The type, sub-type and currency strings must
    /// match the cases exactly, including spaces and capitals.
    /// </summary>
    public Achievements (Hashtable loadData)
    {
		barcolor = loadData["barcolor"].ToString();
		categoryCode = loadData["categoryCode"].ToString();
		code = loadData["code"].ToString();
		description = loadData["description"].ToString();
		gamecenterPoints = loadData["gamecenterPoints"].ToString();
		gameCenterId = loadData["gamecenterid"].ToString();
		label = loadData["label"].ToString();
		numberofobject = loadData["numberofobject"].ToString();
		title = loadData["title"].ToString();
		
		// Trim strips only the ends of the whole string, not each item. For example, "  a,b,  "
		// becomes "a,b" and then ["a","b"], while "a, b" keeps " b" with its leading space.
		string[] temp = loadData["objects"].ToString().Trim().Split(',');
		objects = new List<string>();
		for (int i = 0; i < temp.Length; ++i)
		{
		    // Drops the empty pieces that doubled or trailing commas produce. For example, "a,,b"
		    // gives ["a","b"], and an empty string gives an empty list.
		    if (temp[i].Length > 0)
		    {
				objects.Add(temp[i]);
		    }
		}
		
		string typeString = loadData["acheivementtype"].ToString();
		
		// Each recognised type both sets the enum and adds this object to the manager collection
		// for that type, so the manager can find achievements by type.
		switch (typeString)
		{
		case "Room State":
		    acheivementtype = ACHIEVEMENT_TYPE.ROOM;
		    AchievementManager.GetSharedInstance().m_RoomType.Add(this);
		    break;
		case "CurrencyAmount":
		    acheivementtype = ACHIEVEMENT_TYPE.CURRENCY_AMOUNT;
		    AchievementManager.GetSharedInstance().m_CurrenyAmountType.Add(this);
		    break;
		case "Invite Friends":
		    acheivementtype = ACHIEVEMENT_TYPE.FRIEND_INVITE;
		    AchievementManager.GetSharedInstance().m_FriendInviteType.Add(this);
		    break;
		case "Explore":
		    acheivementtype = ACHIEVEMENT_TYPE.EXPLORE;
		    AchievementManager.GetSharedInstance().m_ExploreType.Add(this);		
		    break;
		case "Expand":
		    acheivementtype = ACHIEVEMENT_TYPE.EXPAND;
		    AchievementManager.GetSharedInstance().m_ExpandType.Add(this);
		    break;	
		case "Crew State":
		    acheivementtype = ACHIEVEMENT_TYPE.CREW;
		    AchievementManager.GetSharedInstance().m_CrewType.Add(this);
		    break;
		case "Probes":
		    acheivementtype = ACHIEVEMENT_TYPE.PROBE;
		    AchievementManager.GetSharedInstance().m_ProbeType.Add(this);
		    break;
		case "Officer State":
		    acheivementtype = ACHIEVEMENT_TYPE.OFFICER;
		    AchievementManager.GetSharedInstance().m_OfficerType.Add(this);		
		    break;
		case "MiniGame":
		    acheivementtype = ACHIEVEMENT_TYPE.MINIGAME;
		    AchievementManager.GetSharedInstance().m_MiniGameType.Add(this);
		    break;		
		case "Send Gift":
		    acheivementtype = ACHIEVEMENT_TYPE.SEND_GIFT;
		    AchievementManager.GetSharedInstance().m_SendGiftType.Add(this);
		    break;
		case "PlayerLevelUp":
		    acheivementtype = ACHIEVEMENT_TYPE.PLAYER_LEVEL_UP;
		    AchievementManager.GetSharedInstance().m_PlayerLevelUpType.Add(this);
		    break;
		case "DailyBonus":
		    acheivementtype = ACHIEVEMENT_TYPE.DAILY_BONUS;
		    AchievementManager.GetSharedInstance().m_DailyBonusType.Add(this);
		    break;
		case "Win Battle":
		    acheivementtype = ACHIEVEMENT_TYPE.WIN_BATTLE;
		    AchievementManager.GetSharedInstance().m_WinBattleType.Add(this);
		    break;
		case "Lose Battle":
		    acheivementtype = ACHIEVEMENT_TYPE.LOSE_BATTLE;
		    AchievementManager.GetSharedInstance().m_LoseBattleType.Add(this);
		    break;
		case "Ship State":
		    acheivementtype = ACHIEVEMENT_TYPE.SHIP_STATE;		    
		    AchievementManager.GetSharedInstance().m_ShipStateType.Add(this);
		    break;
		// An unrecognised type string is not added to any type collection, so the manager's
		// per-type collections never see this achievement.
		default:
		    acheivementtype = ACHIEVEMENT_TYPE.UNKNOWN;
		    break;
		}
		
		// Unlike the type switch, the sub-type and currency switches only set the enum and
		// register nothing with the manager.
		string subTypeString = loadData["acheivementsubtype"].ToString();
		switch (subTypeString)
		{
		case "Collect":
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.COLLECT;
		    break;
		case "Destroy":
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.DESTROY;
		    break;
		case "Explore System":
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.EXPLORE_SYSTEM;
		    break;
		case "Purchase":
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.PURCHASE;
		    break;
		case "Sick State":
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.TYPE_SICK;
		    break;
		case "Battle Time":
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.BATTLE_TIME;
		    break;
		case "Repair":
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.REPAIR;
		    break;
		default:
		    acheivementsubtype = ACHIEVEMENT_SUB_TYPE.UNKNOWN;
		    break;
		}
		
		string currencyTypeString = loadData["acheivementcurrencytype"].ToString();
		switch (currencyTypeString)
		{
		case "Combat":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.COMBAT;
		    break;
		case "Command":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.COMMAND;
		    break;
		case "Diplomacy":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.DIPLOMACY;
		    break;
		case "Engineering":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.ENGINEERING;
		    break;
		case "Power":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.POWER;
		    break;
		case "Research":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.RESEARCH;
		    break;
		case "Science":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.SCIENCE;
		    break;	
		case "Fleet Badges":
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES;
		    break;
		default:
		    acheivementcurrencytype = ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN;
		    break;
		}
		
		// The key is this achievement's code, so progress from the session attaches only when the
		// codes match exactly.
		if (SessionManager.SharedInstance().GetAchievementsDetails().ContainsKey(code))
		{
		    // The stored entry is cast to a Hashtable, and its "CompletedPercentage" must parse as
		    // an integer, or int.Parse throws.
		    achievementCompletionPercentage = int.Parse(((Hashtable)SessionManager.SharedInstance().GetAchievementsDetails()[code])["CompletedPercentage"].ToString());
		
		    // Only exactly 100 counts as complete. For example, 99 adds nothing, and the
		    // achievementComplete flag is not set here.
		    if (achievementCompletionPercentage == 100)
		    {
                AchievementManager.GetSharedInstance().m_CompletedAchievements.Add(this);
		    }
		}
    }

    /// <summary>
    /// Returns the same display string the constructor matches, so feeding the result back into the
    /// data gives the same enum.
    /// </summary>
    static public string AchievementTypeToString (ACHIEVEMENT_TYPE _type)
    {
        switch (_type)
        {
            case ACHIEVEMENT_TYPE.ROOM:
                {
                    return "Room State";
                }
            case ACHIEVEMENT_TYPE.CURRENCY_AMOUNT:
                {
                    return "CurrencyAmount";
                }
            case ACHIEVEMENT_TYPE.FRIEND_INVITE:
                {
                    return "Invite Friends";
                }
            case ACHIEVEMENT_TYPE.EXPLORE:
                {
                    return "Explore";
                }
            case ACHIEVEMENT_TYPE.EXPAND:
                {
                    return "Expand";
                }
            case ACHIEVEMENT_TYPE.CREW:
                {
                    return "Crew State";
                }
            case ACHIEVEMENT_TYPE.PROBE:
                {
                    return "Probes";
                }
            case ACHIEVEMENT_TYPE.OFFICER:
                {
                    return "Officer State";
                }
            case ACHIEVEMENT_TYPE.MINIGAME:
                {
                    return "MiniGame";
                }
            case ACHIEVEMENT_TYPE.SEND_GIFT:
                {
                    return "Send Gift";
                }
            case ACHIEVEMENT_TYPE.PLAYER_LEVEL_UP:
                {
                    return "PlayerLevelUp";
                }
            case ACHIEVEMENT_TYPE.DAILY_BONUS:
                {
                    return "DailyBonus";
                }
            case ACHIEVEMENT_TYPE.WIN_BATTLE:
                {
                    return "Win Battle";
                }
            case ACHIEVEMENT_TYPE.LOSE_BATTLE:
                {
                    return "Lose Battle";
                }
            case ACHIEVEMENT_TYPE.SHIP_STATE:
                {
                    return "Ship State";
                }
            // UNKNOWN and any value without a case of its own return string.Empty rather than a
            // display name.
            case ACHIEVEMENT_TYPE.UNKNOWN:
            default:
                {
                    return string.Empty;
                }
        }
    }

    /// <summary>
    /// Inverse of the constructor's sub-type switch; any value without a case here returns
    /// string.Empty.
    /// </summary>
    static public string AchievementSubTypeToString (ACHIEVEMENT_SUB_TYPE _type)
    {
        switch (_type)
        {
            case ACHIEVEMENT_SUB_TYPE.COLLECT:
                {
                    return "Collect";
                }
            case ACHIEVEMENT_SUB_TYPE.DESTROY:
                {
                    return "Destroy";
                }
            case ACHIEVEMENT_SUB_TYPE.EXPLORE_SYSTEM:
                {
                    return "Explore System";
                }
            case ACHIEVEMENT_SUB_TYPE.PURCHASE:
                {
                    return "Purchase";
                }
            case ACHIEVEMENT_SUB_TYPE.TYPE_SICK:
                {
                    return "Sick State";
                }
            case ACHIEVEMENT_SUB_TYPE.REPAIR:
                {
                    return "Repair";
                }
            case ACHIEVEMENT_SUB_TYPE.UNKNOWN:
            default:
                {
                    return string.Empty;
                }
        }
    }

    /// <summary>
    /// Inverse of the constructor's currency switch; any value without a case here returns
    /// string.Empty.
    /// </summary>
    static public string AchievementCurrencyTypeToString (ACHIEVEMENT_CURRENCY_TYPE _type)
    {
        switch (_type)
        {
            case ACHIEVEMENT_CURRENCY_TYPE.COMBAT:
                {
                    return "Combat";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.COMMAND:
                {
                    return "Command";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.DIPLOMACY:
                {
                    return "Diplomacy";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.ENGINEERING:
                {
                    return "Engineering";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.POWER:
                {
                    return "Power";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.RESEARCH:
                {
                    return "Research";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.SCIENCE:
                {
                    return "Science";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES:
                {
                    return "Fleet Badges";
                }
            case ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN:
            default:
                {
                    return string.Empty;
                }
        }
    }

    /// <summary>
    /// The body is empty, so calling it changes neither this object nor the manager collections it
    /// was added to.
    /// </summary>
    public void Destroy ()
    {
    }
}
