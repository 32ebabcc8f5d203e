/*
 * Holds the player's resource, level, XP, crew and probe counts in public static fields and
 * mirrors them onto HUD labels found under the main menu panel. One shared instance is created
 * through SetSharedInstance; its constructor binds the labels, zeroes the counters and registers
 * for events. Other code changes the statics directly or through the static cost helpers. Each
 * Update then compares every static with a private snapshot and runs a timer-paced state machine
 * that shows one "+n"/"-n" popup at a time. Event callbacks keep the crew and probe counters in
 * step and clear finished timers. Separate helpers fill and refresh cost panels against the
 * current balances.
 */
using UnityEngine;
using System.Collections;

public class HUDdisplay : IEventListener
{
	/// <summary>
	/// States of the main reward animation. Because None is -1, Command is 0 and Count is 7.
	/// RewardsAnimation does not walk them in declaration order: the chain it runs is Command,
	/// Research, Power, FleetBadge, Dilithium, LevelCheck, Xp and then back to None.
	/// </summary>
	public enum RewardAnimation {
		None = -1,
		Command,	//0
		Research,
		Power,
		Dilithium,
		Xp,
		LevelCheck,
		FleetBadge,
		
		Count
	};
	/// <summary>
	/// States of the PvP reward animation, which runs FleetBadge, then Dilithium, then back to
	/// None. Only the two PvP buttons set up by InitPvPRewardsAnimation are animated.
	/// </summary>
	public enum RewardAnimationPvP{
		None = -1,
		Dilithium,
		FleetBadge,
		
		Count
	}
	/// <summary>
	/// The current state drives the switch in RewardsAnimation. The previous state lets
	/// SetRewardAnimationState ignore a request for the state it already holds. Both fields are
	/// always written together.
	/// </summary>
	RewardAnimation m_eCurAnimationState = RewardAnimation.None;
	RewardAnimation m_ePrevAnimationState = RewardAnimation.None;
	
	/// <summary>
	/// PvP counterparts of the two state fields above, updated only through
	/// SetRewardAnimationStateForPvP.
	/// </summary>
	RewardAnimationPvP m_eCurAnimationStatePvP = RewardAnimationPvP.None;
	RewardAnimationPvP m_ePrevAnimationStatePvP = RewardAnimationPvP.None;
	
	/// <summary>
	/// Base duration given to TimerController for each popup step. The LevelCheck and Xp steps use
	/// twice this value.
	/// </summary>
	const float ANIMATION_TIME = 1.0f;
	/// <summary>
	/// Single shared instance. It is built once by SetSharedInstance and returned by
	/// GetSharedInstance, which gives null until then.
	/// </summary>
	static HUDdisplay m_instance = null;
	/// <summary>
	/// Numeric labels that show each resource total. They are bound in the constructor and
	/// rewritten when an animation step or an event refreshes them.
	/// </summary>
	UILabel	m_ptrCommandCount = null;
	UILabel	m_ptrResearchCount = null;
	UILabel	m_ptrPowerCount = null;
	UILabel	m_ptrDilithiumCount = null;
	UILabel	m_ptrFleetBadgeCount = null;
	
	/// <summary>
	/// PvP copies of the dilithium and badge number labels. They stay null until
	/// InitPvPRewardsAnimation looks them up on the PvP buttons.
	/// </summary>
	public UILabel m_ptrDilithiumCountPvP=null;
	public UILabel m_ptrFleetBadgeCountPvP=null;
	
	public UILabel m_ptrLevelCount = null;
	public UILabel m_ptrXpCount = null;
	/// <summary>
	/// Crew label shows "available/total", or "sick/total" when sick crew exist. The exploration
	/// and assignment labels are plain counts, and the probe label shows "available/total".
	/// </summary>
	UILabel m_ptrActiveCrewReq=null;
	UILabel m_ptrExploration = null;
	UILabel m_ptrAssignment = null;
	UILabel m_TotalProbesCount=null;

	/// <summary>
	/// Game-wide balances and counters. Any code may change them. The HUD only notices a change
	/// when the animation finds a static that differs from its snapshot, or when an event handler
	/// rewrites a label.
	/// </summary>
	public	static	int	g_iCommand = 0;
	public	static	int	g_iPower = 0;
	public	static	int	g_iResearch = 0;
	public	static	int	g_iDilithium = 0;
	public	static	int	g_iFleetBadges = 0;
	public	static 	int	g_icurrentLevel = 0;
	public	static 	int	g_iXP = 0;
	public	static	int g_iTotalCrew = 0;
	public	static	int g_iAvailableCrew = 0;
	/// <summary>
	/// Probe counters shown as "available/total". The constructor starts both at 1, and the probe
	/// events move them.
	/// </summary>
	public	static	int g_iTotalProbes   = 0;
	public	static  int g_iAvailableProbes= 0;
	/// <summary>
	/// Number of sick crew. It is taken from Avatar's sick list when the constructor runs.
	/// </summary>
	public	static	int	g_iSickCrew		= 0;
		
	//Flags for hud number increase smooth
	int	m_iPrevCommandCount = 0;
	/// <summary>
	/// Snapshots of the values last shown on the HUD, one per resource. A difference between a
	/// static and its snapshot starts an animation step. That step shows the difference and then
	/// copies the static into the snapshot, so each change is shown once.
	/// </summary>
	int	m_iPrevResearchCount = 0;
	int	m_iPrevPowerCount = 0;
	int	m_iPrevDilithiumCount = 0;
	int	m_iPrevFleetBadgeCount =0;
	int	m_iPrevXpCount = 0;
	int	m_iPrevLevelCount = 0;
	/// <summary>
	/// Separate snapshots for the PvP labels. They let the PvP popups show the same change the main
	/// HUD has already shown.
	/// </summary>
	public	int	m_iPrevDilithiumCountPvP = 0;
	public	int	m_iPrevFleetBadgeCountPvP = 0;
	
	//Pallets for configurable hud params
	UISprite m_ptrCommandBg		= null;
	/// <summary>
	/// Background sprites of each resource slot. Their colours are read once in the constructor and
	/// reused to tint gain popups.
	/// </summary>
	UISprite m_ptrResearchBg	= null;
	UISprite m_ptrPowerBg		= null;
	UISprite m_ptrFleetBadgeBg	= null;
	UISprite m_ptrDilithiumBg	= null;
	
	public UISprite m_ptrFleetBadgeBgPvP	= null;
	public UISprite m_ptrDilithiumBgPvP		= null;
	
	/// <summary>
	/// Resource name labels. Each one is hidden during its popup and acts as the parent of the
	/// popup object.
	/// </summary>
	UILabel m_ptrCommand	= null;
	UILabel m_ptrResearch	= null;
	UILabel m_ptrPower	= null;
	UILabel m_ptrDilithium	= null;
	UILabel m_ptrFleetBadge= null;
	
	public UILabel m_ptrDilithiumPvP= null;
	public UILabel m_ptrFleetBadgePvP  = null;
	
	/// <summary>
	/// Resource icons, hidden together with the name and number labels while a popup is shown.
	/// </summary>
	UISprite m_ptrCommandSymbol		= null;
	UISprite m_ptrResearchSymbol	= null;
	UISprite m_ptrPowerSymbol		= null;
	UISprite m_ptrDilithiumSymbol	= null;
	UISprite m_ptrFleetBadgeSymbol= null;
	
	/// <summary>
	/// PvP icons that are hidden and restored by RewardsAnimationForPvP in the same way.
	/// </summary>
	public UISprite m_ptrDilithiumSymbolPvP		= null;
	public UISprite m_ptrFleetBadgeSymbolPvP	= null;
	
	//Variables for achieving the below level required for converting 
	//price values to rewads
	static	int	g_iCommandToConvert = 0;
	/// <summary>
	/// Pending conversion amounts. ConvertDilithiumWithReward stores them, ConvertDilithium(true)
	/// applies them, and ConvertDilithium(false) zeroes them.
	/// </summary>
	static	int	g_iResearchToConvert = 0;
	static	int	g_iPowerToConvert = 0;
	static	int	g_iFleetBadgesToConvert = 0;
	static	int	g_iDilithiumToConvert = 0;
	
	/// <summary>
	/// Level data for the current level. IncreaseLevel adds its income to the balances and then
	/// replaces it with the next level's data.
	/// </summary>
	LevelArrayStructs m_levelData;

	/// <summary>
	/// Set after IncreaseLevel has taken its load-from-save path once. From then on every call
	/// takes the normal level-up path.
	/// </summary>
	bool loadOnce = false;
	
	/// <summary>
	/// Rate-app rule read from master values: the first level at which the prompt applies and the
	/// number of levels between prompts.
	/// </summary>
	int m_iMinLevelToShowRateApp = 0;
	int m_iLevelGap = 0;
	bool m_bIsRateAppShouldBePlayed = false;
	/// <summary>
	/// Timer for the current popup step. The main and PvP state machines both assign
	/// m_ptrIAnimationTimer, and the EVENT_TIMER_DESTROYED handler sets it back to null.
	/// </summary>
	Timer	m_ptrIAnimationTimer	= null;
	Timer	m_ptrIAnimationTimerPvP	= null;
	
	/// <summary>
	/// Original background colours of the resource slots, used as the text colour of gain popups.
	/// Losses are always shown in red.
	/// </summary>
	Color32	commandColor;
	Color32	researchColor;
	Color32	powerColor;
	Color32	fleetBadgeColor;
	Color32	dilithiumColor;
	
	/// <summary>
	/// Popup objects instantiated from the AddedReward prefab. Only one main and one PvP popup
	/// exist at a time.
	/// </summary>
	GameObject m_ptrAddedRewardText	=null;
	GameObject m_ptrAddedRewardTextPvP=null;
	
	/// <summary>
	/// Local position of the popup under its name label. The animation methods replace these values
	/// each frame when the iPad resolution flag is set.
	/// </summary>
	Vector3 m_v3RewardLblPos	= new Vector3(-60f, 20, 0f);
	Vector3 m_v3RewardLblPosPvP	= new Vector3(-60f, 21.7f, 0f);
	public bool isPvPObjectsInit = false;
	//Animate the resource conversion
	Timer m_ptrITileTimer;
	/// <summary>
	/// True while no tile overlay timer is pending. CreateRewardsCollectedAtTile clears it, and the
	/// handler for that timer's destruction sets it again.
	/// </summary>
	bool m_bIsResourceRoomAnimTileDeleted = true;
	/// <summary>
	/// Popup scale. On iPad resolution it is replaced by a taller scale.
	/// </summary>
	Vector3	m_v3RewardLblScale= new Vector3(2f, 2f, 2f);
	/// <summary>
	/// Set when the Xp step returns the chain to None. UpdateXPIncreased consumes it to raise the
	/// completion event once.
	/// </summary>
	bool m_bIsRewardUpdated = false;

	/// <summary>
	/// Binds every HUD element by its fixed path under mainmenuPanel and resets the counters. If a
	/// path is missing, FindChild gives null and the following GetComponent call throws. The level
	/// number comes from levelData's label, and the background colours are captured before events
	/// are registered.
	/// </summary>
	public HUDdisplay(GameObject mainmenuPanel, LevelArrayStructs levelData)
	{
		m_levelData = levelData;
		//Init game variables
		//	1) Command
		m_ptrCommandCount = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_01/Text_CommandNo").GetComponent<UILabel>();
		g_iCommand = 0;
		m_ptrCommandCount.text = Utility.convertValueToMillionOrBillion(g_iCommand);
		//	2) Research
		m_ptrResearchCount = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_02/Text_ResearchNo").GetComponent<UILabel>();
		g_iResearch = 0;
		m_ptrResearchCount.text = Utility.convertValueToMillionOrBillion(g_iResearch);
		//	3) Power
		m_ptrPowerCount = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_03/Text_PowerNo").GetComponent<UILabel>();
		g_iPower = 0;
		m_ptrPowerCount.text = Utility.convertValueToMillionOrBillion(g_iPower);
		//	4) Dilithium
		m_ptrDilithiumCount = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_04/Text_DilithiumNo").GetComponent<UILabel>();
		g_iDilithium = 0;
		m_ptrDilithiumCount.text = Utility.convertValueToMillionOrBillion(g_iDilithium);

		//	5) Fleet Badges
		m_ptrFleetBadgeCount = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_09/Text_BadgesNo").GetComponent<UILabel>(); 
		g_iFleetBadges = 0;
		m_ptrFleetBadgeCount.text = Utility.convertValueToMillionOrBillion(g_iFleetBadges);
		//	6) Level
		m_ptrLevelCount = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_05a/Text_LevelNo").GetComponent<UILabel>();
		// Takes the digits after the last 'l' in the label. For "level12" the last 'l' is at index
		// 4, so Substring(5) gives "12". int.Parse throws if the remaining text is not a number.
		g_icurrentLevel = int.Parse(levelData.label.Substring(levelData.label.LastIndexOf('l')+1));
		m_ptrLevelCount.text = "" + g_icurrentLevel;
		Debug.Log ("LevelData1: "+m_ptrLevelCount.text);
		// Matching the snapshot to the starting level keeps LevelCheck from raising
		// EVENT_LEVEL_INCREASED for the level the game starts on.
		m_iPrevLevelCount = g_icurrentLevel;
		//	7) XP
		m_ptrXpCount = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_05b/Text_XpNo").GetComponent<UILabel>();
		g_iXP = 0;
		m_ptrXpCount.text = g_iXP.ToString();
		//	8) Active Crew & Benched Crew
		g_iTotalCrew = 0;
		g_iSickCrew = 0;			
		m_ptrActiveCrewReq = mainmenuPanel.transform.FindChild("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/Text_ActiveCrewReq").GetComponent<UILabel>();
        g_iAvailableCrew = 0;
		m_ptrActiveCrewReq.text = ""+g_iAvailableCrew+"/"+g_iTotalCrew;
		// When the avatar already has sick crew, the label shows the sick count over the total
		// instead of the available count.
		if(Avatar.GetSickCrewList().Count > 0)
		{
			g_iSickCrew =  Avatar.GetSickCrewList().Count;
            m_ptrActiveCrewReq.text = "" + g_iSickCrew + "/" + g_iTotalCrew;
		}
		//	9) Exploration 
		m_ptrExploration = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_07/Text_ExplorationNo").GetComponent<UILabel>();
		m_ptrExploration.text = "0";
		//	10) Number of assignment
		m_ptrAssignment = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_08/Text_AssignmentNo").GetComponent<UILabel>();	
		m_ptrAssignment.text = "0 ";
		//	11) Probes
		g_iAvailableProbes = 1;
		m_TotalProbesCount = mainmenuPanel.transform.FindChild("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06a/Text_Current").GetComponent<UILabel>();
		g_iTotalProbes = 1;
		m_TotalProbesCount.text =""+g_iAvailableProbes+"/"+g_iTotalProbes;
		
		//Attach the HUD elements UISprite to the local variables
		m_ptrCommandBg	 = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_01").GetComponent<UISprite>();
		m_ptrResearchBg	 = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_02").GetComponent<UISprite>();
		m_ptrPowerBg	 = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_03").GetComponent<UISprite>();
		m_ptrFleetBadgeBg= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_09").GetComponent<UISprite>();
		m_ptrDilithiumBg = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_04").GetComponent<UISprite>();
	
		m_ptrCommand	= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_01/Text_Command").GetComponent<UILabel>();
		m_ptrResearch	= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_02/Text_Research").GetComponent<UILabel>();
		m_ptrPower		= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_03/Text_Power").GetComponent<UILabel>();
		m_ptrDilithium	= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_04/Text_Dilithium").GetComponent<UILabel>();
		m_ptrFleetBadge	= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_09/Text_Badges").GetComponent<UILabel>();
	
		m_ptrCommandSymbol  = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_01/Command Symbol").GetComponent<UISprite>();
		m_ptrResearchSymbol = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_02/Research Symbol").GetComponent<UISprite>();
		m_ptrPowerSymbol    = mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_03/Power Symbol").GetComponent<UISprite>();
		m_ptrDilithiumSymbol= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_04/Dilithium Symbol").GetComponent<UISprite>();
		m_ptrFleetBadgeSymbol= mainmenuPanel.transform.FindChild("Anchor - Top/Panel/HudTopShape_09/Badge Symbol").GetComponent<UISprite>();

		// Both keys must be present and numeric. A missing key gives null, and ToString on it
		// throws. A non-numeric value makes int.Parse throw. The level gap is later used as a
		// modulus, so a gap of zero throws DivideByZeroException in LevelCheck.
		m_iMinLevelToShowRateApp = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["levelLimitForAppRating"].ToString());
		m_iLevelGap = int.Parse(MainDriver.GetSharedInstance().g_hashMasterValue["levelChunkForAppRating"].ToString());
			
		commandColor = m_ptrCommandBg.color;
		researchColor = m_ptrResearchBg.color;
		powerColor = m_ptrPowerBg.color;
		fleetBadgeColor = m_ptrFleetBadgeBg.color;
		dilithiumColor = m_ptrDilithiumBg.color;
		
		// The instance keeps listening until Destroy unregisters it.
		RegisterEvents();
	}
	
	/// <summary>
	/// Only the first call builds the instance. Later calls are ignored, even when they pass a
	/// different panel or level data.
	/// </summary>
	public static void SetSharedInstance(GameObject mainmenuPanel, LevelArrayStructs levelData)
	{
		if(m_instance == null)
		{
			m_instance = new HUDdisplay(mainmenuPanel,levelData);
		}
	}
	
	public static HUDdisplay GetSharedInstance()
	{
		return m_instance;
	}
	
	/// <summary>
	/// Must run before the PvP animation can play, because Update checks isPvPObjectsInit. Seeding
	/// the PvP snapshots with the current balances means only changes made after this call are
	/// animated. PVP_UIController's shared instance and its badge and dilithium buttons must
	/// already exist.
	/// </summary>
	public void	InitPvPRewardsAnimation()
	{
		m_iPrevDilithiumCountPvP= g_iDilithium;
	    m_iPrevFleetBadgeCountPvP = g_iFleetBadges;
		isPvPObjectsInit = true;
		m_ptrFleetBadgeCountPvP	= PVP_UIController.GetSharedInstance().m_badgesButton.transform.FindChild("Text_PowerNo").GetComponent<UILabel>();
		m_ptrFleetBadgeCountPvP.text = Utility.convertValueToMillionOrBillion(g_iFleetBadges);
		m_ptrDilithiumCountPvP		= PVP_UIController.GetSharedInstance().m_dilithiumButton.transform.FindChild("Text_DilithiumNo").GetComponent<UILabel>();
		m_ptrDilithiumCountPvP.text	= Utility.convertValueToMillionOrBillion(g_iDilithium);
		
		m_ptrFleetBadgePvP			= PVP_UIController.GetSharedInstance().m_badgesButton.transform.FindChild("Text_Power").GetComponent<UILabel>();
		m_ptrDilithiumPvP			= PVP_UIController.GetSharedInstance().m_dilithiumButton.transform.FindChild("Text_Dilithium").GetComponent<UILabel>();
		
		m_ptrFleetBadgeSymbolPvP	= PVP_UIController.GetSharedInstance().m_badgesButton.transform.FindChild("Power Symbol").GetComponent<UISprite>();
		m_ptrDilithiumSymbolPvP		= PVP_UIController.GetSharedInstance().m_dilithiumButton.transform.FindChild("Dilithium Symbol").GetComponent<UISprite>();
		
		m_ptrFleetBadgeBgPvP		= PVP_UIController.GetSharedInstance().m_badgesButton.GetComponent<UISprite>();
		m_ptrDilithiumBgPvP			= PVP_UIController.GetSharedInstance().m_dilithiumButton.GetComponent<UISprite>();
	}
	
	//Check whether the player has atleast the value required 
	//to perform the said action.
	public static bool CheckCostValues(int _command, int _research, int _power, int _dilithium, int _fleetBadge=0)
	{
		// True only when each balance is at least its cost. For example, command 100 against a
		// cost of 120 fails, whatever the other balances are. With the badge cost left at its
		// default of 0, the badge check always passes, because ChangeCostValues never lets the
		// balance go below zero.
		if(g_iCommand>=_command && g_iResearch>=_research && g_iPower>=_power && 
			g_iDilithium>=_dilithium && g_iFleetBadges>=_fleetBadge)
		{
			return true;
		}
		return false;
	}
	
	//Check whether the player has atleast the value required 
	//to perform the said action.
	public static bool CheckCostValuesFor3Resources(int _command, int _research, int _power, int _fleetBadge=0)
	{
		// Same check as CheckCostValues but without dilithium, so a dilithium balance of zero does
		// not block the action.
		if(g_iCommand>=_command && g_iResearch>=_research && g_iPower>=_power && 
			g_iFleetBadges>=_fleetBadge)
		{
			return true;
		}
		return false;
	}

	
	public static bool DilithiumAvailable(int requiredDilithium)
	{
		// True when the balance covers the amount, including the case where they are equal.
		if(requiredDilithium <= g_iDilithium)
			return true;
		else
			return false;
	}
	
	/// <summary>
	/// With true, applies the amounts staged by ConvertDilithiumWithReward: dilithium goes down and
	/// the other resources go up. Each staged amount above zero plays its own sound, so several
	/// sounds can start together. The staged values are left unchanged after being applied. With
	/// false, the staged values are zeroed and no balance changes.
	/// </summary>
	public static void ConvertDilithium(bool flag)
	{
		if(flag)
		{
			g_iDilithium-=g_iDilithiumToConvert;
			g_iCommand+=g_iCommandToConvert;
			g_iResearch+=g_iResearchToConvert;
			g_iPower+=g_iPowerToConvert;
			g_iFleetBadges+=g_iFleetBadgesToConvert;
			if(g_iCommandToConvert>0)
			{
				SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_Room_Collection_Dilithium);
			}
			if(g_iPowerToConvert>0)
			{
				SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_PowerDeduction);
			}
			if(g_iResearchToConvert>0)
			{
				SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_ResearchDeduction);
			}
			if(g_iFleetBadgesToConvert>0)
			{
				
				SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_PowerDeduction);
			}
			if(g_iDilithiumToConvert>0)
			{
				SoundManager.SharedInstance.playSound( SoundManager.ALLSOUNDS.ID_PowerDeduction);
			}
		}
		else
		{
			// Clears every pending conversion so a later ConvertDilithium(true) applies nothing.
			g_iCommandToConvert = 0;
			g_iDilithiumToConvert = 0;
			g_iResearchToConvert = 0;
			g_iPowerToConvert = 0;
			g_iFleetBadgesToConvert = 0;
		}
	}
	
	//Store the values to be converted to actual reward to be referenced later if required
	public static void ConvertDilithiumWithReward(int command, int research, int power, int dilithium, int fleetBadges=0)
	{
		// Only stores the amounts. Nothing changes until EVENT_CONVERT_REWARD_YES calls
		// ConvertDilithium(true), or until ConvertDilithium(false) discards them.
		g_iDilithiumToConvert = dilithium;
		g_iCommandToConvert = command;
		g_iResearchToConvert = research;
		g_iPowerToConvert = power;
		g_iFleetBadgesToConvert = fleetBadges;
	}
	
	/// <summary>
	/// Adds or subtracts all five costs. The discount is a percentage and applies only to dilithium
	/// when subtracting. Every balance is clamped at zero afterwards, so a cost larger than the
	/// balance leaves zero rather than a negative value. The HUD labels are not touched here; the
	/// animation picks up the change on the next Update.
	/// </summary>
	public static void ChangeCostValues(bool _IsIncrease, int _command, int _research, int _power, int _dilithium,int discount = 0, int _fleetBadges=0)
	{
		if(_IsIncrease)
		{
			g_iCommand += _command;
			g_iResearch += _research;
			g_iPower += _power;
			g_iDilithium += _dilithium;
			g_iFleetBadges += _fleetBadges;
		}
		else
		{
			g_iCommand -= _command;
			g_iResearch -= _research;
			g_iPower -= _power;
			g_iFleetBadges -= _fleetBadges;
			if(discount > 0)
			{
				// Example: a cost of 50 with a discount of 20 gives RoundToInt(50 * 0.8) = 40, so
				// 40 is deducted.
				_dilithium = Mathf.RoundToInt(_dilithium*(1-(discount/100f)));
				g_iDilithium -= _dilithium;
			}
			else
			{
				g_iDilithium -= _dilithium;
			}
			
			// During a running PvP power hour, the amount recorded is the discounted cost that was
			// requested. This happens before the clamp, so it does not depend on how much the
			// balance actually had.
			if( MainDriver.m_bisPVP&& PowerhourPVP.GetSharedInstance().Currentlyrunning )
			{
				SessionManager.SharedInstance().AddDilithiumSpentInPowerhour(_dilithium);
			}
		}
		
		// Clamp step. It runs after both increases and decreases.
		if(g_iCommand < 0)
			g_iCommand = 0;
		
		if(g_iPower < 0)
			g_iPower = 0;
		
		if(g_iResearch < 0)
			g_iResearch = 0;
		
		if(g_iDilithium < 0)
			g_iDilithium = 0;
		
		
		if(g_iFleetBadges < 0)
			g_iFleetBadges = 0;
		
		// The new balances are saved unless the ship tutorial is running.
		if(!MainDriver.g_bIsShipTutorialRunning)
			SessionManager.SharedInstance().UpdateHUDDetailsKey();
	}
	
	/// <summary>
	/// Only stops event delivery. The static instance reference is kept, so SetSharedInstance will
	/// not build a new HUD afterwards.
	/// </summary>
	public void Destroy()
	{
		UnRegisterEvents();
	}
	
	public static int GetCurrentLevel()
	{
		return g_icurrentLevel;
	}
	
	/// <summary>
	/// Counts the map systems whose status is MISSION_READY or REPORT_READY. Passing true to
	/// GetComponentsInChildren includes inactive map objects in the count.
	/// </summary>
	public void RecalculateExplorationCount()
	{
		ExplorationMapMenuAction[] maparray = UIController.camera_nui.transform.GetComponentsInChildren<ExplorationMapMenuAction>(true);
		int explorecount =0;
		for(int i=0;i<maparray.Length;i++)
		{
			if(maparray[i].GetSystemStatus() == ESystemStatus.MISSION_READY ||
				maparray[i].GetSystemStatus() == ESystemStatus.REPORT_READY)
			{
				explorecount ++;
			}
		}
		m_ptrExploration.text = explorecount.ToString();
	}
		
	/// <summary>
	/// Has two paths. The level-up path runs after the first load, or when the saved HUD details
	/// have fewer than 21 entries. It adds the outgoing level's income and then moves to the next
	/// level's data. The load path rebuilds the balances from the save. Both paths set every
	/// snapshot equal to the new balances, so these changes do not play as reward animations.
	/// </summary>
	public void IncreaseLevel()
	{
		//Check whether increase due to gameload. Set Level only if it's not gameload 
		if(loadOnce || SessionManager.SharedInstance().RetrieveHUDDetailsValue().Count<21)
        {
            // The level number is incremented before the next level's data is read, so the data
            // for "level" + new number is loaded, while the income below still comes from the
            // level being left.
            g_icurrentLevel++;
            AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.PLAYER_LEVEL_UP, Achievements.ACHIEVEMENT_SUB_TYPE.UNKNOWN, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
            LevelArrayStructs newLevelData = new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level" + g_icurrentLevel));
            //Update income values as per current level
            g_iCommand += m_levelData.income.command;
            g_iResearch += m_levelData.income.research;
            g_iPower += m_levelData.income.power;
            // Dilithium is credited from the income's badges field, and fleet badges from its
            // fleetBadges field.
            g_iDilithium += m_levelData.income.badges;
            g_iFleetBadges += m_levelData.income.fleetBadges;
            g_iXP += m_levelData.income.points;
            // A fleet badge balance of zero or less after the income is added gets 1000 added. For
            // example, 0 becomes 1000.
            if (g_iFleetBadges <= 0)
                g_iFleetBadges += 1000;
            //Update HUD labels
            m_ptrXpCount.text = g_iXP.ToString();
            // The level label uses the same rule as the constructor: the text after the last 'l'
            // of the new level's label.
            m_ptrLevelCount.text = newLevelData.label.Substring(newLevelData.label.LastIndexOf('l') + 1);
            Debug.Log("LevelData2: " + m_ptrLevelCount.text);
            m_ptrCommandCount.text = Utility.convertValueToMillionOrBillion(g_iCommand);
            m_ptrResearchCount.text = Utility.convertValueToMillionOrBillion(g_iResearch);
            m_ptrPowerCount.text = Utility.convertValueToMillionOrBillion(g_iPower);
            m_ptrDilithiumCount.text = Utility.convertValueToMillionOrBillion(g_iDilithium);
            m_ptrFleetBadgeCount.text = Utility.convertValueToMillionOrBillion(g_iFleetBadges);
            //Update previous counter values
			m_iPrevCommandCount = g_iCommand;
			m_iPrevResearchCount = g_iResearch;
			m_iPrevPowerCount = g_iPower;
			// Both the main and the PvP snapshots are synced, so neither HUD animates the level
			// income.
			m_iPrevDilithiumCount = m_iPrevDilithiumCountPvP = g_iDilithium;
			m_iPrevFleetBadgeCount = m_iPrevFleetBadgeCountPvP = g_iFleetBadges;
			m_iPrevXpCount = g_iXP;

			m_levelData = newLevelData;
			//Update assessible vairables
			SessionManager.SharedInstance().UpdateHUDDetailsKey();
		}
		else //if the call is from gameload
		{
			// Load path. The constructor zeroed the balances, so adding the saved values in effect
			// restores them. Each required key must exist and be numeric or int.Parse throws. A
			// missing BadgeNumber adds 0, and a missing FleetBadgeNumber adds 1000.
			Hashtable val = SessionManager.SharedInstance().RetrieveHUDDetailsValue();
			int levelNo = int.Parse(val["LevelNumber"].ToString());
			g_icurrentLevel = levelNo;
			AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.PLAYER_LEVEL_UP, Achievements.ACHIEVEMENT_SUB_TYPE.UNKNOWN, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
			LevelArrayStructs newLevelData = new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level" + g_icurrentLevel));
			//Update income values as per current level
			g_iCommand += int.Parse(val["CommandNumber"].ToString());
			g_iResearch += int.Parse(val["ResearchNumber"].ToString());
			g_iPower += int.Parse(val["PowerNumber"].ToString());
			g_iDilithium += val.ContainsKey("BadgeNumber") ? int.Parse(val["BadgeNumber"].ToString()) : 0;
            g_iFleetBadges += val.ContainsKey("FleetBadgeNumber") ? int.Parse(val["FleetBadgeNumber"].ToString()) : 1000;
            g_iXP += int.Parse(val["ExperiencePoints"].ToString());

			m_ptrXpCount.text = g_iXP.ToString();
			m_ptrLevelCount.text = newLevelData.label.Substring(newLevelData.label.LastIndexOf('l')+1);
			Debug.Log ("LevelData3: "+m_ptrLevelCount.text);
			//Update HUD labels
			m_ptrCommandCount.text = Utility.convertValueToMillionOrBillion(g_iCommand);
			m_ptrResearchCount.text = Utility.convertValueToMillionOrBillion(g_iResearch);
			m_ptrPowerCount.text = Utility.convertValueToMillionOrBillion(g_iPower);
			m_ptrDilithiumCount.text = Utility.convertValueToMillionOrBillion(g_iDilithium);
			m_ptrFleetBadgeCount.text = Utility.convertValueToMillionOrBillion(g_iFleetBadges);
			//Update previous counter values
			m_iPrevCommandCount = g_iCommand;
			m_iPrevResearchCount = g_iResearch;
			m_iPrevPowerCount = g_iPower;
			m_iPrevDilithiumCount = m_iPrevDilithiumCountPvP = g_iDilithium;
			m_iPrevXpCount = g_iXP;
			m_iPrevFleetBadgeCount = m_iPrevFleetBadgeCountPvP = g_iFleetBadges;
			m_levelData = newLevelData;

			// The restored values are saved back only once the game has finished loading.
			if (MainDriver.GetSharedInstance()._gameLoadedCompletely)
			{
				SessionManager.SharedInstance().UpdateHUDDetailsKey();
			}

			// From now on IncreaseLevel always takes the level-up path.
			loadOnce = true;
		}
	}
	
	/// <summary>
	/// Expects to be called repeatedly by its owner. The main chain always runs first, then the
	/// completion check. The PvP chain runs only in PvP mode after InitPvPRewardsAnimation.
	/// </summary>
	public void Update()
	{
		RewardsAnimation();
		UpdateXPIncreased();
		if(MainDriver.m_bisPVP && isPvPObjectsInit)
		{
			RewardsAnimationForPvP();
		}
	}

	void SetActive(GameObject go, bool flag)
	{
		m_ptrCommandCount.GetComponent<UILabel>().enabled 	= flag;
		go.transform.Find("").GetComponent<UILabel>().enabled = flag;
	}
	
	/// <summary>
	/// Two-step version of RewardsAnimation for the PvP buttons. It shares m_ptrIAnimationTimer
	/// with the main chain. Each step shows the change, stores it in the PvP snapshot and restarts
	/// the timer. Once the timer is gone, it restores the labels, destroys the popup and moves on.
	/// </summary>
	void RewardsAnimationForPvP()
	{
		if(ScreenResolution.g_bIsiPadResolution)
		{		
			m_v3RewardLblPosPvP		= new Vector3(-60f, 26.7f, 0f);
			m_v3RewardLblScale= new Vector3(2f, 2.5f, 2f);	
		}

		switch(m_eCurAnimationStatePvP)
		{
		case RewardAnimationPvP.None:
			// Badges are checked before dilithium. If only dilithium changed, the chain starts at
			// Dilithium and then returns to None.
			if(g_iFleetBadges != m_iPrevFleetBadgeCountPvP){
				SetRewardAnimationStateForPvP(RewardAnimationPvP.FleetBadge);
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}else if(g_iDilithium != m_iPrevDilithiumCountPvP){
				SetRewardAnimationStateForPvP(RewardAnimationPvP.Dilithium);
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			break;
		
		case RewardAnimationPvP.FleetBadge:
			// The popup is created lazily under the name label. Once a previous popup has been
			// destroyed, Unity's overloaded null check makes this field compare equal to null, so
			// a fresh popup is made.
			if(m_ptrAddedRewardTextPvP == null)
			{
				m_ptrAddedRewardTextPvP = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/AddedReward");
				m_ptrAddedRewardTextPvP.transform.parent = m_ptrFleetBadgePvP.transform;
				m_ptrAddedRewardTextPvP.transform.localPosition = m_v3RewardLblPosPvP;
				m_ptrAddedRewardTextPvP.transform.localScale = m_v3RewardLblScale;
			}
			
			// Example: a snapshot of 100 and a balance of 130 shows "+30" in the slot colour.
			// After that the snapshot is 130, so later frames fall through to the timer check.
			if(g_iFleetBadges != m_iPrevFleetBadgeCountPvP)
			{
				string reward = string.Empty;
				if(m_iPrevFleetBadgeCountPvP < g_iFleetBadges)
				{
					reward = "+" + (g_iFleetBadges - m_iPrevFleetBadgeCountPvP);
					m_ptrAddedRewardTextPvP.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = fleetBadgeColor;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Command);
				}
				else
				{
					// Example: a snapshot of 130 and a balance of 100 gives -(-100 + 130), shown
					// as "-30" in red.
					reward = "-" + (-g_iFleetBadges + m_iPrevFleetBadgeCountPvP);
					m_ptrAddedRewardTextPvP.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = Color.red;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_CommandDeduction);
				}
				// The number, name and icon are hidden so only the popup text shows. They come
				// back when the step ends.
				m_ptrFleetBadgeCountPvP.enabled = false;
				m_ptrFleetBadgePvP.enabled = false;
				m_ptrFleetBadgeSymbolPvP.enabled = false;

				m_ptrAddedRewardTextPvP.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().text = reward;
				m_ptrFleetBadgeCountPvP.text = Utility.convertValueToMillionOrBillion(g_iFleetBadges);	
				m_iPrevFleetBadgeCountPvP = g_iFleetBadges;
				
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			else if(m_ptrIAnimationTimer == null)
			{
			    m_ptrFleetBadgePvP.enabled = true;
			    m_ptrFleetBadgeCountPvP.enabled = true;
				m_ptrFleetBadgeSymbolPvP.enabled = true;
				Object.Destroy(m_ptrAddedRewardTextPvP);
				SetRewardAnimationStateForPvP(RewardAnimationPvP.Dilithium);
			}
			break;
			
		// Same steps as the badge case, but for dilithium. When it finishes, the chain returns to
		// None.
		case RewardAnimationPvP.Dilithium:
			if(m_ptrAddedRewardTextPvP == null)
			{
				m_ptrAddedRewardTextPvP = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/AddedReward");
				m_ptrAddedRewardTextPvP.transform.parent = m_ptrDilithiumPvP.transform;
				m_ptrAddedRewardTextPvP.transform.localPosition = m_v3RewardLblPosPvP;
				m_ptrAddedRewardTextPvP.transform.localScale = m_v3RewardLblScale;
			}
			
			if(g_iDilithium != m_iPrevDilithiumCountPvP)
			{
				string reward = string.Empty;
				if(m_iPrevDilithiumCountPvP < g_iDilithium)
				{
					reward = "+" + (g_iDilithium - m_iPrevDilithiumCountPvP);
					m_ptrAddedRewardTextPvP.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = dilithiumColor;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Dilithium);
				}
				else
				{
					reward = "-" + (-g_iDilithium + m_iPrevDilithiumCountPvP);
					m_ptrAddedRewardTextPvP.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = Color.red;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DilithiumDeduction);
				}
				m_ptrDilithiumPvP.enabled = false;
				m_ptrDilithiumCountPvP.enabled = false;
				m_ptrDilithiumSymbolPvP.enabled = false;

				m_ptrAddedRewardTextPvP.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().text = reward;
				m_ptrDilithiumCountPvP.text = Utility.convertValueToMillionOrBillion(g_iDilithium);
				m_iPrevDilithiumCountPvP = g_iDilithium;
				
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			else if(m_ptrIAnimationTimer == null)
			{
				m_ptrDilithiumPvP.enabled = true;
				m_ptrDilithiumCountPvP.enabled = true;
				m_ptrDilithiumSymbolPvP.enabled = true;
				Object.Destroy(m_ptrAddedRewardTextPvP);
				SetRewardAnimationStateForPvP(RewardAnimationPvP.None);
			}
			break;
		}
	}
	
	/// <summary>
	/// Main popup chain, driven one step per call. From None it picks the first resource that
	/// differs from its snapshot, in the order Command, Research, Power, Dilithium, Xp, FleetBadge.
	/// It then raises EVENT_HUD_UPDATE_ANIMATION_STARTED. From the chosen state the fixed chain
	/// continues to None, and states with nothing to show only wait for the timer. For example, a
	/// research change enters at Research and then passes through Power, FleetBadge, Dilithium,
	/// LevelCheck and Xp.
	/// </summary>
	void RewardsAnimation()
	{
		// Check this place for iPad resolution
		if(ScreenResolution.g_bIsiPadResolution)
		{		
			m_v3RewardLblPos		= new Vector3(-60f, 25f, 0f);
			m_v3RewardLblScale= new Vector3(2f, 2.5f, 2f);	
		}
		switch(m_eCurAnimationState)
		{
		case RewardAnimation.None:
			if(g_iCommand != m_iPrevCommandCount){
				SetRewardAnimationState(RewardAnimation.Command);
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED);
				
			}else if(g_iResearch != m_iPrevResearchCount){
				SetRewardAnimationState(RewardAnimation.Research);
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED);
			}else if(g_iPower != m_iPrevPowerCount){
				SetRewardAnimationState(RewardAnimation.Power);
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED);
			}else if(g_iDilithium != m_iPrevDilithiumCount){
				SetRewardAnimationState(RewardAnimation.Dilithium);
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED);
			}else if(g_iXP != m_iPrevXpCount){
				SetRewardAnimationState(RewardAnimation.Xp);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED);
			}else if(g_iFleetBadges != m_iPrevFleetBadgeCount){
				SetRewardAnimationState(RewardAnimation.FleetBadge);
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HUD_UPDATE_ANIMATION_STARTED);
			}
			break;
		
		case RewardAnimation.Command:
			// Lazy creation of the popup under the command name label. The same pattern is used in
			// each resource state below.
			if(m_ptrAddedRewardText == null)
			{
				m_ptrAddedRewardText = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/AddedReward");
				m_ptrAddedRewardText.transform.parent = m_ptrCommand.transform;
				m_ptrAddedRewardText.transform.localPosition = m_v3RewardLblPos;
				m_ptrAddedRewardText.transform.localScale = m_v3RewardLblScale;
			}
			
			if(g_iCommand != m_iPrevCommandCount)
			{
				string reward = string.Empty;
				// A gain shows "+" and the slot colour. A loss shows "-" and red, with the size of
				// the change in both cases.
				if(m_iPrevCommandCount < g_iCommand)
				{
					reward = "+" + (g_iCommand - m_iPrevCommandCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = commandColor;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Command);
				}
				else
				{
					reward = "-" + (-g_iCommand + m_iPrevCommandCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = Color.red;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_CommandDeduction);
				}
				m_ptrCommandCount.enabled = false;
				m_ptrCommand.enabled = false;
				m_ptrCommandSymbol.enabled = false;

				m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().text = reward;
				m_ptrCommandCount.text = Utility.convertValueToMillionOrBillion(g_iCommand);	
				// Achievements are checked after the label shows the new total and before the
				// snapshot is updated.
				AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.CURRENCY_AMOUNT, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.COMMAND);
				m_iPrevCommandCount = g_iCommand;
				
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			else if(m_ptrIAnimationTimer == null)
			{
				m_ptrCommand.enabled = true;
				m_ptrCommandCount.enabled = true;
				m_ptrCommandSymbol.enabled = true;
				Object.Destroy(m_ptrAddedRewardText);
				// The next resource is entered even if it has not changed. That state then only
				// waits for the timer before passing on.
				SetRewardAnimationState(RewardAnimation.Research);
			}
			break;
		
		case RewardAnimation.Research:
			if(m_ptrAddedRewardText == null)
			{
				m_ptrAddedRewardText = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/AddedReward");
				m_ptrAddedRewardText.transform.parent = m_ptrResearch.transform;
				m_ptrAddedRewardText.transform.localPosition = m_v3RewardLblPos;
				m_ptrAddedRewardText.transform.localScale = m_v3RewardLblScale;
			}
			
			if(g_iResearch != m_iPrevResearchCount)
			{
				string reward = string.Empty;
				if(m_iPrevResearchCount < g_iResearch)
				{
					reward = "+" + (g_iResearch - m_iPrevResearchCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = researchColor;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Research);
				}
				else
				{
					reward = "-" + (-g_iResearch + m_iPrevResearchCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = Color.red;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ResearchDeduction);
				}
				m_ptrResearch.enabled = false;
				m_ptrResearchCount.enabled = false;
				m_ptrResearchSymbol.enabled = false;

				m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().text = reward;
				m_ptrResearchCount.text = Utility.convertValueToMillionOrBillion(g_iResearch);	
				AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.CURRENCY_AMOUNT, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.RESEARCH);
				m_iPrevResearchCount = g_iResearch;
				
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			else if(m_ptrIAnimationTimer == null)
			{
				m_ptrResearch.enabled = true;
				m_ptrResearchCount.enabled = true;
				m_ptrResearchSymbol.enabled = true;
				Object.Destroy(m_ptrAddedRewardText);
				// Research leads to Power.
				SetRewardAnimationState(RewardAnimation.Power);
			}
			break;
		
		case RewardAnimation.Power:
			if(m_ptrAddedRewardText == null)
			{
				m_ptrAddedRewardText = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/AddedReward");
				m_ptrAddedRewardText.transform.parent = m_ptrPower.transform;
				m_ptrAddedRewardText.transform.localPosition = m_v3RewardLblPos;
				m_ptrAddedRewardText.transform.localScale = m_v3RewardLblScale;
			}
			
			if(g_iPower != m_iPrevPowerCount)
			{
				string reward = string.Empty;
				if(m_iPrevPowerCount < g_iPower)
				{
					reward = "+" + (g_iPower - m_iPrevPowerCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = powerColor;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Power);
					
				}
				else
				{
					reward = "-" + (-g_iPower + m_iPrevPowerCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = Color.red;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_PowerDeduction);
				}
				m_ptrPower.enabled = false;
				m_ptrPowerCount.enabled = false;
				m_ptrPowerSymbol.enabled = false;
				m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().text = reward;
				m_ptrPowerCount.text = Utility.convertValueToMillionOrBillion(g_iPower);		
				AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.CURRENCY_AMOUNT, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.POWER);
				m_iPrevPowerCount = g_iPower;
				
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			else if(m_ptrIAnimationTimer == null)
			{
				m_ptrPower.enabled = true;
				m_ptrPowerCount.enabled = true;
				m_ptrPowerSymbol.enabled = true;
				Object.Destroy(m_ptrAddedRewardText);
				// Power leads to FleetBadge, not to Dilithium as in the entry order.
				SetRewardAnimationState(RewardAnimation.FleetBadge);
			}
			break;
			
		case RewardAnimation.FleetBadge:
			if(m_ptrAddedRewardText == null)
			{
				m_ptrAddedRewardText = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/AddedReward");
				m_ptrAddedRewardText.transform.parent = m_ptrFleetBadge.transform;
				m_ptrAddedRewardText.transform.localPosition = m_v3RewardLblPos;
				m_ptrAddedRewardText.transform.localScale = m_v3RewardLblScale;
			}
			
			if(g_iFleetBadges != m_iPrevFleetBadgeCount)
			{
				string reward = string.Empty;
				if(m_iPrevFleetBadgeCount < g_iFleetBadges)
				{
					reward = "+" + (g_iFleetBadges - m_iPrevFleetBadgeCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = fleetBadgeColor;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Command);
				}
				else
				{
					reward = "-" + (-g_iFleetBadges + m_iPrevFleetBadgeCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = Color.red;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_CommandDeduction);
				}
				m_ptrFleetBadgeCount.enabled = false;
				m_ptrFleetBadge.enabled = false;
				m_ptrFleetBadgeSymbol.enabled = false;

				m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().text = reward;
				m_ptrFleetBadgeCount.text = Utility.convertValueToMillionOrBillion(g_iFleetBadges);	
				AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.CURRENCY_AMOUNT, Achievements.ACHIEVEMENT_SUB_TYPE.COLLECT, Achievements.ACHIEVEMENT_CURRENCY_TYPE.FLEETBADGES);
				m_iPrevFleetBadgeCount = g_iFleetBadges;
				
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			else if(m_ptrIAnimationTimer == null)
			{
				m_ptrFleetBadge.enabled = true;
				m_ptrFleetBadgeCount.enabled = true;
				m_ptrFleetBadgeSymbol.enabled = true;
				Object.Destroy(m_ptrAddedRewardText);
				// FleetBadge leads to Dilithium.
				SetRewardAnimationState(RewardAnimation.Dilithium);
			}
			break;
			
		case RewardAnimation.Dilithium:
			if(m_ptrAddedRewardText == null)
			{
				m_ptrAddedRewardText = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/AddedReward");
				m_ptrAddedRewardText.transform.parent = m_ptrDilithium.transform;
				m_ptrAddedRewardText.transform.localPosition = m_v3RewardLblPos;
				m_ptrAddedRewardText.transform.localScale = m_v3RewardLblScale;
			}
			
			if(g_iDilithium != m_iPrevDilithiumCount)
			{
				string reward = string.Empty;
				if(m_iPrevDilithiumCount < g_iDilithium)
				{
					reward = "+" + (g_iDilithium - m_iPrevDilithiumCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = dilithiumColor;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Dilithium);
				}
				else
				{
					reward = "-" + (-g_iDilithium + m_iPrevDilithiumCount);
					m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().color = Color.red;
					SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_DilithiumDeduction);
				}
				m_ptrDilithium.enabled = false;
				m_ptrDilithiumCount.enabled = false;
				m_ptrDilithiumSymbol.enabled = false;

				m_ptrAddedRewardText.transform.FindChild("Lbl_AddedReward").GetComponent<UILabel>().text = reward;
				m_ptrDilithiumCount.text = Utility.convertValueToMillionOrBillion(g_iDilithium);
				m_iPrevDilithiumCount = g_iDilithium;
				
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME, Const.NOTIFICATION_TYPE.NONE);
			}
			else if(m_ptrIAnimationTimer == null)
			{
				m_ptrDilithium.enabled = true;
				m_ptrDilithiumCount.enabled = true;
				m_ptrDilithiumSymbol.enabled = true;
				Object.Destroy(m_ptrAddedRewardText);
				// The resource steps end by checking for a level change.
				SetRewardAnimationState(RewardAnimation.LevelCheck);
			}
			break;
		
		case RewardAnimation.LevelCheck:
			// A level that differs from its snapshot raises EVENT_LEVEL_INCREASED once. If the
			// game is not yet rated, the level has reached the minimum and it falls on the gap, a
			// longer wait is started. Example with minimum 5 and gap 3: levels 5, 8 and 11 give a
			// remainder of 0, while level 6 does not.
			if(m_iPrevLevelCount != g_icurrentLevel)
			{
				m_iPrevLevelCount = g_icurrentLevel;
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_LEVEL_INCREASED);
				if(g_icurrentLevel >= m_iMinLevelToShowRateApp && !MainDriver.GetSharedInstance().IsGameRatedAlredy())
				{
					int temp = (g_icurrentLevel - m_iMinLevelToShowRateApp) % m_iLevelGap;
					if(temp == 0)
					{
						m_bIsRateAppShouldBePlayed = true;
						m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME*2f, Const.NOTIFICATION_TYPE.NONE);
					}
				}
			}
			else if(m_ptrIAnimationTimer == null)
			{
				if(m_bIsRateAppShouldBePlayed)
				{
					m_bIsRateAppShouldBePlayed = false;
				}
				SetRewardAnimationState(RewardAnimation.Xp);
			}
			break;
			
		case RewardAnimation.Xp:
			// The XP label itself is set elsewhere. This step only syncs the snapshot and waits
			// twice the base time. Reaching None sets m_bIsRewardUpdated, which marks the end of a
			// full pass.
			if(m_iPrevXpCount != g_iXP)
			{
				m_iPrevXpCount = g_iXP;
				m_ptrIAnimationTimer = TimerController.SharedInstance().AddTimer(ANIMATION_TIME*2f, Const.NOTIFICATION_TYPE.NONE);
			}else if(m_iPrevXpCount == g_iXP)
			{
				if(m_ptrIAnimationTimer == null)
				{
					SetRewardAnimationState(RewardAnimation.None);
					m_bIsRewardUpdated = true;
				}
			}
			
			break;
		}

	}
	
	/// <summary>
	/// Raises EVENT_HUD_UPDATE_ANIMATION_COMPLETED once per finished chain. If a tile overlay is
	/// still pending, the event waits until that overlay's timer has been destroyed.
	/// </summary>
	void UpdateXPIncreased()
	{
		// Update HUD_UPDATE_ANIMATION_COMPLETED when Triangles are removed......
		if(m_bIsResourceRoomAnimTileDeleted == true && m_bIsRewardUpdated == true)
		{
			m_bIsRewardUpdated = false;
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HUD_UPDATE_ANIMATION_COMPLETED);
		}
	}
	
	/// <summary>
	/// Shows a grey tile over the given tile with a text listing each resource that has grown since
	/// its snapshot. Because the animation moves the snapshots forward, only gains not yet animated
	/// appear. The overlay is destroyed after 2.5 units. A timer of the same length marks the tile
	/// as deleted when it ends.
	/// </summary>
	void CreateRewardsCollectedAtTile(Tile tile)
	{
		// Destroy triangle after some time....
		float animationDelayting = 2.5f;
		m_bIsResourceRoomAnimTileDeleted = false;
		m_ptrITileTimer = TimerController.SharedInstance().AddTimer(animationDelayting, Const.NOTIFICATION_TYPE.NONE);
		GameObject hubInfo = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/GreyTile");
		hubInfo.transform.parent = tile.m_pGameObjectPtr.transform;
		hubInfo.transform.localPosition = new Vector3(0.0f, 0.0f, -300.0f);
		GameObject resourceInfo = Utility.instantiateGameObjectFormBundle(null, "Common/Prefabs/Label_Reward");
		resourceInfo.transform.parent = hubInfo.transform;
		resourceInfo.transform.localPosition = new Vector3(-65.0f, 0.0f, -1.0f);
		resourceInfo.transform.localScale = new Vector3(1, 1, 1);
		
		UILabel resourceText = resourceInfo.transform.FindChild("Label").GetComponent<UILabel>();
		// The XP line replaces the label text, and each later gain is appended. For example, XP
		// +10 and command +50 give "+10 XP\n+50 Command\n".
		if(g_iXP > m_iPrevXpCount)
		{
			resourceText.text = "+" + (g_iXP - m_iPrevXpCount) + " XP\n";
		}
		if(g_iCommand > m_iPrevCommandCount)
		{
			resourceText.text = resourceText.text + "+" + (g_iCommand - m_iPrevCommandCount) + " Command\n";
		}
		if(g_iResearch > m_iPrevResearchCount)
		{
			resourceText.text = resourceText.text + "+" + (g_iResearch - m_iPrevResearchCount) + " Research\n";
		}
		if(g_iPower > m_iPrevPowerCount)
		{
			resourceText.text = resourceText.text + "+" + (g_iPower - m_iPrevPowerCount) + " Power\n";
		}
		if(g_iDilithium > m_iPrevDilithiumCount)
		{
			resourceText.text = resourceText.text + "+" + (g_iDilithium - m_iPrevDilithiumCount) + " Dilithium";
		}
		if(g_iFleetBadges > m_iPrevFleetBadgeCount)
		{
			resourceText.text = resourceText.text + "+" + (g_iFleetBadges - m_iPrevFleetBadgeCount) + " Badges";
		}
		Object.Destroy(hubInfo, animationDelayting);
	}
	
	/// <summary>
	/// Ignores a request for the state already held. Because both fields are always set together,
	/// the check compares against the current state.
	/// </summary>
	void SetRewardAnimationState(RewardAnimation curAnimState)
	{
		if(curAnimState == m_ePrevAnimationState)
		{
			return;
		}
		m_eCurAnimationState = curAnimState;
		m_ePrevAnimationState = curAnimState;
	}
	
	void SetRewardAnimationStateForPvP(RewardAnimationPvP curAnimState)
	{
		if(curAnimState == m_ePrevAnimationStatePvP)
		{
			return;
		}
		m_eCurAnimationStatePvP = curAnimState;
		m_ePrevAnimationStatePvP = curAnimState;
	}

	#region IEventListener implementation
	/// <summary>
	/// Each listener added here has a matching removal in UnRegisterEvents. The two lists must stay
	/// in step, or the instance keeps receiving events after Destroy.
	/// </summary>
	public void RegisterEvents(){
		EventHandler.SharedInstance().AddListener( EventId.EVENT_CREW_ADDED , this );
		EventHandler.SharedInstance().AddListener( EventId.EVENT_CREW_REMOVED , this );
		EventHandler.SharedInstance().AddListener( EventId.EVENT_TIMER_DESTROYED , this );
		EventHandler.SharedInstance().AddListener (EventId.EVENT_CREW_ASSIGNED, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_CREW_UNASSIGNED, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_PROBE_ADDED, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_PROBE_REMOVED, this);
        EventHandler.SharedInstance().AddListener (EventId.EVENT_PROBE_SENT, this);
        EventHandler.SharedInstance().AddListener (EventId.EVENT_PROBE_RETURNED, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_SCORE_UPDATE, this);
		EventHandler.SharedInstance().AddListener (EventId.EVENT_SHOWSICKCREW_INSICKBAY, this);
        EventHandler.SharedInstance().AddListener( EventId.EVENT_CONVERT_REWARD_YES , this );
        EventHandler.SharedInstance().AddListener( EventId.EVENT_COST_REFRESH , this );
        EventHandler.SharedInstance().AddListener (EventId.EVENT_CREATE_RESOURCE_CONVERSION_SUCCESS_POPUP, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_CREW_ADDED, this );
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_CREW_REMOVED, this );
		EventHandler.SharedInstance().RemoveListener( EventId.EVENT_TIMER_DESTROYED, this );
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_CREW_ASSIGNED, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_CREW_UNASSIGNED, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_PROBE_ADDED, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_PROBE_REMOVED, this);
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_PROBE_SENT, this);
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_PROBE_RETURNED, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_SCORE_UPDATE, this);
		EventHandler.SharedInstance().RemoveListener (EventId.EVENT_SHOWSICKCREW_INSICKBAY, this);
        EventHandler.SharedInstance().RemoveListener( EventId.EVENT_CONVERT_REWARD_YES, this );
        EventHandler.SharedInstance().RemoveListener( EventId.EVENT_COST_REFRESH, this );
        EventHandler.SharedInstance().RemoveListener (EventId.EVENT_CREATE_RESOURCE_CONVERSION_SUCCESS_POPUP, this);
	}
	
	/// <summary>
	/// Single entry point for every registered event. The data argument is read as a Timer for
	/// timer events and as a Tile for score updates.
	/// </summary>
	public void Event_Handler_Callback (EventId type, object data)
	{
	  switch(type)
		{
		case EventId.EVENT_TIMER_DESTROYED:
			// Timers are matched by reference. Clearing the animation timer lets the waiting popup
			// step finish. Clearing the tile timer re-allows the completion event.
			if(m_ptrIAnimationTimer != null && (Timer)data == m_ptrIAnimationTimer)
			{
				m_ptrIAnimationTimer = null;
			}else if(m_ptrITileTimer != null && (Timer)data == m_ptrITileTimer)
			{
				m_ptrITileTimer = null;
				m_bIsResourceRoomAnimTileDeleted = true;
			}
			break;
        // The player confirmed a conversion. The staged amounts are applied and the balances are
        // saved at once.
        case EventId.EVENT_CONVERT_REWARD_YES:
            {
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
                HUDdisplay.ConvertDilithium(true);
                SessionManager.SharedInstance().UpdateHUDDetailsKey();
            }
            break;
        // Reads the converted type and amount that the popup instance holds. It then registers the
        // back-button delegate for the current UI state and shows a native OK popup with the
        // result.
        case EventId.EVENT_CREATE_RESOURCE_CONVERSION_SUCCESS_POPUP:
            {
                string aRewardType = UIController.GetSharedInstance().GetPopupSharedInstance().dilithiumConversionRewardType;
                int aNo = UIController.GetSharedInstance().GetPopupSharedInstance().dilithiumConversionRewardAmount;
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(UIController.GetSharedInstance().GetCurrentDelegateState(UIController.GetSharedInstance().GetCurrentUIState()));
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Congratulations", "You have successfully converted " + aNo + " " + aRewardType + ".", "Ok", string.Empty);
            }
            break;
		// A new crew member raises both the total and the available count. The available count is
		// capped at the total.
		case EventId.EVENT_CREW_ADDED:
			g_iTotalCrew++;
			AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.CREW, Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
			g_iAvailableCrew++;
			if(g_iAvailableCrew > g_iTotalCrew)
			{
				g_iAvailableCrew = g_iTotalCrew;
			}
			m_ptrActiveCrewReq.text = ""+g_iAvailableCrew+"/"+g_iTotalCrew;
			// Can replace the "available/total" text just set with "sick/total" when sick crew
			// exist.
			updateSickCrewDetailsAndColor();
			break;
		// Available crew goes down by one but never below zero.
		case EventId.EVENT_CREW_ASSIGNED:
			if(g_iAvailableCrew > 0)
			{
				g_iAvailableCrew--;
			}
			if(g_iAvailableCrew <= 0)
			{
				g_iAvailableCrew = 0;
			}
			m_ptrActiveCrewReq.text = ""+g_iAvailableCrew+"/"+g_iTotalCrew;
			updateSickCrewDetailsAndColor();
			break;
		// Available crew goes up by one, capped at the total crew count.
		case EventId.EVENT_CREW_UNASSIGNED:
			g_iAvailableCrew++;
			if(g_iAvailableCrew > g_iTotalCrew)
			{
				g_iAvailableCrew = g_iTotalCrew;
			}
			m_ptrActiveCrewReq.text = ""+g_iAvailableCrew+"/"+g_iTotalCrew;
			updateSickCrewDetailsAndColor();
			break;
		// The total goes down by one, and the available count goes down with a floor of zero.
		case EventId.EVENT_CREW_REMOVED:
			g_iTotalCrew--;
			if(g_iAvailableCrew > 0)
			{
				g_iAvailableCrew--;
			}
			if(g_iAvailableCrew <= 0)
			{
				g_iAvailableCrew = 0;
			}
			m_ptrActiveCrewReq.text = ""+g_iAvailableCrew+"/"+g_iTotalCrew;
			updateSickCrewDetailsAndColor();
			break;
		case EventId.EVENT_SHOWSICKCREW_INSICKBAY:
			break;
		// The achievement is checked only after the game has fully loaded, so probes restored
		// during loading do not count as purchases.
		case EventId.EVENT_PROBE_ADDED:
			g_iTotalProbes++;
			if(MainDriver.GetSharedInstance()._gameLoadedCompletely)
			{
				AchievementManager.GetSharedInstance().CheckAchievements (Achievements.ACHIEVEMENT_TYPE.PROBE, Achievements.ACHIEVEMENT_SUB_TYPE.PURCHASE, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
			}
			g_iAvailableProbes++;
			m_TotalProbesCount.text = ""+g_iAvailableProbes+"/"+g_iTotalProbes;
			break;
		// Both probe counts go down with a floor of zero.
		case EventId.EVENT_PROBE_REMOVED:
			if(g_iTotalProbes>0)
				g_iTotalProbes--;
			if(g_iAvailableProbes>0)
			{
				g_iAvailableProbes--;	
			}
			if(g_iAvailableCrew <= 0)
			{
				g_iAvailableCrew = 0;
			}
			m_TotalProbesCount.text = ""+g_iAvailableProbes+"/"+g_iTotalProbes;
			break;
		// A sent probe lowers the available count and a returned one raises it. The total stays
		// unchanged.
		case EventId.EVENT_PROBE_SENT:
			g_iAvailableProbes--;	
			m_TotalProbesCount.text = ""+g_iAvailableProbes+"/"+g_iTotalProbes;
			break;
		case EventId.EVENT_PROBE_RETURNED:
			g_iAvailableProbes++;	
			m_TotalProbesCount.text = ""+g_iAvailableProbes+"/"+g_iTotalProbes;
			break;
		// Writes the totals straight into the labels without touching the snapshots, so the
		// animation still shows the difference on later frames. Fleet badges are left for the
		// animation to update.
		case EventId.EVENT_SCORE_UPDATE:
			//Update values here
			m_ptrCommandCount.text = Utility.convertValueToMillionOrBillion(g_iCommand);
			m_ptrResearchCount.text = Utility.convertValueToMillionOrBillion(g_iResearch);
			m_ptrPowerCount.text = Utility.convertValueToMillionOrBillion(g_iPower);
			m_ptrDilithiumCount.text = Utility.convertValueToMillionOrBillion(g_iDilithium);
			m_ptrXpCount.text = g_iXP.ToString();
			UIController.GetSharedInstance().SetAssignmentcount(AssignmentManager.GetSharedInstance().GetCurrentLevelAssignments(GetCurrentLevel()).Count);
			if((Tile)data!= null)
			{
			}
			// Other listeners learn about the XP change after the labels and assignment count are
			// refreshed.
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_XP_INCREASED);
			// Code for auto login...
			if(MainDriver.GetSharedInstance()._gameLoadedCompletely)
			{
				SessionManager.SharedInstance().UpdateHUDDetailsKey();
			}
			break;
        case EventId.EVENT_COST_REFRESH:
			break;
		}
	}
	#endregion
	/// <summary>
	/// Gives other code the crew label so it can read or change the "available/total" text.
	/// </summary>
	public UILabel GetAvailableCrewText()
	{
		return m_ptrActiveCrewReq;
	}
	
	/// <summary>
	/// Fills the four cost panels a to d under _parentObject. Leftover blink clones and old text
	/// are removed first. An optional percentage reduces each cost. A cost the player cannot afford
	/// is shown blinking through TextBlink, an affordable one as plain text, and a zero cost as
	/// empty. Panel d shows the badges field of the cost but compares it against the dilithium
	/// balance.
	/// </summary>
	public void displayHudCostDetails(Cost _cost,Transform _parentObject,float _percentage=0)
	{
		bool onlyFleetBadgeCost = false;
		// A cost made only of badges hides the command panel and shows panel d in its place.
		if((_cost.command==0)&&(_cost.research==0)&&(_cost.power==0)&&(_cost.badges!=0))
		{
			onlyFleetBadgeCost = true;
		}
		Transform go=_parentObject.FindChild("BottomPannel_01a");
		go.gameObject.SetActive(true);
		UILabel pLblgoText=go.FindChild("Numeric").GetComponent<UILabel>();
		pLblgoText.text="";
		if(null!=go.FindChild("Text Blink(Clone)"))
		{
			Object.Destroy(go.FindChild("Text Blink(Clone)").gameObject);
		}
		Transform go2=_parentObject.FindChild("BottomPannel_01b");
		UILabel pLblgoText2=go2.FindChild("Numeric").GetComponent<UILabel>();
		pLblgoText2.text="";
		if(null!=go2.FindChild("Text Blink(Clone)"))
		{
			Object.Destroy(go2.FindChild("Text Blink(Clone)").gameObject);
		}
		Transform go3=_parentObject.FindChild("BottomPannel_01c");
		UILabel pLblgoText3=go3.FindChild("Numeric").GetComponent<UILabel>();
		pLblgoText3.text="";
		if(null!=go3.FindChild("Text Blink(Clone)"))
		{
			Object.Destroy(go3.FindChild("Text Blink(Clone)").gameObject);
		}
		Transform go4=_parentObject.FindChild("BottomPannel_01d");
		UILabel pLblgoText4=null;
		// Panel d is optional in the hierarchy. It starts hidden and is shown only by the
		// badge-only case.
		if(null!=go4)
		{
			go4.gameObject.SetActive(false);
			pLblgoText4=go4.FindChild("Numeric").GetComponent<UILabel>();
			if(null!=go4.FindChild("Text Blink(Clone)"))
			{
				Object.Destroy(go4.FindChild("Text Blink(Clone)").gameObject);
			}
		}
		if(onlyFleetBadgeCost)
		{
			go.gameObject.SetActive(false);
			go4.gameObject.SetActive(true);
		}
		int result_cost;
		float temp_cost;
		//COMMAND
		result_cost=_cost.command;
		temp_cost=(float)(_cost.command);
		if(_percentage>0)
		{
			// Example: a cost of 200 at 25 percent gives RoundToInt(200 * 0.75) = 150. A result
			// below zero is raised to 0.
			result_cost=Mathf.RoundToInt(temp_cost*(1-(_percentage/100)));
			if(result_cost<=0)
			{
				result_cost=0;
			}
		}
		// A cost above the balance blinks on its panel. Otherwise the number is shown, or the
		// label is left empty when the cost is zero.
		if(g_iCommand<result_cost)
		{
			TextBlink.getSharedInstance().setParentObject(go);
			TextBlink.getSharedInstance().playBlinkAnimation(result_cost.ToString(),pLblgoText);

		}
		else
		{
			if(result_cost!=0)
			{
				pLblgoText.text=result_cost.ToString();
			}
			else
			{
				pLblgoText.text=string.Empty;
			}
		}
		
		result_cost=_cost.research;
		temp_cost=(float)(_cost.research);
		if(_percentage>0)
		{
			result_cost=Mathf.RoundToInt(temp_cost*(1-(_percentage/100)));
			if(result_cost<=0)
			{
				result_cost=0;	
			}
		}
		
		if(g_iResearch<result_cost)
		{
			TextBlink.getSharedInstance().setParentObject(go2);
			TextBlink.getSharedInstance().playBlinkAnimation(result_cost.ToString(),pLblgoText2);
		}
		else
		{
			if(result_cost!=0)
			{
				pLblgoText2.text=result_cost.ToString();
			}
			else
			{
				pLblgoText2.text=string.Empty;
			}
		}

		result_cost=_cost.power;
		temp_cost=(float)(_cost.power);
		if(_percentage>0)
		{
			result_cost=Mathf.RoundToInt(temp_cost*(1-(_percentage/100)));
			if(result_cost<=0)
			{
				result_cost=0;	
			}
		}
		if(g_iPower<result_cost)
		{
			TextBlink.getSharedInstance().setParentObject(go3);
			TextBlink.getSharedInstance().playBlinkAnimation(result_cost.ToString(),pLblgoText3);
		}
		else
		{
			if(result_cost!=0)
			{
				pLblgoText3.text=result_cost.ToString();
			}
			else
			{
				pLblgoText3.text=string.Empty;
			}
		}

		result_cost=_cost.badges;
		temp_cost=(float)(_cost.badges);
		if(_percentage>0)
		{
			// The badge cost is discounted the same way, but a result of zero or less becomes 1.
			// For example, a cost of 1 at 60 percent rounds 0.4 to 0 and is then set to 1.
			result_cost=Mathf.RoundToInt(temp_cost*(1-(_percentage/100)));
			if(result_cost<=0)
			{
				result_cost=1;	
			}
		}
		// Panel d is filled only for a non-zero badge cost.
		if(result_cost!=0)
		{
			if(g_iDilithium<result_cost)
			{
				TextBlink.getSharedInstance().setParentObject(go4);
				TextBlink.getSharedInstance().playBlinkAnimation(result_cost.ToString(),pLblgoText4);
			}
			else
			{
				if(result_cost!=0)
				{
					pLblgoText4.text=result_cost.ToString();
				}
				else
				{
					pLblgoText4.text=string.Empty;
				}
			}
		}
	}
	
	/// <summary>
	/// Re-checks the costs already on the panels against the current balances. While a value is
	/// blinking, it is read from the blink clone's Text child instead of Numeric. Each affordable
	/// cost has its blink removed and plain text restored. The result is true only when every
	/// non-empty cost is affordable, and an empty panel counts as affordable. Non-numeric panel
	/// text makes int.Parse throw.
	/// </summary>
	public bool refreshCostDetails(Transform _parentObject)
	{
		bool bErrorList = false;
		bool commandFlag=true;
		bool researchFlag=true;
		bool powerFlag=true;
		bool dillibiumFlag=true;
		
		//COMMAND
		Transform go=_parentObject.FindChild("BottomPannel_01a");
		UILabel pLblgoText=go.FindChild("Numeric").GetComponent<UILabel>();
		string costcommand=pLblgoText.text;
		if(null!=go.FindChild("Text Blink(Clone)"))
		{
			GameObject temp_go=go.FindChild("Text Blink(Clone)").gameObject;
			UILabel pLblText=temp_go.transform.FindChild("Text").GetComponent<UILabel>();
			if(pLblText!=null)
			{
				costcommand=pLblText.text;	

			}
		}
		
		//RESEARCH
		Transform go2=_parentObject.FindChild("BottomPannel_01b");
		UILabel pLblgoText2=go2.FindChild("Numeric").GetComponent<UILabel>();
		string costcommand2=pLblgoText2.text;
		if(null!=go2.FindChild("Text Blink(Clone)"))
		{
			GameObject temp_go=go2.FindChild("Text Blink(Clone)").gameObject;
			UILabel pLblText=temp_go.transform.FindChild("Text").GetComponent<UILabel>();
			if(pLblText!=null)
			{
				costcommand2=pLblText.text;	
			}
		}
		
		//POWER
		Transform go3=_parentObject.FindChild("BottomPannel_01c");
		UILabel pLblgoText3=go3.FindChild("Numeric").GetComponent<UILabel>();
		string costcommand3=pLblgoText3.text;
		if(null!=go3.FindChild("Text Blink(Clone)"))
		{
			GameObject temp_go=go3.FindChild("Text Blink(Clone)").gameObject;
			UILabel pLblText=temp_go.transform.FindChild("Text").GetComponent<UILabel>();
			if(pLblText!=null)
			{
				costcommand3=pLblText.text;
			}
		}
		
		//DILLIBIUM or BOX
		Transform go4=_parentObject.FindChild("BottomPannel_01d");
		UILabel pLblgoText4=null;
		string costcommand4=null;
		if(null!=go4)
		{
			pLblgoText4=go4.FindChild("Numeric").GetComponent<UILabel>();
			costcommand4=pLblgoText4.text;
			if(null!=go4.FindChild("Text Blink(Clone)"))
			{
				GameObject temp_go=go4.FindChild("Text Blink(Clone)").gameObject;
				UILabel pLblText=temp_go.transform.FindChild("Text").GetComponent<UILabel>();
				if(null!=pLblText)
				{
					costcommand4=pLblText.text;	
				}
			}
		}
		
		if(!string.IsNullOrEmpty(costcommand))
		{
			if(g_iCommand>=int.Parse(costcommand))
			{
				// Pointing TextBlink at the panel before removeParentObject stops that panel's
				// blink.
				TextBlink.getSharedInstance().setParentObject(go);
				TextBlink.getSharedInstance().removeParentObject();

				if(int.Parse(costcommand)==0)
				{					
					pLblgoText.text=string.Empty;
				}
				else
				{
					pLblgoText.text=costcommand;
				}
			}
			else
			{
				commandFlag=false;
			}
		}
		if(!string.IsNullOrEmpty(costcommand2))
		{
			if(g_iResearch>=int.Parse(costcommand2))
			{
				TextBlink.getSharedInstance().setParentObject(go2);
				
				TextBlink.getSharedInstance().removeParentObject();
				if(int.Parse(costcommand2)==0)
				{
					pLblgoText2.text=string.Empty;
				}
				else
				{
					pLblgoText2.text=costcommand2;
				}
			}
			else
			{
				researchFlag=false;
			}
		}
		if(!string.IsNullOrEmpty(costcommand3))
		{
			if(g_iPower>=int.Parse(costcommand3))
			{
				TextBlink.getSharedInstance().setParentObject(go3);
				
				TextBlink.getSharedInstance().removeParentObject();
				if(int.Parse(costcommand3)==0)
				{
					pLblgoText3.text=string.Empty;
				}
				else
				{
					pLblgoText3.text=costcommand3;
				}
			}
			else
			{
				powerFlag=false;
			}
		}
		if(!string.IsNullOrEmpty(costcommand4))
		{
			if(g_iDilithium>=int.Parse(costcommand4))
			{
				TextBlink.getSharedInstance().setParentObject(go4);
				TextBlink.getSharedInstance().removeParentObject();

				if(int.Parse(costcommand4)==0)
				{
					pLblgoText4.text=string.Empty;
				}
				else
				{
					pLblgoText4.text=costcommand4;
				}
				
			}
			else
			{
				dillibiumFlag=false;
			}
		}
		// True when each of the four checks passed or was skipped.
		if(commandFlag&&researchFlag&&powerFlag&&dillibiumFlag)
		{
			bErrorList=true;
		}
		return bErrorList;
	}
	/// <summary>
	/// With no sick crew, the crew button is told false. Otherwise it is told true and the label is
	/// rewritten as sick count over total crew. The crew detail panel on the main menu is disabled
	/// in both cases.
	/// </summary>
	public void updateSickCrewDetailsAndColor()
	{
	  int listCount = Avatar.GetSickCrewList().Count;
	  if(listCount <= 0)
		UIController.GetSharedInstance().ChangeCrewBtnColorToGreen(false,UIController.GetSharedInstance().m_ptrActivecrewbtn);
	  else
	  {
		UIController.GetSharedInstance().ChangeCrewBtnColorToGreen(true,UIController.GetSharedInstance().m_ptrActivecrewbtn);
		m_ptrActiveCrewReq.text =listCount+"/"+g_iTotalCrew;
	  }

	  UIController.GetSharedInstance().m_ptrMainMenu.GetComponent<MainMenuAction>().DisableCrewDetailPanel();
	}
	
}
