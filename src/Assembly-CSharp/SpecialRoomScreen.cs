/*
 * Fills in a room build or upgrade detail panel. InitGameObjects resolves labels, sprites and bar
 * containers by hierarchy path, and it must run before every other step because each one reads
 * those fields. The constructor then rewires the back button, writes the mode-specific texts and
 * cost, and draws segment bars comparing the current and next level's output against the fourth
 * level's value. The resource drawn is picked from the room description, and HideExtraBar and
 * DisplayUnlocked finish the labels and the build button. Static fields keep the last shown room's
 * code, name, flags and build-time label for other code to read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpecialRoomScreen : MonoBehaviour {

	private UILabel m_ptrUIlabelName;
	private UILabel m_ptrUIlabelupgrade;
	private UILabel m_ptrUIlabelproducesInfo;
	private UILabel m_ptrUIlabelproducesUpgrade;
	private UILabel m_ptrUIlabelcommand;
	private UILabel m_ptrUIlabelpower;
	private UILabel m_ptrUIlabelresearch;
	private UILabel m_ptrUIlabelCostText;
	private UILabel m_ptrUIlabelbuildsin;
	private UILabel m_ptrUIlabelupgradesin;
	private UILabel m_ptrUIlabelupgradeOne;
	private UILabel m_ptrUIlabelupgradeTwo;
	private UILabel m_ptrUIlabelupgradeThree;
	private UILabel m_ptrUIlabelupgradeFour;
	private UILabel m_ptrUIlabelperSecondone;
	private UILabel m_ptrUIlabelperSecondtwo;
	private UILabel m_ptrUIlabelperSecondthree;
	private UILabel m_ptrUIlabelperSecondfour;
	private UILabel m_ptrUIlabelPersecond;
	private UISprite m_ptrfooterSprite;
	private UISprite m_ptrRoomInfoProgressBarone;
	private GameObject m_ptrStorageBarone;
	private GameObject m_ptrStorageBartwo;
	private GameObject m_ptrRoomInfoProgressBartwo;
	private GameObject m_ptrRoomBuild;
	/// <summary>
	/// Static so GetTimerValuetoDisplay can hand it out without an instance; each construction
	/// overwrites it with the newest panel's label.
	/// </summary>
	private static UILabel m_ptrbuildtime;
	/// <summary>
	/// This and the four statics below describe the most recently constructed panel and are
	/// overwritten on every construction.
	/// </summary>
	public static string m_SroomCode;
	public static string m_SroomName;
	public static bool m_BitemEnable;
	public static bool m_BrequireEnable;
	public static bool m_BmaxrequireEnable;
	private RoomCost currentCost;
	/// <summary>
	/// Scratch result of ParseStorageCapacity, read by the loop that follows each call in
	/// SetScreenData as the count of bar segments to switch on.
	/// </summary>
	private float storage;
	private Transform _parentObject;
	private static Dictionary<string, int> facilityMapMetadata;
	
	/// <summary>
	/// Tint for the next level's labels in HideExtraBar; the current level's labels are white.
	/// </summary>
	private Color32 nextUpgradeLevelLabelColor = new Color32(53,84,99,255);
	
	/// <summary>
	/// isbuild picks build or upgrade mode. upgradeLevel is the 1-based current level: it indexes
	/// UpgradeC directly and cost[upgradeLevel-1] in SetScreenData. The three bools feed
	/// DisplayUnlocked through the static flags.
	/// </summary>
	public SpecialRoomScreen(GameObject roomScreen, BaseRoom m_baseRoomData, bool isbuild,int upgradeLevel,bool enable, bool requireEnable, bool maxrequireEnable)
	{
		InitGameObjects(roomScreen);

		RemoveListerners(isbuild);

		if(isbuild)
		{
			m_ptrUIlabelbuildsin.gameObject.SetActive(true);
			m_ptrUIlabelupgradesin.gameObject.SetActive(false);
			m_ptrUIlabelupgrade.gameObject.SetActive(false);
			m_ptrUIlabelproducesUpgrade.gameObject.SetActive(false);

			m_ptrUIlabelproducesInfo.gameObject.SetActive(true);
			m_ptrUIlabelproducesInfo.text = m_baseRoomData.description;
			// Build mode shows the base cost at the HUD's current level; ParseCost writes the cost
			// rows and the build time.
			currentCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode,HUDdisplay.GetCurrentLevel());
			ParseCost(currentCost.cost);
		}
		else 
		{
			m_ptrUIlabelbuildsin.gameObject.SetActive(false);
			m_ptrUIlabelupgradesin.gameObject.SetActive(true);
			m_ptrUIlabelupgrade.gameObject.SetActive(true);
			m_ptrUIlabelproducesUpgrade.gameObject.SetActive(true);
			m_ptrUIlabelproducesInfo.gameObject.SetActive(false);
			m_ptrUIlabelupgrade.text = "UPGRADE - LEVEL "+upgradeLevel;
			m_ptrUIlabelproducesUpgrade.text = m_baseRoomData.description;
			currentCost = RoomCostHelper.GetSharedInstance().GetBaseRoomCost(m_baseRoomData.roomCode,HUDdisplay.GetCurrentLevel());
			// After a speed-up the cost labels are blanked and ParseCost is skipped, so the time
			// label keeps whatever text it had before.
			if(UIController.GetSharedInstance().isFromRoomUpgradeSpeedUp)
			{
				m_ptrUIlabelcommand.text = string.Empty;
				m_ptrUIlabelresearch.text = string.Empty;
				m_ptrUIlabelpower.text = string.Empty;
				m_ptrUIlabelCostText.text = string.Empty;
			}
			else
			{
				m_ptrUIlabelCostText.text = "COST";
				ParseCost(currentCost.UpgradeC[upgradeLevel]);
			}
		}
		m_ptrUIlabelName.text = m_baseRoomData.roomLabel;

		// Drops the first eight characters of the description. The rest, leading space included,
		// becomes the per-second caption and the switch key: a remainder of " Power" gives " Power
		// / Sec" and the power branch.
		string currentRoomName = (m_baseRoomData.description.Substring(8)).ToString();
		m_ptrUIlabelPersecond.text = currentRoomName+" / Sec";
		m_SroomCode = m_baseRoomData.roomCode;
		m_SroomName = m_ptrUIlabelName.text;
		m_BitemEnable = enable;
		m_BrequireEnable = requireEnable;
		m_BmaxrequireEnable = maxrequireEnable;
		// Reset to white; SetScreenData recolours it only when a case below matches.
		m_ptrRoomInfoProgressBarone.color = Color.white;
		// Each case gathers one resource's value from Upgrade[0] to Upgrade[3] and passes three
		// colours: dull for next-level segments, bright for current-level segments, and one for
		// the footer divider. A name matching no case leaves the bars untouched.
		switch(currentRoomName)
		{
		case " Command": 
			SetScreenData(new float[]{currentCost.Upgrade[0].command,currentCost.Upgrade[1].command,currentCost.Upgrade[2].command,currentCost.Upgrade[3].command},upgradeLevel,Const.colorYellowDull,Const.colorYellow,Const.colorOrange);
			break;
		case " Power":
			SetScreenData(new float[]{currentCost.Upgrade[0].power,currentCost.Upgrade[1].power,currentCost.Upgrade[2].power,currentCost.Upgrade[3].power},upgradeLevel,Const.colorRedDull,Const.colorRed,Const.colorYellowfooter);
			break;
		case " Research":
			SetScreenData(new float[]{currentCost.Upgrade[0].research,currentCost.Upgrade[1].research,currentCost.Upgrade[2].research,currentCost.Upgrade[3].research},upgradeLevel,Const.colorBlueDull,Const.colorBlue,Const.colorBluefooter);
			break;
		case " Fleet Badges":
		case " Badges":
			SetScreenData(new float[]{currentCost.Upgrade[0].fleetBadges,currentCost.Upgrade[1].fleetBadges,currentCost.Upgrade[2].fleetBadges,currentCost.Upgrade[3].fleetBadges},upgradeLevel,Const.colorOrangeDull,Const.colorOrangeBar,Const.colorOrange);
			break;
		}
		// Passes the next level, so a room at level 2 gets 3 here.
		HideExtraBar(upgradeLevel+1);
		DisplayUnlocked(m_BitemEnable,m_BrequireEnable,m_BmaxrequireEnable,m_ptrRoomBuild);
	}

	/// <summary>
	/// Empties the back button's onClick and adds exactly one handler, so opening the panel
	/// repeatedly does not stack callbacks. The handler targets the info screen's build or upgrade
	/// back action.
	/// </summary>
	private void RemoveListerners(bool isbuild)
	{
		List<EventDelegate> roomScreenInfoButtonclickevents = UIController.GetSharedInstance().m_ptrSpecialRoomScreenInfo.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_04").GetComponent<UIButton>().onClick;
		if(roomScreenInfoButtonclickevents.Count > 0)
		{
			roomScreenInfoButtonclickevents.Clear();
		}
		// Writes back the same list that was just cleared.
		UIController.GetSharedInstance().m_ptrSpecialRoomScreenInfo.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_04").GetComponent<UIButton>().onClick = roomScreenInfoButtonclickevents;

		if(isbuild)
		{
			EventDelegate buildScreenRoomScreen = new EventDelegate (UIController.GetSharedInstance().m_ptrSpecialRoomScreenInfo.GetComponent<SpecialRoomScreenInfoAction>(), "OnClickBackBuild");
			UIController.GetSharedInstance().m_ptrSpecialRoomScreenInfo.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_04").GetComponent<UIButton>().onClick.Add(buildScreenRoomScreen);
			// The same delegate is also registered for the device back button, so both close the
			// panel the same way.
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(buildScreenRoomScreen); 
		}
		else
		{
			EventDelegate upgradeScreenRoomScreen = new EventDelegate (UIController.GetSharedInstance().m_ptrSpecialRoomScreenInfo.GetComponent<SpecialRoomScreenInfoAction>(), "OnClickBackUpgrade");
			UIController.GetSharedInstance().m_ptrSpecialRoomScreenInfo.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_04").GetComponent<UIButton>().onClick.Add(upgradeScreenRoomScreen);
			UIController.GetSharedInstance().AddDeviceBackbuttondelegate(upgradeScreenRoomScreen); 
		}
	}

	/// <summary>
	/// Every lookup is a fixed child path under roomScreen. If a child is renamed, FindChild finds
	/// nothing and the chained GetComponent call fails.
	/// </summary>
	public void InitGameObjects(GameObject roomScreen)
	{
		m_ptrUIlabelName = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Text_Name").GetComponent<UILabel>();
		m_ptrUIlabelupgrade = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Text_Upgrade").GetComponent<UILabel>();
		m_ptrUIlabelproducesInfo = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Right/Text_ProducesInfo").GetComponent<UILabel>();
		m_ptrUIlabelproducesUpgrade = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Right/Text_ProducesUpgrade").GetComponent<UILabel>();
		_parentObject = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_01");
		m_ptrUIlabelcommand = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_01/BottomPannel_01a/Numeric").GetComponent<UILabel>();
		m_ptrUIlabelresearch = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_01/BottomPannel_01b/Numeric").GetComponent<UILabel>();
		m_ptrUIlabelpower = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_01/BottomPannel_01c/Numeric").GetComponent<UILabel>();
		m_ptrUIlabelCostText = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_01/Text_Cost").GetComponent<UILabel>();
		m_ptrUIlabelbuildsin = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_02/Text_BuildsIn").GetComponent<UILabel>();
		m_ptrUIlabelupgradesin = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_02/Text_UpgradesIn").GetComponent<UILabel>();
		m_ptrUIlabelupgradeOne = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Storage_RoomInfoProgress/NumericGrey1").GetComponent<UILabel>();
		m_ptrUIlabelupgradeTwo = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Storage_RoomInfoProgress/NumericGrey2").GetComponent<UILabel>();
		m_ptrUIlabelupgradeThree =  roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Storage_RoomInfoProgress/NumericGrey3").GetComponent<UILabel>();
		m_ptrUIlabelupgradeFour = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Storage_RoomInfoProgress/NumericGrey4").GetComponent<UILabel>();
		m_ptrUIlabelPersecond = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Text_Persecond").GetComponent<UILabel>();
		m_ptrfooterSprite = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/SubspaceUpgradeDivideBar").GetComponent<UISprite>();
		m_ptrRoomInfoProgressBarone = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Research_RoomInfoProgress/ResearchRoomInfoProgressBar_01").GetComponent<UISprite>();
		// Raises the bar's NGUI draw depth so it sorts above lower-depth widgets in the panel.
		m_ptrRoomInfoProgressBarone.depth = 2;
		m_ptrRoomInfoProgressBartwo = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Research_RoomInfoProgress/ResearchRoomInfoProgressBar_02").gameObject;
		m_ptrStorageBarone = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Storage_RoomInfoProgress/StorageInfoProgressBar_01").gameObject;
		m_ptrStorageBartwo = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Storage_RoomInfoProgress/StorageInfoProgressBar_02").gameObject;
		m_ptrbuildtime = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_02/Numeric_Time").GetComponent<UILabel>();
		m_ptrUIlabelperSecondone = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Research_RoomInfoProgress/NumericWhite_1").GetComponent<UILabel>();
		m_ptrUIlabelperSecondtwo = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Research_RoomInfoProgress/NumericGrey_2").GetComponent<UILabel>();
		m_ptrUIlabelperSecondthree = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Research_RoomInfoProgress/NumericGrey_3").GetComponent<UILabel>();
		m_ptrUIlabelperSecondfour =  roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left/Research_RoomInfoProgress/NumericGrey_4").GetComponent<UILabel>();
		m_ptrRoomBuild = roomScreen.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_05").gameObject;
		// On iPad resolutions both side panels are squeezed more vertically (0.65) than
		// horizontally (0.8).
		if(ScreenResolution.g_bIsiPadResolution)
		{
			roomScreen.transform.FindChild("Pannel/UpgradeDetail_Left").transform.localScale = new Vector3(0.8f,0.65f,0.8f);
			roomScreen.transform.FindChild("Pannel/UpgradeDetail_Right").transform.localScale = new Vector3(0.8f,0.65f,0.8f);
		}
	}

	/// <summary>
	/// cost holds four per-level values and cost[3] is the denominator for every bar. With cost
	/// {10,20,30,40} and upgradeLevel 2, the fill is 20/40 = 0.5. Storage bar one lights 20/40*28 =
	/// 14 segments and storage bar two lights 30/40*28 = 21. Research bar two computes 30/40*61 =
	/// 45.75 and lights 46.
	/// </summary>
	public void SetScreenData(float[] cost,int upgradeLevel, Color color1, Color color2,Color color3)
	{
		float bar_02_val = cost[upgradeLevel-1];
		float bar_02_val_max = cost[3];
		m_ptrRoomInfoProgressBarone.fillAmount = bar_02_val/bar_02_val_max;

		foreach (Transform t in m_ptrStorageBarone.transform) 
		{
			// Every segment is recoloured and hidden first, so afterwards only the first
			// storage-count children are visible.
			t.GetComponent<UISprite>().GetComponent<UISprite>().color = color2;
			t.gameObject.SetActive(false);
		}
		ParseStorageCapacity(cost[upgradeLevel-1],cost[3],28);
		// i is compared with a float, so a fractional count rounds up. The container needs at
		// least that many children or GetChild fails.
		for(int i = 0;i<storage;i++)
		{
			m_ptrStorageBarone.transform.GetChild(i).gameObject.SetActive(true);
		}

		foreach (Transform t in m_ptrStorageBartwo.transform) 
		{
			t.GetComponent<UISprite>().GetComponent<UISprite>().color = color1;
			t.gameObject.SetActive(false);
		}
		// At level 3 or above storage keeps the current level's value, so this bar lights as many
		// segments as the first one.
		if(upgradeLevel < 3 )
		{
			ParseStorageCapacity(cost[upgradeLevel],cost[3],28);
		}
		for(int i = 0; i < storage; i++)
		{
			m_ptrStorageBartwo.transform.GetChild(i).gameObject.SetActive(true);
		}

		m_ptrRoomInfoProgressBarone.color =color2;
		foreach (Transform t in m_ptrRoomInfoProgressBartwo.transform) 
		{
			t.GetComponent<UISprite>().GetComponent<UISprite>().color = color1;
			t.gameObject.SetActive(false);
		}
		// Below level 3 the 61-segment bar shows the next level; from level 3 on it shows the
		// current one.
		if(upgradeLevel < 3 )
		{
			ParseStorageCapacity(cost[upgradeLevel],cost[3],61);
		}
		else
		{
			ParseStorageCapacity(cost[upgradeLevel-1],cost[3],61);
		}
		for(int i = 0;i<storage;i++)
		{
			m_ptrRoomInfoProgressBartwo.transform.GetChild(i).gameObject.SetActive(true);
		}
		m_ptrfooterSprite.color = color3;
		// The four level labels are written only when the cost data has more than one upgrade
		// entry.
		if(currentCost.Upgrade.Count > 1)
		{
			m_ptrUIlabelupgradeOne.text = cost[0].ToString();
			m_ptrUIlabelupgradeTwo.text = cost[1].ToString();
			m_ptrUIlabelupgradeThree.text = cost[2].ToString();
			m_ptrUIlabelupgradeFour.text = cost[3].ToString();
		}
	}

	/// <summary>
	/// isLocked receives the enable flag, so false means locked. The checks run in priority order:
	/// not enabled, level required, max limit, then buildable. Only the last branch turns the
	/// collider on.
	/// </summary>
	private void DisplayUnlocked(bool isLocked,bool isLevelRequired, bool isMaxLimitReached, GameObject buildbtn)
	{
		// Default text, which every branch below then overwrites.
		buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "BUILD ROOM" ;
		if(!isLocked)
		{
			buildbtn.collider.enabled = false;
			buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "LOCKED" ;
		}
		else if(isLevelRequired)
		{
			buildbtn.collider.enabled = false;
			buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "LOCKED" ;
		}
		else if(isMaxLimitReached)
		{
			buildbtn.collider.enabled = false;
			buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "MAX LIMIT REACHED" ;
		}
		else 
		{
			buildbtn.collider.enabled = true ;
			buildbtn.transform.FindChild("Text_Build").GetComponent<UILabel>().text = "BUILD ROOM" ;
		}

		// The tint follows the collider state. The sprite colour and UIButton.defaultColor are
		// both set so the button keeps the grey (128) or white tint when its hover state resets.
		if(buildbtn.collider.enabled)
		{
			buildbtn.GetComponent<UISprite>().color = new Color32(255, 255, 255, 255);
			buildbtn.transform.GetComponent<UIButton>().defaultColor = new Color32(255, 255, 255, 255);
		}
		else 
		{
			buildbtn.GetComponent<UISprite>().color = new Color32(128, 128, 128, 255);
			buildbtn.transform.GetComponent<UIButton>().defaultColor = new Color32(128, 128, 128, 255);
		}
	}

	/// <summary>
	/// The parameter shadows the currentCost field. HUDdisplay lays the cost rows out under
	/// _parentObject, which InitGameObjects sets to BottomPannel_01.
	/// </summary>
	private void ParseCost(Cost currentCost)
	{
		HUDdisplay.GetSharedInstance().displayHudCostDetails(currentCost, _parentObject,0.0f);
		int time = currentCost.time;
		
		m_ptrbuildtime.text = GetFormattedTimeRemaining(time);
	}
	/// <summary>
	/// The *100 and /100 cancel, leaving cost/costMax*valMax: 20/40*28 = 14. A costMax of zero
	/// gives an infinite or NaN count.
	/// </summary>
	private void ParseStorageCapacity(float cost, float costMax, int valMax)
	{
		storage = (((cost/costMax)*100 )*(valMax)/100) ;
	}

	/// <summary>
	/// The argument is the next level, n. Labels n-1 are shown in white and labels n in
	/// nextUpgradeLevelLabelColor, with the rest disabled. Levels 1 to 3 also hide one segment of
	/// the 61-segment bar by name. At level 1 only bar16 is hidden and no label state changes.
	/// Above 4 only the fourth pair stays, in white.
	/// </summary>
	private void HideExtraBar(int upgradeLevel)
	{
		if(upgradeLevel == 1) {
			m_ptrRoomInfoProgressBartwo.transform.FindChild("bar16").gameObject.SetActive(false);
		} else if(upgradeLevel == 2) {
			m_ptrRoomInfoProgressBartwo.transform.FindChild("bar31").gameObject.SetActive(false);
			
			m_ptrUIlabelupgradeOne.enabled = true;
			m_ptrUIlabelupgradeTwo.enabled = true;
			m_ptrUIlabelupgradeThree.enabled = false;
			m_ptrUIlabelupgradeFour.enabled = false;
			m_ptrUIlabelperSecondone.enabled = true;
			m_ptrUIlabelperSecondtwo.enabled = true;
			m_ptrUIlabelperSecondthree.enabled = false;
			m_ptrUIlabelperSecondfour.enabled = false;
			
			m_ptrUIlabelupgradeOne.color = Color.white;
			m_ptrUIlabelperSecondone.color= Color.white;
			m_ptrUIlabelupgradeTwo.color = nextUpgradeLevelLabelColor;
			m_ptrUIlabelperSecondtwo.color = nextUpgradeLevelLabelColor;
		} else if(upgradeLevel == 3) {
			m_ptrRoomInfoProgressBartwo.transform.FindChild("bar46").gameObject.SetActive(false);
			
			m_ptrUIlabelupgradeOne.enabled = false;
			m_ptrUIlabelupgradeTwo.enabled = true;
			m_ptrUIlabelupgradeThree.enabled = true;
			m_ptrUIlabelupgradeFour.enabled = false;
			m_ptrUIlabelperSecondone.enabled = false;
			m_ptrUIlabelperSecondtwo.enabled = true;
			m_ptrUIlabelperSecondthree.enabled = true;
			m_ptrUIlabelperSecondfour.enabled = false;
			
			m_ptrUIlabelupgradeTwo.color = Color.white;
			m_ptrUIlabelperSecondtwo.color= Color.white;
			m_ptrUIlabelupgradeThree.color = nextUpgradeLevelLabelColor;
			m_ptrUIlabelperSecondthree.color = nextUpgradeLevelLabelColor;
		} else if(upgradeLevel == 4) {
			m_ptrUIlabelupgradeOne.enabled = false;
			m_ptrUIlabelupgradeTwo.enabled = false;
			m_ptrUIlabelupgradeThree.enabled = true;
			m_ptrUIlabelupgradeFour.enabled = true;
			m_ptrUIlabelperSecondone.enabled = false;
			m_ptrUIlabelperSecondtwo.enabled = false;
			m_ptrUIlabelperSecondthree.enabled = true;
			m_ptrUIlabelperSecondfour.enabled = true;
			
			m_ptrUIlabelupgradeThree.color = Color.white;
			m_ptrUIlabelperSecondthree.color = Color.white;
			m_ptrUIlabelupgradeFour.color = nextUpgradeLevelLabelColor;
			m_ptrUIlabelperSecondfour.color = nextUpgradeLevelLabelColor;
		}  else if(upgradeLevel > 4) {
			m_ptrUIlabelupgradeOne.enabled = false;
			m_ptrUIlabelupgradeTwo.enabled = false;
			m_ptrUIlabelupgradeThree.enabled = false;
			m_ptrUIlabelupgradeFour.enabled = true;
			m_ptrUIlabelperSecondone.enabled = false;
			m_ptrUIlabelperSecondtwo.enabled = false;
			m_ptrUIlabelperSecondthree.enabled = false;
			m_ptrUIlabelperSecondfour.enabled = true;
			
			m_ptrUIlabelupgradeFour.color = Color.white;
			m_ptrUIlabelperSecondfour.color = Color.white;
		}
	}

	/// <summary>
	/// Divides value1 by value2; upgradeLevel has no part in the result.
	/// </summary>
	private float GetFillAmount(int upgradeLevel,float value1, float value2)
	{
		return value1/value2;
	}

	/// <summary>
	/// Hours come from TotalHours cast to int, so they go past 24 instead of wrapping: 90061
	/// seconds formats as 25:01:01. D2 pads to two digits, and hours over 99 print in full.
	/// </summary>
	private string GetFormattedTimeRemaining(int seconds) {
		TimeSpan t = new TimeSpan(0, 0, 0, seconds, 0);
		int hours = (int)t.TotalHours; 
		return String.Format("{0:D2}:{1:D2}:{2:D2}", hours, t.Minutes, t.Seconds);
	}
	
	/// <summary>
	/// Returns the label from the latest InitGameObjects call, or null if no panel has been built
	/// yet.
	/// </summary>
	public static UILabel GetTimerValuetoDisplay()
	{
		return m_ptrbuildtime;
	}

}
