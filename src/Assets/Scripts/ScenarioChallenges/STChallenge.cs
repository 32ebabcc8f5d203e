/*
 * Runs one challenge encounter as a state machine. The constructor picks the scenario rules,
 * splits the participants into officer and enemy lists with parallel health lists, builds the
 * scene root and enters CHALLENGE_START. SetState drives OnStateChange, which loads each phase's
 * story, music, cube manager, timers and health bars. The EVENT_STORY_COMPLETE case moves
 * CHALLENGE_START on to PAUSED, where the start overlay is shown, and ends SUCCESS or FAILURE
 * through ChallengeControl. In IN_CHALLENGE, Update ticks the cube manager, taps heal officers or
 * attack enemies, and timer and phaser events apply damage. Destroy tears the scene down and
 * reports the result to assignments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A plain IEventListener class, not a MonoBehaviour, so Unity never calls its Update by itself and
/// its coroutines have to be started through MainDriver. The constructor registers four event
/// listeners, and only Destroy removes them, so every instance must end with a call to Destroy.
/// </summary>
public class STChallenge : IEventListener
{
    // Challenge info
    private ChallengeData                       m_ChallengeInfo                  = null;
    /// <summary>
    /// Holds the single StoryFile parsed in the constructor. The four phase stories below are
    /// picked out of that file by story_id.
    /// </summary>
    private List<StoryFile>                     m_Story                          = null;
    private                                     EChallengeState m_ChallengeState = EChallengeState.NONE;
    /// <summary>
    /// Each phase story stays null when its id in ChallengeData is 0 or when no story in the file
    /// carries that id. LoadBackgroundAndCharacters then receives null for that phase.
    /// </summary>
    private StoryData                           m_ChallengeStartBehaviourStory   = null;
    private StoryData                           m_ChallengeOngoingBehaviourStory = null;
    private StoryData                           m_ChallengeSuccessBehaviourStory = null;
    private StoryData                           m_ChallengeFailureBehaviourStory = null;
    private StoryData                           m_CurrentStory                   = null;
    private StoryScene                          m_CurrentScene                   = default;
    /// <summary>
    /// Officer avatars, index-aligned with m_pszOfficerHealth. Every loop that walks one of these
    /// lists by the other's count assumes both have the same length and order. The constructor
    /// creates the list empty, and GetAllOfficersList hands out this same list object, so any
    /// caller that changes it changes this challenge's bookkeeping.
    /// </summary>
    private List<Avatar>                        m_pszChallengeCharacters         = null;
    private List<string>                        m_pszChallengeCharactersCode     = null;
    /// <summary>
    /// Current hit points per officer. They start at officersHealthPoints for 1_5_0 scenarios and
    /// at 100 otherwise. Phaser hits lower them, heals raise them up to officersHealthPoints, and
    /// SUCCESS refills them.
    /// </summary>
    private List<int>                           m_pszOfficerHealth               = null;
    private List<Avatar>                        m_pszChallengeEnemies            = null;
    private List<string>                        m_pszChallengeEnemiesCode        = null;
    /// <summary>
    /// Enemy hit points, kept in the same order as the enemy codes and avatars. In SPACE_COMBAT the
    /// constructor appends one extra entry. The crosshair attack and the wave logic read and write
    /// index 0 of this list as the health of the current target, and reset it to enemyHealthPoints
    /// for each new wave.
    /// </summary>
    private List<int>                           m_pszEnemyHealth                 = null;
    private EChallengeType                      m_ChallengeType                  = EChallengeType.SPACE_COMBAT;
    /// <summary>
    /// Overall time limit. Only the 1_4_1 branch of IN_CHALLENGE creates it, and when it expires
    /// EVENT_PLAY_FAIL_ANIM is raised once.
    /// </summary>
    private Timer                               m_ChallengeTimer                 = null;
    /// <summary>
    /// Repeating enemy attack timer. The callback creates a new timer after each expiry, so this
    /// field points at the timer now counting down, or is null once attacks have stopped.
    /// </summary>
    private Timer                               m_EnemyAttackTimer               = null;
    private Timer                               m_tutorialTimer                  = null;
    /// <summary>
    /// Started for 1.5 seconds after each crosshair shot. When it expires, the callback refreshes
    /// the big enemy health bar and counts a destroyed wave.
    /// </summary>
    private Timer                               m_SpaceFireAnimationTimer        = null;
    /// <summary>
    /// Parent of every challenge scene object. Its UIPanel makes NGUI sort the whole challenge as
    /// one panel, and destroying it removes the background, the avatar holder and everything
    /// parented beneath them.
    /// </summary>
    private GameObject                          m_ChallengeRoot                  = null;
    private GameObject                          m_Background                     = null;
    private GameObject                          m_Avatar                         = null;

    /// <summary>
    /// Tracks the attack and defense cubes that taps spend. It is created on entering IN_CHALLENGE
    /// and destroyed on SUCCESS, on FAILURE and in Destroy, so code that uses it during play checks
    /// it for null first.
    /// </summary>
    private CubeManager                         m_CubeManager                    = null;
    private int                                 m_Difficulty                     = 0;
    /// <summary>
    /// m_Scenario keeps the general reference. At most one of the two typed fields below is set,
    /// chosen by the scenario's exact runtime type. Branches throughout the class pick between the
    /// two rule sets by testing which typed field is non-null.
    /// </summary>
    private BaseScenario                        m_Scenario                       = null;
    private Scenarios_1_4_1                     m_Scenario_1_4_1                 = null;
    private Scenarios_1_5_0                     m_Scenario_1_5_0                 = null;
    public ChallengeStory                       m_ChallengeStory                 = null;
    /// <summary>
    /// The challenge menu GameObject taken from UIController when the start overlay is built. The
    /// enemy and wave count labels are later written through it, so it has to be set by the PAUSED
    /// entry before any enemy or wave can be destroyed.
    /// </summary>
    private GameObject                          m_ChallengeStartOverlay          = null;
    /// <summary>
    /// Set only by PauseChallenge and ResumeChallenge. While it is true, EVENT_FIRST taps are
    /// ignored.
    /// </summary>
    private bool                                m_bPaused                        = false;

    //Space Combat Stuff
    private int                                 m_SpaceCombatEnemyCount          = 0;
    /// <summary>
    /// Waves left and total waves in SPACE_COMBAT. Both start at ChallengeData.noOfEnemies, or at 2
    /// before the intro mission is finished, and the top label shows them as remaining/total.
    /// </summary>
    private int                                 m_SpaceCombatMaxEnemyCount       = 0;

    /// <summary>
    /// Number of unlocked attack and repair tiers, from 1 to 3. Each tier above the first lets one
    /// tap spend more cubes for one more damage or repair step. The start overlay shows one
    /// indicator per unlocked tier.
    /// </summary>
    public int                                  m_UnlockedAttackLevel            = 1;
    public int                                  m_UnlockedRepairLevel            = 1;
    private int                                 m_AttackDamageLevel              = 0;
    /// <summary>
    /// Cleared on the current challenge when a crosshair shot brings the space target's health to
    /// zero. The crosshair sprite and its collider are disabled at the same moment.
    /// </summary>
    public  bool                                m_AllowShowCrosshair             = true;

	/// <summary>
	/// Set the first time the challenge timer expires, so the fail animation event is raised no
	/// more than once.
	/// </summary>
	public bool m_ChallengeOver = false;

    /// <summary>
    /// The heal effect atlas and animation are found or created when the start story completes.
    /// Destroy unloads the atlas texture and destroys both objects.
    /// </summary>
    private OTSpriteAtlasCocos2D                m_HealEffectContainer            = null;
    private OTAnimation                         m_HealEffectAnimation            = null;

    /// <summary>
    /// Builds the whole challenge from ChallengeData, the participant codes, a difficulty and an
    /// optional scenario, and ends in CHALLENGE_START. Codes in _Characters that start with "oc110"
    /// become officers and all other codes become enemies. The steps run in a fixed order because
    /// later steps read fields that earlier steps set.
    /// </summary>
    public STChallenge(ChallengeData _ChallengeInfo, List<string> _Characters, int _Difficulty, BaseScenario _Scenario)
    {
        // Listeners are registered before anything else runs. UnRegisterEvents in Destroy removes
        // the same four.
        RegisterEvents();
        m_UnlockedAttackLevel = 1;
        m_UnlockedRepairLevel = 1;

        // Before the intro mission is finished, all three attack tiers and all three repair tiers
        // are unlocked from the start.
        if (!MainDriver.g_bIsIntroMissionFinished)
        {
            m_UnlockedAttackLevel = 3;
            m_UnlockedRepairLevel = 3;
        }

        // Multi-touch is switched on for the length of the challenge. Destroy switches it off
        // again.
        InputManager.m_IsMultiTouchEnabled = true;
        m_ChallengeInfo = _ChallengeInfo;
        m_Difficulty = _Difficulty;

        // Default rules when no scenario is passed in: both combat types load a Scenarios_1_5_0
        // table, each with its own code, and the four other types share one Scenarios_1_4_1 table.
        if (_Scenario == null)
        {
            switch (m_ChallengeInfo.challengeType)
            {
                case EChallengeType.SPACE_COMBAT:
                    _Scenario = new Scenarios_1_5_0(HashTableRetrieval.GetHashTableFromStringCode("oc127-o2497"));
                    break;
                case EChallengeType.CHARACTER_COMBAT:
                    _Scenario = new Scenarios_1_5_0(HashTableRetrieval.GetHashTableFromStringCode("oc127-o2499"));
                    break;
                case EChallengeType.DIPLOMACY:
                    _Scenario = new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832"));
                    break;
                case EChallengeType.MEDICAL:
                    _Scenario = new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832"));
                    break;
                case EChallengeType.SCIENCE:
                    _Scenario = new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832"));
                    break;
                case EChallengeType.ENGINEERING:
                    _Scenario = new Scenarios_1_4_1(HashTableRetrieval.GetHashTableFromStringCode("oc111-o1832"));
                    break;
            }
        }
        m_Scenario = _Scenario;

        // The type check is an exact comparison, so only these two concrete types fill a typed
        // field. A subclass of either type would leave both typed fields null.
        if (m_Scenario.GetType() == typeof(Scenarios_1_4_1))
        {
            m_Scenario_1_4_1 = _Scenario as Scenarios_1_4_1;
            m_Scenario_1_5_0 = null;
        }
        else if (m_Scenario.GetType() == typeof(Scenarios_1_5_0))
        {
            m_Scenario_1_5_0 = _Scenario as Scenarios_1_5_0;
            m_Scenario_1_4_1 = null;
        }

        #region Scene Initialization
        #region Root Object
        m_ChallengeRoot = new GameObject("ChallengeRoot");
        // AddMissingComponent returns the existing UIPanel or adds a new one. The sorting order
        // and depth of the panel are then both set to 1.
        UIPanel tempPanel = NGUITools.AddMissingComponent<UIPanel>(m_ChallengeRoot);
        tempPanel.sortingOrder = 1;
        m_ChallengeRoot.GetComponent<UIPanel>().depth = 1;
        m_ChallengeRoot.transform.localScale = new Vector3(6.25f, 6, 1);
        m_ChallengeRoot.transform.position = new Vector3(0, 0, 0);
        #endregion

        #region Background/Avatar
        m_Background = new GameObject("Background");
        m_Background.transform.parent = m_ChallengeRoot.transform;
        m_Background.transform.localPosition = new Vector3(0, 0, 0);
        // Both holders copy the root's scale (6.25, 6, 1) as their local scale. Because they are
        // children of the root, their effective world scale is the product of the two, about
        // (39.06, 36, 1).
        m_Background.transform.localScale = m_ChallengeRoot.transform.localScale;

        // Avatars are parented under this holder. EVENT_FIRST treats a tapped object as a
        // challenge character only when its parent is this transform.
        m_Avatar = new GameObject("ChallengeAvatars");
        m_Avatar.transform.parent = m_ChallengeRoot.transform;
        m_Avatar.transform.localPosition = new Vector3(0, 0, 0);
        m_Avatar.transform.localScale = m_ChallengeRoot.transform.localScale;
        #endregion

        #region Story files and indexes
        m_Story = new List<StoryFile>();
        StoryFile storyToAdd;

        // During the intro mission, a start story file containing "sp310_1" is read as plist text
        // from Resources. Every other file is fetched through HashTableRetrieval under its name
        // with "Parse" in front.
        if (!MainDriver.g_bIsIntroMissionFinished && _ChallengeInfo.startBehaviourStory.storyFile.Contains("sp310_1"))
        {
            TextAsset handler = (TextAsset)Resources.Load<TextAsset>("Tutorial/Story/" + "sp310_1");
            Hashtable storyHash = new Hashtable();
            PListManager.ParsePListText(handler.text, ref storyHash);
            storyToAdd = new StoryFile(storyHash);

        }
        else
        {
            Debug.Log("Story: " + _ChallengeInfo.startBehaviourStory.storyFile);
            storyToAdd = new StoryFile(HashTableRetrieval.GetHashTableFromStringCode("Parse" + _ChallengeInfo.startBehaviourStory.storyFile));
        }
        m_Story.Add(storyToAdd);

        // Each of the four lookups scans every story in the file. An id of 0 means the phase has
        // no story. When several stories share an id, the last one found is kept.
        if (_ChallengeInfo.startBehaviourStoryId != 0)
        {
            for (int i = 0; i < storyToAdd.Stories.Count; ++i)
            {
                if (storyToAdd.Stories[i].story_id == _ChallengeInfo.startBehaviourStoryId)
                {
                    m_ChallengeStartBehaviourStory = storyToAdd.Stories[i];
                }
            }
        }
        else
        {
            m_ChallengeStartBehaviourStory = null;
        }

        if (_ChallengeInfo.inChallengeBehaviourStoryId != 0)
        {
            for (int i = 0; i < storyToAdd.Stories.Count; ++i)
            {
                if (storyToAdd.Stories[i].story_id == _ChallengeInfo.inChallengeBehaviourStoryId)
                {
                    m_ChallengeOngoingBehaviourStory = storyToAdd.Stories[i];
                }
            }
        }
        else
        {
            m_ChallengeOngoingBehaviourStory = null;
        }

        if (_ChallengeInfo.successBehaviourStoryId != 0)
        {
            for (int i = 0; i < storyToAdd.Stories.Count; ++i)
            {
                if (storyToAdd.Stories[i].story_id == _ChallengeInfo.successBehaviourStoryId)
                {
                    m_ChallengeSuccessBehaviourStory = storyToAdd.Stories[i];
                }
            }
        }
        else
        {
            m_ChallengeSuccessBehaviourStory = null;
        }

        if (_ChallengeInfo.failureBehaviourStoryId != 0)
        {
            for (int i = 0; i < storyToAdd.Stories.Count; ++i)
            {
                if (storyToAdd.Stories[i].story_id == _ChallengeInfo.failureBehaviourStoryId)
                {
                    m_ChallengeFailureBehaviourStory = storyToAdd.Stories[i];
                }
            }
        }
        else
        {
            m_ChallengeFailureBehaviourStory = null;
        }
        #endregion

        #region Character and enemy list
        // The two Avatar lists start empty here. This section fills only the code and health
        // lists.
        m_pszChallengeCharacters = new List<Avatar>();
        m_pszChallengeCharactersCode = new List<string>();
        m_pszOfficerHealth = new List<int>();

        m_pszChallengeEnemies = new List<Avatar>();
        m_pszChallengeEnemiesCode = new List<string>();
        m_pszEnemyHealth = new List<int>();
        // Every participant code adds one code and one health entry to the same side, which keeps
        // each code list aligned with its health list. Example with a 1_5_0 scenario: codes
        // "oc110A", "oc110B" and "X" give two officers at officersHealthPoints and one enemy at
        // enemyHealthPoints.
        for (int i = 0; i < _Characters.Count; ++i)
        {
            if (_Characters[i].StartsWith("oc110"))
            {
                m_pszChallengeCharactersCode.Add(_Characters[i]);
                if (m_Scenario_1_5_0 != null)
                {
                    m_pszOfficerHealth.Add(m_Scenario_1_5_0.officersHealthPoints);
                }
                else
                {
                    m_pszOfficerHealth.Add(100);
                }
            }
            else
            {
                m_pszChallengeEnemiesCode.Add(_Characters[i]);
                if (m_Scenario_1_5_0 != null)
                {
                    m_pszEnemyHealth.Add(m_Scenario_1_5_0.enemyHealthPoints);
                }
                else
                {
                    m_pszEnemyHealth.Add(100);
                }
            }
        }

        // temp collects the codes handed to ChallengeStory. It starts with the officer codes;
        // every type except SPACE_COMBAT then appends the enemy codes.
        List<string> temp = new List<string>(m_pszChallengeCharactersCode);
        m_ChallengeType = _ChallengeInfo.challengeType;
        switch (m_ChallengeType)
        {
            case EChallengeType.SPACE_COMBAT:
                // SPACE_COMBAT adds one health entry with no matching code. This entry holds the
                // target health that the crosshair attack and the wave counter work on.
                m_pszEnemyHealth.Add(m_Scenario_1_5_0.enemyHealthPoints);
                break;
            case EChallengeType.CHARACTER_COMBAT:
                // When _Characters supplied no enemy codes, character combat takes the challenge's
                // aliens as enemies. If the challenge lists no aliens, it uses four "Crew"
                // entries, each with one health value.
                if (m_pszChallengeEnemiesCode.Count == 0)
                {
                    if (m_ChallengeInfo.aliens.Count > 0)
                    {
                        for (int i = 0; i < m_ChallengeInfo.aliens.Count; ++i)
                        {
                            m_pszChallengeEnemiesCode.Add(m_ChallengeInfo.aliens[i]);
                            if (m_Scenario_1_5_0 != null)
                            {
                                m_pszEnemyHealth.Add(m_Scenario_1_5_0.enemyHealthPoints);
                            }
                            else
                            {
                                m_pszEnemyHealth.Add(100);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < 4; ++i)
                        {
                            m_pszChallengeEnemiesCode.Add("Crew");
                            if (m_Scenario_1_5_0 != null)
                            {
                                m_pszEnemyHealth.Add(m_Scenario_1_5_0.enemyHealthPoints);
                            }
                            else
                            {
                                m_pszEnemyHealth.Add(100);
                            }
                        }
                    }
                }

                for (int i = 0; i < m_pszChallengeEnemiesCode.Count; ++i)
                {
                    temp.Add(m_pszChallengeEnemiesCode[i]);
                }
                break;
            // The four non-combat types append the challenge's aliens at a fixed health of 100,
            // whatever scenario is in use.
            case EChallengeType.DIPLOMACY:
                if (m_ChallengeInfo.aliens.Count > 0)
                {
                    for (int i = 0; i < m_ChallengeInfo.aliens.Count; ++i)
                    {
                        m_pszChallengeEnemiesCode.Add(m_ChallengeInfo.aliens[i]);
                        m_pszEnemyHealth.Add(100);
                    }
                }

                for (int i = 0; i < m_pszChallengeEnemiesCode.Count; ++i)
                {
                    temp.Add(m_pszChallengeEnemiesCode[i]);
                }
                break;
            case EChallengeType.ENGINEERING:
                if (m_ChallengeInfo.aliens.Count > 0)
                {
                    for (int i = 0; i < m_ChallengeInfo.aliens.Count; ++i)
                    {
                        m_pszChallengeEnemiesCode.Add(m_ChallengeInfo.aliens[i]);
                        m_pszEnemyHealth.Add(100);
                    }
                }

                for (int i = 0; i < m_pszChallengeEnemiesCode.Count; ++i)
                {
                    temp.Add(m_pszChallengeEnemiesCode[i]);
                }
                break;
            case EChallengeType.SCIENCE:
                if (m_ChallengeInfo.aliens.Count > 0)
                {
                    for (int i = 0; i < m_ChallengeInfo.aliens.Count; ++i)
                    {
                        m_pszChallengeEnemiesCode.Add(m_ChallengeInfo.aliens[i]);
                        m_pszEnemyHealth.Add(100);
                    }
                }

                for (int i = 0; i < m_pszChallengeEnemiesCode.Count; ++i)
                {
                    temp.Add(m_pszChallengeEnemiesCode[i]);
                }
                break;
            case EChallengeType.MEDICAL:
                if (m_ChallengeInfo.aliens.Count > 0)
                {
                    for (int i = 0; i < m_ChallengeInfo.aliens.Count; ++i)
                    {
                        m_pszChallengeEnemiesCode.Add(m_ChallengeInfo.aliens[i]);
                        m_pszEnemyHealth.Add(100);
                    }
                }

                for (int i = 0; i < m_pszChallengeEnemiesCode.Count; ++i)
                {
                    temp.Add(m_pszChallengeEnemiesCode[i]);
                }
                break;
        }
        #endregion

        #region ChallengeCore
        // The story has to exist before SetState runs, because the CHALLENGE_START entry calls
        // into it at once. The story receives the root, the avatar and background holders, the
        // participant codes and this instance.
        m_ChallengeStory = new ChallengeStory(m_ChallengeRoot, m_Avatar, m_Background, temp, this);
        m_bPaused = false;
        SetState(EChallengeState.CHALLENGE_START);
        #endregion
        #endregion

        #region Pause dialogue and cubemanager for all characters
        // Every officer story whose avatar takes part in the challenge is paused, and its loading
        // and notification icons are hidden. Destroy shows the icons again and resumes those
        // stories.
        for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; ++i)
        {
            if (m_pszChallengeCharacters.Contains(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar))
            {
                if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon != null)
                {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon.SetActive(false);
                }
                if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon != null)
                {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon.SetActive(false);
                }
                OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].PauseStory();
            }
        }

        // For participants that have both a quick task and a loader ring, the ring is hidden and
        // the ring timer paused while the challenge runs. Destroy reverses both.
        for (int i = 0; i < m_pszChallengeCharacters.Count; ++i)
        {
            if (m_pszChallengeCharacters[i].GetQuickTask() != null && m_pszChallengeCharacters[i].GetLoaderRing() != null)
            {
                m_pszChallengeCharacters[i].GetLoaderRing().SetActive(false);
                m_pszChallengeCharacters[i].GetQuickTaskRingTimer().PauseTimer();
            }
        }
        #endregion
        #region Space Combat Things
        // These counts are set after SetState. The start overlay that reads them is only built
        // later, when the start story completes and the state moves to PAUSED.
        m_SpaceCombatMaxEnemyCount = m_ChallengeInfo.noOfEnemies;
        if(!MainDriver.g_bIsIntroMissionFinished)
        {
            m_SpaceCombatMaxEnemyCount = 2;
        }
        m_SpaceCombatEnemyCount = m_SpaceCombatMaxEnemyCount;

        #endregion
    }

    /// <summary>
    /// Removes the child named "BubbleText" from every officer and every enemy avatar. The combined
    /// list is built again on each loop pass, so the method sees the lists as they are at call
    /// time.
    /// </summary>
    public void DestroySpeechBubble()
    {
        for (int i = 0; i < GetAllChallengeCharactersList().Count; ++i)
        {
            Avatar temp = GetAllChallengeCharactersList()[i];
            Transform BubbleTransForm = temp.GetAvatarGameObject().transform.FindChild("BubbleText");
            if (BubbleTransForm != null)
            {
                Object.Destroy(BubbleTransForm.gameObject);
            }
        }
    }

    /// <summary>
    /// Tears the challenge down and reports its result. The result depends on m_ChallengeState at
    /// the time of the call: SUCCESS counts as success, and any other state is reported as failure.
    /// </summary>
    public void Destroy()
    {
        DestroySpeechBubble();
        InputManager.m_IsMultiTouchEnabled = false;
        m_ChallengeTimer = null;
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
        #region Destroy avatars
        // Individual and alien avatars were made for the challenge, so they are destroyed and
        // removed from the list. After a removal the next avatar moves into slot i, which is why
        // --i keeps it from being skipped. Every other avatar loses its health bar and is put back
        // into its earlier state outside challenge mode.
        for (int i = 0; i < m_pszChallengeCharacters.Count; ++i)
        {
            Avatar temp = m_pszChallengeCharacters[i];
            if (temp.GetAvatarRole() == EAvatarRole.INDIVIDUAL_AVATAR || temp.GetAvatarRole() == EAvatarRole.ALIEN)
            {
                temp.Destroy();
                m_pszChallengeCharacters.Remove(temp);
                --i;
            }
            else
            {
                Transform HealthBarTransForm = temp.GetAvatarGameObject().transform.FindChild("HealthBar");
                if (HealthBarTransForm != null)
                {
                    // The bar is detached before Object.Destroy because Destroy only takes effect
                    // at the end of the frame. Until then a later FindChild("HealthBar") on the
                    // avatar would still find it.
                    HealthBarTransForm.parent = null;
                    Object.Destroy(HealthBarTransForm.gameObject);
                }
                temp.RestoreToPreviousState();
                temp.SetIsAvatarInChallengeMode(false);
            }
        }
        // Enemies are handled the same way, but they stay in their list, so the officer-story
        // check below still sees them.
        for (int i = 0; i < m_pszChallengeEnemies.Count; ++i)
        {
            Avatar temp = m_pszChallengeEnemies[i];
            if (temp.GetAvatarRole() == EAvatarRole.INDIVIDUAL_AVATAR || temp.GetAvatarRole() == EAvatarRole.ALIEN)
            {
                temp.Destroy();
            }
            else
            {
                Transform HealthBarTransForm = temp.GetAvatarGameObject().transform.FindChild("HealthBar");
                if (HealthBarTransForm != null)
                {
                    HealthBarTransForm.parent = null;
                    Object.Destroy(HealthBarTransForm.gameObject);
                }
                temp.RestoreToPreviousState();
                temp.SetIsAvatarInChallengeMode(false);
            }
        }
        #endregion
        Object.Destroy(m_ChallengeRoot);
        Object.Destroy(m_ChallengeRoot);
        UIController.GetSharedInstance().SetState(UIController.EUIState.MainMenu);
        // Listeners are removed before the timer-destroyed events below are raised, so this
        // instance's own callback does not treat those timers as expirations.
        UnRegisterEvents();
        // destroy story for Challenge
        if (m_ChallengeStory != null)
        {
            m_ChallengeStory.Destroy();
            m_ChallengeStory = null;
        }

        if (m_EnemyAttackTimer != null)
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_EnemyAttackTimer);

        if (m_ChallengeTimer != null)
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_ChallengeTimer);

        // The cube manager may already be gone, because the SUCCESS and FAILURE entries destroy it
        // too. The null check keeps this step from running twice.
        if (m_CubeManager != null)
        {
            m_CubeManager.Destroy();
            m_CubeManager = null;
        }

        // Stories are resumed only for avatars still held in either list. Individual and alien
        // officers were removed from the officer list above, so their stories are not resumed
        // here.
        for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; ++i)
        {
            if (m_pszChallengeCharacters.Contains(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar) ||
                 m_pszChallengeEnemies.Contains(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_officerAvatar))
            {
                if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon != null)
                {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_LoadingIcon.SetActive(true);
                }
                if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon != null)
                {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_NotificationIcon.SetActive(true);
                }
                OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].ResumeStory();
            }
        }

        for (int i = 0; i < m_pszChallengeCharacters.Count; ++i)
        {
			if (m_pszChallengeCharacters[i].GetQuickTask() != null && m_pszChallengeCharacters[i].GetLoaderRing() != null)
			{
                m_pszChallengeCharacters[i].GetLoaderRing().SetActive(true);
				m_pszChallengeCharacters[i].GetQuickTaskRingTimer().ResumeTimer(true);
			}
		}

        // Challenge succeed or failed, trigger event
		if (m_ChallengeState == EChallengeState.SUCCESS)
		{
            // On success, two HUD sounds play and a running ship tutorial is marked as succeeded.
            // Assignment events are then raised before EVENT_CHALLENGE_COMPLETED.
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false);
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false);

            if (MainDriver.g_bIsShipTutorialRunning)
            {
                MainDriver.TutorialEpsiodeSuccess = true;
            }

			// general challenge completion
			Hashtable challengeHash = new Hashtable();
			// The success payload carries the ChallengeData, the officer list and a Success flag.
			// The failure payload further down leaves out the officer list.
			challengeHash.Add("Challenge", m_ChallengeInfo);
			challengeHash.Add("ChallengeCharacters", m_pszChallengeCharacters);
			challengeHash.Add("Success", true);
            // From the holodeck, every replay-challenge assignment is notified whatever its code.
            // Otherwise only challenge assignments whose entity code equals this challenge's code
            // are notified. The "Code" value comes from entities.code in the first case and from
            // the assignment's own code in the second.
            if (SessionManager.SharedInstance().isChallengeFromHolodeck)
            {
                for (int i = 0; i < UIController.GetSharedInstance().m_pszAssignmentsData.Count; ++i)
                {
                    if (UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.actionType == AssignmentManager.ASSIGNMENT_TYPE.A_REPLAYCHALLENGE)
                    {
                        Hashtable assignmentHash = new Hashtable();
                        assignmentHash.Add("Challenge", m_ChallengeInfo);
                        assignmentHash.Add("Code", UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.code);
                        assignmentHash.Add("Assignment", UIController.GetSharedInstance().m_pszAssignmentsData[i]);
                        assignmentHash.Add("Index", i);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_REPLAY_CHALLENGES, assignmentHash);
                    }
                }
            }
            else
            {
                for (int i = 0; i < UIController.GetSharedInstance().m_pszAssignmentsData.Count; ++i)
                {
                    if (UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.actionType == AssignmentManager.ASSIGNMENT_TYPE.A_CHALLANGES)
                    {
                        if (UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.code == m_ChallengeInfo.code)
                        {
                            Hashtable assignmentHash = new Hashtable();
                            assignmentHash.Add("Challenge", m_ChallengeInfo);
                            assignmentHash.Add("Code", UIController.GetSharedInstance().m_pszAssignmentsData[i].code);
                            assignmentHash.Add("Assignment", UIController.GetSharedInstance().m_pszAssignmentsData[i]);
                            assignmentHash.Add("Index", i);
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_CHALLENGES, assignmentHash);
                        }
                    }
                }
            }
			
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CHALLENGE_COMPLETED, challengeHash);

            // During the intro mission, while the tutorial index is below 8, both outcomes also
            // hide the UI and raise the intro challenge tutorial finished event.
            if (!MainDriver.g_bIsIntroMissionFinished && TutorialController.getSharedInstance().getCurrentTutorialIndex() < 8)
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FINISED_INTRO_CHALLENGE_TUTORIAL);
            }
             
            // Stops the looping success track that the SUCCESS entry of OnStateChange started for
            // this challenge type.
            if (SoundManager.SharedInstance.isMusicEnable)
            {
                switch (m_ChallengeType)
                {
                    case EChallengeType.CHARACTER_COMBAT:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_CharacterChallengeSuccess);
                        break;
                    case EChallengeType.DIPLOMACY:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacySuccess);
                        break;
                    case EChallengeType.ENGINEERING:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeSuccess);
                        break;
                    case EChallengeType.MEDICAL:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeSuccess);
                        break;
                    case EChallengeType.SCIENCE:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeSuccess);
                        break;
                    case EChallengeType.SPACE_COMBAT:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceChallengeSuccess);
                        break;
                }
            }
        }
        else
        {	// else, it is a failure. but to channge assignment status, just trigger for challenge replay assignment
            // On failure, a running ship tutorial is marked as failed. EVENT_CHALLENGE_COMPLETED
            // is raised first, and then only holodeck replay assignments are notified.
            if (MainDriver.g_bIsShipTutorialRunning)
            {
                MainDriver.TutorialEpsiodeSuccess = false;
            }


            Hashtable challengeHash = new Hashtable();
            challengeHash.Add("Challenge", m_ChallengeInfo);
            challengeHash.Add("Success", false);

            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CHALLENGE_COMPLETED, challengeHash);

            if(SessionManager.SharedInstance().isChallengeFromHolodeck)
            {
                for (int i = 0; i < UIController.GetSharedInstance().m_pszAssignmentsData.Count; ++i)
                {
                    if (UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.actionType == AssignmentManager.ASSIGNMENT_TYPE.A_REPLAYCHALLENGE)
                    {
                        Hashtable assignmentHash = new Hashtable();
                        assignmentHash.Add("Challenge", m_ChallengeInfo);
                        assignmentHash.Add("Code", UIController.GetSharedInstance().m_pszAssignmentsData[i].entities.code);
                        assignmentHash.Add("Assignment", UIController.GetSharedInstance().m_pszAssignmentsData[i]);
                        assignmentHash.Add("Index", i);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_ACTIONTYPE_REPLAY_CHALLENGES, assignmentHash);
                    }
                }
            }

            if (!MainDriver.g_bIsIntroMissionFinished && TutorialController.getSharedInstance().getCurrentTutorialIndex() < 8)
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FINISED_INTRO_CHALLENGE_TUTORIAL);
            }

            // Stops the looping failure track that the 1_4_1 FAILURE entry started. Character
            // combat has no failure track, so nothing is stopped for it.
            if (SoundManager.SharedInstance.isMusicEnable)
            {
                switch (m_ChallengeType)
                {
                    case EChallengeType.CHARACTER_COMBAT:
                        {
                            break;
                        }
                    case EChallengeType.DIPLOMACY:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeFailure);
                        break;
                    case EChallengeType.ENGINEERING:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeFailure);
                        break;
                    case EChallengeType.MEDICAL:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallangeFailure);
                        break;
                    case EChallengeType.SCIENCE:
                        SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeFailure);
                        break;
                    case EChallengeType.SPACE_COMBAT:
                        {
                            SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeFailure);
                            break;
                        }
                }
            }
        }



		// Unload textures from game play.
		if (m_HealEffectContainer != null)
		{
			// The atlas texture is unloaded before the container is destroyed, because the texture
			// is reached through the container.
			Resources.UnloadAsset(m_HealEffectContainer.texture);
			OT.DestroyContainer(m_HealEffectContainer);
			m_HealEffectContainer = null;
		}

		if (m_HealEffectAnimation != null)
		{
			OT.DestroyAnimation(m_HealEffectAnimation);
			m_HealEffectAnimation = null;
		}

		// Both challenge menus held by UIController are destroyed if they exist.
		if(UIController.GetSharedInstance().m_ptrChallengeMenu_1_4_0 != null)
		{
			GameObject.Destroy(UIController.GetSharedInstance().m_ptrChallengeMenu_1_4_0);
		}
		if(UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0 != null)
		{
			GameObject.Destroy(UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0);
		}
    }

    /// <summary>
    /// Turns on the collider of the enemy at index and turns off every other enemy's collider. It
    /// works on ChallengeControl's current challenge rather than this instance's fields. An index
    /// outside the list disables all enemy colliders.
    /// </summary>
    public void enableEnemiesColliders(int index)
    {
        List<Avatar> enemies = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllEnemiesList();
        for (int i = 0; i < enemies.Count; i++)
        {
            if (i !=index)
                enemies[i].GetAvatarGameObject().collider.enabled = false;
            else
                enemies[i].GetAvatarGameObject().collider.enabled = true;
        }
    }

    /// <summary>
    /// Turns every enemy collider of the current challenge back on, undoing enableEnemiesColliders.
    /// </summary>
    public void enableRemainColliders()
    {
        List<Avatar> enemies = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllEnemiesList();
        for (int i = 0; i < enemies.Count; i++)
        {
            enemies[i].GetAvatarGameObject().collider.enabled = true;
        }
    }
    /// <summary>
    /// Coroutine that asks BundleDownloader to load a sound bundle and checks once per frame, with
    /// no time limit, until the bundle is available. It then loads the bundle's sounds and plays
    /// soundId. This class is not a MonoBehaviour, so OnStateChange starts the coroutine through
    /// MainDriver.StartExternalCoroutine.
    /// </summary>
    public IEnumerator LoadAndPlaySounds(BundleDownloader.BUNDLEID bundleId, SoundManager.ALLSOUNDS soundId , bool loop )
    {
        BundleDownloader.GetSharedInstance().loadBundle(bundleId, null);
        while (BundleDownloader.GetSharedInstance().getBundle(bundleId) == null)
        {
            yield return null;
        }
        
        SoundManager.SharedInstance.loadSounds(bundleId);
        SoundManager.SharedInstance.playSound(soundId, 1.0f, loop, 1, 0);
    }
    /// <summary>
    /// The only place in this class that changes m_ChallengeState. Every call runs the entry
    /// actions in OnStateChange again, even when the new state equals the current one.
    /// </summary>
    public void SetState(EChallengeState _State)
    {
        m_ChallengeState = _State;
        OnStateChange();
    }

    /// <summary>
    /// Runs the entry actions for the current state. For CHALLENGE_START, IN_CHALLENGE, SUCCESS and
    /// 1_4_1 FAILURE it loads that phase's story without looping. The EVENT_STORY_COMPLETE case of
    /// the callback carries on from each of these states once its story finishes.
    /// </summary>
    public void OnStateChange()
    {
        switch (m_ChallengeState)
        {
            case EChallengeState.CHALLENGE_START:
                {
                    // On iPad resolutions the main camera's CameraAspectRatio component is turned
                    // on when the challenge starts.
                    if (ScreenResolution.g_bIsiPadResolution)
                    {
                        Camera.main.GetComponent<CameraAspectRatio>().enabled = true;
                    }
                    m_ChallengeStory.m_looping = false;
                    m_ChallengeStory.LoadBackgroundAndCharacters(m_ChallengeStartBehaviourStory);
                    if (PopUp.g_BackBtnTutorialPopupExists)
                    {
                        DestroySpeechBubble();
                    }

                    if (SoundManager.SharedInstance.isMusicEnable)
                    {
                        // All sounds are stopped before the intro loop for this challenge type is
                        // loaded and played, so earlier music does not overlap it.
                        SoundManager.SharedInstance.StopAllSounds();
                        switch (m_ChallengeType)
                        {
                            case EChallengeType.CHARACTER_COMBAT:
                                MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAndPlaySounds(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_CHARACTERCOMBACT, SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeIntro, true));
                                break;
                            case EChallengeType.DIPLOMACY:
                                MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAndPlaySounds(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_DIPLOMACY, SoundManager.ALLSOUNDS.ID_DiplomacyChallengeIntro, true));
                                break;
                            case EChallengeType.ENGINEERING:
                                MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAndPlaySounds(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_ENGINEERING, SoundManager.ALLSOUNDS.ID_EngineeringChallengeIntro, true));
                                break;
                            case EChallengeType.MEDICAL:
                                MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAndPlaySounds(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_MEDICAL, SoundManager.ALLSOUNDS.ID_MedicalChallengeIntro, true));
                                break;
                            case EChallengeType.SCIENCE:
                                MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAndPlaySounds(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SCIENCE, SoundManager.ALLSOUNDS.ID_ScienceChallengeIntro, true));
                                break;
                            case EChallengeType.SPACE_COMBAT:
                                MainDriver.GetSharedInstance().StartExternalCoroutine(LoadAndPlaySounds(BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SPACECOMBACT, SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeIntro, true));
                                break;
                        }
                    }
                }
                break;
            case EChallengeState.IN_CHALLENGE:
                {
                    // this is where fun start
                    m_ChallengeStory.m_looping = false;
                    // The ongoing story is loaded once without looping. When it completes, the
                    // EVENT_STORY_COMPLETE case loads it again with looping on.
                    m_ChallengeStory.LoadBackgroundAndCharacters(m_ChallengeOngoingBehaviourStory);

                    if (m_Scenario_1_5_0 != null)
                    {
                        UIController.GetSharedInstance().SetState(UIController.EUIState.Challenge);

                        // The null check keeps a second entry into IN_CHALLENGE from creating
                        // another CubeManager or another attack timer. Cube generation uses the
                        // scenario's intervals for attack and repair cubes.
                        if (m_CubeManager == null)
                        {
                            m_CubeManager = new CubeManager(
                                        m_Scenario_1_5_0.timeIntervalForAttackCubeGeneration,
                                        m_Scenario_1_5_0.timeIntervalForRepairCubeGeneration,
                                        m_ChallengeRoot
                                        );

                            // Enemy attacks get a timer only after the intro mission is finished.
                            // During the intro no attack timer is created here.
                            if (MainDriver.g_bIsIntroMissionFinished)
                            {
                                m_EnemyAttackTimer = TimerController.SharedInstance().AddTimer(m_Scenario_1_5_0.timeIntervalForEnemyAttack, Const.NOTIFICATION_TYPE.NONE, null);
                            }
                        }

                        // Every officer and every enemy gets a child named "HealthBar" 35 units
                        // above its origin, playing HealthBarAnim. The background, bar and icon
                        // all start hidden; the phaser-hit handling shows them on the first hit.
                        UnityEngine.Object healthBarPrefab = Resources.Load("GamePlay/Prefabs/ChallengeGamePrefabs/HUD/HealthBar");
                        foreach (Avatar temp in GetAllChallengeCharactersList())
                        {
                            GameObject tempHealthBar = UnityEngine.Object.Instantiate(healthBarPrefab) as GameObject;
                            tempHealthBar.name = "HealthBar";
                            tempHealthBar.transform.localScale = new Vector3(6.5f, 8f, 1.0f);
                            
                            // iPad resolutions use a slightly shorter bar, scale (6.5, 7, 1)
                            // instead of (6.5, 8, 1).
                            if (ScreenResolution.g_bIsiPadResolution)
                            {
                                tempHealthBar.transform.localScale = new Vector3(6.5f, 7f, 1.0f);
                            }
                            
                            tempHealthBar.transform.parent = temp.GetAvatarGameObject().transform;
                            tempHealthBar.transform.localPosition = new Vector3(0, 35, 0);
                            tempHealthBar.AddComponent<Animation>();
                            tempHealthBar.animation.AddClip(Resources.Load<AnimationClip>("GamePlay/Animations/HealthBarAnim"), "HealthBarAnim");
                            tempHealthBar.animation.Play("HealthBarAnim");

                            // Officer bars use the heal icon in character combat and the wrench
                            // icon otherwise, tinted cyan. The icon only appears later, on a hit
                            // taken while at least 4 defense cubes are available.
                            if (m_pszChallengeCharacters.Contains(temp))
                            {
                                UISprite HealthBarIconSprite = tempHealthBar.transform.FindChild("Icon").GetComponent<UISprite>();
                                if (m_ChallengeType == EChallengeType.CHARACTER_COMBAT)
                                {
                                    HealthBarIconSprite.spriteName = "heal";
                                }
                                else
                                {
                                    HealthBarIconSprite.spriteName = "wrench";
                                }
                                
                                HealthBarIconSprite.color = new Color32(0, 207, 209, 255);
                                HealthBarIconSprite.enabled = false;
                            }
                            else
                            {
                                // Enemies whose category code is "oc100" and whose alien info says
                                // they are not humanoid have their bar placed by sprite height, at
                                // y = size.y / 2 + 5. For example, a sprite 80 units tall puts the
                                // bar at 45. The cast assumes such avatars carry AvatarAlienInfo.
                                if (temp.GetAvatarInfo().categoryCode == "oc100" && !((AvatarAlienInfo)temp.GetAvatarInfo()).isHumanoid)
                                {
                                    Vector3 avatarCharacterSize = temp.GetAvatarGameObject().transform.GetComponentInChildren<OTAnimatingSprite>().size;
                                    tempHealthBar.transform.localPosition = new Vector3(0f, avatarCharacterSize.y / 2.0f + 5.0f, 0);
                                    Debug.Log("Foo Not Hooman");
                                }

                                // Enemy bars use the red aim symbol as their icon. The icon is
                                // shown on a hit taken while at least 5 attack cubes are
                                // available.
                                UISprite HealthBarIconSprite = tempHealthBar.transform.FindChild("Icon").GetComponent<UISprite>();
                                HealthBarIconSprite.spriteName = "AimSymbol";

                                HealthBarIconSprite.color = new Color32(216, 0, 0, 255);
                                HealthBarIconSprite.enabled = false;
                            }

                            tempHealthBar.GetComponent<UISprite>().enabled = false;
                            tempHealthBar.transform.FindChild("Bar").GetComponent<UISprite>().enabled = false;
                        }
                    }
                    else if (m_Scenario_1_4_1 != null)
                    {

                        UIController.GetSharedInstance().SetState(UIController.EUIState.ChallengeOld);
                        if (m_CubeManager == null)
                        {
                            // 1_4_1 challenges use the parameterless CubeManager, an overall timer
                            // of totalChallengeTime and a damage timer of damageTime. Both timers
                            // are created only with the first cube manager.
                            m_CubeManager = new CubeManager(m_ChallengeRoot);
                            m_ChallengeTimer = TimerController.SharedInstance()
                                                              .AddTimer(m_Scenario_1_4_1.totalChallengeTime, Const.NOTIFICATION_TYPE.NONE, null);
                            m_EnemyAttackTimer = TimerController.SharedInstance()
                                                                .AddTimer(m_Scenario_1_4_1.damageTime, Const.NOTIFICATION_TYPE.NONE, null);
                        }
                    }
                }
                break;
            case EChallengeState.SUCCESS:
                {
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                    // Setting the attack timer field to null stops enemy attacks: when that timer
                    // later expires, no branch of the callback matches it, so it is never
                    // re-created.
                    m_EnemyAttackTimer = null;

                    if (m_CubeManager != null)
                    {
                        m_CubeManager.Destroy();
                        m_CubeManager = null;
                    }

                    // Officer health bars are removed and officer health is refilled to
                    // officersHealthPoints before the success story plays.
                    if (m_Scenario_1_5_0 != null)
                    {
                        foreach (Avatar temp in m_pszChallengeCharacters)
                        {
                            Transform HealthBarTransForm = temp.GetAvatarGameObject().transform.FindChild("HealthBar");
                            if (HealthBarTransForm != null)
                            {
                                HealthBarTransForm.parent = null;
                                Object.Destroy(HealthBarTransForm.gameObject);
                            }
                        }

                        for (int i = 0; i < m_pszOfficerHealth.Count; ++i)
                        {
                            m_pszOfficerHealth[i] = m_Scenario_1_5_0.officersHealthPoints;
                        }
                    }

                    m_ChallengeStory.m_looping = false;
                    m_ChallengeStory.LoadBackgroundAndCharacters(m_ChallengeSuccessBehaviourStory);
                    if (PopUp.g_BackBtnTutorialPopupExists)
                    {
                        DestroySpeechBubble();
                    }

                    // When music is enabled, the gameplay track for this challenge type is swapped
                    // for a looping success track, and the gameplay sound category is unloaded.
                    // Destroy stops the success track.
                    if (SoundManager.SharedInstance.isMusicEnable)
                    {
                        switch (m_ChallengeType)
                        {
                            case EChallengeType.CHARACTER_COMBAT:
                                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeGameplay);
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_CharacterChallengeSuccess, 1.0f, true, 1, 0);
                                break;
                            case EChallengeType.DIPLOMACY:
                                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeGameplay);
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DiplomacySuccess, 1.0f, true, 1, 0);
                                break;
                            case EChallengeType.ENGINEERING:
                                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeGameplay);
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeSuccess, 1.0f, true, 1, 0);
                                break;
                            case EChallengeType.MEDICAL:
                                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeGameplay);
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeSuccess, 1.0f, true, 1, 0);
                                break;
                            case EChallengeType.SCIENCE:
                                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeGameplay);
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeSuccess, 1.0f, true, 1, 0);
                                break;
                            case EChallengeType.SPACE_COMBAT:
                                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeGameplay);
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpaceChallengeSuccess, 1.0f, true, 1, 0);
                                break;
                        }
                        SoundManager.SharedInstance.unloadSounds(SoundManager.SOUND_CATEGORY.CHALLENGE_GAME_PLAY);
                    }
                }
                break;
            case EChallengeState.FAILURE:
                {
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW);
                    // As in SUCCESS, clearing the field stops enemy attacks, and the cube manager
                    // is destroyed.
                    m_EnemyAttackTimer = null;
                    if (m_CubeManager != null)
                    {
                        m_CubeManager.Destroy();
                        m_CubeManager = null;
                    }

                    // 1_5_0 challenges skip the failure story and end at once: officer bars are
                    // removed, the UI is hidden, EVENT_CHALLENGE_FAILED is raised and
                    // ChallengeControl stops the challenge.
                    if (m_Scenario_1_5_0 != null)
                    {
                        foreach (Avatar temp in m_pszChallengeCharacters)
                        {
                            Transform HealthBarTransForm = temp.GetAvatarGameObject().transform.FindChild("HealthBar");
                            if (HealthBarTransForm != null)
                            {
                                HealthBarTransForm.parent = null;
                                Object.Destroy(HealthBarTransForm.gameObject);
                            }
                        }

                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CHALLENGE_FAILED, this);
                        ChallengeControl.SharedInstance().StopChallenge();
                    }
                    else if (m_Scenario_1_4_1 != null)
                    {
                        // 1_4_1 challenges play the failure story instead. The callback's FAILURE
                        // case ends the challenge once that story completes, and the failure music
                        // loops until Destroy stops it.
                        m_ChallengeStory.m_looping = false;
                        m_ChallengeStory.LoadBackgroundAndCharacters(m_ChallengeFailureBehaviourStory);
                        if (SoundManager.SharedInstance.isMusicEnable)
                        {
                            switch (m_ChallengeType)
                            {
                                case EChallengeType.CHARACTER_COMBAT:
                                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeGameplay);
                                    break;
                                case EChallengeType.DIPLOMACY:
                                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeGameplay);
                                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeFailure, 1.0f, true, 1, 0);
                                    break;
                                case EChallengeType.ENGINEERING:
                                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeGameplay);
                                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeFailure, 1.0f, true, 1, 0);
                                    break;
                                case EChallengeType.MEDICAL:
                                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeGameplay);
                                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_MedicalChallangeFailure, 1.0f, true, 1, 0);
                                    break;
                                case EChallengeType.SCIENCE:
                                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeGameplay);
                                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeFailure, 1.0f, true, 1, 0);
                                    break;
                                case EChallengeType.SPACE_COMBAT:
                                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeGameplay);
                                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeFailure, 1.0f, true, 1, 0);
                                    break;
                            }
                            SoundManager.SharedInstance.unloadSounds(SoundManager.SOUND_CATEGORY.CHALLENGE_GAME_PLAY);
                        }
                    }

                    if (PopUp.g_BackBtnTutorialPopupExists)
                    {
                        DestroySpeechBubble();
                    }
                }
                break;
            case EChallengeState.PAUSED:
                // PAUSED means the start overlay is on screen. The start story's completion
                // reaches this state.
                CreateStartChallengePopup();
                break;
            default:
                break;

        }
    }

    /// <summary>
    /// Returns the overall challenge timer. It is null unless a 1_4_1 challenge is running, and it
    /// is null again after the timer has expired.
    /// </summary>
    public Timer GetRemainingTime()
    {
        return m_ChallengeTimer;
    }

    /// <summary>
    /// Returns the live officer list, not a copy. Any change by a caller must keep it aligned with
    /// the officer health list.
    /// </summary>
    public List<Avatar> GetAllOfficersList()
    {
        return m_pszChallengeCharacters;
    }

    public List<int> GetAllOfficersHealthList()
    {
        return m_pszOfficerHealth;
    }

    public List<Avatar> GetAllEnemiesList()
    {
        return m_pszChallengeEnemies;
    }

    public List<int> GetAllEnemiesHealthList()
    {
        return m_pszEnemyHealth;
    }

    public Timer GetEnemyAttackTimer()
    {
        return m_EnemyAttackTimer;
    }

    /// <summary>
    /// Replaces the stored attack timer. The callback only treats the timer held in this field as
    /// an enemy attack expiry.
    /// </summary>
    public void SetEnemyAttackTimer(Timer timer)
    {
        m_EnemyAttackTimer = timer;
    }

    /// <summary>
    /// Builds a new list with officer health first and enemy health after it. It matches
    /// GetAllChallengeCharactersList index for index when each avatar list is as long as its health
    /// list.
    /// </summary>
    public List<int> GetAllChallengeCharactersHealthList()
    {
        List<int> temp = new List<int>(m_pszOfficerHealth);
        foreach (int _health in m_pszEnemyHealth)
        {
            temp.Add(_health);
        }
        return temp;
    }

    /// <summary>
    /// Builds a new list with officers first and enemies after them. Adding or removing entries
    /// does not change the challenge, but the Avatar objects are the same ones the challenge holds.
    /// </summary>
    public List<Avatar> GetAllChallengeCharactersList()
    {
        List<Avatar> temp = new List<Avatar>(m_pszChallengeCharacters);
        foreach (Avatar _avatar in m_pszChallengeEnemies)
        {
            temp.Add(_avatar);
        }
        return temp;
    }

    /// <summary>
    /// Called from Update on each IN_CHALLENGE frame. Its only effect is to tick the cube manager;
    /// the switch on the challenge type does nothing.
    /// </summary>
    public void PlayChallenge()
    {
        if (m_CubeManager != null)
        {
            m_CubeManager.Update();
        }

        switch (m_ChallengeType)
        {
            case EChallengeType.SPACE_COMBAT:
                break;
            case EChallengeType.CHARACTER_COMBAT:
                break;
        }
    }

    /// <summary>
    /// Pauses the overall timer, the enemy attack timer and cube generation. It neither pauses the
    /// scene nor sets m_bPaused, so taps are still handled. The cube manager is reached through
    /// ChallengeControl's current challenge, not this instance's field.
    /// </summary>
    public void pauseChallengeTimer()
    {
        if (m_ChallengeTimer != null)
        {
            m_ChallengeTimer.PauseTimer();
        }
        if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null)
        {
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().PauseCubeGeneration();
        }
        if (m_EnemyAttackTimer != null)
        {
            m_EnemyAttackTimer.PauseTimer();
        }
    }

    /// <summary>
    /// Resumes what pauseChallengeTimer paused. When the challenge timer exists and
    /// GetTimerStatus() returns false, the method returns before cube generation and the enemy
    /// attack timer are resumed.
    /// </summary>
    public void resumeChallengeTimer()
    {
        if (m_ChallengeTimer != null)
        {
            if (!m_ChallengeTimer.GetTimerStatus())
            {
                return;
            }
            m_ChallengeTimer.ResumeTimer(true);
        }
        if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null)
        {
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().ResumeCubeGeneration();
        }
        if (m_EnemyAttackTimer != null)
        {
            m_EnemyAttackTimer.ResumeTimer(true);
        }
    }

    /// <summary>
    /// Full pause: cube generation, the scene and both timers stop, and m_bPaused makes EVENT_FIRST
    /// ignore taps. ResumeChallenge undoes each step in the same order.
    /// </summary>
    public void PauseChallenge()
    {
        if (m_CubeManager != null)
        {
            m_CubeManager.PauseCubeGeneration();
        }
        m_ChallengeStory.PauseScene();
        if (m_ChallengeTimer != null)
        {
            m_ChallengeTimer.PauseTimer();
        }
        if (m_EnemyAttackTimer != null)
        {
            m_EnemyAttackTimer.PauseTimer();
        }
        m_bPaused = true;
    }

    public void ResumeChallenge()
    {
        if (m_CubeManager != null)
        {
            m_CubeManager.ResumeCubeGeneration();
        }
        m_ChallengeStory.ResumeScene();
        if (m_ChallengeTimer != null)
        {
            m_ChallengeTimer.ResumeTimer(true);
        }
        if (m_EnemyAttackTimer != null)
        {
            m_EnemyAttackTimer.ResumeTimer(true);
        }
        m_bPaused = false;
    }

    public bool GetIsPaused()
    {
        return m_bPaused;
    }

    private void CheckForAttack(Vector2 touchPos)
    {
    }

    public void SetCubeManager(CubeManager _manager)
    {
        m_CubeManager = _manager;
    }

    public CubeManager GetCubeManager()
    {
        return m_CubeManager;
    }

    /// <summary>
    /// Returns the skill values, for the given challenge type, of officers that have officer info
    /// and health above zero. It indexes m_pszOfficerHealth by officer position, so it needs that
    /// list to be at least as long as the officer list.
    /// </summary>
    public List<int> GetOfficersSkillList(EChallengeType _Type)
    {
        List<int> skillList = new List<int>();
        for (int i = 0; i < m_pszChallengeCharacters.Count; ++i)
        {
            if (m_pszChallengeCharacters[i].GetOfficerInfo() != null && m_pszOfficerHealth[i] > 0)
            {
                skillList.Add(m_pszChallengeCharacters[i].GetOfficerSkillForType(_Type));
            }
        }

        return skillList;
    }

    public ChallengeData GetChallengeInfo()
    {
        return m_ChallengeInfo;
    }

    public int GetChallengeDifficultyLevel()
    {
        return m_Difficulty;
    }

    /// <summary>
    /// Delegates to the story. EVENT_FIRST searches this list for the screen animation bind.
    /// </summary>
    public List<SceneCharacterBind> GetSceneCharacterBindList()
    {
        return m_ChallengeStory.GetSceneCharacterBind();
    }

    public BaseScenario GetScenario()
    {
        return m_Scenario;
    }

    public EChallengeState GetState()
    {
        return m_ChallengeState;
    }

	/// <summary>
	/// The owner calls this every frame. The main camera's orthographic size is forced to 2760 on
	/// every call, so any change made elsewhere lasts only until the next call. The story is then
	/// advanced; PAUSED and NONE do nothing beyond setting the camera.
	/// </summary>
	public void Update()
	{
        Camera.main.orthographicSize = 2760;
        switch (m_ChallengeState)
        {
            case EChallengeState.CHALLENGE_START:
                m_ChallengeStory.Update();
                break;
            case EChallengeState.IN_CHALLENGE:
                // Only IN_CHALLENGE ticks the cube manager, and it does so before the story
                // update.
                PlayChallenge();
                m_ChallengeStory.Update();
                break;
            case EChallengeState.SUCCESS:
                m_ChallengeStory.Update();
                break;
            case EChallengeState.FAILURE:
                m_ChallengeStory.Update();
                break;
            default:
                break;
        }
	}

    /// <summary>
    /// Switches the UI to the challenge state that matches the scenario and shows that menu's start
    /// overlay. For 1_5_0 it also sets the icons and labels for the challenge type and the tier
    /// indicators. For 1_4_1 it only stops the intro track of the challenge type.
    /// </summary>
    private void CreateStartChallengePopup()
    {
        if (m_Scenario_1_5_0 != null)
        {
            UIController.GetSharedInstance().SetState(UIController.EUIState.Challenge);
            m_ChallengeStartOverlay = UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0;
            m_ChallengeStartOverlay.GetComponent<ChallengeUI2014>().ShowStartOverlay();

			//set disable pause button while starting challenging
			m_ChallengeStartOverlay.GetComponent<ChallengeUI2014>().m_ChallengeUIRoot.FindChild("TopAnchor/Panel/topPanel01").GetComponent<UIButton>().enabled = false;

			//setup icons/txt for ui
			if(m_ChallengeType == EChallengeType.SPACE_COMBAT)
			{
				// The top counter shows remaining waves over total waves, for example 2/2 when an
				// intro-mission space combat begins. The wave branch of the callback rewrites it
				// after each destroyed target.
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel17/TextCount").GetComponent<UILabel>().text = m_SpaceCombatEnemyCount + "/" + m_SpaceCombatMaxEnemyCount;

				UISprite spriteLife = m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel17/ShipIcon").GetComponent<UISprite>();
				spriteLife.spriteName = "lives";
				spriteLife.width = 75;
				spriteLife.height = 55;

				//set up repair sprite
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon04").GetComponent<UISprite>().spriteName = "wrench";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon08").GetComponent<UISprite>().spriteName = "wrench";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().spriteName = "wrench";

				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel04/TextWeapons").GetComponent<UILabel>().text = "WEAPONS";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/BottomPanel13/TextRepair").GetComponent<UILabel>().text = "REPAIR";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/QuickFixPanel/TextQuick").GetComponent<UILabel>().text = "QUICK";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/QuickFixPanel/TextFix").GetComponent<UILabel>().text = "HEAL";
                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_SpaceCombatChallengeIntro);
			}
			else if(m_ChallengeType == EChallengeType.CHARACTER_COMBAT)
			{
				// Character combat shows the enemy count over itself, for example 4/4 with four
				// enemy avatars. The enemy-hit branch of EVENT_PHASER_REACHED later rewrites it as
				// survivors/total.
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel17/TextCount").GetComponent<UILabel>().text =  m_pszChallengeEnemies.Count + "/" + m_pszChallengeEnemies.Count;				
				UISprite spriteLife = m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel17/ShipIcon").GetComponent<UISprite>();
				spriteLife.spriteName = "character_lives";
				spriteLife.width = 27;
				spriteLife.height = 75;

				//set up repair sprite
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon04").GetComponent<UISprite>().spriteName = "heal";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon08").GetComponent<UISprite>().spriteName = "heal";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().spriteName = "heal";

				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel04/TextWeapons").GetComponent<UILabel>().text = "WEAPONS";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/BottomPanel13/TextRepair").GetComponent<UILabel>().text = "HEAL";
                m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/QuickFixPanel/TextQuick").GetComponent<UILabel>().text = "POWER";
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/QuickFixPanel/TextFix").GetComponent<UILabel>().text = "BOOST";
				
				// "POWER" is given a font size of 34; the other labels keep their size.
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/QuickFixPanel/TextQuick").GetComponent<UILabel>().fontSize = 34;
                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_CharacterCombatChallengeIntro);
			}



			//set unlocked level texts
			if(m_UnlockedAttackLevel == 1)
			{
				// Level n shows the icon and text of the first n attack tiers and the lock on the
				// rest, and rewrites the three tier descriptions to match. An
				// m_UnlockedAttackLevel outside 1 to 3 leaves these overlay parts as they were.
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon05").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon09").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().enabled = false;

				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text05").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text09").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text12").GetComponent<UISprite>().enabled = false;

				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked05").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked09").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked12").GetComponent<UISprite>().enabled = true;

				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline01/lblDescription").GetComponent<UILabel>().text = "Default Attack: Damage Enemies";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline02/lblDescription").GetComponent<UILabel>().text = "Threshold Locked: Additional Damage";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline03/lblDescription").GetComponent<UILabel>().text = "Threshold Locked: Maximum Damage";

			}
			else if(m_UnlockedAttackLevel == 2)
			{
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon05").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon09").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().enabled = false;

				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text05").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text09").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text12").GetComponent<UISprite>().enabled = false;

				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked05").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked09").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked12").GetComponent<UISprite>().enabled = true;

				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline01/lblDescription").GetComponent<UILabel>().text = "Default Attack: Damage Enemies";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline02/lblDescription").GetComponent<UILabel>().text = "Additional Damage";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline03/lblDescription").GetComponent<UILabel>().text = "Threshold Locked: Maximum Damage";
			}
			else if(m_UnlockedAttackLevel == 3)
			{
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon05").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon09").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().enabled = true;
				
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text05").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text09").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Text12").GetComponent<UISprite>().enabled = true;
				
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked05").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked09").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/CollectionBar/Locked12").GetComponent<UISprite>().enabled = false;
				
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline01/lblDescription").GetComponent<UILabel>().text = "Default Attack: Damage Enemies";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline02/lblDescription").GetComponent<UILabel>().text = "Additional Damage";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline03/lblDescription").GetComponent<UILabel>().text = "Maximum Damage";
			}

			// The repair tiers follow the same pattern on the bottom bar: level n shows the first
			// n tiers and locks the rest. Their costs in EVENT_FIRST are 4 defense cubes per step.
			if(m_UnlockedRepairLevel == 1)
			{
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon04").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon08").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().enabled = false;
				
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text04").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text08").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text12").GetComponent<UISprite>().enabled = false;
				
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked04").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked08").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked12").GetComponent<UISprite>().enabled = true;
				
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline04/lblDescription").GetComponent<UILabel>().text = "Default Repair: Heal Damage";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline05/lblDescription").GetComponent<UILabel>().text = "Threshold Locked: Additional Healing";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline06/lblDescription").GetComponent<UILabel>().text = "Threshold Locked: Maximum Healing";
			}
			else if(m_UnlockedRepairLevel == 2)
			{
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon04").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon08").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().enabled = false;
				
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text04").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text08").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text12").GetComponent<UISprite>().enabled = false;
				
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked04").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked08").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked12").GetComponent<UISprite>().enabled = true;
				
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline04/lblDescription").GetComponent<UILabel>().text = "Default Repair: Heal Damage";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline05/lblDescription").GetComponent<UILabel>().text = "Additional Healing";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline06/lblDescription").GetComponent<UILabel>().text = "Threshold Locked: Maximum Healing";
			}
			else if(m_UnlockedRepairLevel == 3)
			{
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon04").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon08").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Icon12").GetComponent<UISprite>().enabled = true;
				
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text04").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text08").GetComponent<UISprite>().enabled = true;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Text12").GetComponent<UISprite>().enabled = true;
				
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked04").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked08").GetComponent<UISprite>().enabled = false;
				m_ChallengeStartOverlay.transform.FindChild("BottomAnchor/Panel/CollectionBar/Locked12").GetComponent<UISprite>().enabled = false;
				
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline04/lblDescription").GetComponent<UILabel>().text = "Default Repair: Heal Damage";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline05/lblDescription").GetComponent<UILabel>().text = "Additional Healing";
				m_ChallengeStartOverlay.transform.FindChild("ChallengeOverlay/CenterAnchor/Outline06/lblDescription").GetComponent<UILabel>().text = "Maximum Healing";
			}



        }
        else if (m_Scenario_1_4_1 != null)
        {
            // 1_4_1 challenges use the older menu and the ChallengeUI start overlay. Character
            // combat and space combat stop no intro track here.
            UIController.GetSharedInstance().SetState(UIController.EUIState.ChallengeOld);
            m_ChallengeStartOverlay = UIController.GetSharedInstance().m_ptrChallengeMenu_1_4_0;
            m_ChallengeStartOverlay.GetComponent<ChallengeUI>().ShowStartOverlay();
            switch (m_ChallengeType)
            {
                case EChallengeType.CHARACTER_COMBAT:
                    break;
                case EChallengeType.DIPLOMACY:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_DiplomacyChallengeIntro);
                    break;
                case EChallengeType.ENGINEERING:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_EngineeringChallengeIntro);
                    break;
                case EChallengeType.MEDICAL:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_MedicalChallengeIntro);
                    break;
                case EChallengeType.SCIENCE:
                    SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ScienceChallengeIntro);
                    break;
                case EChallengeType.SPACE_COMBAT:
                    {
                        break;
                    }
            }
        }
    }

    public int GetEnemyCount()
    {
        // Waves left in SPACE_COMBAT. It is lowered by one each time the target's health reaches
        // zero in the crosshair-timer branch.
        return m_SpaceCombatEnemyCount;
    }

    public ChallengeStory GetChallengeStory()
    {
        return m_ChallengeStory;
    }

    /// <summary>
    /// Subscribes to the four events handled in Event_Handler_Callback. It must stay in step with
    /// UnRegisterEvents, which Destroy calls.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_STORY_COMPLETE, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_PHASER_REACHED, this);
    }

    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_STORY_COMPLETE, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_PHASER_REACHED, this);
    }

    /// <summary>
    /// Handles four kinds of event: timer expiries, story completions, phaser hits, and taps
    /// through EVENT_FIRST, whose data is a screen position. Each case casts data to the type its
    /// sender passes.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_TIMER_DESTROYED:
                // A destroyed timer is matched by reference against the timers this challenge
                // holds, and the first match decides the branch. Timers that belong to no field
                // are ignored.
                if(m_EnemyAttackTimer != null && (Timer)data == m_EnemyAttackTimer)
                {
                    if(m_Scenario_1_5_0 != null)
                    {
                        m_EnemyAttackTimer = null;
                        // enemyIndex indexes the officer lists here. The loop draws random indices
                        // until it finds an officer with officer info and health above zero, so it
                        // needs at least one such officer to finish.
                        int enemyIndex = 0;
                        do
                        {
                            enemyIndex = UnityEngine.Random.Range(0, m_pszOfficerHealth.Count);
                        } while(m_pszChallengeCharacters[enemyIndex].GetOfficerInfo() == null || m_pszOfficerHealth[enemyIndex] <= 0 );

                        // In character combat, OfficerIndex indexes the enemy lists. A random
                        // living enemy fires a level-1 phaser at the chosen officer, and the
                        // damage is applied when EVENT_PHASER_REACHED names that officer.
                        if (m_ChallengeInfo.challengeType == EChallengeType.CHARACTER_COMBAT)
                        {
                            int OfficerIndex = 0;
                            do
                            {
                                OfficerIndex = UnityEngine.Random.Range(0, m_pszEnemyHealth.Count);
                            }while(m_pszEnemyHealth[OfficerIndex] <= 0);
                            m_ChallengeStory.FirePhaser(m_pszChallengeEnemies[OfficerIndex], m_pszChallengeCharacters[enemyIndex], 1);
                        }
                        else
                        {
                            // Other 1_5_0 types have no enemy avatar to shoot from. The scene
                            // timer pauses, the screen animation plays its second child animation,
                            // and EVENT_PHASER_REACHED is raised at once with the officer as
                            // destination.
                            m_ChallengeStory.PauseSceneTimer();

                            SceneCharacterBind screenAnimationObject = m_ChallengeStory.m_ScreenObject;

                            if (screenAnimationObject.ObjectAnimation.childAnimations != null && screenAnimationObject.ObjectAnimation.childAnimations.Count > 0)
                            {
                                m_ChallengeStory.LoadAnimationSprites(screenAnimationObject.ObjectAnimation.childAnimations[1], ref screenAnimationObject);
                                m_ChallengeStory.PlayScreenAnimation(screenAnimationObject);
                            }

                            PhaserFire tempPhaser = new PhaserFire();
                            tempPhaser.destination = m_pszChallengeCharacters[enemyIndex];

                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PHASER_REACHED, tempPhaser);
                        }
                        // A new attack timer with the same interval is created, so attacks repeat
                        // until SUCCESS or FAILURE clears the field.
                        m_EnemyAttackTimer = TimerController.SharedInstance().AddTimer(m_Scenario_1_5_0.timeIntervalForEnemyAttack, Const.NOTIFICATION_TYPE.NONE, null);
                    }
                    else if(m_Scenario_1_4_1 != null)
                    {
                        // For 1_4_1, each expiry adds damage on the older overlay and re-arms the
                        // damage timer, but only while that overlay is active. Once the overlay is
                        // hidden, attacks stop.
                        m_EnemyAttackTimer = null;
                        ChallengeUI challengeOverlayGO =
                                    UIController.GetSharedInstance().m_ptrChallengeMenu_1_4_0.GetComponent<ChallengeUI>();

                        if (challengeOverlayGO != null && challengeOverlayGO.gameObject.activeSelf)
                        {
                            challengeOverlayGO.AddDamage();
                            m_EnemyAttackTimer = TimerController.SharedInstance().AddTimer(m_Scenario_1_4_1.damageTime, Const.NOTIFICATION_TYPE.NONE, null);
                        }
                    }
                }
                else if(m_ChallengeTimer != null && (Timer)data == m_ChallengeTimer)
                {
                    // When the challenge timer expires, both timers are released. The first time
                    // only, EVENT_PLAY_FAIL_ANIM is raised with the older overlay's ChallengeUI.
                    m_ChallengeTimer = null;
                    m_EnemyAttackTimer = null;
					if(!m_ChallengeOver)
					{
	                    ChallengeUI challengeOverlayGO = 
							UIController.GetSharedInstance().m_ptrChallengeMenu_1_4_0.GetComponent<ChallengeUI>();
					
						m_ChallengeOver = true;
						EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PLAY_FAIL_ANIM, challengeOverlayGO);
					}
                }
                else if (m_tutorialTimer != null && m_tutorialTimer == (Timer)data)
                {
                    m_tutorialTimer = null;
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                }
                else if (m_SpaceFireAnimationTimer != null && (Timer)data == m_SpaceFireAnimationTimer)
                {
                    // After the crosshair shot's 1.5 s delay, the right-hand enemy bar is shown
                    // and set from index 0 of the enemy health. Lerp(0, max, h / max) / max works
                    // out to h / max clamped to 0..1. With max 100 and h 40, the fill is 0.4 and
                    // the bar turns yellow.
                    UISprite HealthBarSprite = GameObject.FindObjectOfType<ChallengeUI2014>().transform.FindChild("RightAnchor/HealthBar").GetComponent<UISprite>();
                    UISprite BarSprite = GameObject.FindObjectOfType<ChallengeUI2014>().transform.FindChild("RightAnchor/Bar").GetComponent<UISprite>();
                    HealthBarSprite.enabled = true;
                    BarSprite.enabled = true;
                    float fillAmount = Mathf.Lerp(0, m_Scenario_1_5_0.enemyHealthPoints, ((float)m_pszEnemyHealth[0] / (float)m_Scenario_1_5_0.enemyHealthPoints));
                    BarSprite.fillAmount = fillAmount / (float)m_Scenario_1_5_0.enemyHealthPoints;

                    // Colour bands: above 2/3 of the bar is green, above 1/3 up to 2/3 is yellow,
                    // and 1/3 or less is red. The same bands are used for every bar in this class.
                    if (BarSprite.fillAmount > 2.0f / 3.0f)
                    {
                        BarSprite.color = new Color32(0, 200, 0, 255);
                    }
                    if (BarSprite.fillAmount <= 2.0f / 3.0f && BarSprite.fillAmount > 1.0f / 3.0f)
                    {
                        BarSprite.color = new Color32(200, 200, 0, 255);
                    }
                    else if (BarSprite.fillAmount <= 1.0f / 3.0f)
                    {
                        BarSprite.color = new Color32(200, 0, 0, 255);
                    }

                    // A destroyed target uses up one wave: the scene timer pauses and the story is
                    // flagged to play an explosion. While the wave count is still zero or above,
                    // the target health and its bar are reset for the next wave.
                    if (m_pszEnemyHealth[0] <= 0)
                    {
						m_SpaceCombatEnemyCount--;
						m_ChallengeStory.PauseSceneTimer();
						m_ChallengeStory.m_PlayExplosion = true;
						
						if(m_SpaceCombatEnemyCount >= 0)	//set up for next wave of meteors
						{
							m_pszEnemyHealth[0] = m_Scenario_1_5_0.enemyHealthPoints;
							BarSprite.fillAmount = 1.0f;
							HealthBarSprite.enabled = false;
                            BarSprite.enabled = false;
						}

						m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel17/TextCount").GetComponent<UILabel>().text = m_SpaceCombatEnemyCount + "/" + m_SpaceCombatMaxEnemyCount;
                    }
                }
                break;
            case EventId.EVENT_STORY_COMPLETE:
                // data is the STChallenge whose story finished, and that instance's state selects
                // the case, not this instance's state.
                if (data != null)
                {
                    switch (((STChallenge)data).m_ChallengeState)
                    {
                        case EChallengeState.CHALLENGE_START:
                            {
                                // Reuses the heal effect atlas and animation when objects with
                                // those names already exist, and instantiates the prefabs
                                // otherwise. Every frameset of the animation is then pointed at
                                // this atlas so the animation draws from it.
                                if (OT.ContainerByName("HealEffectContainer") == null)
                                {
                                    GameObject healDefaultContainer = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/HealEffectContainer")) as GameObject;
                                    m_HealEffectContainer = healDefaultContainer.GetComponent<OTSpriteAtlasCocos2D>();
                                }
                                else
                                {
                                    m_HealEffectContainer = OT.ContainerByName("HealEffectContainer") as OTSpriteAtlasCocos2D;
                                }
                                m_HealEffectContainer.name = "HealEffectContainer";
                                m_HealEffectAnimation = OT.AnimationByName("HealEffectAnimation");
                                if (m_HealEffectAnimation == null)
                                {
                                    GameObject healDefaultAnimation = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/HealEffectAnimation")) as GameObject;
                                    m_HealEffectAnimation = healDefaultAnimation.GetComponent<OTAnimation>();
                                    m_HealEffectAnimation.name = "HealEffectAnimation";
                                }
                                for (int i = 0; i < m_HealEffectAnimation.framesets.Length; ++i)
                                {
                                    m_HealEffectAnimation.framesets[i].container = m_HealEffectContainer;
                                }

                                // Once the start story is done, the PAUSED entry shows the start
                                // overlay. Play only begins when IN_CHALLENGE is set.
                                SetState(EChallengeState.PAUSED);
                            }
                            break;
                        case EChallengeState.IN_CHALLENGE:
                            // this is where fun start
                            m_ChallengeStory.m_looping = true;
                            m_ChallengeStory.LoadBackgroundAndCharacters(m_ChallengeOngoingBehaviourStory);

                            if (m_Scenario_1_5_0 != null)
                            {
                                UIController.GetSharedInstance().SetState(UIController.EUIState.Challenge);
                            }
                            else if (m_Scenario_1_4_1 != null)
                            {
                                UIController.GetSharedInstance().SetState(UIController.EUIState.ChallengeOld);
                            }
                            break;
                        case EChallengeState.SUCCESS:
                            // When the success or failure story is done, the UI is hidden, the
                            // result event is raised with this challenge, and ChallengeControl
                            // stops the challenge.
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CHALLENGE_SUCCESS, this);
                            ChallengeControl.SharedInstance().StopChallenge();
                            break;
                        case EChallengeState.FAILURE:
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_UI_AND_GAME);
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CHALLENGE_FAILED, this);
                            ChallengeControl.SharedInstance().StopChallenge();
                            break;
                    }
                }
                break;
            case EventId.EVENT_PHASER_REACHED:
                // The destination avatar decides the side. An officer takes enemy damage; an enemy
                // takes damage from the attack level that PhaserFire carries.
                Avatar destination = ((PhaserFire)data).destination;
                if (m_pszChallengeCharacters.Contains(destination))
                {
                    int officerIndex = m_pszChallengeCharacters.IndexOf(destination);
                    // Officers lose a flat 10 during the ship tutorial and
                    // enemyAttackDamagePercentage otherwise. The amount is subtracted straight
                    // from the stored health value.
                    int damageResult = MainDriver.g_bIsShipTutorialRunning ? 10 : m_Scenario_1_5_0.enemyAttackDamagePercentage;
                    m_pszOfficerHealth[officerIndex] -= damageResult;
                    Transform HealthBarTransform = m_pszChallengeCharacters[officerIndex].GetAvatarGameObject().transform.FindChild("HealthBar");
                    if (HealthBarTransform != null)
                    {
                        HealthBarTransform.GetComponent<UISprite>().enabled = true;
                        UISprite HealiconSprite = HealthBarTransform.transform.FindChild("Bar").GetComponent<UISprite>();
                        HealiconSprite.enabled = true;
                        

                        // The heal icon appears only while at least 4 defense cubes are available,
                        // the cost of one heal step in EVENT_FIRST.
                        if (m_CubeManager != null && m_CubeManager.GetDefenseCubesCount() >= 4)
                        {
                            HealthBarTransform.transform.FindChild("Icon").GetComponent<UISprite>().enabled = true;
                        }

                        // In the ship tutorial an officer never falls: health at or below zero is
                        // set to 9. The bar is only redrawn while the stored health is above 9.
                        if (MainDriver.g_bIsShipTutorialRunning && m_pszOfficerHealth[officerIndex] <= 0)
                        {
                            m_pszOfficerHealth[officerIndex] = 9;
                        }

                        if (!MainDriver.g_bIsShipTutorialRunning || m_pszOfficerHealth[officerIndex] > 9)
                        {
                            // The bar drops by damage / max from its current fill, and Lerp keeps
                            // the result within 0..1. With max 100, fill 0.8 and damage 20:
                            // Lerp(0, 100, 0.6) = 60, so the new fill is 0.6, which is yellow.
                            float fillAmount = Mathf.Lerp(0, m_Scenario_1_5_0.officersHealthPoints, ((m_Scenario_1_5_0.officersHealthPoints * HealiconSprite.fillAmount) - damageResult) / (float)m_Scenario_1_5_0.officersHealthPoints);
                            HealiconSprite.GetComponent<UISprite>().fillAmount = fillAmount / (float)m_Scenario_1_5_0.officersHealthPoints;
                        
                            if (HealiconSprite.GetComponent<UISprite>().fillAmount > 2.0f / 3.0f)
                            {
                                HealiconSprite.GetComponent<UISprite>().color = new Color32(0, 200, 0, 255);
                            }
                            if (HealiconSprite.GetComponent<UISprite>().fillAmount <= 2.0f / 3.0f && HealiconSprite.GetComponent<UISprite>().fillAmount > 1.0f / 3.0f)
                            {
                                HealiconSprite.GetComponent<UISprite>().color = new Color32(200, 200, 0, 255);
                            }
                            else if (HealiconSprite.GetComponent<UISprite>().fillAmount <= 1.0f / 3.0f)
                            {
                                HealiconSprite.GetComponent<UISprite>().color = new Color32(200, 0, 0, 255);
                            }
                        }

                        // A fallen officer loses its bar, the cube manager recounts its icons and
                        // the avatar plays its fall. A surviving officer gets a FireEffect child
                        // drawn at sorting order 3.
                        if (m_pszOfficerHealth[officerIndex] <= 0)
                        {
                            UnityEngine.Object.Destroy(HealthBarTransform.gameObject);
                            m_CubeManager.RefineTotalIcons();
                            m_pszChallengeCharacters[officerIndex].SetState(E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE);
                        }
                        else
                        {
                            GameObject tempPhaserFire = Object.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/FireEffect")) as GameObject;
                            tempPhaserFire.transform.parent = destination.GetAvatarGameObject().transform;
                            tempPhaserFire.transform.localPosition = Vector3.zero;
                            tempPhaserFire.renderer.sortingOrder = 3;
                        }
                    }

                    // Failure needs every officer with officer info to be at zero health or below.
                    // The remaining characters without officer info are then also set to zero and
                    // knocked down, and the 2014 menu is told to show the failure result.
                    bool AreAllOfficersFallen = true;
                    for (int i = 0; i < m_pszOfficerHealth.Count; ++i)
                    {
                        if (m_pszChallengeCharacters[i].GetOfficerInfo() != null && m_pszOfficerHealth[i] > 0)
                        {
                            AreAllOfficersFallen = false;
                            break;
                        }
                    }

                    if (AreAllOfficersFallen)
                    {
                        for (int i = 0; i < m_pszOfficerHealth.Count; ++i)
                        {
                            if (m_pszChallengeCharacters[i].GetOfficerInfo() == null && m_pszOfficerHealth[i] > 0)
                            {
                                Transform tempTransform = m_pszChallengeCharacters[i].GetAvatarGameObject().transform.FindChild("HealthBar");
                                if (tempTransform != null)
                                {
                                    GameObject.Destroy(tempTransform.gameObject);
                                }
                                m_pszOfficerHealth[i] = 0;
                                m_pszChallengeCharacters[i].SetState(E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE);

                            }
                        }
                        UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0.GetComponent<ChallengeUI2014>().InvokeResult("SetFailure");
                    }
                }
                else if (m_pszChallengeEnemies.Contains(destination))
                {
                    int enemyIndex = m_pszChallengeEnemies.IndexOf(destination);
                    int attackDamage = ((PhaserFire)data).attackLevel;
                    if (m_pszChallengeEnemies[enemyIndex].GetAvatarGameObject().transform.FindChild("HealthBar") != null)
                    {
                        UISprite EnemyHealthBar = m_pszChallengeEnemies[enemyIndex].GetAvatarGameObject().transform.FindChild("HealthBar").GetComponent<UISprite>();
                        UISprite BarSprite = EnemyHealthBar.transform.FindChild("Bar").GetComponent<UISprite>();
                        // The first hit on an enemy shows its bar, and also its aim icon when at
                        // least 5 attack cubes are available.
                        if (!BarSprite.enabled )
                        {
                            BarSprite.enabled = true; 
                            EnemyHealthBar.enabled = true;
                            if (m_CubeManager.GetAttackCubesCount() >= 5)
                            {
                                EnemyHealthBar.transform.FindChild("Icon").GetComponent<UISprite>().enabled = true;
                            }
                        }
                       
                        // The fill drops by defaultThresholdDamageValue × attackLevel over max.
                        // With max 100, a damage value of 10 and attack level 3, a full bar falls
                        // to 0.7 and stays green.
                        float fillAmount = Mathf.Lerp(0, m_Scenario_1_5_0.enemyHealthPoints, ((m_Scenario_1_5_0.enemyHealthPoints * BarSprite.fillAmount) - (m_Scenario_1_5_0.defaultThresholdDamageValue * attackDamage)) / (float)m_Scenario_1_5_0.enemyHealthPoints);
                        BarSprite.fillAmount = fillAmount / (float)m_Scenario_1_5_0.enemyHealthPoints;

                        if (BarSprite.fillAmount > 2.0f / 3.0f)
                        {
                            BarSprite.color = new Color32(0, 200, 0, 255);
                        }
                        if (BarSprite.fillAmount <= 2.0f / 3.0f && BarSprite.fillAmount > 1.0f / 3.0f)
                        {
                            BarSprite.color = new Color32(200, 200, 0, 255);
                        }
                        else if (BarSprite.fillAmount <= 1.0f / 3.0f)
                        {
                            BarSprite.color = new Color32(200, 0, 0, 255);
                        }

                        // The stored enemy health falls by the same amount as the bar.
                        m_pszEnemyHealth[enemyIndex] -= ((PhaserFire)data).attackLevel * m_Scenario_1_5_0.defaultThresholdDamageValue;

                        if (m_pszEnemyHealth[enemyIndex] <= 0)
                        {
                            // nRemainCount starts at the number of enemy avatars and drops by one
                            // for each health entry at or below zero. Success needs every entry in
                            // the enemy health list at or below zero. Example: four enemies with
                            // health 0, 30, 0 and 10 give the label "2/4" and no success.
                            bool bAllEnemiestDestroyed = true;
                            int nRemainCount = m_pszChallengeEnemies.Count;
                            for (int nIdx = 0; nIdx < m_pszEnemyHealth.Count; ++nIdx)
                            {
                                if (m_pszEnemyHealth[nIdx] > 0)
                                {
                                    bAllEnemiestDestroyed = false;
                                }
                                else
                                {
                                    nRemainCount--;
                                }
                            }

							Object.Destroy(EnemyHealthBar.gameObject);

                            m_ChallengeStartOverlay.transform.FindChild("TopAnchor/Panel/topPanel17/TextCount").GetComponent<UILabel>().text = nRemainCount + "/" + m_pszChallengeEnemies.Count;
                            m_pszChallengeEnemies[enemyIndex].SetState(E_AVATAR_STATES.STATE_FALL_DOWN_IN_CHALLENGE);
                            // VIP enemies are mirrored horizontally, by negating the x scale, as
                            // they fall.
                            if (m_pszChallengeEnemies[enemyIndex].GetVip())
                            {
                                Vector3 tempScale = m_pszChallengeEnemies[enemyIndex].GetAvatarGameObject().transform.localScale;
                                tempScale.x = -1 * tempScale.x;
                                m_pszChallengeEnemies[enemyIndex].GetAvatarGameObject().transform.localScale = tempScale;
                            }

                            if (bAllEnemiestDestroyed)
                            {
                                UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0.GetComponent<ChallengeUI2014>().InvokeResult("SetSuccess");
                            }
                        }
                        else
                        {
                            GameObject tempPhaserFire = Object.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/FireEffect")) as GameObject;
                            tempPhaserFire.transform.parent = destination.GetAvatarGameObject().transform;
                            tempPhaserFire.transform.localPosition = Vector3.zero;
                            tempPhaserFire.renderer.sortingOrder = 3;
                       }

                        // Outside the ship tutorial, the cube creation and enemy attacks that were
                        // paused when the shot was fired resume once it lands, but only while the
                        // state is still IN_CHALLENGE.
                        if (m_ChallengeState == EChallengeState.IN_CHALLENGE && !MainDriver.g_bIsShipTutorialRunning)
                        {
                            if (m_CubeManager != null)
                            {
                                m_CubeManager.ResumeCubeCreation();
                            }
                            if (m_EnemyAttackTimer != null)
                            {
                                m_EnemyAttackTimer.ResumeTimer(true);
                            }
                        }
                    }
                }
                break;
            case EventId.EVENT_FIRST:
                // Taps are ignored outside IN_CHALLENGE and while m_bPaused is set.
                if (m_ChallengeState != EChallengeState.IN_CHALLENGE)
                    return;
                if (m_bPaused == false)
                {
                    // The screen position is turned into a world point with the main camera, and a
                    // ray is cast forward 1000 units from the camera's depth. Every collider the
                    // ray hits is checked, so each character under the tap can react.
                    Vector2 worldPos = UnityEngine.Camera.main.ScreenToWorldPoint(((Vector2)data));

                    float x_axis = worldPos.x, y_axis = worldPos.y;
                    Vector3 origin_position = new Vector3(x_axis,
                                                          y_axis, UnityEngine.Camera.main.transform.position.z);

                    RaycastHit[] hitms = Physics.RaycastAll(origin_position, Vector3.forward, 1000);

                    foreach (RaycastHit hit in hitms)
                    {
                        SceneCharacterBind bSceneChar = m_ChallengeStory.FindSceneCharacterBindByGameObject(hit.collider.gameObject);
                        if (bSceneChar != null)
                        {
                            // Only objects parented to the avatar holder count as challenge
                            // characters.
                            if (bSceneChar.Object.transform.parent == m_Avatar.transform)
                            {
                                foreach (Avatar officer in m_pszChallengeCharacters)
                                {
                                    if (officer.GetAvatarGameObject() == bSceneChar.Object)
                                    {
                                        if (m_CubeManager != null)
                                        {
                                            // Each heal step costs 4 defense cubes.
                                            if (m_CubeManager.GetDefenseCubesCount() >= 4)
                                            {
                                                int HealID = m_pszChallengeCharacters.IndexOf(bSceneChar.ObjectAvatar);

                                                // During the intro mission only the character the
                                                // tutorial points at may be healed; tapping another
                                                // one ends the whole handler. The matching tap
                                                // resumes the scene timer, lets the officer move and
                                                // advances the tutorial.
                                                if (!MainDriver.g_bIsIntroMissionFinished)
                                                {
                                                    int ChallengeCharecterIndex = TutorialController.getSharedInstance().getCurrentTutorialIndexFireCharecterId();
                                                    if (ChallengeCharecterIndex == HealID)
                                                    {
                                                        m_ChallengeStory.ResumeSceneTimer();
                                                        officer.m_bCanMoveInChallenge = true;

                                                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                                                    }
                                                    else
                                                    {
                                                        return;
                                                    }
                                                }

                                                // Healing needs an officer who is alive and below
                                                // full health. Each extra step allowed by the repair
                                                // level needs health still below max and 4 more
                                                // cubes. Example: max 100, repair value 15, health
                                                // 50, level 3, 12 cubes: health goes 65, 80, 95,
                                                // multiPartEffect ends at 3 and 0 cubes are left.
                                                if (m_pszOfficerHealth[HealID] > 0 && m_pszOfficerHealth[HealID] < m_Scenario_1_5_0.officersHealthPoints)
                                                {
                                                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Healing);
                                                    int multiPartEffect = 1;
                                                    m_CubeManager.DecrementDefenseCubesCount(4);
                                                    m_pszOfficerHealth[HealID] += m_Scenario_1_5_0.defaultThresholdRepairValue;
                                                    
                                                    if (m_UnlockedRepairLevel >= 2 && m_pszOfficerHealth[HealID] < m_Scenario_1_5_0.officersHealthPoints && m_CubeManager.GetDefenseCubesCount() >= 4)
                                                    {
                                                        m_CubeManager.DecrementDefenseCubesCount(4);
                                                        m_pszOfficerHealth[HealID] += m_Scenario_1_5_0.defaultThresholdRepairValue;
                                                        ++multiPartEffect;
                                                        if (m_UnlockedRepairLevel >= 3 && m_pszOfficerHealth[HealID] < m_Scenario_1_5_0.officersHealthPoints && m_CubeManager.GetDefenseCubesCount() >= 4)
                                                        {
                                                            m_CubeManager.DecrementDefenseCubesCount(4);
                                                            m_pszOfficerHealth[HealID] += m_Scenario_1_5_0.defaultThresholdRepairValue;
                                                            ++multiPartEffect;
                                                        }
                                                    }

                                                    UISprite HealthBarSprite = m_pszChallengeCharacters[HealID].GetAvatarGameObject().transform.FindChild("HealthBar").GetComponent<UISprite>();
                                                    UISprite BarSprite = HealthBarSprite.transform.FindChild("Bar").GetComponent<UISprite>();

                                                    GameObject tempHealingEffect = Object.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/HealingEffect")) as GameObject;
                                                    tempHealingEffect.transform.parent = m_pszChallengeCharacters[HealID].GetAvatarGameObject().transform;
                                                    tempHealingEffect.transform.localPosition = Vector3.zero;
                                                    tempHealingEffect.renderer.sortingOrder = 3;

                                                    // Reaching max clamps the health, fills the bar and
                                                    // hides it. Otherwise the bar rises by repair value
                                                    // × steps over max; for example, fill 0.5 plus 3 ×
                                                    // 15 / 100 gives 0.95, which is green.
                                                    if (m_pszOfficerHealth[HealID] >= m_Scenario_1_5_0.officersHealthPoints)
                                                    {
                                                        m_pszOfficerHealth[HealID] = m_Scenario_1_5_0.officersHealthPoints;
                                                        BarSprite.fillAmount = 1.0f;
                                                        HealthBarSprite.enabled = false;
                                                        BarSprite.enabled = false;
                                                        HealthBarSprite.transform.FindChild("Icon").GetComponent<UISprite>().enabled = false;
                                                    }
                                                    else
                                                    {
                                                        float fillAmount = Mathf.Lerp(0, m_Scenario_1_5_0.officersHealthPoints, ((m_Scenario_1_5_0.officersHealthPoints * BarSprite.fillAmount) + (m_Scenario_1_5_0.defaultThresholdRepairValue * multiPartEffect)) / (float)m_Scenario_1_5_0.officersHealthPoints);
                                                        BarSprite.fillAmount = fillAmount / (float)m_Scenario_1_5_0.officersHealthPoints;

                                                        if (BarSprite.fillAmount > 2.0f / 3.0f)
                                                        {
                                                            BarSprite.color = new Color32(0, 200, 0, 255);
                                                        }
                                                        if (BarSprite.fillAmount <= 2.0f / 3.0f && BarSprite.fillAmount > 1.0f / 3.0f)
                                                        {
                                                            BarSprite.color = new Color32(200, 200, 0, 255);
                                                        }
                                                        else if (BarSprite.fillAmount <= 1.0f / 3.0f)
                                                        {
                                                            BarSprite.color = new Color32(200, 0, 0, 255);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                    }

                                }
                                foreach (Avatar enemy in m_pszChallengeEnemies)
                                {
                                    if (enemy.GetAvatarGameObject() == bSceneChar.Object)
                                    {
                                        if (m_CubeManager != null)
                                        {
                                            // Each attack costs at least 5 attack cubes, the same
                                            // threshold that shows enemy aim icons.
                                            if (m_CubeManager.GetAttackCubesCount() >= 5)
                                            {
                                                int enemyIndex = m_pszChallengeEnemies.IndexOf(enemy);
                                                // health is only a projection. It starts from the
                                                // stored health minus PhaserDamageTowardsTarget
                                                // times the damage value, and a shot is taken only
                                                // if the result stays above zero. m_pszEnemyHealth
                                                // itself changes only when EVENT_PHASER_REACHED
                                                // names this enemy.
                                                int attackDamage = m_ChallengeStory.PhaserDamageTowardsTarget(enemy);
                                                int health = m_pszEnemyHealth[enemyIndex] - attackDamage * m_Scenario_1_5_0.defaultThresholdDamageValue;

                                                if (health > 0)
                                                {
                                                    m_CubeManager.DecrementAttackCubesCount(5);

                                                    int multiAttack = 1;

                                                    health -= m_Scenario_1_5_0.defaultThresholdDamageValue;

                                                    // The unlocked extra tiers cost 4 and then 3 more
                                                    // cubes, and each needs the projected health still
                                                    // above zero. Example: stored health 100, damage
                                                    // value 10, PhaserDamageTowardsTarget 1, 12 cubes,
                                                    // level 3: the projection goes 90, 80, 70, 60,
                                                    // multiAttack ends at 3 and 0 cubes are left.
                                                    if (m_UnlockedAttackLevel >= 2 && health > 0 && m_CubeManager.GetAttackCubesCount() >= 4)
                                                    {
                                                        health -= m_Scenario_1_5_0.defaultThresholdDamageValue;
                                                        m_CubeManager.DecrementAttackCubesCount(4);

                                                        ++multiAttack;

                                                        if (m_UnlockedAttackLevel >= 3 && health > 0 && m_CubeManager.GetAttackCubesCount() >= 3)
                                                        {
                                                            health -= m_Scenario_1_5_0.defaultThresholdDamageValue;
                                                            m_CubeManager.DecrementAttackCubesCount(3);

                                                            ++multiAttack;
                                                        }
                                                    }

                                                    // During the intro mission only the enemy the
                                                    // tutorial names may be shot. A tap on another enemy
                                                    // ends the handler at this point.
                                                    if (!MainDriver.g_bIsIntroMissionFinished)
                                                    {
                                                        int intro_index = TutorialController.getSharedInstance().getCurrentTutorialStepCharecterID();

                                                        if (intro_index == enemyIndex)
                                                        {
                                                            m_ChallengeStory.ResumeSceneTimer();
                                                            enemy.m_bCanMoveInChallenge = true;

                                                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                                                        }
                                                        else
                                                        {
                                                            return;
                                                        }
                                                    }

                                                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Target_Locked);

                                                    // A random living officer fires the shot. At least
                                                    // one officer with health above zero has to exist
                                                    // for this loop to finish.
                                                    int OfficerIndex = 0;
                                                    do
                                                    {
                                                        Debug.Log("In while loop 14");
                                                        OfficerIndex = UnityEngine.Random.Range(0, m_pszChallengeCharacters.Count);
                                                    }while(m_pszOfficerHealth[OfficerIndex] <= 0);
                                                    m_ChallengeStory.FirePhaser(m_pszChallengeCharacters[OfficerIndex], enemy, multiAttack);
                                                    // Outside the ship tutorial, cube creation and the
                                                    // enemy attack timer pause until the shot lands and
                                                    // the enemy-hit branch resumes them.
                                                    if (m_ChallengeState == EChallengeState.IN_CHALLENGE && !MainDriver.g_bIsShipTutorialRunning)
                                                    {
                                                        ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().PauseCubeCreation();
                                                        ChallengeControl.SharedInstance().GetCurrentChallenge().GetEnemyAttackTimer().PauseTimer();
                                                    }
                                                }
                                            }
                                        }

                                    }
                                }
                            }

                        }

                    }
                    // Space combat also checks the tap against the NGUI layer. The ray starts just
                    // in front of the UI camera and looks for a hit on the crosshair.
                    if (m_ChallengeType == EChallengeType.SPACE_COMBAT)
                    {

                        RaycastHit m_RayCastHit = new RaycastHit();

                        Vector2 worldPos2 = UIController.camera_nui.ScreenToWorldPoint(((Vector2)data));//Convert screen co-ords to world
                        float x_axis2 = worldPos2.x;
                        float y_axis2 = worldPos2.y;
                        Vector3 origin_position2 = new Vector3(x_axis2, y_axis2,
                                                UIController.camera_nui.transform.position.z - 1);

                        // Finds  the closest UI object in the NGUI's Layer
                        Physics.Raycast(origin_position2, Vector3.forward, out m_RayCastHit, Mathf.Infinity, 1 << LayerMask.NameToLayer("NGUI"));
                        if (m_RayCastHit.collider != null)
                        {
                            SceneCharacterBind screenAnimationObject = null;
                            // The last bind whose animation category is "ScreenAnimation" provides
                            // the firing animation.
                            for (int i = 0; i < GetSceneCharacterBindList().Count; ++i)
                            {
                                if (GetSceneCharacterBindList()[i].ObjectAnimation.animationCategory == "ScreenAnimation")
                                {
                                    screenAnimationObject = GetSceneCharacterBindList()[i];
                                }
                            }
                            // A crosshair shot needs the screen bind, a hit on "CrossHair" and at
                            // least 5 attack cubes. During the intro mission the tutorial's
                            // required cube count must also be met.
                            if ((screenAnimationObject) != null && m_RayCastHit.collider.name == "CrossHair" && m_CubeManager.GetAttackCubesCount() >= 5)
                            {
                                int attackcube_count = m_CubeManager.GetAttackCubesCount();
                                
                                if (!MainDriver.g_bIsIntroMissionFinished)
                                {
                                    int required_attack_number = TutorialController.getSharedInstance().getCurrentChallengeCubesCount();
                                    if (attackcube_count < required_attack_number)
                                    {
                                        return;
                                    }
                                }

                                // Damage goes straight to index 0 of the enemy health in up to
                                // three steps, costing 5, 4 and 3 cubes, and each extra step needs
                                // the target still alive. Example: health 100, damage value 20,
                                // level 3, 12 cubes: health goes 80, 60, 40 and
                                // m_AttackDamageLevel ends at 3.
                                m_AttackDamageLevel = 1;
                                m_CubeManager.DecrementAttackCubesCount(5);
                                m_pszEnemyHealth[0] -= m_Scenario_1_5_0.defaultThresholdDamageValue;

                                if (m_UnlockedAttackLevel >= 2 && m_pszEnemyHealth[0] > 0 && m_CubeManager.GetAttackCubesCount() >= 4)
                                {
                                    m_CubeManager.DecrementAttackCubesCount(4);
                                    m_pszEnemyHealth[0] -= m_Scenario_1_5_0.defaultThresholdDamageValue;
                                    ++m_AttackDamageLevel;
                                    if (m_UnlockedAttackLevel >= 3 && m_pszEnemyHealth[0] > 0 && m_CubeManager.GetAttackCubesCount() >= 3)
                                    {
                                        m_CubeManager.DecrementAttackCubesCount(3);
                                        m_pszEnemyHealth[0] -= m_Scenario_1_5_0.defaultThresholdDamageValue;
                                        ++m_AttackDamageLevel;
                                    }
                                }
                                // When a shot brings the target to zero, the crosshair is hidden
                                // and its collider disabled, and m_AllowShowCrosshair is cleared
                                // on the current challenge.
                                if (m_pszEnemyHealth[0] <= 0)
                                {
                                    GameObject challengeOverlayGO = UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0;
                                    GameObject crossHair = challengeOverlayGO.transform.FindChild("RightAnchor").FindChild("CrossHair").gameObject;
                                    if (crossHair != null)
                                    {
										crossHair.GetComponent<UISprite>().enabled = false;
										crossHair.GetComponent<BoxCollider>().enabled = false;
                                        ChallengeControl.SharedInstance().GetCurrentChallenge().m_AllowShowCrosshair = false;
                                        
                                    }
                                }

                                // The fire animation plays the first child animation of the screen
                                // bind. The bar update waits for the 1.5 s timer handled in the
                                // EVENT_TIMER_DESTROYED case.
                                m_ChallengeStory.PauseSceneTimer();
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_FireShipPhaserSound, 1.0f, false, 1, 0);

                                if (screenAnimationObject.ObjectAnimation.childAnimations != null && screenAnimationObject.ObjectAnimation.childAnimations.Count > 0)
                                {
                                    m_ChallengeStory.LoadAnimationSprites(screenAnimationObject.ObjectAnimation.childAnimations[0], ref screenAnimationObject);
                                    m_ChallengeStory.PlayScreenAnimation(screenAnimationObject);
                                }

                                // During the intro mission the tutorial view is hidden after a
                                // shot, and at tutorial step 2 the tutorial advances one step.
                                if (!MainDriver.g_bIsIntroMissionFinished)
                                {
                                    int m_TotorialStep = TutorialController.getSharedInstance().getCurrentTutorialIndex();
                                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW, null);
                                    if (m_TotorialStep == 2)
                                    {
                                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
                                    }
                                }

                                m_SpaceFireAnimationTimer = TimerController.SharedInstance().AddTimer(1.5f, Const.NOTIFICATION_TYPE.NONE, null);
                            }
                        }
                    }
                }

                break;
        }
    }
}
