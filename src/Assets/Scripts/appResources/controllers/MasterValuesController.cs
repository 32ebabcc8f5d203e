/*
 * Reads typed settings out of the shared master-values hashtable held by MainDriver, through one
 * lazily created shared instance. Most getters look the table up again on each call, check that
 * the table and its key exist, and otherwise fall back to a default: 0 for discounts and bonuses,
 * an empty string for links and messages, built-in text for PvP messages, and 1 for the arena
 * repair cost. Every percentage getter parses the stored value's text as a float and floors it at
 * zero. Flags are true only when the stored text is exactly "1".
 */
using UnityEngine;

/// <summary>
/// This Class Has Code to fetch the values for Specific Keys in the MasterValues Global Hash
/// </summary>
public class MasterValuesController
{
    public MasterValuesController()
    {
    }

    /// <summary>
    /// Backing field for GetSharedInstance; it stays null until the first call creates the
    /// instance.
    /// </summary>
    private static MasterValuesController m_Instance = null;

    void Start()
    {
        
    }

    /// <summary>
    /// Creates the instance on the first call and returns that same object afterwards; the getters
    /// keep no state of their own and read everything from MainDriver.
    /// </summary>
    public static MasterValuesController GetSharedInstance()
    {
        if (m_Instance == null)
        {
            m_Instance = new MasterValuesController();
        }

        return m_Instance;
    }


    /// <summary>
    /// Returns the value under commandPurchaseDiscount, or 0 when the table or key is absent. Zero
    /// or negative values are clamped to 0, so a stored "-5" returns 0 and "15" returns 15. The
    /// float getters below follow the same pattern, each with its own key.
    /// </summary>
    public float GetCommandPurchaseBonusPercentageFromMasterValues()
    {
        float commandDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("commandPurchaseDiscount"))
        {
            // The stored value goes through ToString before parsing, so the table may hold either
            // a number or a string; text that float.Parse cannot read makes it throw a
            // FormatException.
            commandDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["commandPurchaseDiscount"]).ToString());
            if (commandDiscount <= 0.0f)
            {
                commandDiscount = 0.0f;
            }
        }
        return commandDiscount;
    }

    public float GetResearchPurchaseBonusPercentageFromMasterValues()
    {
        float researchDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("researchPurchaseDiscount"))
        {
            researchDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["researchPurchaseDiscount"]).ToString());
            if (researchDiscount <= 0.0f)
            {
                researchDiscount = 0.0f;
            }
        }
        return researchDiscount;
    }

    public float GetPowerPurchaseBonusPercentageFromMasterValues()
    {
        float powerDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("powerPurchaseDiscount"))
        {
            powerDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["powerPurchaseDiscount"]).ToString());
            if (powerDiscount <= 0.0f)
            {
                powerDiscount = 0.0f;
            }
        }
        return powerDiscount;
    }

    public float GetFleetBadgePurchaseBonusPercentageFromMasterValues()
    {
        float fleetBadgeDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("fleetBadgePurchaseDiscount"))
        {
            fleetBadgeDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["fleetBadgePurchaseDiscount"]).ToString());
            if (fleetBadgeDiscount <= 0.0f)
            {
                fleetBadgeDiscount = 0.0f;
            }
        }
        return fleetBadgeDiscount;
    }

    /// <summary>
    /// The key read here is inAppPurchaseDiscount.
    /// </summary>
    public float GetDilithiumPurchaseBonusPercentageFromMasterValues()
    {
        float dilithiumPurchaseDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("inAppPurchaseDiscount"))
        {
            dilithiumPurchaseDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["inAppPurchaseDiscount"]).ToString());
            if (dilithiumPurchaseDiscount <= 0.0f)
            {
                dilithiumPurchaseDiscount = 0.0f;
            }
        }
        return dilithiumPurchaseDiscount;

    }

    /// <summary>
    /// Premium and non-premium rooms use separate keys, premiumRoomsDiscount here and
    /// nonPremiumRoomsDiscount in the next getter.
    /// </summary>
    public float GetRoomPurchaseDiscountPercentageForPremiumRoomsFromMasterValues()
    {
        float roomPurchaseDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("premiumRoomsDiscount"))
        {
            roomPurchaseDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["premiumRoomsDiscount"]).ToString());
            if (roomPurchaseDiscount <= 0.0f)
            {
                roomPurchaseDiscount = 0.0f;
            }
        }
        return roomPurchaseDiscount;

    }

    public float GetRoomPurchaseDiscountPercentageForNonPremiumRoomsFromMasterValues()
    {
        float roomPurchaseDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("nonPremiumRoomsDiscount"))
        {
            roomPurchaseDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["nonPremiumRoomsDiscount"]).ToString());
            if (roomPurchaseDiscount <= 0.0f)
            {
                roomPurchaseDiscount = 0.0f;
            }
        }
        return roomPurchaseDiscount;

    }

    /// <summary>
    /// Reads the bonus under roomsBonus with the same absent-means-0 and negative-means-0 rules.
    /// </summary>
    public float GetRoomBonusPercentageFromMasterValues()
    {
        float roomBonus = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("roomsBonus"))
        {
            roomBonus = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["roomsBonus"]).ToString());
            if (roomBonus <= 0.0f)
            {
                roomBonus = 0.0f;
            }
        }
        return roomBonus;
    }

    public float GetExplorationSystemDiscountPercentageFromMasterValues()
    {
        float explorationSystemDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("explorationSystemsDiscount"))
        {
            explorationSystemDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["explorationSystemsDiscount"]).ToString());
            if (explorationSystemDiscount <= 0.0f)
            {
                explorationSystemDiscount = 0.0f;
            }
        }
        return explorationSystemDiscount;
    }

    public float GetSectorExplorationDiscountPercentageFromMasterValues()
    {
        float sectorExplorationDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("sectorExploreDiscount"))
        {
            sectorExplorationDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["sectorExploreDiscount"]).ToString());
            if (sectorExplorationDiscount <= 0.0f)
            {
                sectorExplorationDiscount = 0.0f;
            }
        }
        return sectorExplorationDiscount;
    }

    public float GetVIPPurchaseDiscountPercentageFromMasterValues()
    {
        float vipPurchaseDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("vipPurchaseDiscount"))
        {
            vipPurchaseDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["vipPurchaseDiscount"]).ToString());
            if (vipPurchaseDiscount <= 0.0f)
            {
                vipPurchaseDiscount = 0.0f;
            }
        }
        return vipPurchaseDiscount;
    }

    /// <summary>
    /// The key is spelled correctly as officerPurchaseDiscount, even though the method name is not.
    /// </summary>
    public float GetOffiecrPurchaseDiscountPercentageFromMasterValues()
    {
        float officerPurchaseDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("officerPurchaseDiscount"))
        {
            officerPurchaseDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["officerPurchaseDiscount"]).ToString());
            if (officerPurchaseDiscount <= 0.0f)
            {
                officerPurchaseDiscount = 0.0f;
            }
        }
        return officerPurchaseDiscount;
    }

    public float GetShipTicketPurchaseDiscountPercentageFromMasterValues()
    {
        float shipTicketPurchaseDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("shipTicketPurchaseDiscount"))
        {
            shipTicketPurchaseDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["shipTicketPurchaseDiscount"]).ToString());
            if (shipTicketPurchaseDiscount <= 0.0f)
            {
                shipTicketPurchaseDiscount = 0.0f;
            }
        }
        return shipTicketPurchaseDiscount;
    }

    public float GetCardsPackPurchaseDiscountPercentageFromMasterValues()
    {
        float cardPackPurchaseDiscount = 0.0f;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("cardsPackPurchaseDiscount"))
        {
            cardPackPurchaseDiscount = float.Parse((MainDriver.GetSharedInstance().g_hashMasterValue["cardsPackPurchaseDiscount"]).ToString());
            if (cardPackPurchaseDiscount <= 0.0f)
            {
                cardPackPurchaseDiscount = 0.0f;
            }
        }
        return cardPackPurchaseDiscount;
    }

    /// <summary>
    /// Returns the FacebookLink text as stored, with no format check, or an empty string when it is
    /// absent.
    /// </summary>
    public string GetFBLinkURLFromMasterValues()
    {
        string fbPageURL = string.Empty;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("FacebookLink"))
        {
            fbPageURL = MainDriver.GetSharedInstance().g_hashMasterValue["FacebookLink"].ToString();
        }
        return fbPageURL;
    }

    public string GetFBStoryPostURLFromMasterValues()
    {
        string fbStoryPostURL = string.Empty;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("facebookStoryUrl"))
        {
            fbStoryPostURL = MainDriver.GetSharedInstance().g_hashMasterValue["facebookStoryUrl"].ToString();
        }
        return fbStoryPostURL;
    }

    /// <summary>
    /// Returns the VipUnlockedMessage text, or an empty string when the table or key is absent.
    /// </summary>
    public string GetVIPUnlockMessageFromMasterValues()
    {
        string vipMessage = string.Empty;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("VipUnlockedMessage"))
        {
            vipMessage = MainDriver.GetSharedInstance().g_hashMasterValue["VipUnlockedMessage"].ToString();

        }
        return vipMessage;
    }

    /// <summary>
    /// Returns the built-in victory text when the key is absent or its value holds no non-empty
    /// entry. Otherwise it returns one of the pipe-separated variants, chosen at random on each
    /// call.
    /// </summary>
    public string GetPvPVictoryMessageFromMasterValues()
    {
        string pvpVictoryMessage = "Great victory, Admiral! We’ll hope to see the same impressive battle maneuvers in the imminent war.";
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("PvP_Victory_Description"))
        {
            string msg = GetMessage(MainDriver.GetSharedInstance().g_hashMasterValue["PvP_Victory_Description"].ToString());
            if (msg != string.Empty)
            {
                pvpVictoryMessage = msg;
            }
            return pvpVictoryMessage;
        }
        return pvpVictoryMessage;
    }
    /// <summary>
    /// Works the same way as the victory message, using PvP_Defeat_Description and its own built-in
    /// fallback text.
    /// </summary>
    public string GetPvPDefeatMessageFromMasterValues()
    {
        string pvpDefeatMessage = "Build a stronger fleet to succeed. The enemy we’ll be facing is no novice.";
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("PvP_Defeat_Description"))
        {
            string msg = GetMessage(MainDriver.GetSharedInstance().g_hashMasterValue["PvP_Defeat_Description"].ToString());
            if (msg != string.Empty)
            {
                pvpDefeatMessage = msg;
            }
            return pvpDefeatMessage;
        }
        return pvpDefeatMessage;
    }

    /// <summary>
    /// Splits on '|' and drops empty pieces, then picks one piece at random. The int overload of
    /// Random.Range excludes its upper bound, so the index runs from 0 to Length-1. For example,
    /// "Well done|Nice work" gives each message an equal chance, while "" or "||" returns
    /// string.Empty.
    /// </summary>
    private string GetMessage(string _allMessages)
    {
        string messages = _allMessages;
        char[] splitterChar = { '|' };
        string[] splittedArray = messages.Split(splitterChar, System.StringSplitOptions.RemoveEmptyEntries);
        if (splittedArray != null && splittedArray.Length > 0)
        {
            int rands = UnityEngine.Random.Range(0, splittedArray.Length); // for getting random number
            return splittedArray[rands];
        }
        return string.Empty;

    }

    /// <summary>
    /// The stored value is a comma-separated list of costs, one per guild. For example, "5,10,15"
    /// with current guild 1 returns 10. The cost stays 1 when the table or key is absent.
    /// </summary>
    public int GetPvPArenaShipsRepairCost()
    {
        int cost = 1;

        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("PvPAllShipRepairCost"))
        {
            string repairCost = MainDriver.GetSharedInstance().g_hashMasterValue["PvPAllShipRepairCost"].ToString();
            char[] splitterChar = { ',' };
            string[] splittedArray = repairCost.Split(splitterChar, System.StringSplitOptions.RemoveEmptyEntries);
            if (splittedArray != null && splittedArray.Length > 0)
            {
                int guildId = SessionManager.SharedInstance().GetCurrentGuild();
                // The guild id is used directly as a zero-based index, so the list needs an entry
                // at every guild id that is in use. Empty entries are dropped by the split, which
                // shifts later entries down one position.
                cost = int.Parse(splittedArray[guildId]);
            }
        }
        return cost;
    }

    /// <summary>
    /// Reads the key spelled LIfeSpeedUpCost and parses it as an int, with no presence check or
    /// default.
    /// </summary>
    public int GetliveSpeedupCost()
    {
        int cost = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["LIfeSpeedUpCost"].ToString());
        return cost;
    }

    /// <summary>
    /// Returns true only when the stored text is exactly "1"; values such as "true" or "0", or a
    /// missing key, give false.
    /// </summary>
    public bool NeedtoGiveRewardForEveryTaskCompletionInEvents()
    {
        bool enableBattleReward = false;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("EnableBattleRewardInEvents"))
        {
            enableBattleReward = MainDriver.GetSharedInstance().g_hashMasterValue["EnableBattleRewardInEvents"].ToString() == "1";

        }
        return enableBattleReward;
    }

     /// <summary>
     /// The default is the opposite of the other flags: a missing table or key gives true. The
     /// splash screen is therefore off only when the key is present with text other than "1".
     /// </summary>
     public bool Show50thAnniversarySplashScreen()
    {
        bool enableSplashScreen = true;
        if (MainDriver.GetSharedInstance().g_hashMasterValue != null && MainDriver.GetSharedInstance().g_hashMasterValue.Contains("show50thAnniversarySplashScreen"))
        {
            enableSplashScreen = MainDriver.GetSharedInstance().g_hashMasterValue["show50thAnniversarySplashScreen"].ToString() == "1";

        }
        return enableSplashScreen;
    }

}
