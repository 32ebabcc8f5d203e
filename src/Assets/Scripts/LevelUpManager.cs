/*
 * Queues reward announcements (level ups, battle group advances, assignment completions, VIP
 * unlocks and general rewards) and plays them one at a time as full-screen popups. CheckXp,
 * CheckGuildLevel, VIPUnlocked, AssignmentCompleted and PlayCongratulations append Congratulation
 * entries to one shared list. Update, while no blocking UI is open, steps the LevelIncreasePopup
 * state machine over the head entry: it hides the other UI panels, builds a level-up banner and/or
 * a reward screen, and reveals the reward panels one by one. It then waits on timers or taps,
 * applies the resources, removes the entry and restores the panels. Event_Handler_Callback feeds
 * taps, timer expiry and HUD animation gating into the fields the state machine reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using UnityEngine;

/// <summary>
/// Implements IEventListener so Event_Handler_Callback receives the events subscribed in
/// RegisterEvents. The constructor subscribes and Destroy unsubscribes.
/// </summary>
public class LevelManager : IEventListener
{
    /// <summary>
    /// States of LevelIncreasePopup. A level-up entry runs NONE, CREATE_LEVELUP_SCREEN,
    /// LEVELUP_SCREEN_STAGE1, LEVELUP_SCREEN_STAGE2, REWARD_SCREEN_STAGE1, REWARD_SCREEN_STAGE2,
    /// DESTROY, then back to NONE. Other entries go from CREATE_CONGRATULATIONS_SCREEN straight to
    /// REWARD_SCREEN_STAGE1, because GenerateRewardScreen sets that state itself.
    /// </summary>
    public  enum EPopUpState
    {
        NONE = 0,
        CREATE_LEVELUP_SCREEN,
        CREATE_CONGRATULATIONS_SCREEN,
        LEVELUP_SCREEN_STAGE1,
        LEVELUP_SCREEN_STAGE2,
        REWARD_SCREEN_STAGE1,
        REWARD_SCREEN_STAGE2,
        DESTROY,

        COUNT
    }
    /// <summary>
    /// Reveal steps walked by IsRewardScreenAnimationOver. The switch moves Command, Power,
    /// Research, Dilithium, Crew, Xp, VIP, Other, so the step order follows the case code and not
    /// the enum values: Power is revealed before Research. None and Count are never reached by that
    /// switch.
    /// </summary>
    public enum ERewardAnimation
    {
        None = -1,

        Command = 0,
        Research,
        Power,
        Dilithium,
        Crew,
        Xp,
        VIP,
        Other,

        Count
    }
    /// <summary>
    /// Period passed to each stage timer. When TimerController reports the timer destroyed, the
    /// callback sets m_ptrITimer to null, and that null is what lets the STAGE2 states advance
    /// without a tap.
    /// </summary>
    private const float TIME_PERIOD = 3f;
    private const string str_COMMAND = "Command";
    private const string str_RESEARCH = "Research";
    private const string str_POWER = "Power";
    private const string str_FLEETBADGES = "Badges";
    private const string str_DILITHIUM = "Dilithium";
    private const string str_RANKPOINTS = "Rank Points";
    private const string str_CREW = "Crew";
    private const string str_XP = "Xp";
    private const string str_VIP = "VIP";
    /// <summary>
    /// Label of the Other reward panel that GenerateRewardScreen builds when the entry has an
    /// animPath.
    /// </summary>
    private const string str_Other = "Other";
    /// <summary>
    /// Pending announcements in FIFO order. LevelIncreasePopup always shows index 0 and removes it
    /// only in DESTROY. Entries added while a screen is open therefore wait their turn.
    /// GetCongratulationsList hands out this same list.
    /// </summary>
    private List<Congratulation> g_pszCongratulationList = new List<Congratulation>();

    /// <summary>
    /// Current state of LevelIncreasePopup. The NONE case writes it directly; every other change
    /// goes through SetPopupState.
    /// </summary>
    private EPopUpState g_ePopUpState = EPopUpState.NONE;
    /// <summary>
    /// Last state requested through SetPopupState; a repeated request for it is ignored. The direct
    /// write in the NONE case does not update it, so after DESTROY it stays NONE until the next
    /// SetPopupState call.
    /// </summary>
    private EPopUpState g_ePrevPopupState = EPopUpState.NONE;
    /// <summary>
    /// Set by EVENT_TOUCH_START in any state. It is cleared whenever a stage is left, so a tap made
    /// during one stage cannot skip the next stage at once.
    /// </summary>
    private bool m_bIsTap = false;
    /// <summary>
    /// One-shot flag: GenerateRewardScreen shows the extra message text when it is set and clears
    /// it, so it affects only the next reward screen.
    /// </summary>
    public bool m_bIsFromVideoAds = false;
    /// <summary>
    /// Timer of the current stage; null means it has expired or none was started.
    /// GenerateLevelUpScreen, LEVELUP_SCREEN_STAGE1, REWARD_SCREEN_STAGE1 and GenerateRewardScreen
    /// replace it, and only the callback nulls it.
    /// </summary>
    private Timer m_ptrITimer = null;
    /// <summary>
    /// Root of the congratulation screen. Every reward panel is its direct child, which
    /// GetRewardPanel relies on. DESTROY destroys it.
    /// </summary>
    private GameObject m_ptrRewards = null;
    /// <summary>
    /// Level-up banner; destroyed when LEVELUP_SCREEN_STAGE2 moves on, and again checked in
    /// DESTROY.
    /// </summary>
    private GameObject m_ptrLevelUpAnim = null;
    /// <summary>
    /// Congratulations heading inside the reward screen; GenerateRewardScreen moves it up or down
    /// by the number of reward panels.
    /// </summary>
    private GameObject m_ptrCongratulationsText = null;
    private GameObject m_ptrEmptryRoomPanel = null;
    /// <summary>
    /// Reward panels in creation order. The layout in GenerateRewardScreen positions them by count
    /// and by this order. DESTROY clears the list after the panels' root is destroyed.
    /// </summary>
    private List<GameObject> m_ptrRewardList = new List<GameObject>();
    /// <summary>
    /// Defaults only; Init overwrites both from master values. The rate prompt shows at levels
    /// where level &gt;= m_iMinLevelToShowRateApp and (level - min) % m_iLevelGap == 0; with 10 and
    /// 5 that is levels 10, 15, 20 and so on.
    /// </summary>
    private int m_iMinLevelToShowRateApp = 10;
    private int m_iLevelGap = 5;
    /// <summary>
    /// Name SetIconValues gives each icon, so OnCheckerAnimationCompleted can find the icon under
    /// its panel by that name.
    /// </summary>
    private string m_strRewardIcon = "RewardIcon";
    /// <summary>
    /// Head entry being shown. GenerateRewardScreen, IsRewardScreenAnimationOver and
    /// AddBonusRewards read it, and DESTROY removes it from the queue.
    /// </summary>
    private Congratulation m_eCurCongratulation;
    /// <summary>
    /// Panel names are shared by GenerateRewardScreen, which names the panels, and
    /// IsRewardScreenAnimationOver, which finds them through GetRewardPanel. A name changed in one
    /// place must match in the other, or that reveal step finds no panel.
    /// </summary>
    string m_strCommandPanelName = "CommandPanel";
    string m_strResearchPanelName = "ResearchPanel";
    string m_strPowerPanelName = "PowerPanel";
    string m_strFleetBadgePanelName = "FleetBadgesPanel";
    string m_strDilithiumPanelName = "DilithiumPanel";
    string m_strRankPointsPanelName = "RankPointsPanel";
    string m_strCrewPanelName = "CrewPanel";
    string m_strXpPanelName = "XpPanel";
    string m_strVIPPanelName = "VIPPanel";
    string m_strOtherPanelName = "OtherPanel";
    /// <summary>
    /// Gate for starting a new entry. It is false while a HUD update animation runs outside the
    /// ship tutorial. It only stops the NONE state from taking the next entry; a screen already
    /// open keeps running.
    /// </summary>
    private bool m_bEnableCongratulationAnimation = true;
    /// <summary>
    /// Atlas container used to look up officer reward frames. Destroy unloads its texture and
    /// destroys it.
    /// </summary>
    public OTSpriteAtlasCocos2D m_Container;

    private static LevelManager m_instance = null;
    /// <summary>
    /// activeSelf of each child under Camera/Anchor, stored by child index. DisablePanels(true)
    /// records it and DisablePanels(false) replays it.
    /// </summary>
    List<bool> gameObjectStatus;
    Dictionary<GameObject, bool> goState;

    /// <summary>
    /// Set true by GenerateLevelUpScreen and false by ShowRateTheApp. DESTROY calls ShowRateTheApp
    /// only while it is true, so the rate prompt can only follow a level-up screen. The local of
    /// the same name in checkLevelshoworNot is a separate variable and never changes this field.
    /// </summary>
    public bool isLevelUpScreen;
    /// <summary>
    /// True from GenerateRewardScreen until the DESTROY state clears it.
    /// </summary>
    public bool m_bIsCongratulationScreen;
    /// <summary>
    /// Init runs before RegisterEvents, so a parse failure in Init leaves no listeners registered.
    /// </summary>
    public LevelManager()
    {
        
        Init();
        RegisterEvents();
    }

    /// <summary>
    /// Returns the live queue rather than a copy, so a caller's changes change what
    /// LevelIncreasePopup shows next.
    /// </summary>
    public List<Congratulation> GetCongratulationsList()
    {
        return g_pszCongratulationList;
    }

    /// <summary>
    /// Creates the instance on first use. Its constructor parses master values, so the first call
    /// needs MainDriver's g_hashMasterValue already filled with both rate-app keys.
    /// </summary>
    public static LevelManager SharedInstance()
    {
        if (m_instance == null)
        {
            m_instance = new LevelManager();
        }
        return m_instance;
    }

    /// <summary>
    /// Reads the rate prompt threshold and level gap. int.Parse throws if either value is not an
    /// integer, and the exception leaves the constructor.
    /// </summary>
    private void Init()
    {
		m_iMinLevelToShowRateApp = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["levelLimitForAppRating"].ToString());
		m_iLevelGap = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["levelChunkForAppRating"].ToString());
    }

    /// <summary>
    /// With true, records each Anchor child's active state by index and hides every child except
    /// selectedPanel. With false, restores those states by index and clears the record. A false
    /// call needs an earlier true call, and the children must keep the same count and order in
    /// between, or the index lookup fails or the states land on the wrong objects.
    /// </summary>
    public void DisablePanels(bool disableGos, GameObject selectedPanel)
    {
        if (disableGos)
        {
            gameObjectStatus = new List<bool>();
        }
        // GameObject.Find only finds an active object, so GameUI must be active whenever this
        // runs.
        GameObject gameUI = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor").gameObject;
        for (int i = 0; i < gameUI.transform.childCount; i++)
        {
            GameObject go = gameUI.transform.GetChild(i).gameObject;
            if (disableGos)
            {
                gameObjectStatus.Add(go.activeSelf);
                // selectedPanel's state is recorded like the others, so the indexes still match on
                // restore; it is just not hidden.
                if (go != selectedPanel)
                {
                    go.SetActive(false);
                }
            }
            else
            {
                go.SetActive(gameObjectStatus[i]);

            }
        }
        // Clearing after the restore means the next true call starts a fresh record.
        if (!disableGos)
            gameObjectStatus.Clear();
    }

    /// <summary>
    /// One call advances the popup state machine by at most one step. While checkLevelshoworNot
    /// reports blocking UI, the state is frozen, but the stage timers keep running, so a STAGE2
    /// state whose timer ran out moves on as soon as the block lifts.
    /// </summary>
    public void Update()
    {
        if (!checkLevelshoworNot())
        {
            return;
        }
		LevelIncreasePopup ();
    }

    /// <summary>
    /// Shows the rate prompt at eligible levels after a level-up screen closes.
    /// </summary>
    void ShowRateTheApp()
    {
		// Cleared first, so every early return below still resets the flag.
		isLevelUpScreen = false;
        if (MainDriver.m_bisPVP)
            return;
        // Example with min 10 and gap 5: level 12 gives 2 and returns. Level 15 gives 0 and goes
        // on. Level 5 also gives 0, because (5 - 10) % 5 is 0, and is stopped only by the level
        // check below. A gap of 0 makes % throw.
        int isRateAppPopUpCanshow = (HUDdisplay.g_icurrentLevel - m_iMinLevelToShowRateApp) % m_iLevelGap;
        if (isRateAppPopUpCanshow != 0)
            return;

        if ((HUDdisplay.g_icurrentLevel >= m_iMinLevelToShowRateApp) && (isRateAppPopUpCanshow == 0))
        {
            // The panel is created once and kept on UIController; later prompts reuse it and only
            // raise the event.
            if (UIController.GetSharedInstance().g_ptrRateTheAppPanel == null)
            {
                UIController.GetSharedInstance().g_ptrRateTheAppPanel = Object.Instantiate(Resources.Load<GameObject>("UI/Panels/RateTheApp")) as GameObject;
                UIController.GetSharedInstance().g_ptrRateTheAppPanel.transform.parent = UIController.camera_nui.transform.GetChild(0);
                UIController.GetSharedInstance().g_ptrRateTheAppPanel.transform.localScale = Vector3.one;
                UIController.GetSharedInstance().g_ptrRateTheAppPanel.transform.localPosition = Vector3.zero;
            }
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_RATE_APP);


        }
    }

    /// <summary>
    /// Returns false while any officer story popup, mission popup, red alert, episode, away
    /// mission, assignment-initiate popup, mini game, assignments panel, officer info panel,
    /// officer training or LCAR action is in progress. The loops do not stop early, but one hit is
    /// enough to return false.
    /// </summary>
    bool checkLevelshoworNot()
    {
        bool isLevelUpScreen = true;
        for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
        {
            if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_StoryInfoPopUp != null)
            {
                isLevelUpScreen = false;
            }
        }

        for (int i = 0; i < MissionControl.SharedInstance().m_pszMissionList.Count; i++)
        {
            if (MissionControl.SharedInstance().m_pszMissionList[i].m_MissionPopUp != null || MissionControl.SharedInstance().m_pszMissionList[i].m_MissionSuccessPopUp != null || MissionControl.SharedInstance().m_pszMissionList[i].m_MissionFailurePopUp != null || MissionControl.SharedInstance().m_pszMissionList[i].m_MissionInfoPopUp != null)
            {
                isLevelUpScreen = false;
            }
        }
        if (RedAlertControl.SharedInstance().GetCurrentRedAlert() != null)
        {

            isLevelUpScreen = false;
        }
        if (EpisodeControl.SharedInstance().GetCurrentEpisode() != null)
        {

            isLevelUpScreen = false;
        }
        if (AwayMissionControl.SharedInstance().GetCurrentAwayMission() != null)
        {
            isLevelUpScreen = false;
        }
        if(UIController.GetSharedInstance().m_ptrIpopUp != null)
        {
            if (UIController.GetSharedInstance().m_ptrIpopUp.GetInitiateassignmentPopup() != null)
            {
                isLevelUpScreen = false;
            }
        }
        
        if (MainDriver.m_bisMiniGame)
            isLevelUpScreen = false;

        if (UIController.GetSharedInstance().m_ptrAssignmentsPanel.activeSelf)
            isLevelUpScreen = false;

        if (UIController.GetSharedInstance().m_ptrOfficersInfoPanel.activeSelf)
            isLevelUpScreen = false;

        if (RoomTrainingCompleted.g_bisOfficerTrainingRunning)
            isLevelUpScreen = false;
        if (MainMenuAction.m_bIsLCARInProgress)
            isLevelUpScreen = false;

        return isLevelUpScreen;
    }

    /// <summary>
    /// Queues a battle group advance when the current guild index has passed tempcurrentcguild and
    /// the guild's code is not yet in the reached data. Saving the achievement before queuing means
    /// a second call for the same guild finds the code and queues nothing.
    /// </summary>
    public void CheckGuildLevel()
    {
        PVP_MainDriver.GetSharedInstance().GetRankDetails();
        int rank = SessionManager.m_Instance.GetRank();
        int count = MainDriver.GetSharedInstance().Guild.Count - 1;
        int index = PVP_MainDriver.GetSharedInstance().CurrentGuild + 1;
        // The next guild index is clamped against the last Guild index.
        index = PVP_MainDriver.Clampvalue(index, count);
        int points = MainDriver.GetSharedInstance().Guild[index].RankPoints;

        string shipid = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].shipsRewards;
        Cost ButtonCost = MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].levelUpReward;
        char[] delimeter = new char[] { '-' };

        // When shipsRewards is null the whole block is skipped, so no congratulation is queued for
        // that guild.
        if (shipid != null)
        {
            // The value splits on '-' with empty parts dropped. For "a-b" or "a--b" the parts are
            // "a" and "b", and "b" is checked as the ship code. A value without '-' gives one part
            // and is not checked.
            string[] temp = shipid.Split(delimeter, System.StringSplitOptions.RemoveEmptyEntries);
            if (temp != null)
            {
                if (temp.Length > 1)
                {
                    // An already owned ship is dropped from the reward by blanking shipid.
                    if (SessionManager.SharedInstance().CheckIsShipPurchasedBasedShipCode(temp[1]))
                    {
                        shipid = string.Empty;
                    }
                }
            }
            if (PVP_MainDriver.GetSharedInstance().tempcurrentcguild < PVP_MainDriver.GetSharedInstance().CurrentGuild && (!SessionManager.SharedInstance().GetGuildsReachedData().ContainsKey(MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code)))
            {
                PVP_MainDriver.isFromPvPVictory = true;
                UIController.GetSharedInstance().PVPROOT.SetActive(false);
                List<ShipsInfo> shipsInfoList = null;
                // Empty here means either the ship was already owned or shipsRewards was empty;
                // both cases give no ship panel and no ship grant.
                if (shipid != string.Empty)
                {
                    ShipsInfo shipInfo = new ShipsInfo(HashTableRetrieval.GetHashTableFromStringCode(shipid), false, null);
                    shipsInfoList = new List<ShipsInfo>();
                    shipsInfoList.Add(shipInfo);
                }

                SessionManager.SharedInstance().SaveGuildAchievements(MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code, PVP_MainDriver.GetSharedInstance().CurrentGuild);
                Congratulation eNewCongratulation;
                eNewCongratulation = new Congratulation();
                eNewCongratulation.congratulationType = ECongratulationType.LevelUp;
                eNewCongratulation.costValues = ButtonCost;
                eNewCongratulation.shipsInfoList = shipsInfoList;
                eNewCongratulation.addResources = true;
                g_pszCongratulationList.Add(eNewCongratulation);
                // LevelManager is not a MonoBehaviour, so the coroutine is started through
                // MainDriver. The ships are granted there while the congratulation waits in the
                // queue.
                MainDriver.GetSharedInstance().StartExternalCoroutine(SaveGuildLevelUpRewards(ButtonCost, shipsInfoList, MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetSharedInstance().CurrentGuild].code));
            }
        }
    }

    /// <summary>
    /// Raises the level by one when XP has reached the current level's points threshold. XP is not
    /// reduced. Example: at level 4 with a threshold of 500 and 1200 XP, level 5 is queued. If
    /// level 5's threshold is also passed, no second level-up happens until the next
    /// EVENT_XP_INCREASED.
    /// </summary>
    public void CheckXp()
    {
        int xp = HUDdisplay.g_iXP;
        int level = HUDdisplay.g_icurrentLevel;
        Hashtable levelHashTable = HashTableRetrieval.GetHashTableFromStringCode("level" + level);
        LevelArrayStructs levelDetails = new LevelArrayStructs(levelHashTable);
        if (xp >= levelDetails.points)
        {

            // Built from the level before the increment, the same table as levelDetails, so the
            // reward shown and later added is the income of the level just completed.
            LevelArrayStructs lev = new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level" + HUDdisplay.g_icurrentLevel));
            HUDdisplay.g_icurrentLevel += 1;
            Congratulation eNewCongratulation;
            eNewCongratulation = new Congratulation();
            eNewCongratulation.congratulationType = ECongratulationType.LevelUp;
            eNewCongratulation.levelArray = lev;
            eNewCongratulation.costValues = lev.income;
            eNewCongratulation.addResources = true;
            g_pszCongratulationList.Add(eNewCongratulation);

            AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.PLAYER_LEVEL_UP,
                                                  Achievements.ACHIEVEMENT_SUB_TYPE.UNKNOWN,
                                                  Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
            Hashtable analyticsData = new Hashtable();
            // Logged after the increment, so the event carries the new level.
            analyticsData.Add("Current_level", HUDdisplay.GetCurrentLevel());
            Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Level_Up", analyticsData);
            analyticsData.Clear();
        }
    }

    /// <summary>
    /// The VIP panel is drawn from vipImagePath and labelled with vipName. No Cost values are set
    /// here.
    /// </summary>
    public void VIPUnlocked(string vip, string vipName)
    {
        Congratulation eNewCongratulation;
        eNewCongratulation = new Congratulation();
        eNewCongratulation.congratulationType = ECongratulationType.VIP_Unlocked;
        eNewCongratulation.vipImagePath = vip;
        eNewCongratulation.vipName = vipName;
        eNewCongratulation.addResources = true;
        g_pszCongratulationList.Add(eNewCongratulation);
    }

    /// <summary>
    /// Queued for the reward screen only; CREATE_CONGRATULATIONS_SCREEN skips the level-up banner.
    /// </summary>
    public void AssignmentCompleted(Cost costValues)
    {
        if (MainDriver.g_bIsShipTutorialRunning)
        {
            UIController.GetSharedInstance().DisableCollidersforTiles(false);
        }

        Congratulation eNewCongratulation;
        eNewCongratulation = new Congratulation();
        eNewCongratulation.congratulationType = ECongratulationType.AssignmentCompleted;
        eNewCongratulation.costValues = costValues;
        eNewCongratulation.addResources = true;
        g_pszCongratulationList.Add(eNewCongratulation);
    }

    /// <summary>
    /// Queues a general reward with any mix of resources, an avatar, an officer, ships and rank
    /// points. addResources decides whether DESTROY adds the Cost values to the HUD.
    /// </summary>
    public void PlayCongratulations(Cost costValues, Avatar avatarReward = null, OfficerInfo officerReward = null, List<ShipsInfo> shipInfo = null, string rankPoints = "", bool addResources = true)
    {
        Congratulation eNewCongratulation;
        eNewCongratulation = new Congratulation();
        eNewCongratulation.congratulationType = ECongratulationType.UnCategorized;
        eNewCongratulation.costValues = costValues;
        eNewCongratulation.officerReward = officerReward;
        eNewCongratulation.avatarReward = avatarReward;
        eNewCongratulation.shipsInfoList = shipInfo;
        eNewCongratulation.addResources = addResources;

        // Only a non-empty rankPoints is stored. GenerateRewardScreen draws the Rank Points panel
        // whenever the field is not null, so the default "" leaves the field at its Congratulation
        // default.
        if (rankPoints != string.Empty)
        {
            eNewCongratulation.rankPoints = rankPoints;
        }

        g_pszCongratulationList.Add(eNewCongratulation);
    }

    /// <summary>
    /// Queued as UnCategorized; in LevelIncreasePopup this takes the same
    /// CREATE_CONGRATULATIONS_SCREEN path as the MissionCompleted type.
    /// </summary>
    public void MissionCompleted(Cost costValues)
    {
        PlayCongratulations(costValues, null, null, null, string.Empty, true);
    }

    /// <summary>
    /// Shows a two-line caption prefab for the given event, independent of the queue and the state
    /// machine. An enum value without a case leaves both lines empty.
    /// </summary>
    public void PlayTextAnimation(ETextAnimType textAnimType = ETextAnimType.ProbeLaunched)
    {
        string str1 = string.Empty;
        string str2 = string.Empty;
        switch (textAnimType)
        {
            case ETextAnimType.NewEpisode:
                {
                    str1 = "New Episode";
                    str2 = string.Empty;
                }
                break;
            case ETextAnimType.NewMission:
                {
                    str1 = "New Mission";
                    str2 = string.Empty;
                }
                break;
            case ETextAnimType.RoomsDamaged:
                {
                    str1 = "Rooms";
                    str2 = "Damaged";
                }
                break;
            case ETextAnimType.TrainingSuccess:
                {
                    str1 = "training";
                    str2 = "success";
                }
                break;
            case ETextAnimType.StoryCompleted:
                {
                    str1 = "story";
                    str2 = "completed";
                }
                break;
            case ETextAnimType.ProbeLaunched:
                {
                    str1 = "probe";
                    str2 = "launched";
                }
                break;
            case ETextAnimType.MissionCompleted:
                {
                    str1 = "mission";
                    str2 = "completed";
                }
                break;
            case ETextAnimType.ExplorationCompleted:
                {
                    str1 = "exploration";
                    str2 = "completed";
                }
                break;
            case ETextAnimType.SystemComplete:
                {
                    str1 = "system";
                    str2 = "completed";
                }
                break;
            case ETextAnimType.EnemyShipDestroyed:
                {
                    str1 = "enemy ships";
                    str2 = "destroyed!";
                }
                break;
        }
        // The prefab is instantiated without a parent.
        GameObject txtProbeLunched = Object.Instantiate(Resources.Load<GameObject>("UI/Prefabs/Probe Lunched_Text")) as GameObject;
        txtProbeLunched.transform.localPosition = new Vector3(0f, -0.12f, 0f);
        txtProbeLunched.transform.FindChild("Text_Probe").GetComponent<UILabel>().text = str1.ToUpper();
        txtProbeLunched.transform.FindChild("Text_Lunched").GetComponent<UILabel>().text = str2.ToUpper();
        txtProbeLunched.transform.FindChild("Text_Probe").GetComponent<UILabel>().color = new Color32(66, 184, 242, 255);
        txtProbeLunched.transform.FindChild("Text_Lunched").GetComponent<UILabel>().color = new Color32(66, 184, 242, 255);
        // Destroyed once its animation clip has played, so the prefab needs an Animation component
        // with a clip.
        Object.Destroy(txtProbeLunched, txtProbeLunched.animation.clip.length);
    }

    /// <summary>
    /// Unsubscribes from all events and frees the officer atlas. m_instance still points at this
    /// object, so SharedInstance keeps returning it.
    /// </summary>
    public void Destroy()
    {
        UnRegisterEvents();
        if (m_Container != null)
        {
            Resources.UnloadAsset(m_Container.texture);
            OT.DestroyContainer(m_Container);
            m_Container = null;
        }
    }

    /// <summary>
    /// Runs one step of the popup state machine for the head entry; see EPopUpState for the order.
    /// </summary>
    private void LevelIncreasePopup()
    {
        switch (g_ePopUpState)
        {
            case EPopUpState.NONE:
                {
                    // A new entry starts only when the queue is not empty, no HUD animation has
                    // closed the gate, and no mini game is running.
                    if (g_pszCongratulationList.Count > 0 && m_bEnableCongratulationAnimation && !MiniGameManager.IsRunning())
                    {

                        // Peeked, not dequeued; the entry stays at index 0 until DESTROY removes
                        // it.
                        m_eCurCongratulation = g_pszCongratulationList[0];
                        if (m_eCurCongratulation.congratulationType == ECongratulationType.LevelUp)
                        {
                            // Assigned directly, not through SetPopupState, so g_ePrevPopupState
                            // keeps its NONE value from DESTROY.
                            g_ePopUpState = EPopUpState.CREATE_LEVELUP_SCREEN;
                        }
                        else if (m_eCurCongratulation.congratulationType == ECongratulationType.AssignmentCompleted)
                        {
                            g_ePopUpState = EPopUpState.CREATE_CONGRATULATIONS_SCREEN;
                        }
                        else if (m_eCurCongratulation.congratulationType == ECongratulationType.VIP_Unlocked)
                        {
                            g_ePopUpState = EPopUpState.CREATE_CONGRATULATIONS_SCREEN;
                        }
                        else if (m_eCurCongratulation.congratulationType == ECongratulationType.MissionCompleted)
                        {
                            g_ePopUpState = EPopUpState.CREATE_CONGRATULATIONS_SCREEN;
                        }
                        else if (m_eCurCongratulation.congratulationType == ECongratulationType.UnCategorized)
                        {
                            g_ePopUpState = EPopUpState.CREATE_CONGRATULATIONS_SCREEN;
                        }

                        // PopUpPanel stays active as the host of the screens; every other Anchor
                        // child is hidden until DESTROY restores them.
                        GameObject curbutton = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
                        DisablePanels(true, curbutton);

                        // Raised once per entry, when it starts.
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PLAY_CONGRATULATION_ANIMATION);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_EXPLORATION_PLANETS);
                    }
                }
                break;
            case EPopUpState.CREATE_LEVELUP_SCREEN:
                {
                    // Turns off tile and HUD colliders so the board underneath cannot be touched
                    // while the banner shows.
                    UIController.GetSharedInstance().DisableCollidersforTiles(false);
                    UIController.GetSharedInstance().SetHudColliders(false);
                    if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.OfficersScreen)
                    {
                        OfficersMenuAction.RestoreAllAvatars();
                    }
                    // An open assignment-initiate popup is closed through the popup object;
                    // otherwise DestoryAssign removes a clone by name.
                    if (UIController.GetSharedInstance().GetPopupSharedInstance().GetInitiateassignmentPopup() != null)
                    {
                        UIController.GetSharedInstance().GetPopupSharedInstance().DestroyAssignmentInitiatePopup();
                    }
                    else
                    {
                        DestoryAssign();
                    }
                    // An open popup is closed by sending the OK click event with isDirect set.
                    if (UIController.GetSharedInstance().GetPopupSharedInstance().GetCurrentPopup() != null)
                    {
                        DestroyExpansionPopups();
                    }
                    // GenerateLevelUpScreen also starts the stage timer that LEVELUP_SCREEN_STAGE1
                    // waits on.
                    GenerateLevelUpScreen();
                    SetPopupState(EPopUpState.LEVELUP_SCREEN_STAGE1);

                    // Both indexed branches apply the same tutorial settings and then hide the
                    // tutorial view. Any other index or step only advances the tutorial.
                    if (MainDriver.g_bIsShipTutorialRunning)
                    {
                        if (TutorialController.getSharedInstance().getCurrentTutorialIndex() == 15 && TutorialController.getSharedInstance().getCurrentTutorialStepCount() == 4)
                        {
                            TutorialController.getSharedInstance().shipTutorialStepsCount = 4;
                            TutorialController.getSharedInstance().shipTutorialStepsIndex = 11;
                            TutorialController.getSharedInstance().setNewChallengeTutorialCount(16);
                            TutorialController.getSharedInstance().setIsShipTutorial(true);
                            TutorialController.getSharedInstance().setIsNewChallengeTutorial(false);
                            TutorialController.getSharedInstance().setIsChallengeTutorial(false);
                            MainDriver.g_bIsIntroMissionFinished = true;
                            MainDriver.g_bIsShipTutorialRunning = true;
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                        }
                        else if (TutorialController.getSharedInstance().getCurrentTutorialIndex() == 14 && TutorialController.getSharedInstance().getCurrentTutorialStepCount() == 4)
                        {
                            TutorialController.getSharedInstance().shipTutorialStepsCount = 4;
                            TutorialController.getSharedInstance().shipTutorialStepsIndex = 11;
                            TutorialController.getSharedInstance().setNewChallengeTutorialCount(16);
                            TutorialController.getSharedInstance().setIsShipTutorial(true);
                            TutorialController.getSharedInstance().setIsNewChallengeTutorial(false);
                            TutorialController.getSharedInstance().setIsChallengeTutorial(false);
                            MainDriver.g_bIsIntroMissionFinished = true;
                            MainDriver.g_bIsShipTutorialRunning = true;
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                        }
                        else
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                        }
                    }
                }
                break;
            case EPopUpState.CREATE_CONGRATULATIONS_SCREEN:
                {
                    // Unlike the level-up path, tile and HUD colliders are not changed here.
                    if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.OfficersScreen)
                    {
                        OfficersMenuAction.RestoreAllAvatars();
                    }
                    // GenerateRewardScreen sets REWARD_SCREEN_STAGE1 itself, so this case runs
                    // once per entry.
                    GenerateRewardScreen(m_eCurCongratulation);
                }
                break;
            case EPopUpState.LEVELUP_SCREEN_STAGE1:
                {
                    // STAGE1 waits until the banner timer from GenerateLevelUpScreen has expired,
                    // then starts a second timer and moves to STAGE2. The banner therefore shows
                    // for at least TIME_PERIOD, and STAGE2 then waits for a tap or another
                    // TIME_PERIOD.
                    if (m_ptrITimer == null)
                    {
                        m_ptrITimer = TimerController.SharedInstance().AddTimer(TIME_PERIOD, Const.NOTIFICATION_TYPE.NONE, null);
                        SetPopupState(EPopUpState.LEVELUP_SCREEN_STAGE2);
						SessionManager.SharedInstance().zipAndUploadFiles();
						// A tap made during STAGE1 is dropped so it does not end STAGE2 at once.
						if (m_bIsTap)
                        {
                            m_bIsTap = false;
                        }
                    }
                }
                break;
            case EPopUpState.LEVELUP_SCREEN_STAGE2:
                {
                    // Moves on after a tap or when the timer expires, but only while no other
                    // PopUp exists. After a tap the old timer is still running;
                    // GenerateRewardScreen replaces m_ptrITimer, so that timer's expiry no longer
                    // matches and the callback ignores it.
                    if (m_bIsTap || m_ptrITimer == null)
                    {
                        if (!PopUp.g_PopupExists)
                        {
                            if (LevelUpObjects() != null)
                            {
                                Object.Destroy(LevelUpObjects());
                            }
                            // Set before GenerateRewardScreen requests the same state, so that
                            // second request is ignored by SetPopupState.
                            SetPopupState(EPopUpState.REWARD_SCREEN_STAGE1);
                            GenerateRewardScreen(m_eCurCongratulation);
                            m_bIsTap = false;
                        }
                    }
                }
                break;
            case EPopUpState.REWARD_SCREEN_STAGE1:
                {
                    // Polled every frame. Each poll advances the reveal by at most one step, so
                    // the timer below starts only after the last step.
                    if (IsRewardScreenAnimationOver())
                    {
                        SetPopupState(EPopUpState.REWARD_SCREEN_STAGE2);
                        // Replaces the timer GenerateRewardScreen started; the closing wait is
                        // measured from the end of the reveal.
                        m_ptrITimer = TimerController.SharedInstance().AddTimer(TIME_PERIOD, Const.NOTIFICATION_TYPE.NONE, null);
                        if (m_bIsTap)
                        {
                            m_bIsTap = false;
                        }
                    }
                }
                break;
            case EPopUpState.REWARD_SCREEN_STAGE2:
                {
                    // Closes on a tap or when the timer expires.
                    if (m_bIsTap || m_ptrITimer == null)
                    {
                        SetPopupState(EPopUpState.DESTROY);
                        m_bIsTap = false;
                    }
                }
                break;
            case EPopUpState.DESTROY:
                {
                    // Cleanup is guarded. An exception is logged, and the steps after the throwing
                    // line are skipped.
                    try
                    {
                        // Reset first, so the machine is back in NONE even if a later step throws.
                        // If the throw comes before the Remove below, the same entry is shown
                        // again.
                        SetPopupState(EPopUpState.NONE);
                        // The reward screen is over: the HUD's Arena (MainMenuAction.LoadPVP) and the offers may open again.
                        m_bIsCongratulationScreen = false;
                        if (LevelUpObjects() != null)
                        {
                            Object.Destroy(LevelUpObjects());
                        }
                        if (GetRewardsParent() != null)
                        {
                            Object.Destroy(GetRewardsParent());
                        }
                        // Resources are added when the screen closes, not when the entry is
                        // queued. This runs before the Remove so m_eCurCongratulation is still the
                        // shown entry.
                        AddBonusRewards();
                        g_pszCongratulationList.Remove(m_eCurCongratulation);
                        m_ptrRewardList.Clear();
                        GameObject curbutton = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
                        // Restores the panel states recorded by DisablePanels(true) in the NONE
                        // case.
                        DisablePanels(false, curbutton);

                        OfficerStory.m_bCanOfficerTakeTouch = true;
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TRIGGER_ASSIGNMENTS_AFTERLEVELUP);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CONGRATULATION_ANIMATION_COMPLETED);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_EXPLORATION_PLANETS);
						SessionManager.SharedInstance().zipAndUploadFiles();
						// isLevelUpScreen is only true after GenerateLevelUpScreen, so plain
						// reward screens never lead to the rate prompt.
						if (isLevelUpScreen)
                            ShowRateTheApp();
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log("Exception in LevelIncreasePopup " + e);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Applies the entry's Cost when addResources is set, then refreshes the score, and also the
    /// PvP user details in PvP.
    /// </summary>
    void AddBonusRewards()
    {
        if (m_eCurCongratulation.addResources)
        {
            // Passes command, research, power, badges and fleetBadges, with 0 in the fifth slot.
            // Crew and rank points shown on the reward screen are not applied here.
            HUDdisplay.ChangeCostValues(true, m_eCurCongratulation.costValues.command, m_eCurCongratulation.costValues.research, m_eCurCongratulation.costValues.power, m_eCurCongratulation.costValues.badges, 0, m_eCurCongratulation.costValues.fleetBadges);
            // XP is added only when points is positive.
            if (m_eCurCongratulation.costValues.points > 0)
            {
                HUDdisplay.g_iXP += m_eCurCongratulation.costValues.points;
            }
        }
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCORE_UPDATE);
        if (MainDriver.m_bisPVP)
        {
            PVP_MainDriver.GetSharedInstance().UpdateUserDetails();
        }
    }

    GameObject GetRewardsParent()
    {
        return m_ptrRewards;
    }
    GameObject LevelUpObjects()
    {
        return m_ptrLevelUpAnim;
    }

    /// <summary>
    /// Builds the level-up banner under the popup menu and starts the stage timer.
    /// </summary>
    void GenerateLevelUpScreen()
    {
		isLevelUpScreen = true;
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Levelup_2, 1f, false, 1, -1);
        m_ptrLevelUpAnim = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/Level Up");
        // Overwritten below by the PvP or level text, so the final label comes from that branch.
        m_ptrLevelUpAnim.transform.Find("Text-Level27").GetComponent<UILabel>().text = "Level " + HUDdisplay.GetCurrentLevel();
        m_ptrLevelUpAnim.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
        m_ptrLevelUpAnim.transform.localScale = new Vector3(1.3f, 1.56f, 1f);
        m_ptrLevelUpAnim.transform.localPosition = new Vector3(100f, 40f, 0f);

        if (ScreenResolution.g_bIsiPadResolution)
        {

            m_ptrLevelUpAnim.transform.localScale = new Vector3(1.3f, 1.2f, 1f);
            m_ptrLevelUpAnim.GetComponent<Animation>().Play("LevelUpiPad");
            m_ptrLevelUpAnim.transform.FindChild("Sprite_FBShare").transform.localPosition = new Vector3(395.6f, -270.8f, 0f);

        }
        else
        {

            m_ptrLevelUpAnim.GetComponent<Animation>().Play("LevelUp");
        }

        if (MainDriver.m_bisPVP && PVP_MainDriver.isFromPvPVictory)
        {
            // CurrentGuild is shown plus one; index 2 reads "Battle Group 3".
            m_ptrLevelUpAnim.transform.Find("Text-Level27").GetComponent<UILabel>().text = "Battle Group " + (PVP_MainDriver.GetSharedInstance().CurrentGuild + 1);
        }
        else
        {
            m_ptrLevelUpAnim.transform.Find("Text-Level27").GetComponent<UILabel>().text = "Level " + HUDdisplay.GetCurrentLevel();
        }
        // The Sprite_FBShare child is hidden during the ship tutorial and shown otherwise.
        if (MainDriver.g_bIsShipTutorialRunning)
        {
            m_ptrLevelUpAnim.transform.FindChild("Sprite_FBShare").gameObject.SetActive(false);
        }
        else {
            m_ptrLevelUpAnim.transform.FindChild("Sprite_FBShare").gameObject.SetActive(true);
        }
        // LEVELUP_SCREEN_STAGE1 stays put until this timer expires.
        m_ptrITimer = TimerController.SharedInstance().AddTimer(TIME_PERIOD, Const.NOTIFICATION_TYPE.NONE, null);
    }

    /// <summary>
    /// Grants the reward ships one per second, then raises the PvP assignment event for the guild
    /// code. Two ships give about two seconds of delay before the event; a null list raises it
    /// straight away.
    /// </summary>
    IEnumerator SaveGuildLevelUpRewards(Cost income, List<ShipsInfo> _shipsList, string guildCode)
    {
        if (_shipsList != null)
        {
            for (int i = 0; i < _shipsList.Count; i++)
            {
                // The wait comes before each grant, so the first ship also arrives after one
                // second.
                yield return new WaitForSeconds(1f);
                SessionManager.SharedInstance().AddSelectedship(_shipsList[i]);
                if (MainDriver.m_bisPVP)
                {
                    PVP_MainDriver.GetSharedInstance().m_ShipSelection.CreateNewShip(_shipsList[i].code, _shipsList[i].uniqueID);
                }
                SessionManager.SharedInstance().AddShipAfterPurchase(_shipsList[i], string.Empty);
            }
        }
        //TriggerAssignment locally
        Hashtable assignmentData = new Hashtable();
        // The assignment event carries the guild code and the advance-guild type.
        assignmentData.Add("code", guildCode);
        assignmentData.Add("assignType", AssignmentManager.ASSIGNMENT_TYPE.A_ADVANCE_GUILD);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_PVPASSIGNMENT, assignmentData);
    }

    /// <summary>
    /// Parents a reward icon to its panel, sizes it and hides it until its reveal step. Callers
    /// that call SetActive(true) afterwards (badges, rank points, officers, ships) show the icon
    /// immediately.
    /// </summary>
    void SetIconValues(GameObject icon, GameObject panel)
    {
        icon.transform.parent = panel.transform;
        icon.transform.localPosition = new Vector3(2, 4, 1);

        // An animating sprite is sized through _size at 300; any other icon is scaled to 220.
        if (icon.GetComponent<OTAnimatingSprite>() != null)
        {
            icon.GetComponent<OTAnimatingSprite>()._size = new Vector3(300, 300, 0);
        }
        else
        {
            icon.transform.localScale = new Vector3(220, 220, 2);
        }
        // Only the root's layer is set; the officer code sets its child's layer separately for
        // that reason.
        icon.layer = LayerMask.NameToLayer("NGUI");
        // OnCheckerAnimationCompleted finds the icon by this name.
        icon.name = m_strRewardIcon;
        icon.SetActive(false);
        if (icon.GetComponent<SpriteRenderer>() != null)
        {
            icon.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        }
    }

    /// <summary>
    /// Creates a reward panel under m_ptrRewards, so m_ptrRewards must already exist. The label
    /// text stays hidden until the checker reveal or until the caller shows it.
    /// </summary>
    GameObject GenerateRewardPanel(string panelName, string rewardName)
    {
        GameObject panel = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Reward");
        panel.transform.Find("Text_Count").GetComponent<UILabel>().text = rewardName;
        panel.transform.Find("Text_Count").gameObject.SetActive(false);
        panel.transform.parent = m_ptrRewards.transform;
        panel.transform.localPosition = Vector3.zero;
        // GetRewardPanel finds the panel by this name.
        panel.name = panelName;
        panel.transform.localScale = new Vector3(0.6f, 0.6f, 0.7f);
        return panel;
    }

    /// <summary>
    /// Closes the current popup by raising the OK click event with isDirect set to true.
    /// </summary>
    void DestroyExpansionPopups()
    {
        Hashtable popupData = new Hashtable();
        bool isDirect = true;
        popupData.Add("isDirect", isDirect);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_POPUPPANEL_CLICKOK, popupData);
    }

    /// <summary>
    /// Removes the first assignment-initiate clone found under the centre anchor, if any.
    /// </summary>
    void DestoryAssign()
    {
        GameObject go = UIController.GetSharedInstance().ptrUIGameObject.transform.FindChild("Camera/Anchor/PopUpPanel/Anchor - Center").gameObject;
        if (go.transform.FindChild("AssignmentInitiatePopup(Clone)") != null)
        {
            Object.Destroy(go.transform.FindChild("AssignmentInitiatePopup(Clone)").gameObject);
        }
    }

    /// <summary>
    /// Reports whether an assignment-initiate clone is under the centre anchor; it finds only
    /// objects that still carry Unity's default "(Clone)" name.
    /// </summary>
    public bool ChkAssignmentsPopup()
    {
        GameObject go = UIController.GetSharedInstance().ptrUIGameObject.transform.FindChild("Camera/Anchor/PopUpPanel/Anchor - Center").gameObject;
        if (go.transform.FindChild("AssignmentInitiatePopup(Clone)") != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reports whether a congratulation screen clone is under the centre anchor, matched by its
    /// default "(Clone)" name.
    /// </summary>
    public bool ChkCongratulations()
    {
        GameObject go = UIController.GetSharedInstance().ptrUIGameObject.transform.FindChild("Camera/Anchor/PopUpPanel/Anchor - Center").gameObject;
        if (go.transform.FindChild("CongratulationScreen(Clone)") != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds the reward screen for one entry: one panel per non-zero Cost field, then VIP,
    /// officer, avatar, other, rank points and ship panels, then lays them out. It also sets
    /// REWARD_SCREEN_STAGE1 and starts a timer.
    /// </summary>
    void GenerateRewardScreen(Congratulation _curCongratulation)
    {
        // Any popup still on display is destroyed so it cannot sit over the reward screen.
        if (UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrPopupdisplay != null)
        {
            GameObject.Destroy(UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrPopupdisplay);
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrPopupdisplay = null;
        }
        m_bIsCongratulationScreen = true;
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_XPGain_Sample, 1f, false, 1, -1);
        Cost rewardCost = _curCongratulation.costValues;

        if (MainDriver.g_bIsShipTutorialRunning)
        {
            UIController.GetSharedInstance().DisableCollidersforTiles(false);
        }

        Color32 yellow = new Color32(255, 255, 0, 255);
        Color32 blue = new Color32(71, 125, 163, 255);
        Color32 red = new Color32(255, 0, 0, 255);
        Color32 orange = new Color32(215, 137, 0, 255);
        Color32 purple = new Color32(196, 90, 156, 255);
        Color32 rankPointsColor = new Color32(0, 116, 179, 255);

        // Both paths rely on this: CREATE_CONGRATULATIONS_SCREEN reaches the reveal stage only
        // through this call.
        SetPopupState(EPopUpState.REWARD_SCREEN_STAGE1);
        // Replaced when the reveal ends in REWARD_SCREEN_STAGE1.
        m_ptrITimer = TimerController.SharedInstance().AddTimer(TIME_PERIOD, Const.NOTIFICATION_TYPE.NONE, null);
        m_ptrRewards = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/CongratulationScreen");
        m_ptrRewards.transform.position = Vector3.zero;
        m_ptrRewards.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
        m_ptrRewards.transform.localScale = Vector3.one;
        if (ScreenResolution.g_bIsiPadResolution)
        {
            m_ptrRewards.transform.localScale = new Vector3(1f, 0.8f, 1f);
        }
        m_ptrCongratulationsText = m_ptrRewards.transform.FindChild("Congratulations").gameObject;
        // The flag is cleared here, so only one screen shows the message.
        if (m_bIsFromVideoAds)
        {
            m_bIsFromVideoAds = false;
            m_ptrRewards.transform.FindChild("Congratulations/Text_Message").gameObject.SetActive(true);
            UILabel txt = m_ptrRewards.transform.FindChild("Congratulations/Text_Message").GetComponent<UILabel>();
            txt.text = "Thanks! You seem to have impressive lobes …for a hew-mon.";
            txt.overflowMethod = UILabel.Overflow.ResizeFreely;
            txt.fontSize = 50;
            txt.transform.localPosition = new Vector3(0f, -150f, 0f);
        }
        else
        {
            m_ptrRewards.transform.FindChild("Congratulations/Text_Message").gameObject.SetActive(false);
        }

        // Panels are added to m_ptrRewardList in this fixed order, and the layout below places
        // them in that order.
        if (rewardCost.command > 0)
        {
            GameObject panelCommand = GenerateRewardPanel(m_strCommandPanelName, "+" + rewardCost.command + " Command");
            GameObject iconCommand = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/Command");
            SetIconValues(iconCommand, panelCommand);
            SetColorOfPanel(panelCommand, yellow);
            m_ptrRewardList.Add(panelCommand);
            iconCommand.GetComponent<BoxCollider>().enabled = false;
        }

        if (rewardCost.power > 0)
        {
            GameObject panelPower = GenerateRewardPanel(m_strPowerPanelName, "+" + rewardCost.power + " Power");
            GameObject iconPower = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/Power");
            SetIconValues(iconPower, panelPower);
            SetColorOfPanel(panelPower, red);
            m_ptrRewardList.Add(panelPower);
            iconPower.GetComponent<BoxCollider>().enabled = false;
        }

        if (rewardCost.research > 0)
        {
            GameObject panelResearch = GenerateRewardPanel(m_strResearchPanelName, "+" + rewardCost.research + " Research");
            GameObject iconResearch = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/Research");
            SetIconValues(iconResearch, panelResearch);
            SetColorOfPanel(panelResearch, blue);
            m_ptrRewardList.Add(panelResearch);
            iconResearch.GetComponent<BoxCollider>().enabled = false;
        }

        // There is no fleet badge reveal step in IsRewardScreenAnimationOver, so this icon and its
        // label are shown at once.
        if (rewardCost.fleetBadges > 0)
        {
            GameObject panelBadges = GenerateRewardPanel(m_strFleetBadgePanelName, "+" + rewardCost.fleetBadges + " Badges");
            GameObject iconBadges = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/FleetBadges");
            SetIconValues(iconBadges, panelBadges);
            SetColorOfPanel(panelBadges, orange);
            m_ptrRewardList.Add(panelBadges);
            iconBadges.SetActive(true);
            iconBadges.GetComponent<BoxCollider>().enabled = false;
            panelBadges.transform.FindChild("Text_Count").gameObject.SetActive(true);
            // The bonus applies only in a PvP battle reward outside challenge mode while the power
            // hour is running.
            if (MainDriver.m_bisPVP && PowerhourPVP.GetSharedInstance().Currentlyrunning && !PVP_MainDriver.ChallengeMode && PVP_MainDriver.GetSharedInstance().isFromBattleRewars)
            {
                // Integer math: a rewards value of 25 and 30 badges give 25 * 30 / 100 = 7 extra
                // badges. The bonus goes to the HUD now, separately from AddBonusRewards.
                int extrabadges = PowerhourPVP.GetSharedInstance().rewards * rewardCost.fleetBadges / 100;
                HUDdisplay.ChangeCostValues(true, 0, 0, 0, 0, 0, extrabadges);

                // The suffix keeps this panel's name distinct from the base fleet badge panel.
                GameObject panelBadgesPowerhour = GenerateRewardPanel(m_strFleetBadgePanelName + "PowerHour", "+" + extrabadges + " Badges");
                GameObject iconBadgesPowerhour = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/FleetBadges");
                SetIconValues(iconBadgesPowerhour, panelBadgesPowerhour);
                SetColorOfPanel(panelBadgesPowerhour, orange);
                m_ptrRewardList.Add(panelBadgesPowerhour);
                iconBadgesPowerhour.transform.localPosition = new Vector3(0, -30, 0);
                iconBadgesPowerhour.SetActive(true);
                iconBadgesPowerhour.GetComponent<BoxCollider>().enabled = false;
                panelBadgesPowerhour.transform.FindChild("Text_Count").gameObject.SetActive(true);
                CreateLabel(panelBadgesPowerhour.transform, new Vector3(0, 75, 0), Color.white, "Power Hour Bonus");
                CreateLabel(panelBadgesPowerhour.transform, new Vector3(-190, 0, 0), Color.white, "+", 60);



            }
        }

        // The Cost field badges is shown as Dilithium, and AddBonusRewards passes it in the badges
        // slot.
        if (rewardCost.badges > 0)
        {
            GameObject panelDilithium = GenerateRewardPanel(m_strDilithiumPanelName, "+" + rewardCost.badges + " Dilithium");
            GameObject iconDilithium = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/Dilithium");
            SetIconValues(iconDilithium, panelDilithium);
            SetColorOfPanel(panelDilithium, purple);
            m_ptrRewardList.Add(panelDilithium);
            iconDilithium.GetComponent<BoxCollider>().enabled = false;
        }

        // The crew panel keeps its prefab colour.
        if (rewardCost.crew > 0)
        {
            GameObject panelCrew = GenerateRewardPanel(m_strCrewPanelName, "+" + rewardCost.crew + " Crew");
            GameObject iconCrew = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/Crew");
            SetIconValues(iconCrew, panelCrew);
            m_ptrRewardList.Add(panelCrew);
        }

        if (rewardCost.points > 0)
        {
            GameObject panelXp = GenerateRewardPanel(m_strXpPanelName, "+" + rewardCost.points + " Xp");
            GameObject iconXp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/xp_new");
            SetIconValues(iconXp, panelXp);
            m_ptrRewardList.Add(panelXp);
            // This scale overrides the 220 set by SetIconValues.
            iconXp.transform.localScale = new Vector3(200, 200, 1); ;
        }

        // A VIP panel appears whenever vipImagePath is set; its icon prefab path ends in that
        // value.
        if (_curCongratulation.vipImagePath != null)
        {
            GameObject panelVIP = GenerateRewardPanel(m_strVIPPanelName, _curCongratulation.vipName);
            GameObject iconVIP = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/" + _curCongratulation.vipImagePath);
            SetIconValues(iconVIP, panelVIP);
            m_ptrRewardList.Add(panelVIP);
        }

        // The VIPStand container is created at runtime only when none exists, and reused
        // otherwise; m_Container holds it for Destroy.
        if (_curCongratulation.officerReward != null)
        {
            OT.RuntimeCreationMode(true);
            if (OT.ContainerByName("VIPStand") == null)
            {
                GameObject o = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Exploration/Prefabs/VIPStand"));
                m_Container = o.GetComponent<OTSpriteAtlasCocos2D>();

            }
            else
            {
                m_Container = OT.ContainerByName("VIPStand") as OTSpriteAtlasCocos2D;
            }
            m_Container.name = "VIPStand";
            OT.RuntimeCreationMode(false);

            GameObject panelOfficer = GenerateRewardPanel(_curCongratulation.officerReward.label, _curCongratulation.officerReward.label);
            GameObject iconOfficer = (GameObject)Object.Instantiate(Resources.Load<GameObject>("Avatars/Prefabs/VIPStand"));

            // The avatar code's frame is used when the atlas has it (GetFrameIndex is not -1);
            // otherwise the officer's own code builds the frame name.
            if (_curCongratulation.officerReward.avatarInfo != null && OT.ContainerByName("VIPStand").GetFrameIndex(_curCongratulation.officerReward.avatarInfo.code + "_o637_0") != -1)
            {
                iconOfficer.transform.GetChild(0).GetComponent<OTSprite>().frameName = _curCongratulation.officerReward.avatarInfo.code + "_o637_0";
            }
            else
            {
                iconOfficer.transform.GetChild(0).GetComponent<OTSprite>().frameName = _curCongratulation.officerReward.code + "_o637_0";
            }
            // SetIconValues sets only the root layer, so the sprite child is moved to NGUI here.
            iconOfficer.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("NGUI");
            SetIconValues(iconOfficer, panelOfficer);
            m_ptrRewardList.Add(panelOfficer);
            iconOfficer.SetActive(true);
            iconOfficer.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            iconOfficer.transform.localPosition = new Vector3(iconOfficer.transform.localPosition.x, iconOfficer.transform.localPosition.y, -5f);
            panelOfficer.transform.Find("Text_Count").gameObject.SetActive(true);
        }

        // Copies the reward avatar into the panel. The source avatar is moved to NGUI and
        // activated only for the Instantiate call, so the copy inherits both.
        if (_curCongratulation.avatarReward != null)
        {
            GameObject panelOfficer = GenerateRewardPanel(_curCongratulation.avatarReward.GetAvatarGameObject().name, _curCongratulation.avatarReward.GetAvatarGameObject().name);
            LayerMask origLayer = _curCongratulation.avatarReward.GetAvatarGameObject().layer;
            _curCongratulation.avatarReward.ChangeAvatarLayer(_curCongratulation.avatarReward.GetAvatarGameObject().transform, LayerMask.NameToLayer("NGUI"));
            _curCongratulation.avatarReward.GetAvatarGameObject().SetActive(true);
            GameObject iconOfficer = (GameObject)Object.Instantiate(_curCongratulation.avatarReward.GetAvatarGameObject());
            // The source gets its layer back and is left inactive, whatever its state before.
            _curCongratulation.avatarReward.ChangeAvatarLayer(_curCongratulation.avatarReward.GetAvatarGameObject().transform, origLayer);
            _curCongratulation.avatarReward.GetAvatarGameObject().SetActive(false);
            SetIconValues(iconOfficer, panelOfficer);
            m_ptrRewardList.Add(panelOfficer);
            iconOfficer.SetActive(true);
            iconOfficer.transform.localScale = new Vector3(3f, 3f, 3f);
            iconOfficer.transform.localPosition = new Vector3(iconOfficer.transform.localPosition.x, iconOfficer.transform.localPosition.y, -5f);
            panelOfficer.transform.Find("Text_Count").gameObject.SetActive(true);
        }

        if (_curCongratulation.animPath != null)
        {
            GameObject panelOther = GenerateRewardPanel(m_strOtherPanelName, str_Other);
            GameObject iconOther = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/" + _curCongratulation.animPath);
            SetIconValues(iconOther, panelOther);
            m_ptrRewardList.Add(panelOther);
        }

        if (_curCongratulation.rankPoints != null)
        {
            GameObject panelRankPoints = GenerateRewardPanel(m_strRankPointsPanelName, "+" + _curCongratulation.rankPoints + " Rank Points");
            GameObject iconRankPoints = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/RankPoints");
            SetIconValues(iconRankPoints, panelRankPoints);
            SetColorOfPanel(panelRankPoints, rankPointsColor);
            m_ptrRewardList.Add(panelRankPoints);
            iconRankPoints.SetActive(true);
            panelRankPoints.transform.FindChild("Text_Count").gameObject.SetActive(true);
        }
        // One panel per ship. Each is named after its label, so GetRewardPanel and the reveal
        // steps never look for ship panels.
        if (_curCongratulation.shipsInfoList != null)
        {
            for (int i = 0; i < _curCongratulation.shipsInfoList.Count; i++)
            {
                string label = _curCongratulation.shipsInfoList[i].label;
                // A rare ship gets " (Rare)" appended, a red panel and white text; the others get
                // black text.
                if (_curCongratulation.shipsInfoList[i].isRare)
                {
                    label = _curCongratulation.shipsInfoList[i].label + " (Rare)";
                }
                GameObject panelShips = GenerateRewardPanel(label, label);
                panelShips.transform.FindChild("Text_Count").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
                panelShips.transform.FindChild("Text_Count").GetComponent<UILabel>().SetDimensions(246, 56);
                GameObject shipicon = Object.Instantiate(Resources.Load<GameObject>("PVP/Prefabs/ShipSelectionItem")) as GameObject;
                // Every child of the ship item is hidden; the image loading component on the root
                // provides the picture.
                for (int j = 0; j < shipicon.transform.childCount; j++)
                {
                    shipicon.transform.GetChild(j).gameObject.SetActive(false);
                }
                // imageLinkCode is preferred; the ship code is the fallback. Either gets "_5"
                // appended.
                if (!string.IsNullOrEmpty(_curCongratulation.shipsInfoList[i].imageLinkCode))
                {
                    shipicon.GetComponent<PVPMyShipsImageLoading>().code = _curCongratulation.shipsInfoList[i].imageLinkCode + "_5";
                }
                else
                {

                    shipicon.GetComponent<PVPMyShipsImageLoading>().code = _curCongratulation.shipsInfoList[i].code + "_5";
                }
                shipicon.GetComponent<PVPMyShipsImageLoading>().BundleID = BundleDownloader.BUNDLEID.PVP_SHIPSINFO;
                SetIconValues(shipicon, panelShips);
                m_ptrRewardList.Add(panelShips);
                if (_curCongratulation.shipsInfoList[i].isRare)
                {
                    panelShips.transform.FindChild("Text_Count").GetComponent<UILabel>().color = Color.white;
                    SetColorOfPanel(panelShips, Color.red);
                }
                else
                {
                    panelShips.transform.FindChild("Text_Count").GetComponent<UILabel>().color = Color.black;
                }
                shipicon.SetActive(true);
                shipicon.transform.localScale = Vector3.one;
                panelShips.transform.Find("Text_Count").gameObject.SetActive(true);
            }
        }

        // Horizontal step between panels and vertical step between rows.
        float offset = 230.0f;
        float vOffset = 100f;
        // Three or fewer panels leave more room, so the heading sits lower.
        if (m_ptrRewardList.Count <= 3)
        {
            m_ptrCongratulationsText.transform.localPosition = new Vector3(0, -100, 0);
        }
        else
        {
            m_ptrCongratulationsText.transform.localPosition = new Vector3(0, -80, 0);
        }
        // An even count of 2 gives one row, and more than 2 gives two rows of count / 2. A count
        // of 0 takes the two-row branch, whose loop does nothing.
        if (m_ptrRewardList.Count % 2 == 0)
        {
            // Two panels: iPos -0.5 and 0.5 give x offsets of -115 and 115, at y -50.
            if (m_ptrRewardList.Count / 2 == 1)
            {
                float iPos = -0.5f;
                foreach (GameObject icon in m_ptrRewardList)
                {

                    Vector3 oPosition = icon.transform.position;
                    icon.transform.localPosition = oPosition + new Vector3(iPos * offset, -50, 0);
                    iPos += 1.0f;
                }
            }
            else
            {
                // Example with 4 panels: iPos starts at -(2 - 1) / 2 = -0.5, so the first row gets
                // x -115 and 115 at y 100 - 50 = 50. After the second panel, iterPos is 3, which
                // is more than 2, so iPos resets and the second row uses y -100 - 50 = -150.
                int iterPos = 1;
                int boost = 1;
                float iPos = -(m_ptrRewardList.Count / 2 - 1) / 2f;
                foreach (GameObject icon in m_ptrRewardList)
                {

                    Vector3 oPosition = icon.transform.position;
                    icon.transform.localPosition = oPosition + new Vector3(iPos * offset, (vOffset * boost - 50), 0);
                    iPos += 1.0f;
                    iterPos++;
                    // The reset happens once, when boost changes to -1, so any remaining panels
                    // stay in the second row.
                    if (iterPos > m_ptrRewardList.Count / 2 && boost == 1)
                    {
                        iPos = -(m_ptrRewardList.Count / 2 - 1) / 2f;
                        boost = -1;
                    }
                }
            }
        }
        else
        {
            // Odd counts form one row centred on zero. With 3 panels iPos runs -1, 0 and 1, giving
            // x -230, 0 and 230 at y -65.
            int iPos = (m_ptrRewardList.Count - 1) / 2;
            iPos = (-1) * iPos;
            foreach (GameObject icon in m_ptrRewardList)
            {
                Vector3 oPosition = icon.transform.position;
                icon.transform.localPosition = oPosition + new Vector3(iPos * offset, -65, 0);
                iPos += 1;
            }
        }

        // The PvP root is hidden so it does not show over the reward screen.
        if (MainDriver.m_bisPVP)
        {
            UIController.GetSharedInstance().PVPROOT.SetActive(false);
        }
    }
    /// <summary>
    /// Adds a free-sizing UILabel child with the given text, colour, size and font; it is used for
    /// the power hour bonus captions.
    /// </summary>
    void CreateLabel(Transform _parent, Vector3 _position, Color32 _color, string _text = "", int _fontSize = 55)
    {
        GameObject go = new GameObject();
        go.name = _text;
        go.transform.parent = _parent;
        go.AddComponent<UILabel>();
        UILabel lbl_text = go.GetComponent<UILabel>();
        lbl_text.text = _text;
        lbl_text.transform.localPosition = _position;
        lbl_text.trueTypeFont = (Font)Resources.Load("Common/Fonts/HelveticaUltra_Comp");
        lbl_text.fontSize = _fontSize;
        lbl_text.overflowMethod = UILabel.Overflow.ResizeFreely;
        lbl_text.color = _color;
    }
    /// <summary>
    /// Runs when the checker timer expires. It shows the current panel's label and icon, removes
    /// the checker, and marks the step done so the next poll moves on. m_ptrCurPanel must have
    /// Text_Count and the reward icon as children.
    /// </summary>
    void OnCheckerAnimationCompleted()
    {
        m_ptrCheckerTimer = null;
        m_ptrCurPanel.transform.Find("Text_Count").gameObject.SetActive(true);
        m_ptrCurPanel.transform.Find(m_strRewardIcon).gameObject.SetActive(true);
        Object.Destroy(m_ptrChecker);
        m_bIsCurRewardAnimationCompleted = true;
    }

    /// <summary>
    /// Puts the checker over the panel and starts a one-second timer; the callback sends its expiry
    /// to OnCheckerAnimationCompleted. Only one checker exists at a time, because each step waits
    /// for the last one.
    /// </summary>
    void GenerateCheckerAnimation(GameObject panel)
    {
        m_ptrChecker = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/Powers/Checker");
        m_ptrChecker.transform.parent = panel.transform;
        m_ptrChecker.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
        Vector3 localPos = new Vector3(2, 4, 0);
        Vector3 localScale = new Vector3(144, 150, 1);
        m_ptrChecker.transform.localPosition = localPos;
        m_ptrChecker.transform.localScale = localScale;
        m_ptrCurPanel = panel;
        m_ptrCheckerTimer = TimerController.SharedInstance().AddTimer(1, Const.NOTIFICATION_TYPE.NONE, null);
    }

    /// <summary>
    /// Reveal progress. The step resets to Command only when the Other step finishes, so the next
    /// reward screen starts from the top.
    /// </summary>
    private bool m_bIsRewardAnimationStarted = false;
    private ERewardAnimation m_eRewardAnimation = ERewardAnimation.Command;
    private Timer m_ptrCheckerTimer = null;
    private GameObject m_ptrChecker = null;
    private GameObject m_ptrCurPanel = null;
    private bool m_bIsCurRewardAnimationCompleted = false;
    /// <summary>
    /// Each call handles one step: it starts the checker once if that reward exists, or marks the
    /// step done at once if not. A done step advances to the next. Example with only power and XP:
    /// Command, Power (1 s), Research, Dilithium, Crew, Xp (1 s), VIP and Other pass one per call,
    /// and then true is returned.
    /// </summary>
    bool IsRewardScreenAnimationOver()
    {
        bool bIsRewardAnimationOver = false;
        switch (m_eRewardAnimation)
        {
            case ERewardAnimation.Command:
                {
                    GameObject curPanel = GetRewardPanel(m_strCommandPanelName);
                    if (m_eCurCongratulation.costValues.command > 0)
                    {
                        // The started flag keeps the checker from being created again on later
                        // polls of the same step.
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }
                    else
                    {
                        // A missing reward passes its step on the same call.
                        m_bIsCurRewardAnimationCompleted = true;
                    }

                    // Setting the flag back to true below keeps it true for the next step. The VIP
                    // and Other steps rely on that, because they have no else branch when their
                    // panel is missing.
                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        m_eRewardAnimation = ERewardAnimation.Power;
                    }
                }
                break;
            case ERewardAnimation.Power:
                {
                    GameObject curPanel = GetRewardPanel(m_strPowerPanelName);
                    // Unlike the Command step, these steps also need the panel to exist before
                    // starting a checker.
                    if (m_eCurCongratulation.costValues.power > 0 && curPanel != null)
                    {
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }
                    else
                    {
                        m_bIsCurRewardAnimationCompleted = true;
                    }

                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        m_eRewardAnimation = ERewardAnimation.Research;
                    }
                }
                break;
            case ERewardAnimation.Research:
                {
                    GameObject curPanel = GetRewardPanel(m_strResearchPanelName);
                    if (m_eCurCongratulation.costValues.research > 0 && curPanel != null)
                    {
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }
                    else
                    {
                        m_bIsCurRewardAnimationCompleted = true;
                    }

                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        m_eRewardAnimation = ERewardAnimation.Dilithium;
                    }
                }
                break;
            case ERewardAnimation.Dilithium:
                {
                    GameObject curPanel = GetRewardPanel(m_strDilithiumPanelName);
                    if (m_eCurCongratulation.costValues.badges > 0 && curPanel != null)
                    {
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }
                    else
                    {
                        m_bIsCurRewardAnimationCompleted = true;
                    }

                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        m_eRewardAnimation = ERewardAnimation.Crew;
                    }
                }
                break;
            case ERewardAnimation.Crew:
                {
                    GameObject curPanel = GetRewardPanel(m_strCrewPanelName);
                    if (m_eCurCongratulation.costValues.crew > 0 && curPanel != null)
                    {
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }
                    else
                    {
                        m_bIsCurRewardAnimationCompleted = true;
                    }

                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        m_eRewardAnimation = ERewardAnimation.Xp;
                    }
                }
                break;
            case ERewardAnimation.Xp:
                {
                    GameObject curPanel = GetRewardPanel(m_strXpPanelName);
                    if (m_eCurCongratulation.costValues.points > 0 && curPanel != null)
                    {
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }
                    else
                    {
                        m_bIsCurRewardAnimationCompleted = true;
                    }

                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        m_eRewardAnimation = ERewardAnimation.VIP;
                    }
                }
                break;
            case ERewardAnimation.VIP:
                {
                    // A VIP panel exists only for entries with vipImagePath, so this test stands
                    // in for a Cost check.
                    GameObject curPanel = GetRewardPanel(m_strVIPPanelName);
                    if (curPanel != null)
                    {
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }

                    // With no VIP panel, the flag is still true from the Xp step, so this step
                    // passes on the same call.
                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        m_eRewardAnimation = ERewardAnimation.Other;
                    }
                }
                break;
            case ERewardAnimation.Other:
                {
                    GameObject curPanel = GetRewardPanel(m_strOtherPanelName);
                    if (curPanel != null)
                    {
                        if (!m_bIsRewardAnimationStarted)
                        {
                            m_bIsRewardAnimationStarted = true;
                            m_bIsCurRewardAnimationCompleted = false;
                            GenerateCheckerAnimation(curPanel);
                        }
                    }

                    if (m_bIsCurRewardAnimationCompleted)
                    {
                        m_bIsRewardAnimationStarted = false;
                        m_bIsCurRewardAnimationCompleted = true;
                        // Reset to the first step for the next reward screen; the true return ends
                        // REWARD_SCREEN_STAGE1.
                        m_eRewardAnimation = ERewardAnimation.Command;
                        bIsRewardAnimationOver = true;
                    }
                }
                break;
        }
        return bIsRewardAnimationOver;
    }

    /// <summary>
    /// Returns the first direct child of m_ptrRewards with that name, or null. m_ptrRewards must
    /// exist.
    /// </summary>
    GameObject GetRewardPanel(string panelName)
    {
        GameObject rewardPanel = null;
        foreach (Transform child in m_ptrRewards.transform)
        {
            if (child.name == panelName)
            {
                rewardPanel = child.gameObject;
                break;
            }
        }
        return rewardPanel;
    }

    /// <summary>
    /// Tints only direct children that have a UISprite; deeper descendants and labels keep their
    /// colours.
    /// </summary>
    void SetColorOfPanel(GameObject panel, Color32 panelColor)
    {
        Transform iFStrans = panel.transform;
        foreach (Transform childtrans in iFStrans)
        {
            if (childtrans.GetComponent<UISprite>() != null)
            {
                childtrans.GetComponent<UISprite>().color = panelColor;
            }
        }
    }

    /// <summary>
    /// The resource room tile animation events handled in Event_Handler_Callback are not subscribed
    /// here, so they reach the callback only through another subscription.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_START, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_XP_INCREASED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_HUD_UPDATE_ANIMATION_COMPLETED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_END, this);
    }

    /// <summary>
    /// Mirrors RegisterEvents one for one.
    /// </summary>
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_START, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_XP_INCREASED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_HUD_UPDATE_ANIMATION_COMPLETED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_END, this);
    }

    /// <summary>
    /// A request equal to the last requested state is dropped. For example, STAGE2 sets
    /// REWARD_SCREEN_STAGE1, and GenerateRewardScreen's second request for it changes nothing.
    /// </summary>
    private void SetPopupState(EPopUpState popupState)
    {
        if (popupState == g_ePrevPopupState)
        {
            return;
        }

        g_ePrevPopupState = popupState;
        g_ePopUpState = popupState;
    }

    /// <summary>
    /// Dispatches subscribed events to the state machine fields. The timer case assumes data is a
    /// Timer.
    /// </summary>
    public void Event_Handler_Callback(EventId type, object data)
    {
        switch (type)
        {
            case EventId.EVENT_TIMER_DESTROYED:
                {
                    // The stage timer is matched first, then the checker timer, both by reference.
                    // A timer that matches neither, such as one replaced after a tap, is ignored.
                    if (m_ptrITimer != null && ((Timer)data) == m_ptrITimer)
                    {
                        m_ptrITimer = null;
                    }
                    else if (m_ptrCheckerTimer != null && ((Timer)data) == m_ptrCheckerTimer)
                    {
                        OnCheckerAnimationCompleted();
                    }
                }
                break;
            case EventId.EVENT_TOUCH_START:
                {
                    // Recorded in every state. Stage changes clear it, so a tap made before a
                    // screen opens does not skip that screen's stages.
                    m_bIsTap = true;
                }
                break;
            case EventId.EVENT_TOUCH_END:
                {

                }
                break;
            case EventId.EVENT_XP_INCREASED:
                {
                    CheckXp();
                }
                break;
            case EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED:
            case EventId.EVENT_RESOURCE_ROOM_TILE_ANIMATION_STARTED:
                {
                    // During the ship tutorial the gate stays open, so congratulations can start
                    // during HUD animations.
                    if (!MainDriver.g_bIsShipTutorialRunning)
                    {
                        m_bEnableCongratulationAnimation = false;
                    }
                }
                break;
            case EventId.EVENT_HUD_UPDATE_ANIMATION_COMPLETED:
            case EventId.EVENT_RESOURCE_ROOM_TILE_ANIMATION_COMPLETED:
                {
                    // Reopens the gate; the next NONE step may take the next entry.
                    m_bEnableCongratulationAnimation = true;
                }
                break;
            case EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY:
                {
                    // Coming from the exploration map, the main camera is limited to layer 0 (mask
                    // 1).
                    if (UIController.GetSharedInstance().GetPreviousState() == UIController.EUIState.ExplorationMap)
                    {
                        UIController.camera_main.cullingMask = 1;
                    }
                    if (UIController.GetSharedInstance().GetPopupSharedInstance().GetInitiateassignmentPopup() != null)
                    {
                        UIController.GetSharedInstance().GetPopupSharedInstance().DestroyAssignmentInitiatePopup();
                    }
                    else
                    {
                        DestoryAssign();
                    }
                    // Officer touches stay blocked until the DESTROY state sets this back to true.
                    OfficerStory.m_bCanOfficerTakeTouch = false;
                    AssignmentCompleted((Cost)data);

                    if (MainDriver.g_bIsShipTutorialRunning)
                    {
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                    }
                }
                break;
        }
    }
}
