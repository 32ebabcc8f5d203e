/*
 * Holds the game's shared enums and constants: notification kinds, the dilithium cost kinds that
 * UIController's speed-up prices pass to RoomCostHelper.GetRequiredDilithium with a timer's
 * remaining time, popup and arrow directions, tutorial stages, fixed texts, store and entity
 * codes, notification ids, scales, positions and colours, plus a few static scene objects. The
 * const members are compiled into their readers, while the static and static readonly fields are
 * read at run time, and the plain static ones can be changed by any code.
 */
using UnityEngine;

public class Const
{
	/// <summary>
	/// NONE is zero and the members take consecutive values in declared order, so inserting one
	/// shifts the numbers of those after it.
	/// </summary>
	public enum NOTIFICATION_TYPE
	{
		NONE,
		ROOM_CONSTRUCTION,
		ROOM_UPGRADE,
		ROOM_REPAIR,
		OFFICER_ASSIGN,
		OFFICER_HEALING,
		OFFICER_STORY,
		EXPLORATION_SECTOR,
		EXPLORATION_MISSION,
		DAILY_BONUS,
		MISSED_DAILY_BONUS,
		PVP_CHALLENGE_ENERGY,
		PVP_SHIP_REPAIRED
	}

	/// <summary>
	/// UIController passes kBuild, kUpgrade, kRepair, kOfficerTraining, kExploration and
	/// kInjuredOfficer together with a timer's remaining time to get a dilithium price.
	/// </summary>
	public enum k_Dilithium_Type
	{
		kBuild,
		kUpgrade,
		kRepair,
		kExploration,
		kMission,
		kInjuredOfficer,
		kSickCrew,
		kOfficerTraining,
		kStory
	}

	/// <summary>
	/// Numbered explicitly and with gaps, starting at -1, so ints cast to it must use these exact
	/// numbers; the declared order does not give them.
	/// </summary>
	public enum TaskName
	{
		TaskName_Construction = -1,
		TaskName_Reward = 0,
		TaskName_Upgrade = 1,
		TaskName_StationDamage = 5,
		TaskName_RepairStation = 6,
		TaskName_EmergencyPanel = 12,
		TaskName_TrainCrew = 14,
		TaskName_TrainCrewComplete = 15
	}

	/// <summary>
	/// NONE is zero and NO_CREW_AVAILABLE is fixed at 10, not 1.
	/// </summary>
	public enum OK_POPUP_TYPE
	{
		NONE,
		NO_CREW_AVAILABLE = 10
	}

	/// <summary>
	/// Both direction enums list the same members in the same order, so their int values match one
	/// to one, LEFT being 1 in each.
	/// </summary>
	public enum POPUP_DIRECTION_TYPE
	{
		NONE,
		LEFT,
		RIGHT,
		UP,
		DOWN
	}

	public enum ARROW_DIRECTION_ANIMATION
	{
		NONE,
		LEFT,
		RIGHT,
		UP,
		DOWN
	}

	/// <summary>
	/// Ordered from NONE to COMPLETED, values 0 to 3.
	/// </summary>
	public enum TUTORIAL_STAGES
	{
		NONE,
		STARTED,
		IN_PROGRESS,
		COMPLETED
	}

	// Names, links and texts
	public const string GAME_NAME = "Star Trek Trexels";
	public const string PLAY_STORE_LINK = "https://play.google.com/store/apps/details?id=com.game.startrek";
	public const string APP_STORE_LINK = "https://itunes.apple.com/app/star-trek-trexels/id000000000";
	public const string NO_NETWORK_ALERT_TITLE = "No Network";
	public const string NO_NETWORK_ALERT_MESSAGE = "Please check your internet connection and try again.";
	public const string FB_LOGIN_ALERT_TITLE = "Facebook";
	public const string FB_LOGIN_ALERT_MESSAGE = "Would you like to connect to Facebook?";
	public const string TW_LOGIN_ALERT_TITLE = "Twitter";
	public const string TW_LOGIN_ALERT_MESSAGE = "Would you like to connect to Twitter?";
	public const string INSUFFICIENT_DILITHIUM = "Insufficient Dilithium";
	public const string INSUFFICIENT_RESOURCES = "Insufficient Resources";
	public const string FREE_CREW_MESSAGE = "Free a crew member from another room to continue.";
	/// <summary>
	/// A const bool, so its value is compiled into the code that reads it.
	/// </summary>
	public const bool IS_FB_STORY_POSTING_ON = false;
	public const int SANDBOX = 0;

	// Store category codes
	public const string DILITHIUM_PURCHASE_CATEGORY_CODE = "oc20";
	/// <summary>
	/// These strings are matched exactly, so case and digits must stay as written.
	/// </summary>
	public const string SERIES_PACKS_CATEGORY_CODE = "oc100";
	public const string GENERATION_UNIFORM_PACKS_CATEGORY_CODE = "oc101";
	public const string PVP_SHIPS_CATEGORY_CODE = "oc130";
	public const string PVP_CARDSPACK_CATEGORY_CODE = "oc133";
	public const string PVP_SHIP_TICKET_CATEGORY_CODE = "oc104";
	public const string UNIFORM_IAP_IDENTIFIER = "uniform_pack";
	public const string UNIFORM_IAP_IDENTIFIER_NEW = "uniform_pack_new";

	// Ship codes
	public const string SHIP_TOS_CODE = "TOS";
	public const string SHIP_TNG_CODE = "TNG";
	public const string SHIP_USS_CODE = "USS";

	// Map expansion codes (entities of the group oc8)
	public const string EXPANSION_ONE = "exp1";
	/// <summary>
	/// Eighteen codes in one pattern, exp followed by 1 to 18; the member names spell the numbers
	/// and are used as they stand.
	/// </summary>
	public const string EXPANSION_TWO = "exp2";
	public const string EXPANSION_THREE = "exp3";
	public const string EXPANSION_FOUR = "exp4";
	public const string EXPANSION_FIVE = "exp5";
	public const string EXPANSION_SIX = "exp6";
	public const string EXPANSION_SEVEN = "exp7";
	public const string EXPANSION_EIGHT = "exp8";
	public const string EXPANSION_NINE = "exp9";
	public const string EXPANSION_TEN = "exp10";
	public const string EXPANSION_ELEVEN = "exp11";
	public const string EXPANSION_TWELEVE = "exp12";
	public const string EXPANSION_THIRTEEN = "exp13";
	public const string EXPANSION_FOURTEEN = "exp14";
	public const string EXPANSION_FIFTEEN = "exp15";
	public const string EXPANSION_SIXTEEN = "exp16";
	public const string EXPANSION_SEVENTEEN = "exp17";
	public const string EXPANSION_EIGHTEEN = "exp18";

	// Notification ids
	public const int NOTIFICATION_DAILY_BONUS_ID = 1001;
	/// <summary>
	/// Three distinct ids, 1001 to 1003, one for each of three notification kinds.
	/// </summary>
	public const int NOTIFICATION_MISSIED_DAILY_BONUS_ID = 1002;
	public const int NOTIFICATION_PVP_CHALLENGE_ENERGY = 1003;

	// Values
	public const int MAX_TRAITSVALUE = 100;
	/// <summary>
	/// The officer value, 600, is twice the crew value, 300.
	/// </summary>
	public const int g_SCrewHealing_Time = 300;
	public const int g_SOfficerHealing_Time = 600;
	/// <summary>
	/// A 1024 by 768 reference size, a 4:3 ratio.
	/// </summary>
	public const float DEFAULT_SCREEN_WIDTH = 1024f;
	public const float DEFAULT_SCREEN_HEIGHT = 768f;
	/// <summary>
	/// Three steps up to full size: 0.6, 0.8 and 1.
	/// </summary>
	public const float REWARD_SIZE_SMALL = 0.6f;
	public const float REWARD_SIZE_MEDIUM = 0.8f;
	public const float REWARD_SIZE_LARGE = 1f;
	/// <summary>
	/// Static rather than const, so these can be changed at run time; the pinch limit is 1000 above
	/// MAX_ORTHO_SIZE.
	/// </summary>
	public static int HOLODECK_SCROLLOFFSET_Y = 110;
	public static float MAX_ORTHO_SIZE = 3600f;
	public static float MAX_ORTHO_SIZE_FOR_PINCH = 4600f;

	// Animations
	public const string EPISODE_START_ANIMATION = "EpisodeStart";
	public const string EPISODE_START_ANIMATION_IPAD = "EpisodeStart_iPad";

	// Scales and positions
	public static readonly Vector3 POPUP_SCALE = new Vector3(1f, 1f, 1f);
	/// <summary>
	/// Vector3 is a value type, so a reader that changes its copy leaves these fields as they are;
	/// most _IPAD variants shrink x and y to 0.85 and keep z at 1.
	/// </summary>
	public static readonly Vector3 POPUP_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	/// <summary>
	/// Each popup layer sits 10 further along negative z: -10, -20, and -30 for the no-network
	/// popup.
	/// </summary>
	public static readonly Vector3 POPUP1_POSITION = new Vector3(0f, 0f, -10f);
	public static readonly Vector3 POPUP2_POSITION = new Vector3(0f, 0f, -20f);
	public static readonly Vector3 POPUP_NO_NETWORK_POSITION = new Vector3(0f, 0f, -30f);
	public static readonly Vector3 VIDEO_POPUP_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 RATE_THE_APP_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	/// <summary>
	/// The two expand popup positions mirror each other in x at the same y of -40.
	/// </summary>
	public static readonly Vector3 EXPANDPOPUP_POSITION = new Vector3(-60f, -40f, 0f);
	public static readonly Vector3 EXPANDPOPUP_POSITIONONE = new Vector3(60f, -40f, 0f);
	public static readonly Vector3 AVATAR_GLOW_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 AWAYMISSION_CHARACTER_SELECT_AVATAR_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 AWAYMISSION_CHARACTER_SELECT_AVATAR_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 AWAYMISSION_ROOT_POSITION_IPAD = new Vector3(0f, 20f, 0f);
	public static readonly Vector3 AWAYMISSION_ROOT_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 AWAYMISSION_ROOT_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 BONUSTEXT_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 CROSS_HAIR_POSITION_IPAD = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 CUBE_SCALE_VALUE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 CUBE_SCALE_VALUE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 NEW_CHALLENGE_UI_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 NEW_CHALLENGE_UI_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 OLD_CHALLENGE_UI_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 OLD_CHALLENGE_UI_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	/// <summary>
	/// The _IPAD versions move the tap energy panel 50 further down and the two trait panels 50
	/// further out and up, the trait panels staying mirrored in x.
	/// </summary>
	public static readonly Vector3 OLD_CHALLENGE_UI_TAP_ENERGY_PANEL = new Vector3(0f, -250f, 0f);
	public static readonly Vector3 OLD_CHALLENGE_UI_TAP_ENERGY_PANEL_IPAD = new Vector3(0f, -300f, 0f);
	public static readonly Vector3 OLD_CHALLENGE_UI_TRAIT_ONE_PANEL = new Vector3(-300f, 250f, 0f);
	public static readonly Vector3 OLD_CHALLENGE_UI_TRAIT_ONE_PANEL_IPAD = new Vector3(-350f, 300f, 0f);
	public static readonly Vector3 OLD_CHALLENGE_UI_TRAIT_TWO_PANEL = new Vector3(300f, 250f, 0f);
	public static readonly Vector3 OLD_CHALLENGE_UI_TRAIT_TWO_PANEL_IPAD = new Vector3(350f, 300f, 0f);
	public static readonly Vector3 PHASER_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 PLANETARY_DIALOG_POPUP_AVATAR_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 PLANETARY_DIALOG_POPUP_AVATAR_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 PLANET_IMAGES_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 RESOURCE_SCREEN_POSITION_IPAD = new Vector3(0f, 0f, 0f);
	public static readonly Vector3 RESOURCE_SCREEN_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 ROOM_ITEM_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 SCREEN_NAME_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 TRX_TEXT_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 SICKOFFICER_OFFSET = new Vector3(0f, 40f, 0f);
	public static readonly Vector3 SYSTEM_IMAGES_SCALE = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 SYSTEM_IMAGES_SCALE_IPAD = new Vector3(0.85f, 0.85f, 1f);
	public static readonly Vector3 v3InitCameraPos = new Vector3(0f, 0f, -10f);
	public static readonly Vector3 v3TileScale = new Vector3(1f, 1f, 1f);
	public static readonly Vector3 v3LiftTileScale = new Vector3(1f, 1f, 1f);

	// Colours
	public static readonly Color colorBlue = new Color(0.2f, 0.6f, 1f, 1f);
	public static readonly Color colorBlueDull = new Color(0.1f, 0.3f, 0.5f, 1f);
	public static readonly Color colorBluefooter = new Color(0.15f, 0.45f, 0.75f, 1f);
	public static readonly Color colorOrange = new Color(1f, 0.55f, 0.1f, 1f);
	public static readonly Color colorOrangeBar = new Color(0.9f, 0.5f, 0.1f, 1f);
	public static readonly Color colorOrangeDull = new Color(0.5f, 0.27f, 0.05f, 1f);
	public static readonly Color colorRed = new Color(1f, 0.2f, 0.2f, 1f);
	public static readonly Color colorRedDull = new Color(0.5f, 0.1f, 0.1f, 1f);
	public static readonly Color colorYellow = new Color(1f, 0.9f, 0.2f, 1f);
	public static readonly Color colorYellowDull = new Color(0.5f, 0.45f, 0.1f, 1f);
	public static readonly Color colorYellowfooter = new Color(0.75f, 0.68f, 0.15f, 1f);

	// Shared scene state
	public static GameObject g_ptrSpaceShipTrigger;
	public static GameObject g_ptrTouchedAsteroid;
	public static Vector3 g_v3OutOfScreenDown;
	public static Vector3 g_v3OutOfScreenLeft;
	public static Vector3 g_v3OutOfScreenRight;
	public static Vector3 g_v3OutOfScreenUp;
}
