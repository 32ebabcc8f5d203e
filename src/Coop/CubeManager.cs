/*
 * Sets up, spawns, counts and collects tappable cubes for the current challenge. Combat challenges
 * (space or character) get attack and defense cubes from two repeating timers, and the number
 * spawned per tick comes from per-officer skill bands. Other challenges get neutral cubes on a
 * precomputed schedule of (wait, count) pairs. Cubes are created under a CubeRoot hierarchy
 * attached to the challenge root and kept in per-type lists. Update prunes cubes whose sprite is
 * gone. The event callback handles two things: it re-arms timers when they are destroyed, and it
 * turns multitouch taps into collections that raise the counters and toggle UI and tutorial steps.
 * Destroy must be called to release the cubes, the sprite container and animation, and the event
 * registrations.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Registers itself with the shared EventHandler for timer-destroyed and tap events, and receives
/// them through Event_Handler_Callback.
/// </summary>
public class CubeManager : IEventListener
{
	/// <summary>
	/// Intervals passed to TimerController.AddTimer; they are reused every time a generation timer
	/// fires and is re-created.
	/// </summary>
	private int m_AttackCubeTimeInterval; // Seconds
	private int m_DefenseCubeTimeInterval; // Seconds
	private int m_NeutralCubtTimeInterval; // Seconds

	/// <summary>
	/// Only the timers a constructor creates are non-null: the combat constructor sets attack and
	/// defense, and the root-only constructor sets neutral. Every pause, resume and timer-event
	/// branch checks for null before use.
	/// </summary>
	public Timer m_AttackCubeGenerationTimer;
	public Timer m_DefenseCubeGenerationTimer;
	public Timer m_NeutralCubeGenerationTimer;

	/// <summary>
	/// CubeRoot is parented to the challenge root, and the three per-type roots sit under it with
	/// unit scale, so only CubeRoot's scale sizes all cubes.
	/// </summary>
	private GameObject m_CubeRoot;
	private GameObject m_AttackCubeRoot;
	private GameObject m_DefenseCubeRoot;
	private GameObject m_NeutralCubeRoot;

	/// <summary>
	/// Live cubes of each type. Attack and defense cubes stay listed after collection until Update
	/// sees GetOTSprite() return null; neutral cubes are removed at once on tap.
	/// </summary>
	private List<ChallengeCube> m_pszAttackCubes = null;
	private List<ChallengeCube> m_pszDefenseCubes = null;
	private List<ChallengeCube> m_pszNeutralCubes = null;
	
	/// <summary>
	/// Collected-cube counters shown by the UI. Taps cap attack and defense at 12, while neutral
	/// has no cap; the Decrement methods lower them when cubes are spent.
	/// </summary>
	private int m_AttackCubeCount = 0;
	private int m_DefenseCubeCount = 0;
	private int m_NeutralCubeCount = 0;

	/// <summary>
	/// Per-officer float ranges chosen by skill band in
	/// CreateEnergyCubeGenerationSetupCombatChallenge; each timer tick draws one value per officer.
	/// </summary>
	private Dictionary<Avatar, RangeAttribute> m_AttackCubeSpawnRate = null;
	private Dictionary<Avatar, RangeAttribute> m_DefenseCubeSpawnRate = null;
	/// <summary>
	/// Carry of fractional cubes between ticks: only the whole part is spawned and the remainder
	/// stays for the next tick.
	/// </summary>
	private float m_NumOfAttackCubesToBeSpawned = 0;
	private float m_NumOfDefenseCubesToBeSpawned = 0;
    private float m_TotalNumOfNeutralCubesToBeSpawned = 0;

    /// <summary>
    /// Parallel schedule lists built by DistributeChallengeIcons: entry i is the seconds to wait
    /// before spawning, paired with the number of neutral cubes spawned when that wait ends.
    /// </summary>
    private List<int> m_NumOfNeutralCubesPerInterval = null;
    private List<int> m_DurationTillNextInterval = null;
    /// <summary>
    /// Position in the neutral schedule. It advances by one each time the neutral timer fires.
    /// </summary>
    private int m_CurrentNeutralCubeTimerIndex = 0;

	/// <summary>
	/// Set only by PauseCubeGeneration and cleared by ResumeCubeGeneration; Update and tap handling
	/// read it together with the intro-mission flag.
	/// </summary>
	private bool m_bPaused = false;
	public bool m_CollectCubeEnabled = true;
	/// <summary>
	/// The collider's GameObject from the latest tap raycast, compared by reference against each
	/// cube's GameObject.
	/// </summary>
	private GameObject m_TappedCube = null;

    private Vector3 cubePosition;

    public OTSpriteAtlasCocos2D m_Container;
    public OTAnimation m_Animation;


	/// <summary>
	/// Combat-style setup: reuses or instantiates the cube sprite container and animation, builds
	/// the root hierarchy, creates the attack and defense timers, computes spawn rates, and then
	/// listens for events.
	/// </summary>
	public CubeManager(int attackCubeTimeInterval, int defenseCubeTimeInterval, GameObject _ChallengeRoot) 
	{
        OT.RuntimeCreationMode(true);

        // The container is looked up by name first, so a second manager reuses the existing atlas
        // instead of loading another copy.
        if (OT.ContainerByName("CubeContainer") == null)
        {
            GameObject container = GameObject.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/CubeContainer")) as GameObject;
            m_Container = container.GetComponent<OTSpriteAtlasCocos2D>();
        }
        else
        {
            m_Container = OT.ContainerByName("CubeContainer") as OTSpriteAtlasCocos2D;
        }
        // Instantiate gives the copy a "(Clone)" suffix; resetting the name keeps it equal to the
        // name used in the ContainerByName and Destroy lookups.
        m_Container.name = "CubeContainer";
        m_Animation = OT.AnimationByName("CubeAnimation");
        if (m_Animation == null)
        {
            GameObject anim = GameObject.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/CubeAnimation")) as GameObject;
            m_Animation = anim.GetComponent<OTAnimation>();
            m_Animation.name = "CubeAnimation";
        }

        // Points every frameset of the animation at this container, whether the animation was
        // found or newly instantiated.
        for (int i = 0; i < m_Animation.framesets.Length; i++)
        {
            m_Animation.framesets[i].container = m_Container;
        }
        OT.RuntimeCreationMode(false);
           
		m_AttackCubeTimeInterval = attackCubeTimeInterval;
		m_DefenseCubeTimeInterval = defenseCubeTimeInterval;
		// Create the Timer
		m_AttackCubeGenerationTimer = TimerController.SharedInstance().AddTimer(m_AttackCubeTimeInterval, Const.NOTIFICATION_TYPE.NONE, null);
		m_DefenseCubeGenerationTimer = TimerController.SharedInstance().AddTimer(m_DefenseCubeTimeInterval, Const.NOTIFICATION_TYPE.NONE, null);

		// Fresh GameObjects are created for each manager; Destroy does not remove them.
		m_CubeRoot = new GameObject("CubeRoot");
		m_AttackCubeRoot = new GameObject("AttackCubes");
		m_DefenseCubeRoot = new GameObject("DefenseCubes");
		m_NeutralCubeRoot = new GameObject("NeutralCubes");

		m_AttackCubeRoot.transform.parent = m_CubeRoot.transform;
		m_AttackCubeRoot.transform.localScale = Vector3.one;
		m_AttackCubeRoot.transform.localPosition = Vector3.zero;

		m_DefenseCubeRoot.transform.parent = m_CubeRoot.transform;
		m_DefenseCubeRoot.transform.localScale = Vector3.one;
		m_DefenseCubeRoot.transform.localPosition = Vector3.zero;

		m_NeutralCubeRoot.transform.parent = m_CubeRoot.transform;
		m_NeutralCubeRoot.transform.localScale = Vector3.one;
		m_NeutralCubeRoot.transform.localPosition = Vector3.zero;

		m_CubeRoot.transform.parent = _ChallengeRoot.transform;
		m_CubeRoot.transform.localScale = Const.CUBE_SCALE_VALUE;
		m_CubeRoot.transform.localPosition = Vector3.zero;

		if(ScreenResolution.g_bIsiPadResolution)
		{
			m_CubeRoot.transform.localScale = Const.CUBE_SCALE_VALUE_IPAD;
		}

		m_pszAttackCubes = new List<ChallengeCube>();
		m_pszDefenseCubes = new List<ChallengeCube>();
        m_pszNeutralCubes = new List<ChallengeCube>();
		m_AttackCubeCount = 0;
		m_DefenseCubeCount = 0;
		m_NumOfAttackCubesToBeSpawned = 0;
		m_NumOfDefenseCubesToBeSpawned = 0;

		m_bPaused = false;
		m_CollectCubeEnabled = true;

        // Spawn-rate and schedule data are filled before RegisterEvents, so a timer event can
        // never arrive before the rate dictionaries exist.
        RefineTotalIcons();
		RegisterEvents();
	}

    /// <summary>
    /// Neutral-cube setup that uses the white cube atlas and animation. Instead of fixed intervals
    /// it drives a single timer through the schedule lists.
    /// </summary>
    public CubeManager(GameObject _ChallengeRoot)
    {
        OT.RuntimeCreationMode(true);

        if (OT.ContainerByName("WhiteCubeContainer") == null)
        {
            GameObject container = GameObject.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/WhiteCubeContainer")) as GameObject;
            m_Container = container.GetComponent<OTSpriteAtlasCocos2D>();
        }
        else
        {
            m_Container = OT.ContainerByName("WhiteCubeContainer") as OTSpriteAtlasCocos2D;
        }
        m_Container.name = "WhiteCubeContainer";
        m_Animation = OT.AnimationByName("WhiteCubeAnimation");
        if (m_Animation == null)
        {
            GameObject anim = GameObject.Instantiate(Resources.Load<GameObject>("GamePlay/Prefabs/ChallengeGamePrefabs/Collectibles/WhiteCubeAnimation")) as GameObject;
            m_Animation = anim.GetComponent<OTAnimation>();
            m_Animation.name = "WhiteCubeAnimation";
        }

        for (int i = 0; i < m_Animation.framesets.Length; i++)
        {
            m_Animation.framesets[i].container = m_Container.GetComponent<OTSpriteAtlasCocos2D>();
        }
        OT.RuntimeCreationMode(false);
		
        m_CubeRoot = new GameObject("CubeRoot");
        m_AttackCubeRoot = new GameObject("AttackCubes");
        m_DefenseCubeRoot = new GameObject("DefenseCubes");
        m_NeutralCubeRoot = new GameObject("NeutralCubes");

        m_AttackCubeRoot.transform.parent = m_CubeRoot.transform;
        m_AttackCubeRoot.transform.localScale = Vector3.one;
        m_AttackCubeRoot.transform.localPosition = Vector3.zero;

        m_DefenseCubeRoot.transform.parent = m_CubeRoot.transform;
        m_DefenseCubeRoot.transform.localScale = Vector3.one;
        m_DefenseCubeRoot.transform.localPosition = Vector3.zero;

        m_NeutralCubeRoot.transform.parent = m_CubeRoot.transform;
        m_NeutralCubeRoot.transform.localScale = Vector3.one;
        m_NeutralCubeRoot.transform.localPosition = Vector3.zero;

        m_CubeRoot.transform.parent = _ChallengeRoot.transform;
        m_CubeRoot.transform.localScale = Const.CUBE_SCALE_VALUE;
        m_CubeRoot.transform.localPosition = Vector3.zero;

        if (ScreenResolution.g_bIsiPadResolution)
        {
            m_CubeRoot.transform.localScale = Const.CUBE_SCALE_VALUE_IPAD;
        }

        m_pszAttackCubes = new List<ChallengeCube>();
        m_pszDefenseCubes = new List<ChallengeCube>();
        m_pszNeutralCubes = new List<ChallengeCube>();
        m_NeutralCubeCount = 0;
        // The schedule lists must exist before RefineTotalIcons, because DistributeChallengeIcons
        // appends to them.
        m_NumOfNeutralCubesPerInterval = new List<int>();
        m_DurationTillNextInterval = new List<int>();
        m_CurrentNeutralCubeTimerIndex = 0;

        RefineTotalIcons();

        // Reads entry 0 of the schedule, so it depends on RefineTotalIcons having added at least
        // one interval. DistributeChallengeIcons always adds one whenever its icon total is above
        // zero.
        m_NeutralCubeGenerationTimer = TimerController.SharedInstance().AddTimer(m_DurationTillNextInterval[m_CurrentNeutralCubeTimerIndex], Const.NOTIFICATION_TYPE.NONE, null);
        RegisterEvents();
    }

	/// <summary>
	/// Combat challenges get two spawn-rate dictionaries: the challenge's own type fills the attack
	/// rates, and MEDICAL skills fill the defense rates. All other challenges get a neutral-cube
	/// schedule.
	/// </summary>
	public void RefineTotalIcons ()
	{
		ChallengeData challengeInfo = ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo();
		if ((challengeInfo.challengeType == EChallengeType.CHARACTER_COMBAT) || (challengeInfo.challengeType == EChallengeType.SPACE_COMBAT)) 
		{
			CreateEnergyCubeGenerationSetupCombatChallenge(challengeInfo.challengeType);
			CreateEnergyCubeGenerationSetupCombatChallenge(EChallengeType.MEDICAL);
		} 
		else
		{
            CreateEnergyCubeGenerationSetup(challengeInfo);
		}
	}

    /// <summary>
    /// Scales the scenario's icon total by how the challenge difficulty compares with a level
    /// derived from average officer skill, then spreads the result over the scenario duration.
    /// </summary>
    private void CreateEnergyCubeGenerationSetup(ChallengeData _Challenge)
    {
        int challengeDifficultyLevel = ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeDifficultyLevel();
        int defaultDifficultyLevel = 0;

        int totalIcons = (ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario() as Scenarios_1_4_1).totalIcons;

        List<int> officersSkillList = ChallengeControl.SharedInstance().GetCurrentChallenge().GetOfficersSkillList(_Challenge.challengeType);
        int totalOfficersSkill = 0;
        for (int i = 0; i < officersSkillList.Count; i++)
        {
            totalOfficersSkill += officersSkillList[i];
        }

        // Average skill divided by 20, rounded up. Skills 30 and 50 give 80 / (2 × 20) = 2.
        defaultDifficultyLevel = Mathf.CeilToInt(totalOfficersSkill / (officersSkillList.Count * 20.0f));
		
        // Each level of difference moves the total by 15% plus 5% per extra level, capped at 50%
        // from a difference of 8 onward. Example: 30 icons at difficulty 3 against default 2 give
        // ceil(0.15 × 30) = 5, leaving 25. At difficulty 1 the total becomes 35 instead.
        if (challengeDifficultyLevel > defaultDifficultyLevel)
        {
            int _Multiplier = challengeDifficultyLevel - defaultDifficultyLevel;
            float fractionToBeReduced = (0.15f) + ((_Multiplier - 1) * 0.05f);
            if (fractionToBeReduced > 0.5f)
            {
                fractionToBeReduced = 0.5f;
            }
            totalIcons -= Mathf.CeilToInt(fractionToBeReduced * totalIcons);
        }
        else if (challengeDifficultyLevel < defaultDifficultyLevel)
        {
            int _Multiplier = defaultDifficultyLevel - challengeDifficultyLevel;
            float fractionToBeIncreased = (0.15f) + ((_Multiplier - 1) * 0.05f);
            if (fractionToBeIncreased > 0.5f)
            {
                fractionToBeIncreased = 0.5f;
            }
            totalIcons += Mathf.CeilToInt(fractionToBeIncreased * totalIcons);
        }

        // The whole scenario duration and the adjusted total go to the scheduler; the new entries
        // are appended to the schedule lists.
        int stationDurationSeconds = (ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario() as Scenarios_1_4_1).totalChallengeTime;
        DistributeChallengeIcons(stationDurationSeconds, totalIcons,
            ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList().Count);
    }

	/// <summary>
	/// Appends an extra 10 icons over 8 seconds after whatever schedule is already queued, so they
	/// are spawned only after the earlier entries have played out.
	/// </summary>
	public void AddChallengeIconsForHaltTimer ()
	{
		DistributeChallengeIcons (8, 10, ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList().Count);
	}

    /// <summary>
    /// Splits _MaxIcons across random 2–4 second steps in proportion to step length, appending
    /// (count, duration) pairs. _TotalOfficers is not read.
    /// </summary>
    private void DistributeChallengeIcons(int _ChallengeTime, int _MaxIcons, int _TotalOfficers)
    {
        int durationConsumed = 0;
        int generatedIcons = 0;
        int durationTillNextInterval = _ChallengeTime;
        // The loop works with one second less than the full time. That last second is kept for the
        // remainder entry added after the loop.
        _ChallengeTime--;
        bool addIcons = true;
        // Seeded from the current millisecond, so only 1000 distinct sequences are possible.
        System.Random _Rand = new System.Random(System.DateTime.Now.Millisecond);

        while(addIcons)
        {
            // Durations are clamped so that durationConsumed lands exactly on the shortened time.
            // This exit is therefore taken only when icons remain, or when the time was 1 or less
            // to begin with.
            if(durationConsumed >= _ChallengeTime)
            {
                break;
            }

            // Next() % 3 yields 0–2, giving steps of 2, 3 or 4 seconds.
            int newDurationConsumed = _Rand.Next() % 3 + 2;
            if(durationConsumed + newDurationConsumed > _ChallengeTime)
            {
                newDurationConsumed = _ChallengeTime - durationConsumed;
            }

            // Icons per step equal step length times the icon rate. Trace for 8 s and 10 icons
            // (time becomes 7, rate 10/7 per second): a 3 s step gives round(4.29) = 4, then a 4 s
            // step gives round(5.71) = 6, which reaches 10. The result is counts [4, 6] with waits
            // [3, 4].
            float ratio = (float)newDurationConsumed / ((float)_ChallengeTime / (float)_MaxIcons);
            int numOfChallengeIcons = Mathf.RoundToInt(ratio);

            // The step that would reach or pass the total is trimmed to exactly what is left and
            // ends the loop, so the counts never sum to more than _MaxIcons.
            if(generatedIcons + numOfChallengeIcons >= _MaxIcons)
            {
                numOfChallengeIcons = _MaxIcons - generatedIcons;
                addIcons = false;
            }

            generatedIcons += numOfChallengeIcons;
            durationConsumed += newDurationConsumed;
            durationTillNextInterval -= newDurationConsumed;

            m_NumOfNeutralCubesPerInterval.Add(numOfChallengeIcons);
            m_DurationTillNextInterval.Add(newDurationConsumed);
        }

        // If time ran out first, the remaining icons are scheduled together after the reserved
        // final second (the original time minus the consumed time, normally 1).
        if (generatedIcons < _MaxIcons)
        {
            int lastIconsCount = _MaxIcons - generatedIcons;
            m_NumOfNeutralCubesPerInterval.Add(lastIconsCount);
            m_DurationTillNextInterval.Add(durationTillNextInterval);
        }
    }

    /// <summary>
    /// Places each officer's skill for this challenge type in one of five bands relative to
    /// difficulty × 20, and stores that band's cube production range keyed by the officer.
    /// </summary>
    private void CreateEnergyCubeGenerationSetupCombatChallenge(EChallengeType _Type)
	{
		int challengeDifficultyLevel = ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeDifficultyLevel();
		// Difficulty 3 gives 60 reference points.
		int defaultLevelSkillPoints = challengeDifficultyLevel * 20;

		// Get all the officers available
		List<Avatar> OfficersList = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList();
		List<int> officersSkillList = ChallengeControl.SharedInstance().GetCurrentChallenge().GetOfficersSkillList(_Type);

		// Get Challenge Design Doc Stats for determining cube generation for attack and defense
		Challenge2014Stats hashMasterValue = new  Challenge2014Stats(MainDriver.GetSharedInstance().g_hashMasterValue);

		Dictionary<Avatar, RangeAttribute> officerCubeSpawnRateDict = new Dictionary<Avatar, RangeAttribute> ();
		
		int officerLevelDiffScore = 0;// initializing it to 0
		
		for (int i=0; i < officersSkillList.Count; i++)
		{
			officerLevelDiffScore=officersSkillList[i];
			// With 60 reference points, a skill of 250 scores 190 (far above), 100 scores 40
			// (average), and 0 scores −60 (below). The band edges are at ±50 and ±150, and the
			// inclusive sides are chosen so every integer falls into exactly one band.
			int RelationshipScore= officerLevelDiffScore - defaultLevelSkillPoints;
            RangeAttribute CubesProductionCount;
			
			if(RelationshipScore > 150)
			{
				// Far above hero level
				CubesProductionCount=hashMasterValue.farAboveLevelsCubesProductionRange;
			}
			else if(RelationshipScore > 50 && RelationshipScore <= 150)
			{
				// Above hero level
				CubesProductionCount=hashMasterValue.aboveLevelCubesProductionRange;
			}
			else if(RelationshipScore >= -50 && RelationshipScore <= 50)
			{
				// Average hero level
				CubesProductionCount=hashMasterValue.averageLevelCubesProductionRange;
			}
			else if(RelationshipScore >= -150 && RelationshipScore < -50)
			{
				// Below hero level
				CubesProductionCount=hashMasterValue.belowLevelCubesProductionRange;
			}
			else if(RelationshipScore < -150)
			{
				// Far below hero level
				CubesProductionCount=hashMasterValue.farBelowLevelCubesProductionRange;
			}
			else
			    CubesProductionCount = null;
			// Pairs officer i with skill i, so both lists must share the same order and length.
			// Dictionary.Add throws if an officer appears twice.
			officerCubeSpawnRateDict.Add(OfficersList[i], CubesProductionCount);
		}

		// Combat types replace the attack dictionary and MEDICAL replaces the defense one; any
		// other type builds a dictionary that is then discarded.
		if ((_Type == EChallengeType.SPACE_COMBAT) || (_Type == EChallengeType.CHARACTER_COMBAT)) 
		{
			// FOR Space Combat or Character Combat
			m_AttackCubeSpawnRate = officerCubeSpawnRateDict;
		} 
		else if (_Type == EChallengeType.MEDICAL) 
		{
			// FOR Medical Challenge
			m_DefenseCubeSpawnRate = officerCubeSpawnRateDict;
		}

	}

	/// <summary>
	/// Immediately destroys every listed cube, then unloads the atlas texture and destroys the
	/// container and animation, and finally stops listening for events. Timers are not removed
	/// here.
	/// </summary>
	public void Destroy()
	{
		if (m_pszAttackCubes != null)
		{
			foreach(ChallengeCube attackCube in m_pszAttackCubes)
			{
				attackCube.DestroyImmediate();
			}
		}

		if (m_pszDefenseCubes != null)
		{
			foreach(ChallengeCube defenseCube in m_pszDefenseCubes)
			{
				defenseCube.DestroyImmediate();
			}
		}

        if (m_pszNeutralCubes != null)
        {
            foreach (ChallengeCube neutralCube in m_pszNeutralCubes)
            {
                neutralCube.DestroyImmediate();
            }
        }

        if (m_Container != null)
        {
            // The texture is unloaded while m_Container is still valid, before the container is
            // destroyed and the field cleared.
            Resources.UnloadAsset(m_Container.texture);
            OT.DestroyContainer(m_Container);   
            m_Container = null;
        }

        if (m_Animation != null)
        {
            OT.DestroyAnimation(m_Animation);   
            m_Animation = null;
        }

		UnRegisterEvents();
	}

	/// <summary>
	/// Pauses only the generation timers. Existing cubes keep their own timers running, and
	/// m_bPaused is left unchanged.
	/// </summary>
	public void PauseCubeCreation()
	{
		if (m_AttackCubeGenerationTimer != null) 
		{
			m_AttackCubeGenerationTimer.PauseTimer();
		}
		if (m_DefenseCubeGenerationTimer != null) 
		{
			m_DefenseCubeGenerationTimer.PauseTimer();
		}
        if (m_NeutralCubeGenerationTimer != null)
        {
            m_NeutralCubeGenerationTimer.PauseTimer();
        }
	}

	/// <summary>
	/// Counterpart of PauseCubeCreation. It resumes only the timers and leaves m_bPaused unchanged.
	/// </summary>
	public void ResumeCubeCreation()
	{
		if (m_AttackCubeGenerationTimer != null) 
		{
			m_AttackCubeGenerationTimer.ResumeTimer (true);
		}
		if (m_DefenseCubeGenerationTimer != null) 
		{
			m_DefenseCubeGenerationTimer.ResumeTimer (true);
		}
        if (m_NeutralCubeGenerationTimer != null)
        {
            m_NeutralCubeGenerationTimer.ResumeTimer(true);
        }
	}

	/// <summary>
	/// Full pause: stops the generation timers and each live cube's timer for every type whose
	/// timer exists, then sets m_bPaused so Update and taps stop working after the intro mission.
	/// </summary>
	public void PauseCubeGeneration ()
	{
		if (m_AttackCubeGenerationTimer != null) 
		{
			m_AttackCubeGenerationTimer.PauseTimer ();
			for(int i=0; i<m_pszAttackCubes.Count; i++)
			{
				m_pszAttackCubes [i].PauseTimer ();
			}
		}

		if (m_DefenseCubeGenerationTimer != null) 
		{
			m_DefenseCubeGenerationTimer.PauseTimer ();
			for(int i=0; i<m_pszDefenseCubes.Count; i++)
			{
				m_pszDefenseCubes [i].PauseTimer();
			}
		}

        if (m_NeutralCubeGenerationTimer != null)
        {
            m_NeutralCubeGenerationTimer.PauseTimer();
            for (int i = 0; i < m_pszNeutralCubes.Count; i++)
            {
                m_pszNeutralCubes[i].PauseTimer();
            }
        }

		m_bPaused = true;
	}

	/// <summary>
	/// Freezes only the per-cube timers and leaves generation running. A type is skipped when its
	/// generation timer is null, which the null checks use to tell which types this manager runs.
	/// </summary>
	public void PauseCubeDestruction ()
	{
		if (m_AttackCubeGenerationTimer != null) 
		{
			for(int i=0; i<m_pszAttackCubes.Count; i++)
			{
				m_pszAttackCubes[i].PauseTimer ();
			}
		}
		
		if (m_DefenseCubeGenerationTimer != null) 
		{
			for(int i=0; i<m_pszDefenseCubes.Count; i++)
			{
				m_pszDefenseCubes[i].PauseTimer ();
			}
		}

        if (m_NeutralCubeGenerationTimer != null)
        {
            for (int i = 0; i < m_pszNeutralCubes.Count; i++)
            {
                m_pszNeutralCubes[i].PauseTimer();
            }
        }
	}

	/// <summary>
	/// Reverses PauseCubeGeneration for every type whose timer exists and clears m_bPaused.
	/// </summary>
	public void ResumeCubeGeneration ()
	{
		if (m_AttackCubeGenerationTimer != null) 
		{
			m_AttackCubeGenerationTimer.ResumeTimer(true);
			for(int i=0; i<m_pszAttackCubes.Count; i++)
			{
				m_pszAttackCubes[i].ResumeTimer ();
			}
		}
		
		if (m_DefenseCubeGenerationTimer != null) 
		{
			m_DefenseCubeGenerationTimer.ResumeTimer(true);
			for(int i=0; i<m_pszDefenseCubes.Count; i++)
			{
				m_pszDefenseCubes[i].ResumeTimer ();
			}
		}

        if (m_NeutralCubeGenerationTimer != null)
        {
            m_NeutralCubeGenerationTimer.ResumeTimer(true);
            for (int i = 0; i < m_pszNeutralCubes.Count; i++)
            {
                m_pszNeutralCubes[i].ResumeTimer();
            }
        }

		m_bPaused = false;
	}

	/// <summary>
	/// Per-frame step: drops cubes whose sprite has gone and updates the rest. Combat challenges
	/// walk the attack and defense lists; other challenges walk only the neutral list.
	/// </summary>
	public void Update()
	{
		// Runs when not paused, and at any time while the intro mission is unfinished.
		if(!m_bPaused || !MainDriver.g_bIsIntroMissionFinished)
		{
			// Check and Destroy Expired Cubes
			if ((ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT) || (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT))
			{
				// After RemoveAt, i is decremented so the element that shifted into slot i is not
				// skipped.
				for (int i = 0; i < m_pszAttackCubes.Count; i++)
				{
                    if (m_pszAttackCubes[i].GetOTSprite() == null)
                    {
                        m_pszAttackCubes.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        m_pszAttackCubes[i].Update();
                    }
				}

				for (int i = 0; i < m_pszDefenseCubes.Count; i++)
				{
                    if (m_pszDefenseCubes[i].GetOTSprite() == null)
                    {
                        m_pszDefenseCubes.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        m_pszDefenseCubes[i].Update();
                    }
				}
			} 
			else
			{
                for (int i = 0; i < m_pszNeutralCubes.Count; i++)
                {
                    if (m_pszNeutralCubes[i].GetOTSprite() == null)
                    {
                        m_pszNeutralCubes.RemoveAt(i);
                        i--;
                    }
                    else
                    {
                        m_pszNeutralCubes[i].Update();
                    }
                }
			}
		}
	}

	/// <summary>
	/// Wrappers over the live lists; callers see later additions and removals but cannot change the
	/// lists.
	/// </summary>
	public ReadOnlyCollection<ChallengeCube> GetChallengeAttackCubesList() 
	{
		return m_pszAttackCubes.AsReadOnly();
	}
	
	public ReadOnlyCollection<ChallengeCube> GetChallengeDefenseCubesList() 
	{
		return m_pszDefenseCubes.AsReadOnly();
	}

	// Need this to be public so that the ChallengeUI should Update this on Initial Update
	public int GetAttackCubesCount() {
		return m_AttackCubeCount;
	}

	public int GetDefenseCubesCount() {
		return m_DefenseCubeCount;
	}

    public int GetNeutralCubesCount()
    {
        return m_NeutralCubeCount;
    }

	/// <summary>
	/// These setters overwrite the counters directly, without the clamp, events or UI changes that
	/// taps and decrements apply.
	/// </summary>
	public void SetAttackCubesCount( int _Count ) {
		m_AttackCubeCount = _Count;
	}
	
	public void SetDefenseCubesCount( int _Count ) {
		m_DefenseCubeCount = _Count;
	}

    public void SetNeutralCubesCount(int _Count)
    {
        m_NeutralCubeCount = _Count;
    }

	/// <summary>
	/// Spends attack cubes and reports the before and after values through
	/// EVENT_ATTACK_ACTION_USED. No lower bound is applied, so the count can go negative.
	/// </summary>
	public void DecrementAttackCubesCount( int _Count ) {
		Dictionary<string, int> pszDetails = new Dictionary<string, int>();
        pszDetails.Add("Before", m_AttackCubeCount);
		m_AttackCubeCount -= _Count;
        pszDetails.Add("After", m_AttackCubeCount);
		
		// Hide the Crosshair If cube is below Threhold - 5
		if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT && m_AttackCubeCount < 5)
		{
			// Below 5 attack cubes in space combat, the first child of RightAnchor on the
			// ChallengeUI2014 is hidden; the tap handler shows the crosshair again once the count
			// reaches 5.
			ChallengeUI2014 challenge2014UI = GameObject.FindObjectOfType<ChallengeUI2014>();
			GameObject CrosshairGO = challenge2014UI.transform.FindChild("RightAnchor").GetChild(0).gameObject;
			CrosshairGO.GetComponent<UISprite>().enabled = false;
		}
		else if (ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT && m_AttackCubeCount < 5)
		{
			// Below 5 in character combat, each enemy's health-bar icon is hidden. Walks enemies
			// and their health list by the same index.
			List<Avatar> pszAllEnemiesList = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllEnemiesList ();
			for(int i=0; i<pszAllEnemiesList.Count; i++)
			{
				Avatar pszEnemy = pszAllEnemiesList[i];
				Transform pszHealthBarTransform = pszEnemy.GetAvatarGameObject().transform.FindChild("HealthBar");
				if(pszHealthBarTransform != null)
				{
					pszHealthBarTransform.FindChild("Icon").GetComponent<UISprite>().enabled = false;
					// The bar and its background are hidden only for enemies at or above the
					// scenario's enemy health points; damaged enemies keep a visible bar.
					if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllEnemiesHealthList()[i] >= (ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario() as Scenarios_1_5_0).enemyHealthPoints)
					{
						pszHealthBarTransform.GetComponent<UISprite>().enabled = false;
						pszHealthBarTransform.FindChild("Bar").GetComponent<UISprite>().enabled = false;
					}
				}
			}
		}

		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ATTACK_ACTION_USED, pszDetails);
	}
	
	/// <summary>
	/// Spends defense cubes and raises EVENT_DEFENSE_ACTION_USED with the before and after values.
	/// Below 4 cubes, every officer's health-bar icon is hidden.
	/// </summary>
	public void DecrementDefenseCubesCount( int _Count ) {
		Dictionary<string, int> pszDetails = new Dictionary<string, int>();
        pszDetails.Add("Before", m_DefenseCubeCount);
		m_DefenseCubeCount -= _Count;
        pszDetails.Add("After", m_DefenseCubeCount);
		
		// Hide the Heart If cube is below Threhold - 4
		if(m_DefenseCubeCount < 4)
		{
			// Applies to all challenge types, unlike the attack threshold. The tap handler
			// re-shows icons only for injured officers once the count is back to 4.
			List<Avatar> pszAllOfficerList = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList();
			for(int i=0; i<pszAllOfficerList.Count; i++)
			{
				Avatar pszOfficer = pszAllOfficerList[i];
				Transform pszHealthBarTransform = pszOfficer.GetAvatarGameObject().transform.FindChild("HealthBar");
				if(pszHealthBarTransform != null)
				{
					pszHealthBarTransform.FindChild("Icon").GetComponent<UISprite>().enabled = false;
				}
			}
		}

		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFENSE_ACTION_USED, pszDetails);
	}

    /// <summary>
    /// Unlike the other decrements, the event carries just the new count rather than a before/after
    /// dictionary.
    /// </summary>
    public void DecrementNeutralCubesCount(int _Count)
    {
        m_NeutralCubeCount -= _Count;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEUTRAL_CUBE_COLLECTED, m_NeutralCubeCount);
    }

	/// <summary>
	/// Subscribes to the two event kinds handled in Event_Handler_Callback; UnRegisterEvents
	/// removes the same pair and is called from Destroy.
	/// </summary>
	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_MULTITOUCH_TAP, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_MULTITOUCH_TAP, this);
	}

	/// <summary>
	/// Creates _Count cubes of one type, all starting at the position of a single randomly chosen
	/// bound officer whose object code starts with "of" and has an avatar. A count of zero creates
	/// nothing.
	/// </summary>
	public void GenerateCubesOfType ( ECubeType _Type, int _Count ) {

		List<SceneCharacterBind> pszOfficerIds = ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeStory().GetSceneCharacterBind().FindAll( x => x.ObjectCode.StartsWith("of") && x.ObjectAvatar != null );
		// The int overload of Random.Range excludes its upper bound, so the index is within the
		// list whenever it has at least one entry.
		int _TotalOfficers = UnityEngine.Random.Range(0, pszOfficerIds.Count);

		Avatar FnObjectCharacter = pszOfficerIds[_TotalOfficers].ObjectAvatar;
		Vector3 iGenPosition = FnObjectCharacter.GetAvatarGameObject().transform.position;

		switch (_Type) {
			case ECubeType.ATTACK_CUBE:
				for (int i = 0; i < _Count; i++) {
					m_pszAttackCubes.Add(new ChallengeCube( _Type, m_AttackCubeRoot, iGenPosition ));
				}
				break;
			case ECubeType.DEFENSE_CUBE:
				for (int i = 0; i < _Count; i++) {
					m_pszDefenseCubes.Add(new ChallengeCube( _Type, m_DefenseCubeRoot, iGenPosition ));
				}
				break;
            case ECubeType.NEUTRAL_CUBE:
                for (int i = 0; i < _Count; i++)
                {
                    m_pszNeutralCubes.Add(new ChallengeCube(_Type, m_NeutralCubeRoot, iGenPosition));
                }
                break;
		}
	}

	/// <summary>
	/// Like GenerateCubesOfType, but it starts from a random officer in the full officer list and
	/// passes _Pos to each cube. The return value is the first cube of that type's list, which is a
	/// newly created one only when the list was empty beforehand.
	/// </summary>
	public ChallengeCube GenerateCubesOfTypeAtPos ( ECubeType _Type, int _Count, Vector3 _Pos ) {

		List<Avatar> pszOfficerIds = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList();
		int _TotalOfficers = UnityEngine.Random.Range(0, pszOfficerIds.Count);
		
		Avatar FnObjectCharacter = pszOfficerIds[_TotalOfficers];
		Vector3 iGenPosition = FnObjectCharacter.GetAvatarGameObject().transform.position;

		ChallengeCube CubeReturn = null;

		switch (_Type) {
			case ECubeType.ATTACK_CUBE:
			
				for (int i = 0; i < _Count; i++) {
					m_pszAttackCubes.Add(new ChallengeCube( _Type, m_AttackCubeRoot, iGenPosition, _Pos ));
				}
				CubeReturn = m_pszAttackCubes[0];

				break;
			case ECubeType.DEFENSE_CUBE:
			
				for (int i = 0; i < _Count; i++) {
					m_pszDefenseCubes.Add(new ChallengeCube( _Type, m_DefenseCubeRoot, iGenPosition, _Pos ));
				}
				CubeReturn = m_pszDefenseCubes[0];

				break;
            case ECubeType.NEUTRAL_CUBE:

                for (int i = 0; i < _Count; i++)
                {
                    m_pszNeutralCubes.Add(new ChallengeCube(_Type, m_NeutralCubeRoot, iGenPosition, _Pos));
                }
                CubeReturn = m_pszNeutralCubes[0];

                break;
		}

		return CubeReturn;
	}

	/// <summary>
	/// Routes the two subscribed events: destroyed timers re-arm themselves and spawn cubes, and
	/// taps are raycast into the cube scene to collect a cube.
	/// </summary>
	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		switch (type)
		{
			case EventId.EVENT_TIMER_DESTROYED:
			// A destroyed timer is matched by reference. A new timer with the same interval
			// replaces it, which is how generation repeats.
			if (m_AttackCubeGenerationTimer != null && (Timer)data == m_AttackCubeGenerationTimer ) 
			{
				m_AttackCubeGenerationTimer = TimerController.SharedInstance().AddTimer(m_AttackCubeTimeInterval, Const.NOTIFICATION_TYPE.NONE, null);
				
				// Find out How Many Attack Cubes do we Generate
				foreach(Avatar pszAvatar in m_AttackCubeSpawnRate.Keys)
				{
					// Float Random.Range between each officer's band limits. Two officers drawing
					// 0.7 and 0.6 give 1.3, so one cube spawns and 0.3 carries over.
					m_NumOfAttackCubesToBeSpawned += UnityEngine.Random.Range (m_AttackCubeSpawnRate [pszAvatar].min, m_AttackCubeSpawnRate [pszAvatar].max);
				}
				
				// The floor value is spawned and subtracted, so the accumulator stays below 1
				// after every tick.
				int _AttackCubesToBeSpawned = (int)Mathf.FloorToInt(m_NumOfAttackCubesToBeSpawned);
				m_NumOfAttackCubesToBeSpawned -= _AttackCubesToBeSpawned;
				GenerateCubesOfType( ECubeType.ATTACK_CUBE, _AttackCubesToBeSpawned );
			} else if (m_DefenseCubeGenerationTimer != null && (Timer)data == m_DefenseCubeGenerationTimer ) 
			{
				m_DefenseCubeGenerationTimer = TimerController.SharedInstance().AddTimer(m_DefenseCubeTimeInterval, Const.NOTIFICATION_TYPE.NONE, null);
				
				// Find out How Many Defense Cubes do we Generate
				foreach(Avatar pszAvatar in m_DefenseCubeSpawnRate.Keys)
				{
					m_NumOfDefenseCubesToBeSpawned += UnityEngine.Random.Range (m_DefenseCubeSpawnRate [pszAvatar].min, m_DefenseCubeSpawnRate [pszAvatar].max);
				}
				
				int _DefenseCubesToBeSpawned = (int)Mathf.FloorToInt(m_NumOfDefenseCubesToBeSpawned);
				m_NumOfDefenseCubesToBeSpawned -= _DefenseCubesToBeSpawned;
				GenerateCubesOfType( ECubeType.DEFENSE_CUBE, _DefenseCubesToBeSpawned );
			}
            else if (m_NeutralCubeGenerationTimer != null && (Timer)data == m_NeutralCubeGenerationTimer)
            {
								try{
                int _NeutralCubesToBeSpawned = m_NumOfNeutralCubesPerInterval[m_CurrentNeutralCubeTimerIndex]
                	+ GameObject.FindObjectOfType<ChallengeUI>().GetNumberOfAdditionalCubesToBeSpawned();
                GenerateCubesOfType(ECubeType.NEUTRAL_CUBE, _NeutralCubesToBeSpawned);
                m_CurrentNeutralCubeTimerIndex++;
                m_NeutralCubeGenerationTimer = TimerController.SharedInstance().AddTimer(m_DurationTillNextInterval[m_CurrentNeutralCubeTimerIndex], Const.NOTIFICATION_TYPE.NONE, null);
								}catch(Exception ee){
								Debug.Log("EVENT_TIMER_DESTROYED m_NeutralCubeGenerationTimer : "+ee);
								}
            }
			break;
			
			case EventId.EVENT_MULTITOUCH_TAP:

				// Taps are ignored while paused, but only after the intro mission has finished and
				// when the ship tutorial is not running.
				if(m_bPaused && MainDriver.g_bIsIntroMissionFinished && !MainDriver.g_bIsShipTutorialRunning)
				{
					return;
				}

			// Converts the tap to world space and casts a ray along +z from z = −505, so it hits
			// colliders in front of that plane.
			Vector3 startPos = Camera.main.ScreenToWorldPoint((Vector2)data);
			startPos.z = -505f;
			RaycastHit hitInformation = new RaycastHit();

				if(Physics.Raycast(startPos, Vector3.forward, out hitInformation, Mathf.Infinity) && hitInformation.collider != null)
				{
                // An open pop-up swallows the tap, but only after the ray has already hit
                // something.
                if (PopUp.g_PopupExists)
                {
                    return;
                }
					m_TappedCube = hitInformation.collider.gameObject;

					if ((ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT) 
					||(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT))
					{
						// Collecting a cube disables its collider, marks it collected, destroys
						// it, and then raises the count. The break leaves only this loop; the
						// defense loop still runs but matches only the same GameObject.
						for(int i=0; i<m_pszAttackCubes.Count; i++)
						{
							if(m_pszAttackCubes[i].GetGameObject() == m_TappedCube && !m_pszAttackCubes[i].m_IsCollected)
							{
                            // Disabling the collider together with m_IsCollected stops a second
                            // tap from collecting the same cube before it is gone.
                            m_TappedCube.collider.enabled = false;   
    						// Play Sound
    						if (SoundManager.SharedInstance.isSFXEnable)
    						{
    						 	SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_BadgeTap);
    						}
							
							m_pszAttackCubes[i].m_IsCollected = true;
							m_pszAttackCubes[i].Destroy();
							// Increments and clamps. For example, 5 becomes 6, while 12 becomes 13
							// and is then set back to 12.
							m_AttackCubeCount = (m_AttackCubeCount += 1) > 12 ? 12 : m_AttackCubeCount;

							if (!MainDriver.g_bIsIntroMissionFinished)
							{ 
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW, null);
							}
							
							// Reaching 5 in space combat re-enables the crosshair sprite and its
							// collider when the challenge allows it. It is looked up by name under
							// the 1_5_0 challenge menu.
							if(ChallengeControl.SharedInstance().GetCurrentChallenge().m_AllowShowCrosshair && ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT && m_AttackCubeCount >= 5)
							{
								GameObject CrosshairGO = UIController.GetSharedInstance().m_ptrChallengeMenu_1_5_0.transform.FindChild("RightAnchor").FindChild("CrossHair").gameObject;
								if (CrosshairGO != null) 
								{
									// Start Drawing a UISprite for that Enemy Space Ship
									CrosshairGO.GetComponent<UISprite>().enabled = true;
									CrosshairGO.GetComponent<BoxCollider>().enabled = true;
									if(ScreenResolution.g_bIsiPadResolution)
									{
										CrosshairGO.transform.localPosition = Const.CROSS_HAIR_POSITION_IPAD;
									}
									
									// During the intro mission the crosshair stays hidden until
									// the tutorial's required cube count is reached; at that point
									// it is shown and the tutorial advances.
									if (!MainDriver.g_bIsIntroMissionFinished)
									{
										CrosshairGO.GetComponent<UISprite>().enabled = false;
										int pszNewChallengeCubeCount = TutorialController.getSharedInstance().getCurrentChallengeCubesCount();
										if(m_AttackCubeCount >= pszNewChallengeCubeCount)
										{
											CrosshairGO.GetComponent<UISprite>().enabled = true;
											EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP, null);
										}
									}
								}
                            }
							else if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT && m_AttackCubeCount >= 5)
						  	{
								// Reaching 5 in character combat restores every enemy health bar,
								// bar and icon that the attack decrement hid.
								List<Avatar> pszAllEnemiesList = ChallengeControl .SharedInstance().GetCurrentChallenge().GetAllEnemiesList ();
								foreach(Avatar pszEnemy in pszAllEnemiesList)
								{
									Transform pszHealthBarTransform = pszEnemy.GetAvatarGameObject().transform.FindChild("HealthBar");
									if(pszHealthBarTransform != null)
									{
										pszHealthBarTransform.GetComponent<UISprite>().enabled = true;
										pszHealthBarTransform.FindChild("Bar").GetComponent<UISprite>().enabled = true;
										pszHealthBarTransform.FindChild("Icon").GetComponent<UISprite>().enabled = true;
									}
								}

								if (!MainDriver.g_bIsIntroMissionFinished)
								{
									int pszNewChallengeCubeCount = TutorialController.getSharedInstance().getCurrentChallengeCubesCount();
									if(m_AttackCubeCount >= pszNewChallengeCubeCount)
									{
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP, null);
									}
								}
							}
							
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ATTACK_CUBE_COLLECTED, m_AttackCubeCount);
							break;
							}
						}
						
						// The sound plays without checking isSFXEnable, unlike the attack branch.
						for(int i=0; i<m_pszDefenseCubes.Count; i++)
					  	{
							if(m_pszDefenseCubes[i].GetGameObject() == m_TappedCube && !m_pszDefenseCubes[i].m_IsCollected)
						  	{
                            m_TappedCube.collider.enabled = false;   

							if (!MainDriver.g_bIsIntroMissionFinished)
							{ 
								EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW, null);
							}

							// Play Sound
							SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_BadgeTap);
						
							m_pszDefenseCubes[i].m_IsCollected = true;
							m_pszDefenseCubes[i].Destroy();
							// Same clamp to 12 as for attack cubes.
							m_DefenseCubeCount = (m_DefenseCubeCount += 1) > 12 ? 12 : m_DefenseCubeCount;

							if(m_DefenseCubeCount >= 4)
							{
								if (!MainDriver.g_bIsIntroMissionFinished)
								{
									int pszNewChallengeCubeCount = TutorialController.getSharedInstance().getCurrentChallengeCubesCount();
									if(m_DefenseCubeCount >= pszNewChallengeCubeCount)
									{
										// Call Tutorial for Defend Button here
										EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP, null);
									}
								}

								List<Avatar> pszAllOfficerList = ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersList();
								for(int y=0; y<pszAllOfficerList.Count; y++)
								{
									// Re-shows the heal icon only for officers below the
									// scenario's full health; officers at full health keep it
									// hidden.
									if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetAllOfficersHealthList()[y] < (ChallengeControl.SharedInstance().GetCurrentChallenge().GetScenario() as Scenarios_1_5_0).officersHealthPoints)
									{
										Avatar pszOfficer = pszAllOfficerList[y];
										Transform pszHealthBarTransform = pszOfficer.GetAvatarGameObject().transform.FindChild("HealthBar");
										if(pszHealthBarTransform != null)
										{
											pszHealthBarTransform.FindChild("Icon").GetComponent<UISprite>().enabled = true;
										}
									}
								}
							}
							
							EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFENSE_CUBE_COLLECTED, m_DefenseCubeCount);
							break;
							}
						}
					}
					else
					{
                    // Neutral cubes are destroyed and removed from the list at once, and the break
                    // right after RemoveAt keeps the loop from running on shifted indices.
                    for (int i = 0; i < m_pszNeutralCubes.Count; i++)
                    {
                        if (m_pszNeutralCubes[i].GetGameObject() == m_TappedCube && !m_pszNeutralCubes[i].m_IsCollected)
                        {
                            m_TappedCube.collider.enabled = false;   
                            // Play Sound
                            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_BadgeTap);

                            // A floating collection text is spawned at the cube, flattened on the
                            // y axis for iPad, drawn above other sorting order 0–1 sprites, and
                            // destroyed one second later.
                            GameObject newCubeCollectionText = GameObject.Instantiate(Resources.Load("Common/Prefabs/CubeCollectionText")) as GameObject;
                            newCubeCollectionText.transform.position = m_pszNeutralCubes[i].GetGameObject().transform.position;
                            newCubeCollectionText.transform.localScale = new Vector3(7.5f, 7.5f, 7.5f);

				            if(ScreenResolution.g_bIsiPadResolution)
				            {
					            newCubeCollectionText.transform.localScale = new Vector3(7.5f, 6f, 7.5f);
				            }

				            newCubeCollectionText.transform.FindChild("Text").GetComponent<MeshRenderer>().sortingOrder = 2;

                            GameObject.Destroy(newCubeCollectionText, 1);

                            m_pszNeutralCubes[i].m_IsCollected = true;

                            m_pszNeutralCubes[i].DestroyImmediate();
                            m_pszNeutralCubes.RemoveAt(i);

                            // Neutral counts have no cap.
                            m_NeutralCubeCount++;

                            // During the intro mission the tutorial indices decide the response:
                            // below the tutorial's required count the tutorial view is hidden;
                            // otherwise an arrow is shown if none exists, or the tutorial is
                            // stepped on.
                            if (!MainDriver.g_bIsIntroMissionFinished)
                            {
                                int pszNewChallengeCubeCount = TutorialController.getSharedInstance().getCurrentChallengeCubesCount();
                                int pszCurrentChallengeTutorial = TutorialController.getSharedInstance().getCurrentTutorialIndex();
                                // For indices 14 and 16, the arrow is shown only when the required
                                // count is met and no arrow object exists yet.
                                if (pszCurrentChallengeTutorial == 14 || pszCurrentChallengeTutorial == 16)
                                {
                                    if (m_NeutralCubeCount < pszNewChallengeCubeCount)
                                    {
                                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW, null);
                                    }
                                    else
                                    {
                                        if (TutorialController.getSharedInstance().g_ptrArrowGameObject == null)
                                        {
                                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_TUTORIAL_ARROW, null);
                                        }
                                    }
                                }
                                else if(pszCurrentChallengeTutorial == 15 && TutorialController.getSharedInstance().isNewChallengeTimerPopUpEnabled)
                                {
                                    if(m_NeutralCubeCount < pszNewChallengeCubeCount)
                                    {
                                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HIDE_TUTORIAL_VIEW, null);
                                    }
                                    else if(m_NeutralCubeCount >= pszNewChallengeCubeCount && TutorialController.getSharedInstance().g_ptrArrowGameObject == null)
                                    {
                                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_TUTORIAL_ARROW, null);
                                    }
                                }
                                else if (m_NeutralCubeCount >= pszNewChallengeCubeCount && !TutorialController.getSharedInstance().isNewChallengeTimerPopUpEnabled)
                                {
                                    // Outside indices 14–16, with the timer pop-up disabled,
                                    // meeting the count sets the tutorial count to 13, advances
                                    // the step, and pauses the challenge timer.
                                    TutorialController.getSharedInstance().setNewChallengeTutorialCount(13);
                                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP, null);
                                    ChallengeControl.SharedInstance().GetCurrentChallenge().pauseChallengeTimer();
                                }
                            }

                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEUTRAL_CUBE_COLLECTED, m_NeutralCubeCount);
							break;
                        }
                    }
					}

					// Runs an immediate prune and update pass after any hit, so cubes whose sprite
					// is already gone leave their lists in the same frame.
					Update ();
				}
				break;
		}
	}
}
