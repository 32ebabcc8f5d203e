/*
 * Keeps one shared sound registry that turns each ALLSOUNDS id into an audio clip loaded from a
 * downloaded bundle and plays it on its own GameObject. loadSounds fills a per-category clip array
 * by looking up names in the matching file-name array. playSound finds the category and the index
 * within it from the id's position in ALLSOUNDS, checks the player's music, effects and door
 * settings, then creates a GameObject named "AUDIO: " plus the file name and records it as looping
 * or one-shot. stopSound and StopAllSounds find those objects again by that name or through the
 * two lists and destroy them. The clip arrays, the file-name arrays and the id enums must all list
 * the sounds in the same order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class SoundManager {
    /// <summary>
	/// Sound categories. If new category to be added, add sound category in enum
	/// and start mentioning sounds belongs to that category.
	/// sound category is used to
	/// 1) set volume based on sound category
	/// 2) load and unload sounds wrt to scene
	/// and add case
	/// </summary>
    public enum SOUND_CATEGORY
    {
        /// <summary>
        /// The six CHALLENGE_* entries must stay next to each other and keep their order. playSound
        /// tests them as the range from CHALLENGE_CHARACTER_COMBACT to CHALLENGE_SPACE_COMBACT.
        /// </summary>
        COMMON_UI,
        COMMON_EXPLORATION,
        CHALLENGE_CHARACTER_COMBACT,
        CHALLENGE_DIPLOMACY,
        CHALLENGE_ENGINEERING,
        CHALLENGE_MEDICAL,
        CHALLENGE_SCIENCE,
        CHALLENGE_SPACE_COMBACT,
        NARRATION,
        MINIGAME,
        /// <summary>
        /// getCategory never returns this value. unloadSounds treats it like the six challenge
        /// categories and clears the shared challenge clip array.
        /// </summary>
        CHALLENGE_GAME_PLAY
    }

    /// <summary>
    /// DESC: UNIQUE ID FOR EACH SOUND ADDED
    /// each sound assigned with unique ID in below enum, which needs to be use to play sound through
    /// playSound(SoundManager.ENUM_VALUE);  
    /// 
    /// example: to play "Door open" sound, pass the ID for Door Open which is ID_Door_Open in ALLSOUNDS enum
    /// playSound (SoundManager.ALLSOUNDS.ID_Door_Open)
    /// 
    /// WHICH WILL PLAY THE SOUND FROM THE GIVEN CATEGORY. IF ITS LOOP, NEED TO STOP SOUD BY PASSING SOUND ID TO stopSound() function
    /// </summary>
    public enum ALLSOUNDS
    {
        /// <summary>
        /// The position of each id is load-bearing. getCategory splits this enum into categories by
        /// comparing against the first id of each block, and getLocalSoundID subtracts that first
        /// id to get the index into the category's clip and file-name arrays. A new sound must
        /// therefore go into the right block here, into the matching per-category enum, and into
        /// the same position in the file-name array.
        /// </summary>
        ID_ShipNoiseLoop_ShipView,
        ID_CommandDeduction,
        ID_Computerbeep_6_3,
        ID_DilithiumDeduction,
        ID_DilithiumSpent,
        ID_Door_Open,
        ID_Exploration,
        ID_Game_Start_Loading_Done,
        ID_HUD_Button_Close,
        ID_HUD_Button_Confirm,
        ID_HUD_Button_Open,
        ID_HUD_Button_Prompt,
        ID_HUD_Display_Initialization,
        ID_HUD_Button_Warning,
        ID_InfoTap,
        ID_Levelup_2,
        ID_NoDilithiumErrorSound,
        ID_Notification,
        ID_Officer_Options_Window_Close,
        ID_Officer_Options_Window_Open,
        ID_Officer_Training_Window_Open,
        ID_OfficerDeselectSound,
        ID_OfficerSelectSound,
        ID_Officer_Skill_Reward,
        ID_PlanetTapSound,
        ID_PowerDeduction,
        ID_ResearchDeduction,
        ID_Room_Collection_Command,
        ID_Room_Collection_Dilithium,
        ID_Room_Collection_Power,
        ID_Room_Collection_Research,
        ID_Room_Placement_Confirm,
        ID_Room_Placement_Move,
        ID_Room_Sold,
        ID_ShipView,
        ID_TransporterBeamingOut,
        ID_UniformSelectionSound,
        ID_XPGain_Sample,
        ID_AbortButtonSound,
        ID_AbortMission,
        ID_AchievementSound_3,
        ID_Advanced_Targeting,
        ID_AssignmentClose,
        ID_BadgeTap,
        /// <summary>
        /// First exploration id, with value 44, because the 44 UI ids before it take 0 to 43.
        /// getCategory and getLocalSoundID both use it as the exploration boundary.
        /// </summary>
        ID_Astrogator_on_Bridge,
        ID_NodeTap,
        ID_Emergency_Repair,
        ID_Enemy_Ship_Destroyed,
        ID_Enemy_Ship_Fire,
        ID_ChallengeProgressBarLevelFull,
        ID_DeadBeep,
        ID_FastBeep,
        ID_FirePhaserSound1,
        ID_PhaserFIre,
        ID_Healing,
        ID_Medipack,
        ID_MedicalTricorderSound,
        ID_Red_Alert_Window_New,
        ID_SlowBeep,
        ID_SpecialAbilitySound,
        ID_StartMission,
        ID_VisualSequencePopUpSound,
        ID_TOS_Transporter_Energize,
        ID_Target_Locked,
        ID_AwayMissionBackgroundCutScene1,
        ID_ShipShakeSound1,
        ID_ShipShakeSound2,
        ID_ShipShakeSound3,
        ID_ShipExplosion,
        ID_ShipFlyingIn,
        ID_FirePhaserSound2,
        ID_FirePhaserSound3,
        ID_FireShipMultiplePhaserSound,
        ID_FireShipPhaserSound,
        /// <summary>
        /// Value 74, the first challenge id. The six challenge blocks of four ids each take 74 to
        /// 97: diplomacy starts at 78, engineering at 82, medical at 86, science at 90 and space at
        /// 94.
        /// </summary>
        ID_CharacterChallengeSuccess,
        ID_CharacterCombatChallengeFailure,
        ID_CharacterCombatChallengeGameplay,
        ID_CharacterCombatChallengeIntro,
        ID_DiplomacySuccess,
        ID_DiplomacyChallengeFailure,
        ID_DiplomacyChallengeGameplay,
        ID_DiplomacyChallengeIntro,
        ID_EngineeringChallengeSuccess,
        ID_EngineeringChallengeFailure,
        ID_EngineeringChallengeGameplay,
        ID_EngineeringChallengeIntro,
        ID_MedicalChallengeSuccess,
        ID_MedicalChallangeFailure,
        ID_MedicalChallengeGameplay,
        ID_MedicalChallengeIntro,
        ID_ScienceChallengeSuccess,
        ID_ScienceChallengeFailure,
        ID_ScienceChallengeGameplay,
        ID_ScienceChallengeIntro,
        ID_SpaceChallengeSuccess,
        ID_SpaceCombatChallengeFailure,
        ID_SpaceCombatChallengeGameplay,
        ID_SpaceCombatChallengeIntro,
        /// <summary>
        /// Value 98, the first narration id. Narration takes 98 to 102.
        /// </summary>
        ID_ButBeWarned,
        ID_AdditionallyYour,
        ID_GreetingsAdmiral,
        ID_PleaseBeAware,
        ID_YouveBeen,
        /// <summary>
        /// Value 103, the first minigame id. getCategory maps every id from here to the end to
        /// MINIGAME.
        /// </summary>
        ID_ShipNoiseLoop_Minigame,
        ID_Comet_Approaching,
        ID_Asteroid_Sequence_Asteroid_Explode_1,
        ID_Asteroid_Sequence_Shield_Collision,
        ID_Asteroid_Sequence_Tractor_Beam_3,
        ID_TNGPhaserFire,
    }

    /// <summary>
    /// One clip array per category, indexed by the category-local sound index. Each is null until
    /// loadSounds fills it and again after unloadSounds clears it.
    /// </summary>
    private AudioClip[] audioCommonUI;
    private AudioClip[] audioCommonExploration;
    /// <summary>
    /// All six challenge kinds share this one array, so it holds only the clips of the challenge
    /// bundle loaded last. Playing, say, a diplomacy id then uses whatever clip sits at that local
    /// index.
    /// </summary>
    private AudioClip[] audioChallengeGamePlay;
    private AudioClip[] audioMinigame;
    private AudioClip[] audioNarration;
    /// <summary>
    /// Live sound GameObjects that playSound created with loop on; stopSound and StopAllSounds look
    /// here.
    /// </summary>
    List<GameObject> m_ptrLoopSounds;
    /// <summary>
    /// One-shot sound GameObjects. playSound also schedules each of them for destruction, so
    /// entries can refer to objects Unity has already destroyed, which then compare equal to null.
    /// </summary>
    List<GameObject> m_ptrNonLoopSounds;

    /// <summary>
    /// All four flags start enabled. Only the first three are read from PlayerPrefs; the elevator
    /// flag changes only through its property.
    /// </summary>
    private bool m_isSFXEnabled = true;
    private bool m_isMusicEanbled = true;
    private bool m_isDoorSFXEnabled = true;
    private bool m_isElivatorSoundEnabled = true;
    /// <summary>
    /// Set only when the exploration bundle is loaded. Until then playSound returns null for every
    /// id, UI sounds included.
    /// </summary>
    private bool bCommomSoundsLoaded = false;

    /// <summary>
    /// Bundle asset names for the UI category, in COMMON_UI_SOUNDS order, 44 entries. Besides being
    /// load keys, they form the "AUDIO: " object names that stopSound searches for.
    /// </summary>
    private string[] commonUISoundFiles = {"ShipNoiseLoop_ShipView",
"CommandDeduction",
"Computerbeep_6_3",
"DilithiumDeduction",
"DilithiumSpent",
"Door Open",
"Exploration",
"Game Start Loading Done",
"HUD Button Close",
"HUD Button Confirm",
"HUD Button Open",
"HUD Button Prompt",
"HUD Display Initialization",
"HUD_Button_Warning",
"InfoTap",
"Levelup_2",
"NoDilithiumErrorSound",
"Notification",
"Officer Options Window Close",
"Officer Options Window Open",
"Officer Training Window Open",
"OfficerDeselectSound",
"OfficerSelectSound",
"Officer_Skill_Reward",
"PlanetTapSound",
"PowerDeduction",
"ResearchDeduction",
"Room Collection Command",
"Room Collection Dilithium",
"Room Collection Power",
"Room Collection Research",
"Room Placement Confirm",
"Room Placement Move",
"Room Sold",
"ShipView",
"TransporterBeamingOut",
"UniformSelectionSound",
"XPGain_Sample",
"AbortButtonSound",
"AbortMission",
"AchievementSound_3",
"Advanced Targeting",
"AssignmentClose",
"BadgeTap"};

    /// <summary>
    /// Asset names for the exploration category, in COMMON_EXPLORATION_SOUNDS order, 30 entries.
    /// </summary>
    private string[] commonExplorationSoundFiles = {
"Astrogator on Bridge",
"NodeTap",
"Emergency Repair",
"Enemy Ship Destroyed",
"Enemy Ship Fire",
"ChallengeProgressBarLevelFull",
"DeadBeep",
"FastBeep",
"FirePhaserSound1",
"PhaserFIre",
"Healing",
"Medipack",
"MedicalTricorderSound",
"Red Alert Window New",
"SlowBeep",
"SpecialAbilitySound",
"StartMission",
"VisualSequencePopUpSound",
"TOS Transporter Energize",
"Target Locked",
"AwayMissionBackgroundCutScene1",
"ShipShakeSound1",
"ShipShakeSound2",
"ShipShakeSound3",
"ShipExplosion",
"ShipFlyingIn",
"FirePhaserSound2",
"FirePhaserSound3",
"FireShipMultiplePhaserSound",
"FireShipPhaserSound"
    };

    /// <summary>
    /// Each challenge name array has four entries in the order success, failure, gameplay, intro,
    /// matching its *_GAME_PLAY_MUSIC enum and MAX_MUSIC_CHALLENGE.
    /// </summary>
    private string[] CharacterChallengeSoundFiles = {
"CharacterChallengeSuccess", 
"CharacterCombatChallengeFailure",
"CharacterCombatChallengeGameplay",
"CharacterCombatChallengeIntro"
    };

    private string[] DiplomacySoundFiles = {
"DiplomacySuccess", 
"DiplomacyChallengeFailure",
"DiplomacyChallengeGameplay",
"DiplomacyChallengeIntro"
    };

    private string[] EngineeringSoundFiles = {
"EngineeringChallengeSuccess", 
"EngineeringChallengeFailure",
"EngineeringChallengeGameplay",
"EngineeringChallengeIntro"
    };

    private string[] MedicalSoundFiles = {
"MedicalChallengeSuccess", 
"MedicalChallangeFailure",
"MedicalChallengeGameplay",
"MedicalChallengeIntro"
    };

    private string[] ScienceSoundFiles = {
"ScienceChallengeSuccess", 
"ScienceChallengeFailure",
"ScienceChallengeGameplay",
"ScienceChallengeIntro"
    };

    private string[] SpaceSoundFiles = {
"SpaceChallengeSuccess", 
"SpaceCombatChallengeFailure",
"SpaceCombatChallengeGameplay",
"SpaceCombatChallengeIntro"
    };

    /// <summary>
    /// Five narration asset names in NARRATION_SOUNDS order.
    /// </summary>
    private string[] narrationSoundFiles = { 
"ButBeWarned", 
"AdditionallyYour", 
"GreetingsAdmiral", 
"PleaseBeAware", 
"YouveBeen" 
    };

    /// <summary>
    /// Six minigame asset names in MINIGAME_SOUNDS order.
    /// </summary>
    private string[] minigameSoundFiles = { 
"ShipNoiseLoop_Minigame",
"Comet_Approaching",
"Asteroid Sequence Asteroid Explode 1",
"Asteroid Sequence Shield Collision",
"Asteroid Sequence Tractor Beam 3",
"TNGPhaserFire" 
    };

    /// <summary>
    /// The constructor is private, so SharedInstance is the only way to reach the manager. It
    /// creates both tracking lists before anything can play and then loads the saved preferences.
    /// </summary>
    private SoundManager()
    {
        m_ptrLoopSounds = new List<GameObject>();
        m_ptrNonLoopSounds = new List<GameObject>();
        setSoundSettingPreferences();
    }

    /// <summary>
    /// C# static initialisation builds this instance once, before SharedInstance first returns it.
    /// </summary>
    private static readonly SoundManager m_instance = new SoundManager();

    public static SoundManager SharedInstance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// Reads each saved setting as an int: 1 means enabled and any other stored value means
    /// disabled. A missing key keeps the current value, so a fresh install has everything on. The
    /// setters below change only the in-memory flags and write nothing back to PlayerPrefs.
    /// </summary>
    public void setSoundSettingPreferences() {
        if (PlayerPrefs.HasKey("soundEffects"))
        {
            m_isSFXEnabled = PlayerPrefs.GetInt("soundEffects") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("music"))
        {
            m_isMusicEanbled = PlayerPrefs.GetInt("music") == 1 ? true : false;
        }
        if (PlayerPrefs.HasKey("doorSound"))
        {
            m_isDoorSFXEnabled = PlayerPrefs.GetInt("doorSound") == 1 ? true : false;
        }
    }

    /// <summary>
    /// playSound reads this for UI, exploration and minigame effects. loadSounds reads it, together
    /// with music, for the minigame bundle.
    /// </summary>
    public bool isSFXEnable
    {
        get
        {
            return m_isSFXEnabled;
        }
        set
        {
            m_isSFXEnabled = value;
        }
    }

    /// <summary>
    /// Controls the challenge music and the background loops listed in playSound. loadSounds skips
    /// challenge bundles while it is off.
    /// </summary>
    public bool isMusicEnable
    {
        get
        {
            return m_isMusicEanbled;
        }
        set
        {
            m_isMusicEanbled = value;
        }
    }

    /// <summary>
    /// Checked separately for ID_Door_Open, which ignores the general effects flag.
    /// </summary>
    public bool isDoorSFXEnable
    {
        get
        {
            return m_isDoorSFXEnabled;
        }
        set
        {
            m_isDoorSFXEnabled = value;
        }
    }

    public bool isElivatorSoundEnable
    {
        get
        {
            return m_isElivatorSoundEnabled;
        }
        set
        {
            m_isElivatorSoundEnabled = value;
        }
    }

    /// <summary>
    /// Integer codes for the six challenge kinds, in the same order as the challenge entries of
    /// SOUND_CATEGORY.
    /// </summary>
    const int CHALLENGE_TYPE_CHARACTERCOMBAT = 0;
    const int CHALLENGE_TYPE_DIPLOMACY = 1;
    const int CHALLENGE_TYPE_ENGINEERING = 2;
    const int CHALLENGE_TYPE_MEDICAL = 3;
    const int CHALLENGE_TYPE_SCIENCE = 4;
    const int CHALLENGE_TYPE_SPACE = 5;

    /// <summary>
    /// all game play sounds are stored in below order in bundles.
    /// </summary>
    public enum CHARACTER_COMBACT_GAME_PLAY_MUSIC
    {
        /// <summary>
        /// Per-category enums give each sound's index inside its own clip array. MAX_VALUE is the
        /// count used to size those arrays, here 4.
        /// </summary>
        ID_CharacterChallengeSuccess,
		ID_CharacterCombatChallengeFailure,
		ID_CharacterCombatChallengeGameplay,
		ID_CharacterCombatChallengeIntro,
		MAX_VALUE
    };

    public enum DIPLOMACY_GAME_PLAY_MUSIC
    {
        ID_DiplomacySuccess,
		ID_DiplomacyChallengeFailure,
		ID_DiplomacyChallengeGameplay,
		ID_DiplomacyChallengeIntro,
		MAX_VALUE
    };

    public enum ENGINEERING_GAME_PLAY_MUSIC
    {
        ID_EngineeringChallengeSuccess,
        ID_EngineeringChallengeFailure,
        ID_EngineeringChallengeGameplay,
        ID_EngineeringChallengeIntro,
        MAX_VALUE
    };

    public enum MEDICAL_GAME_PLAY_MUSIC
    {
        ID_MedicalChallengeSuccess,
        ID_MedicalChallangeFailure,
        ID_MedicalChallengeGameplay,
        ID_MedicalChallengeIntro,
        MAX_VALUE
    };

    public enum SCIENCE_GAME_PLAY_MUSIC
    {
        ID_ScienceChallengeSuccess,
        ID_ScienceChallengeFailure,
        ID_ScienceChallengeGameplay,
        ID_ScienceChallengeIntro,
        MAX_VALUE
    };

    public enum SPACE_COMBACT_GAME_PLAY_MUSIC
    {
        ID_SpaceChallengeSuccess,
        ID_SpaceCombatChallengeFailure,
        ID_SpaceCombatChallengeGameplay,
        ID_SpaceCombatChallengeIntro,
        MAX_VALUE
    };
    /// <summary>
    /// all UI sounds are stored in below order in bundles.
    /// </summary>
    public enum COMMON_UI_SOUNDS
    {
        /// <summary>
        /// Index 0 to 43 of the UI clip array. These values equal the ALLSOUNDS values of the same
        /// sounds, which lets playSound and stopSound index UI arrays with the raw ALLSOUNDS id.
        /// </summary>
        ID_ShipNoiseLoop_ShipView,
        ID_CommandDeduction,
        ID_Computerbeep_6_3,
        ID_DilithiumDeduction,
        ID_DilithiumSpent,
        ID_Door_Open,
        ID_Exploration,
        ID_Game_Start_Loading_Done,
        ID_HUD_Button_Close,
        ID_HUD_Button_Confirm,
        ID_HUD_Button_Open,
        ID_HUD_Button_Prompt,
        ID_HUD_Display_Initialization,
        ID_HUD_Button_Warning,
        ID_InfoTap,
        ID_Levelup_2,
        ID_NoDilithiumErrorSound,
        ID_Notification,
        ID_Officer_Options_Window_Close,
        ID_Officer_Options_Window_Open,
        ID_Officer_Training_Window_Open,
        ID_OfficerDeselectSound,
        ID_OfficerSelectSound,
        ID_Officer_Skill_Reward,
        ID_PlanetTapSound,
        ID_PowerDeduction,
        ID_ResearchDeduction,
        ID_Room_Collection_Command,
        ID_Room_Collection_Dilithium,
        ID_Room_Collection_Power,
        ID_Room_Collection_Research,
        ID_Room_Placement_Confirm,
        ID_Room_Placement_Move,
        ID_Room_Sold,
        ID_ShipView,
        ID_TransporterBeamingOut,
        ID_UniformSelectionSound,
        ID_XPGain_Sample,
        ID_AbortButtonSound,
        ID_AbortMission,
        ID_AchievementSound_3,
        ID_Advanced_Targeting,
        ID_AssignmentClose,
        ID_BadgeTap,
        MAX_VALUE
    };
    /// <summary>
    /// all common sounds are stored in below order in bundles
    /// </summary>
    public enum  COMMON_EXPLORATION_SOUNDS
    {
        /// <summary>
        /// Local indices 0 to 29 of the exploration array. Each equals the ALLSOUNDS value minus
        /// 44.
        /// </summary>
        ID_Astrogator_on_Bridge,
        ID_NodeTap,
        ID_Emergency_Repair,
        ID_Enemy_Ship_Destroyed,
        ID_Enemy_Ship_Fire,
        ID_ChallengeProgressBarLevelFull,
        ID_DeadBeep,
        ID_FastBeep,
        ID_FirePhaserSound1,
        ID_PhaserFIre,
        ID_Healing,
        ID_Medipack,
        ID_MedicalTricorderSound,
        ID_Red_Alert_Window_New,
        ID_SlowBeep,
        ID_SpecialAbilitySound,
        ID_StartMission,
        ID_VisualSequencePopUpSound,
        ID_TOS_Transporter_Energize,
        ID_Target_Locked,
        ID_AwayMissionBackgroundCutScene1,
        ID_ShipShakeSound1,
        ID_ShipShakeSound2,
        ID_ShipShakeSound3,
        ID_ShipExplosion,
        ID_ShipFlyingIn,
        ID_FirePhaserSound2,
        ID_FirePhaserSound3,
        ID_FireShipMultiplePhaserSound,
        ID_FireShipPhaserSound,
        MAX_VALUE
    };


     public enum NARRATION_SOUNDS
    {
        ID_ButBeWarned,
        ID_AdditionallyYour,
        ID_GreetingsAdmiral,
        ID_PleaseBeAware,
        ID_YouveBeen,
        MAX_VALUE 
    };

    /// <summary>
    /// all minigame sounds are stored in below order in bundles
    /// </summary>
    public enum MINIGAME_SOUNDS
    {
        ID_ShipNoiseLoop_Minigame,
		ID_Comet_Approaching,
		ID_Asteroid_Sequence_Asteroid_Explode_1,
		ID_Asteroid_Sequence_Shield_Collision,
		ID_Asteroid_Sequence_Tractor_Beam_3,
        ID_TNGPhaserFire,
		MAX_VALUE
    };

    /// <summary>
    /// Loop bound for loading and clearing the shared challenge array. It must equal each challenge
    /// enum's MAX_VALUE, which is 4, or the array is partly filled or overrun.
    /// </summary>
    const int MAX_MUSIC_CHALLENGE = 4;

    /// <summary>
    /// Only asks BundleDownloader to load the bundle with no callback; challengeType is not passed
    /// on. loadSounds must run later, once the bundle is in m_bundles.
    /// </summary>
    public void loadSoundBundle(BundleDownloader.BUNDLEID bundleID, int challengeType)
    {
        BundleDownloader.GetSharedInstance().loadBundle(bundleID, null);
    }

    /// <summary>
    /// Copies clips from an already loaded bundle into the category array. It reads
    /// BundleDownloader's m_bundles at the bundle id's index and loads each name from the matching
    /// file-name array; the "as AudioClip" cast leaves a null slot for any asset that is not a
    /// clip. Loading a category again replaces its array.
    /// </summary>
    public void loadSounds(BundleDownloader.BUNDLEID bundleID, int challengeType = -1)
    {
        // Every BUNDLEID whose value lies from SOUND_CHALLENGE_CHARACTERCOMBACT to
        // SOUND_CHALLENGE_SPACECOMBACT counts as a challenge bundle and is skipped while music is
        // off. The minigame bundle is skipped only when both music and effects are off, because it
        // holds a music loop as well as effects.
        if (((int)bundleID >= (int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_CHARACTERCOMBACT && (int)bundleID <= (int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SPACECOMBACT) && (!isMusicEnable))
        { return;}
        else if (bundleID == BundleDownloader.BUNDLEID.SOUND_MINIGAME && (!isSFXEnable && !isMusicEnable))
        { return; }

        switch (bundleID)
        {
            case BundleDownloader.BUNDLEID.SOUND_COMMON_UI:
                {
                    // A fresh array of 44 slots. Slot i gets the asset named
                    // commonUISoundFiles[i], so the name array must be at least this long.
                    audioCommonUI = new AudioClip[(int)COMMON_UI_SOUNDS.MAX_VALUE];
                    var asset = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_COMMON_UI];
                    for (int i = 0; i < (int)COMMON_UI_SOUNDS.MAX_VALUE; i++)
                    {
                        audioCommonUI[i] = asset.Load(commonUISoundFiles[i]) as AudioClip;
                    }
                }
                break;
            case BundleDownloader.BUNDLEID.SOUND_COMMON_EXPLORATION:
                {
                    audioCommonExploration = new AudioClip[(int)COMMON_EXPLORATION_SOUNDS.MAX_VALUE];
                    var asset = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_COMMON_EXPLORATION];
                    for (int i = 0; i < (int)COMMON_EXPLORATION_SOUNDS.MAX_VALUE; i++)
                    {
                        audioCommonExploration[i] = asset.Load(commonExplorationSoundFiles[i]) as AudioClip;
                    }
                }
                // Only this bundle raises the flag that playSound needs before it plays anything,
                // so the exploration bundle must be loaded before any sound can play.
                bCommomSoundsLoaded = true;
                break;
            case BundleDownloader.BUNDLEID.SOUND_CHALLENGE_CHARACTERCOMBACT:
                {
                    // Each challenge case replaces the shared challenge array, dropping the clips
                    // of any challenge bundle loaded before.
                    audioChallengeGamePlay = new AudioClip[(int)CHARACTER_COMBACT_GAME_PLAY_MUSIC.MAX_VALUE];
                    for (int ii = 0; ii < MAX_MUSIC_CHALLENGE; ii++)
                    { 
                    audioChallengeGamePlay[ii] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_CHARACTERCOMBACT].Load(CharacterChallengeSoundFiles[ii]) as AudioClip;
                    }
                }
                break;

            case BundleDownloader.BUNDLEID.SOUND_CHALLENGE_DIPLOMACY:
                {
                    audioChallengeGamePlay = new AudioClip[(int)DIPLOMACY_GAME_PLAY_MUSIC.MAX_VALUE];
                    for (int ii = 0; ii < MAX_MUSIC_CHALLENGE; ii++)
                    {
                    audioChallengeGamePlay[ii] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_DIPLOMACY].Load(DiplomacySoundFiles[ii]) as AudioClip;
                    }
                }
                break;

            case BundleDownloader.BUNDLEID.SOUND_CHALLENGE_ENGINEERING:
                {
                    audioChallengeGamePlay = new AudioClip[(int)ENGINEERING_GAME_PLAY_MUSIC.MAX_VALUE];
                    for (int ii = 0; ii < MAX_MUSIC_CHALLENGE; ii++)
                    {
                    audioChallengeGamePlay[ii] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_ENGINEERING].Load(EngineeringSoundFiles[ii]) as AudioClip;
                }
                }
                break;

            case BundleDownloader.BUNDLEID.SOUND_CHALLENGE_MEDICAL:
                {
                    audioChallengeGamePlay = new AudioClip[(int)MEDICAL_GAME_PLAY_MUSIC.MAX_VALUE];
                    for (int ii = 0; ii < MAX_MUSIC_CHALLENGE; ii++)
                    {
                    audioChallengeGamePlay[ii] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_MEDICAL].Load(MedicalSoundFiles[ii]) as AudioClip;
                }
                }
                break;

            case BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SCIENCE:
                {
                    audioChallengeGamePlay = new AudioClip[(int)SCIENCE_GAME_PLAY_MUSIC.MAX_VALUE];
                    for (int ii = 0; ii < MAX_MUSIC_CHALLENGE; ii++)
                    {
                    audioChallengeGamePlay[ii] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SCIENCE].Load(ScienceSoundFiles[ii]) as AudioClip;
                }
                }
                break;

            case BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SPACECOMBACT:
                {
                    audioChallengeGamePlay = new AudioClip[(int)SPACE_COMBACT_GAME_PLAY_MUSIC.MAX_VALUE];
                    for (int ii = 0; ii < MAX_MUSIC_CHALLENGE; ii++)
                    {
                    audioChallengeGamePlay[ii] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_CHALLENGE_SPACECOMBACT].Load(SpaceSoundFiles[ii]) as AudioClip;
                    }
                }
                break;

            // Minigame and narration load the same way as the UI category, with one asset name per
            // enum slot.
            case BundleDownloader.BUNDLEID.SOUND_MINIGAME:
                {
                    audioMinigame = new AudioClip[(int)MINIGAME_SOUNDS.MAX_VALUE];
                    for (int i = 0; i < (int)MINIGAME_SOUNDS.MAX_VALUE; i++)
                    {
                        audioMinigame[i] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_MINIGAME].Load(minigameSoundFiles[i]) as AudioClip;
                    }
                }
                break;

            case BundleDownloader.BUNDLEID.SOUND_NARRATION:
                {
                    audioNarration = new AudioClip[(int)NARRATION_SOUNDS.MAX_VALUE];
                    for (int i = 0; i < (int)NARRATION_SOUNDS.MAX_VALUE; i++)
                    {
                        audioNarration[i] = BundleDownloader.GetSharedInstance().m_bundles[(int)BundleDownloader.BUNDLEID.SOUND_NARRATION].Load(narrationSoundFiles[i]) as AudioClip;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// unload sound based on sound category
    /// </summary>
    /// <param name="category"></param>
    public void unloadSounds(SOUND_CATEGORY category)
    {
        // Drops the clip references for a category so the array reads as unloaded. COMMON_UI and
        // COMMON_EXPLORATION have no case, so those clips stay loaded, and bCommomSoundsLoaded is
        // never cleared here.
        switch (category)
        {
            case SOUND_CATEGORY.CHALLENGE_CHARACTER_COMBACT:
            case SOUND_CATEGORY.CHALLENGE_DIPLOMACY:
            case SOUND_CATEGORY.CHALLENGE_ENGINEERING:
            case SOUND_CATEGORY.CHALLENGE_MEDICAL:
            case SOUND_CATEGORY.CHALLENGE_SCIENCE:
            case SOUND_CATEGORY.CHALLENGE_SPACE_COMBACT:         
            case SOUND_CATEGORY.CHALLENGE_GAME_PLAY:
                // A category that is already unloaded, or was never loaded, returns early, so
                // calling this twice is harmless.
                if (audioChallengeGamePlay == null)
                {
                    return;
                }
                // Any challenge category clears the one shared array, whichever challenge filled
                // it.
                for (int iii = 0; iii < MAX_MUSIC_CHALLENGE; iii++)
                {
                    audioChallengeGamePlay[iii] = null;
                }
                audioChallengeGamePlay = null;
                break;
            case SOUND_CATEGORY.MINIGAME:
                if (audioMinigame == null)
                {
                    return;
                }
                for (int i = 0; i < (int)MINIGAME_SOUNDS.MAX_VALUE; i++)
                {
                    audioMinigame[i] = null;
                }
                audioMinigame = null;
                break;
            case SOUND_CATEGORY.NARRATION:
                if (audioNarration == null)
                {
                    return;
                }
                for (int i = 0; i < (int)NARRATION_SOUNDS.MAX_VALUE; i++)
                {
                    audioNarration[i] = null;
                }
                audioNarration = null;
                break;

        }
    }

    /// <summary>
    /// Picks the category from the id's position in ALLSOUNDS by comparing it with the first id of
    /// each following block in turn. Example: ID_Healing is 54, which is not below 44 but is below
    /// 74, so it is COMMON_EXPLORATION.
    /// </summary>
    SOUND_CATEGORY getCategory(ALLSOUNDS soundID)
    {
        if (soundID < ALLSOUNDS.ID_Astrogator_on_Bridge)
            return SOUND_CATEGORY.COMMON_UI;
        else if (soundID < ALLSOUNDS.ID_CharacterChallengeSuccess)
            return SOUND_CATEGORY.COMMON_EXPLORATION;
        else if (soundID < ALLSOUNDS.ID_DiplomacySuccess)
            return SOUND_CATEGORY.CHALLENGE_CHARACTER_COMBACT;
        else if (soundID < ALLSOUNDS.ID_EngineeringChallengeSuccess)
            return SOUND_CATEGORY.CHALLENGE_DIPLOMACY;
        else if (soundID < ALLSOUNDS.ID_MedicalChallengeSuccess)
            return SOUND_CATEGORY.CHALLENGE_ENGINEERING;
        else if (soundID < ALLSOUNDS.ID_ScienceChallengeSuccess)
            return SOUND_CATEGORY.CHALLENGE_MEDICAL;
        else if (soundID < ALLSOUNDS.ID_SpaceChallengeSuccess)
            return SOUND_CATEGORY.CHALLENGE_SCIENCE;
        else if (soundID < ALLSOUNDS.ID_ButBeWarned)
            return SOUND_CATEGORY.CHALLENGE_SPACE_COMBACT;
        else if (soundID < ALLSOUNDS.ID_ShipNoiseLoop_Minigame)
            return SOUND_CATEGORY.NARRATION;
        else
            return SOUND_CATEGORY.MINIGAME;
    }

    /// <summary>
    /// Converts a global id into an index in its category arrays by subtracting the category's
    /// first id. Example: ID_Healing gives 54 − 44 = 10, and commonExplorationSoundFiles[10] is
    /// "Healing".
    /// </summary>
    public int getLocalSoundID(ALLSOUNDS id)
    {
        int category = (int)getCategory(id);

        // COMMON_UI has no case and falls through to -1. UI callers index with the raw ALLSOUNDS
        // value instead, which works because UI ids start at 0.
        switch (category)
        {
            case (int)(SOUND_CATEGORY.COMMON_EXPLORATION):
                return (int)(id - ALLSOUNDS.ID_Astrogator_on_Bridge);
            case (int)(SOUND_CATEGORY.CHALLENGE_CHARACTER_COMBACT):
                return (int)(id - ALLSOUNDS.ID_CharacterChallengeSuccess);
            case (int)(SOUND_CATEGORY.CHALLENGE_DIPLOMACY):
                return (int)(id - ALLSOUNDS.ID_DiplomacySuccess);
            case (int)(SOUND_CATEGORY.CHALLENGE_ENGINEERING):
                return (int)(id - ALLSOUNDS.ID_EngineeringChallengeSuccess);
            case (int)(SOUND_CATEGORY.CHALLENGE_MEDICAL):
                return (int)(id - ALLSOUNDS.ID_MedicalChallengeSuccess);
            case (int)(SOUND_CATEGORY.CHALLENGE_SCIENCE):
                return (int)(id - ALLSOUNDS.ID_ScienceChallengeSuccess);
            case (int)(SOUND_CATEGORY.CHALLENGE_SPACE_COMBACT):
                return (int)(id - ALLSOUNDS.ID_SpaceChallengeSuccess);
            case (int)(SOUND_CATEGORY.NARRATION):
                return (int)(id - ALLSOUNDS.ID_ButBeWarned);
            case (int)(SOUND_CATEGORY.MINIGAME):
                return (int)(id - ALLSOUNDS.ID_ShipNoiseLoop_Minigame);

        }

        return -1;
    }

    /// <summary>
    /// plays audio source based on sound category
    /// </summary>
    /// <param name="soundID">"id of the sound"</param>
    /// <param name="volume">"volume"</param>
    /// <param name="loop">"justplay once or not"</param>
    /// <param name="challengeType"></param>
    /// <param name="priority"></param>
    /// <returns>"Audio source"</returns>
    public AudioSource playSound(  ALLSOUNDS soundID, float volume = 1, bool loop = false, int priority = 1, int challengeType = CHALLENGE_TYPE_CHARACTERCOMBAT)
    {
        // Returns the AudioSource that was started, or null when a setting blocks the sound, when
        // the common sounds are not loaded, or when the category array or clip is missing. A
        // looping sound stays alive until stopSound or StopAllSounds destroys it; a one-shot is
        // destroyed after its clip length.
        SOUND_CATEGORY category = getCategory(soundID);

        /* Stop any background music currently playing and destory if its loop type before playing new music */
        if (category >= SOUND_CATEGORY.CHALLENGE_CHARACTER_COMBACT && category <= SOUND_CATEGORY.CHALLENGE_SPACE_COMBACT)
        {
            stopSound(soundID, true);
        }

        /* Stop AstrogatorSpeaking sounds for bridge and Away Mission */
        if (((category == SOUND_CATEGORY.COMMON_UI) && (soundID == ALLSOUNDS.ID_ShipNoiseLoop_ShipView)) || ((category == SOUND_CATEGORY.COMMON_EXPLORATION) && (soundID == ALLSOUNDS.ID_Astrogator_on_Bridge)))
        {
            // The ship-view noise loop and the bridge sound also stop their previous looping copy
            // before starting again.
            stopSound(soundID, true);
        }
        // checking sound preferences vefore playing sound
        if ((category >= SOUND_CATEGORY.CHALLENGE_CHARACTER_COMBACT && category <= SOUND_CATEGORY.CHALLENGE_SPACE_COMBACT) || (soundID == ALLSOUNDS.ID_AwayMissionBackgroundCutScene1 || soundID == ALLSOUNDS.ID_Astrogator_on_Bridge || soundID == ALLSOUNDS.ID_ShipNoiseLoop_ShipView || soundID == ALLSOUNDS.ID_ShipNoiseLoop_Minigame))
        {
            // Challenge music and the four named background loops depend only on the music flag.
            // Narration matches neither branch here, so the music and effects flags do not affect
            // it.
            if (!(isMusicEnable))
            {
                return null;
            }
        }
        else if (category == SOUND_CATEGORY.COMMON_UI || category == SOUND_CATEGORY.COMMON_EXPLORATION || category == SOUND_CATEGORY.MINIGAME)
        {
            // return if sound effects are turned off, except for the door open sound
            if (soundID != ALLSOUNDS.ID_Door_Open && !(isSFXEnable))
            {
                return null;
            }
        }

        if ((soundID == ALLSOUNDS.ID_Door_Open) && !(isDoorSFXEnable))
        {
            // return if door sound is turned off
            return null;
        }
        if (!bCommomSoundsLoaded)
        {
            return null;
        }

        AudioSource audioSource = null;
        GameObject soundObject = null;
        AudioClip clip = null;
        switch (category)
        {
            case SOUND_CATEGORY.COMMON_UI:
                // UI clips are indexed by the raw id. The null checks make a category that was
                // never loaded, or a clip missing from the bundle, return null instead of failing.
                if ((audioCommonUI != null) && audioCommonUI[(int)soundID] != null)
                {
                    soundObject = new GameObject("AUDIO: " + commonUISoundFiles[(int)soundID].ToString());
                    clip = audioCommonUI[(int)soundID];
                }

                break;

            case SOUND_CATEGORY.COMMON_EXPLORATION:
                // Other categories use the local index from getLocalSoundID. The "AUDIO: " name
                // built here is the exact key that stopSound later matches.
                if ((audioCommonExploration != null) && audioCommonExploration[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + commonExplorationSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioCommonExploration[getLocalSoundID(soundID)];
                }
                break;
            case SOUND_CATEGORY.CHALLENGE_CHARACTER_COMBACT:
                if ((audioChallengeGamePlay != null) && audioChallengeGamePlay[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + CharacterChallengeSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioChallengeGamePlay[getLocalSoundID(soundID)];
                }
                break;

            case SOUND_CATEGORY.CHALLENGE_DIPLOMACY:
                if ((audioChallengeGamePlay != null) && audioChallengeGamePlay[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + DiplomacySoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioChallengeGamePlay[getLocalSoundID(soundID)];
                }
                break;

            case SOUND_CATEGORY.CHALLENGE_ENGINEERING:
                if ((audioChallengeGamePlay != null) && audioChallengeGamePlay[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + EngineeringSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioChallengeGamePlay[getLocalSoundID(soundID)];
                }
                break;

            case SOUND_CATEGORY.CHALLENGE_MEDICAL:
                if ((audioChallengeGamePlay != null) && audioChallengeGamePlay[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + MedicalSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioChallengeGamePlay[getLocalSoundID(soundID)];
                }
                break;

            case SOUND_CATEGORY.CHALLENGE_SCIENCE:
                if ((audioChallengeGamePlay != null) && audioChallengeGamePlay[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + ScienceSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioChallengeGamePlay[getLocalSoundID(soundID)];
                }
                break;

            case SOUND_CATEGORY.CHALLENGE_SPACE_COMBACT:
                if ((audioChallengeGamePlay != null)  && audioChallengeGamePlay[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + SpaceSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioChallengeGamePlay[getLocalSoundID(soundID)];
                }
                break;

            case SOUND_CATEGORY.NARRATION:
                if ((audioNarration != null ) && audioNarration[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + narrationSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioNarration[getLocalSoundID(soundID)];
                }
                break;

            case SOUND_CATEGORY.MINIGAME:
                if (audioMinigame != null && audioMinigame[getLocalSoundID(soundID)] != null)
                {
                    soundObject = new GameObject("AUDIO: " + minigameSoundFiles[getLocalSoundID(soundID)].ToString());
                    clip = audioMinigame[getLocalSoundID(soundID)];
                }
                break;
        }
		if (soundObject != null)
		{
			// Keeps the sound object alive across scene loads, so only the destruction below,
			// stopSound or StopAllSounds removes it.
			GameObject.DontDestroyOnLoad(soundObject);
			audioSource = soundObject.AddComponent<AudioSource>();
			audioSource.clip = clip;
			audioSource.loop = loop;
			audioSource.volume = volume;
			audioSource.priority = priority;
            //if sound already playing do not play sound
            if (!audioSource.isPlaying)
            {
                audioSource.Play();
            }
            else
            {
                return null;
            }
            
			if (!loop)
			{  m_ptrNonLoopSounds.Add(soundObject);
                // The one-shot is destroyed once its clip length in seconds has passed. Its list
                // entry stays and later reads as null under Unity's equality on destroyed objects.
                GameObject.Destroy(soundObject, audioSource.clip.length);
			}else
			{
				m_ptrLoopSounds.Add(soundObject);					
			}
		}
		return audioSource;
	}

    /// <summary>
    /// Both lists are walked from the end, and each living object is stopped and destroyed. Entries
    /// are not removed, so the lists keep references that read as null afterwards.
    /// </summary>
    public void StopAllSounds()
    {
        for (int index = m_ptrLoopSounds.Count - 1; index >= 0; --index)
        {
            GameObject soundObj = m_ptrLoopSounds[index];
            if (soundObj)
            {
                soundObj.audio.Stop();
                GameObject.Destroy(soundObj);
            }
        }

        for (int index = m_ptrNonLoopSounds.Count - 1; index >= 0; --index)
        {
            GameObject soundObj = m_ptrNonLoopSounds[index];
            if (soundObj)
            {
                // The one-shot named "AUDIO: Game Start Loading Done" is left playing and only
                // logged.
                if (soundObj.name.Equals("AUDIO: Game Start Loading Done"))
                {
                    Debug.Log("Skipped........");
                    continue;
                }
                else
                {
                    soundObj.audio.Stop();
                    GameObject.Destroy(soundObj);
                }
            }
        }
    }

		/// <summary>
		/// Rebuilds the same "AUDIO: " name that playSound gave the object and searches the loop or
		/// non-loop list, as isLoop chooses. Only the newest match is stopped, removed from its
		/// list and destroyed, so older copies with the same name stay. isPause is not read.
		/// </summary>
		public void stopSound(ALLSOUNDS soundID, bool isLoop = false,bool isPause=false)
		{
			try
			{
			// The whole lookup is inside try/catch, so a failure such as a bad index is logged and
			// the call returns normally.
			SOUND_CATEGORY category = getCategory(soundID);			
			string lookingName = string.Empty;
			switch (category)
			{
				case SOUND_CATEGORY.COMMON_UI:
				// UI names are indexed by the raw id, the same as in playSound, so both methods
				// build identical names.
				lookingName = "AUDIO: " + commonUISoundFiles[(int)soundID].ToString();
				break;

				case SOUND_CATEGORY.COMMON_EXPLORATION:
				lookingName = "AUDIO: " + commonExplorationSoundFiles[getLocalSoundID(soundID)].ToString();
				break;
                case SOUND_CATEGORY.CHALLENGE_CHARACTER_COMBACT:
                lookingName = "AUDIO: " + CharacterChallengeSoundFiles[getLocalSoundID(soundID)].ToString();
                break;

                case SOUND_CATEGORY.CHALLENGE_DIPLOMACY:
                lookingName = "AUDIO: " + DiplomacySoundFiles[getLocalSoundID(soundID)].ToString();
                break;

                case SOUND_CATEGORY.CHALLENGE_ENGINEERING:
                lookingName = "AUDIO: " + EngineeringSoundFiles[getLocalSoundID(soundID)].ToString();
                break;

                case SOUND_CATEGORY.CHALLENGE_MEDICAL:
                lookingName = "AUDIO: " + MedicalSoundFiles[getLocalSoundID(soundID)].ToString();
                break;

                case SOUND_CATEGORY.CHALLENGE_SCIENCE:
                lookingName = "AUDIO: " + ScienceSoundFiles[getLocalSoundID(soundID)].ToString();
                break;

                case SOUND_CATEGORY.CHALLENGE_SPACE_COMBACT:
                lookingName = "AUDIO: " + SpaceSoundFiles[getLocalSoundID(soundID)].ToString();
                break;

				case SOUND_CATEGORY.NARRATION:
				lookingName = "AUDIO: " + narrationSoundFiles[getLocalSoundID(soundID)].ToString();
				break;

				case SOUND_CATEGORY.MINIGAME:
				lookingName = "AUDIO: " + minigameSoundFiles[getLocalSoundID(soundID)].ToString();
				break;
			}			
			int index = -1;			
			if(isLoop)
			{				
				// Searching from the end finds the most recently started copy first. Null entries,
				// meaning objects already destroyed, are skipped.
				for (int i = m_ptrLoopSounds.Count - 1; i > -1; --i)
				{
					if (m_ptrLoopSounds[i] != null)
					{
					if (m_ptrLoopSounds[i].name.Equals(lookingName))
					{					
						m_ptrLoopSounds[i].audio.Stop();
						index = i;
						break;
					}
					}
				}                
				// The entry is removed from the list before the object is destroyed, so the list
				// drops this reference. StopAllSounds, by contrast, leaves entries in place.
				if (index != -1)
				{   
                    GameObject temp = m_ptrLoopSounds[index];
                    m_ptrLoopSounds.RemoveAt(index);
                    GameObject.Destroy(temp);
				}

			}else
			{				
				for (int i = m_ptrNonLoopSounds.Count - 1; i > -1; --i)
				{
					if (m_ptrNonLoopSounds[i] != null)
					{
					if (m_ptrNonLoopSounds[i].name.Equals(lookingName))
					{
						m_ptrNonLoopSounds[i].audio.Stop();
						index = i;
						break;
					}
					}
				}
				
				if (index != -1)
				{
                    GameObject temp = m_ptrNonLoopSounds[index];
                    m_ptrNonLoopSounds.RemoveAt(index);
                    GameObject.Destroy(temp);
				}
				else
				{
					// Only the one-shot search logs a miss; a missing loop is ignored silently.
					Debug.Log(" there is no sound "+lookingName+" Playing");
				}
			}
			}catch(Exception e)
			{
				Debug.Log("Exception in stopSound 1222 " + e);
				Debug.Log(e.ToString());
			}
		}

    /// <summary>
    /// Returns null for every input and plays nothing.
    /// </summary>
    public AudioSource playSFXSound(ALLSOUNDS soundId, int volume = 1, bool isLoop = false)
    {
        return null;
    }

    /// <summary>
    /// Returns null for every input, like playSFXSound.
    /// </summary>
    public AudioSource playMusicSound(ALLSOUNDS soundId, int volume = 1, bool isLoop = false)
    {
        return null;
    }
}
