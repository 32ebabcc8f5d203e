/*
 * Drives a purchase panel that converts dilithium into fleet badges through four fixed offer
 * buttons plus an exit button. Awake loads four FleetBadgesInfo records into badgeCost in button
 * order and wires each button's click to its handler by method name. OnEnable reads the bonus
 * percentage, picks a cost tier from the current level, and writes each button's badge count and
 * dilithium price into its labels. The click handlers read those labels back rather than the data,
 * so OnEnable must fill them before any click is handled. OnClickExit either passes the back
 * action to an open mission or officer-story popup, or restores the previous UI state and destroys
 * this panel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FleetBadgesMenuAction : MonoBehaviour {

	private GameObject m_ptrButton2000Badge;
	private GameObject m_ptrButton4000Badge;
	private GameObject m_ptrButton10000Badge;
	private GameObject m_ptrButton20000Badge;
	/// <summary>
	/// Read from master values on each enable and shared with EnableBonusText, which shows bonus
	/// text only when this is above zero.
	/// </summary>
	private float bonusPercentage;
	private GameObject m_ptrButtonExit;

	/// <summary>
	/// Holds one entry per offer button, in order Btn_One to Btn_Four, so index 0 to 3 matches that
	/// button. OnEnable indexes it directly and assumes all four were added.
	/// </summary>
	private List<FleetBadgesInfo> badgeCost = new List<FleetBadgesInfo> ();

	// Use this for initialization
	void Awake () {

		// Each block adds the button's cost record, then replaces the UIButton's onClick list with
		// a single delegate named by string. Renaming a handler method therefore breaks the
		// binding without any compile error.
		badgeCost.Add(new FleetBadgesInfo(HashTableRetrieval.GetHashTableFromStringCode("oc136-o3701")));
		m_ptrButton2000Badge = this.transform.FindChild ("Purachase_Center/Btn_One").gameObject;
		UIButton l_btnPtr1 = m_ptrButton2000Badge.GetComponent<UIButton> ();
		List<EventDelegate> l_OnClickVariable1 = new List<EventDelegate>();
		l_OnClickVariable1.Add(new EventDelegate(this, "OnClickButton2000Badge"));
		l_btnPtr1.onClick = l_OnClickVariable1;
		
		badgeCost.Add(new FleetBadgesInfo(HashTableRetrieval.GetHashTableFromStringCode("oc136-o3702")));
		m_ptrButton4000Badge = this.transform.FindChild ("Purachase_Center/Btn_Two").gameObject;
		UIButton l_btnPtr2 = m_ptrButton4000Badge.GetComponent<UIButton> ();
		List<EventDelegate> l_OnClickVariable2 = new List<EventDelegate>();
		l_OnClickVariable2.Add(new EventDelegate(this, "OnClickButton4000Badge"));
		l_btnPtr2.onClick = l_OnClickVariable2;
		
		badgeCost.Add(new FleetBadgesInfo(HashTableRetrieval.GetHashTableFromStringCode("oc136-o3703")));
		m_ptrButton10000Badge = this.transform.FindChild ("Purachase_Center/Btn_Three").gameObject;
		UIButton l_btnPtr3 = m_ptrButton10000Badge.GetComponent<UIButton> ();
		List<EventDelegate> l_OnClickVariable3 = new List<EventDelegate>();
		l_OnClickVariable3.Add(new EventDelegate(this, "OnClickButton10000Badge"));
		l_btnPtr3.onClick = l_OnClickVariable3;
		
		badgeCost.Add(new FleetBadgesInfo(HashTableRetrieval.GetHashTableFromStringCode("oc136-o3704")));
		m_ptrButton20000Badge = this.transform.FindChild ("Purachase_Center/Btn_Four").gameObject;
		UIButton l_btnPtr4 = m_ptrButton20000Badge.GetComponent<UIButton> ();
		List<EventDelegate> l_OnClickVariable4 = new List<EventDelegate>();
		l_OnClickVariable4.Add(new EventDelegate(this, "OnClickButton20000Badge"));
		l_btnPtr4.onClick = l_OnClickVariable4;

		// The exit button sits under a different panel path but is wired the same way as the offer
		// buttons.
		m_ptrButtonExit = this.transform.FindChild("Purachase_Right/Rightpannel_04").gameObject;
		UIButton l_btnPtr5 = m_ptrButtonExit.GetComponent<UIButton> ();
		List<EventDelegate> l_OnClickVariable5 = new List<EventDelegate>();
		l_OnClickVariable5.Add(new EventDelegate(this, "OnClickExit"));
		l_btnPtr5.onClick = l_OnClickVariable5;
	}

	public void OnEnable() {

		// This is read again on every enable, so a changed master value takes effect the next time
		// the panel opens.
		bonusPercentage = MasterValuesController.GetSharedInstance().GetFleetBadgePurchaseBonusPercentageFromMasterValues();

		this.transform.FindChild ("Purachase_Top/Text_Title").GetComponent <UILabel> ().text = "INCREASE BADGES";
		this.transform.FindChild ("Purachase_Center/Btn_One/Text").GetComponent <UILabel> ().text = "BADGES";
		this.transform.FindChild ("Purachase_Center/Btn_Four/Text").GetComponent <UILabel> ().text = "BADGES";
		this.transform.FindChild ("Purachase_Center/Btn_Three/Text").GetComponent <UILabel> ().text = "BADGES";
		this.transform.FindChild ("Purachase_Center/Btn_Two/Text").GetComponent <UILabel> ().text = "BADGES";
		
		// The tier is the last entry in the first record's level_id list that is at or below the
		// current level. For example, level_id [1,10,20] at level 15 gives index 1. The same index
		// is used for all four records, so their cost lists must line up with the first record's
		// level list.
		int l_levelIndexInBadgeInfo = badgeCost[0].level_id.FindLastIndex(x => x <= HUDdisplay.g_icurrentLevel);
		// A level below every entry gives -1, and any index past 5 also falls back to 5, so each
		// cost list needs at least six entries.
		l_levelIndexInBadgeInfo = ( l_levelIndexInBadgeInfo < 0 || l_levelIndexInBadgeInfo > 5)?5:l_levelIndexInBadgeInfo;
		float l_originalValue;
		int l_finalValue;

		//Button 1
		l_originalValue = badgeCost[0].cost[l_levelIndexInBadgeInfo].fleetBadges;
		// bonusPercentage is a float, so the division does not truncate. For example, 2000 badges
		// with a 10 percent bonus gives 2000 * 1.1 = 2200. With a bonus of 0 the count stays 2000.
		l_finalValue = Mathf.RoundToInt(l_originalValue * (1 + bonusPercentage / 100));
		// GetRequiredDilithium later parses this text by taking the first space-separated integer,
		// so the price must stay a separate word.
		m_ptrButton2000Badge.transform.FindChild ("RequiredDilithium").GetComponent <UILabel> ().text = "CONVERT " + badgeCost[0].convertCost + " DILITHIUM";
		// The click handler reads this label back with int.Parse to get the badge amount, so it
		// must hold a plain integer.
		m_ptrButton2000Badge.transform.FindChild ("Count").GetComponent <UILabel> ().text = l_finalValue.ToString();
		// The bonus passed is the final count minus the original, e.g. 2200 - 2000 = 200, which is
		// shown as "[2000 + 200]".
		EnableBonusText(m_ptrButton2000Badge, l_originalValue, l_finalValue - l_originalValue);

		//Button 2
		l_originalValue = badgeCost[1].cost[l_levelIndexInBadgeInfo].fleetBadges;
		l_finalValue = Mathf.RoundToInt(l_originalValue * (1 + bonusPercentage / 100));
		m_ptrButton4000Badge.transform.FindChild ("RequiredDilithium").GetComponent <UILabel> ().text = "CONVERT " + badgeCost[1].convertCost + " DILITHIUM";
		m_ptrButton4000Badge.transform.FindChild ("Count").GetComponent <UILabel> ().text = l_finalValue.ToString();
		EnableBonusText(m_ptrButton4000Badge, l_originalValue, l_finalValue - l_originalValue);

		//Button 3
		l_originalValue = badgeCost[2].cost[l_levelIndexInBadgeInfo].fleetBadges;
		l_finalValue = Mathf.RoundToInt(l_originalValue * (1 + bonusPercentage / 100));
		m_ptrButton10000Badge.transform.FindChild ("RequiredDilithium").GetComponent <UILabel> ().text = "CONVERT " + badgeCost[2].convertCost + " DILITHIUM";
		m_ptrButton10000Badge.transform.FindChild ("Count").GetComponent <UILabel> ().text = l_finalValue.ToString();
		EnableBonusText(m_ptrButton10000Badge, l_originalValue, l_finalValue - l_originalValue);

		//Button 4
		l_originalValue = badgeCost[3].cost[l_levelIndexInBadgeInfo].fleetBadges;
		l_finalValue = Mathf.RoundToInt(l_originalValue * (1 + bonusPercentage / 100));
		m_ptrButton20000Badge.transform.FindChild ("RequiredDilithium").GetComponent <UILabel> ().text = "CONVERT " + badgeCost[3].convertCost + " DILITHIUM";
		m_ptrButton20000Badge.transform.FindChild ("Count").GetComponent <UILabel> ().text = l_finalValue.ToString();
		EnableBonusText(m_ptrButton20000Badge, l_originalValue, l_finalValue - l_originalValue);

		//Register Device Back
		EventDelegate l_eventDelegate = new EventDelegate(this,"OnClickExit");
		// Makes the device back button run the same OnClickExit path as the exit button.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(l_eventDelegate);

		// Offer tags are created only when a bonus exists, and all four use the same position and
		// scale.
		if(bonusPercentage > 0)
		{
			Vector3 dimensionOfTag1 = new Vector3(-165.0f, -53.0f, 0.0f);
			m_ptrButton2000Badge.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, dimensionOfTag1, bonusPercentage, Vector3.one);
			m_ptrButton4000Badge.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, dimensionOfTag1, bonusPercentage, Vector3.one);
			m_ptrButton10000Badge.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, dimensionOfTag1, bonusPercentage, Vector3.one);
			m_ptrButton20000Badge.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, dimensionOfTag1, bonusPercentage, Vector3.one);
		}
	}

	/// <summary>
	/// Creates the required text label and sets it in the format "[(originalValue) + (bonusValue)]"
	/// The text is not displayed if the bonus percentage is zero.
	/// </summary>
	/// <param name="_dilithiumObject">The gameObject where the bonus text will be displayed.</param>
	void EnableBonusText(GameObject _dilithiumObject, float _originalValue, float _bonusValue)
	{
		// Color and text are set only when a bonus exists. Otherwise the label is blanked, which
		// also clears text left from an earlier enable.
		if(bonusPercentage > 0)
		{
			_dilithiumObject.transform.FindChild ("TextBonus").GetComponent<UILabel> ().color=new Color32(80,82,80,255); 
			_dilithiumObject.transform.FindChild ("TextBonus").GetComponent<UILabel> ().text = 
				"[" + Mathf.RoundToInt(_originalValue) + " + " + Mathf.RoundToInt(_bonusValue) + "]";
		}
		else
		{
			_dilithiumObject.transform.FindChild ("TextBonus").GetComponent <UILabel> ().text = string.Empty;
		}
	}

	/// <summary>
	/// Handles the first offer, and the other three handlers repeat this flow for their own button.
	/// Both the badge amount and the price come from this button's labels as OnEnable set them.
	/// </summary>
	public void OnClickButton2000Badge()
	{
		// When dilithium usage is switched off, only the restriction popup is shown, with no
		// sound, conversion or analytics.
		if (UIController.GetSharedInstance().isDilithiumUsageOn) 
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1f, false,1,-1); 
			
			int dilithiumAdded = int.Parse(m_ptrButton2000Badge.transform.FindChild("Count").GetComponent <UILabel> ().text);
			string text = m_ptrButton2000Badge.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
			int requrieDilithium = GetRequiredDilithium(text);
			
			// When enough dilithium is available, the reward popup is launched first and the
			// conversion runs after it, using the parsed price and badge amount.
			if(HUDdisplay.DilithiumAvailable(requrieDilithium) == true)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Badges",requrieDilithium,dilithiumAdded);
				HUDdisplay.ConvertDilithiumWithReward(0,0,0,requrieDilithium, dilithiumAdded);
			}
			else
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
			}
			
			// The analytics event is logged in both branches, including when dilithium was
			// insufficient. It records the level, price, current guild label and user id.
			Hashtable prop1= new Hashtable();
			prop1.Add("Current_level",HUDdisplay.GetCurrentLevel());
			prop1.Add("Dilithium cost",requrieDilithium.ToString());
			prop1.Add("Guildname",MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetCurrentGuildIndex()].label);
			prop1.Add("Username",DownloadContentManager.getInstance().getSKUserID());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Badges",prop1);
			prop1.Clear();
		}
		else
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
		}
	}
	
	/// <summary>
	/// Same flow as OnClickButton2000Badge, using the second button's labels.
	/// </summary>
	public void OnClickButton4000Badge()
	{
		if (UIController.GetSharedInstance().isDilithiumUsageOn) 
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1f, false,1,-1); 
			int dilithiumAdded = int.Parse(m_ptrButton4000Badge.transform.FindChild("Count").GetComponent <UILabel> ().text);
			string text = m_ptrButton4000Badge.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
			int requrieDilithium = GetRequiredDilithium(text);
			
			if(HUDdisplay.DilithiumAvailable(requrieDilithium) == true)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Badges",requrieDilithium,dilithiumAdded);
				HUDdisplay.ConvertDilithiumWithReward(0,0,0,requrieDilithium, dilithiumAdded);
			}
			else
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
			}
			
			Hashtable prop1= new Hashtable();
			prop1.Add("Current_level",HUDdisplay.GetCurrentLevel());
			prop1.Add("Dilithium cost",requrieDilithium.ToString());
			prop1.Add("Guildname",MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetCurrentGuildIndex()].label);
			prop1.Add("Username",DownloadContentManager.getInstance().getSKUserID());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Badges",prop1);
			prop1.Clear();
		}
		else
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
		}
	}
	
	/// <summary>
	/// Same flow as OnClickButton2000Badge, using the third button's labels.
	/// </summary>
	public void OnClickButton10000Badge()
	{
		if (UIController.GetSharedInstance().isDilithiumUsageOn) 
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1f, false,1,-1); 
			int dilithiumAdded = int.Parse(m_ptrButton10000Badge.transform.FindChild("Count").GetComponent <UILabel> ().text);
			string text = m_ptrButton10000Badge.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
			int requrieDilithium = GetRequiredDilithium(text);
			
			if(HUDdisplay.DilithiumAvailable(requrieDilithium) == true)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Badges",requrieDilithium,dilithiumAdded);
				HUDdisplay.ConvertDilithiumWithReward(0,0,0,requrieDilithium, dilithiumAdded);
			}
			else
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
			}
			
			Hashtable prop1= new Hashtable();
			prop1.Add("Current_level",HUDdisplay.GetCurrentLevel());
			prop1.Add("Dilithium cost",requrieDilithium.ToString());
			prop1.Add("Guildname",MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetCurrentGuildIndex()].label);
			prop1.Add("Username",DownloadContentManager.getInstance().getSKUserID());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Badges",prop1);
			prop1.Clear();
		}
		else
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
		}
	}
	
	/// <summary>
	/// Same flow as OnClickButton2000Badge, using the fourth button's labels.
	/// </summary>
	public void OnClickButton20000Badge()
	{
		if (UIController.GetSharedInstance().isDilithiumUsageOn) 
		{
			SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1f, false,1,-1); 
			int dilithiumAdded = int.Parse(m_ptrButton20000Badge.transform.FindChild("Count").GetComponent <UILabel> ().text);
			string text = m_ptrButton20000Badge.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
			int requrieDilithium = GetRequiredDilithium(text);
			
			if(HUDdisplay.DilithiumAvailable(requrieDilithium) == true)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Badges",requrieDilithium,dilithiumAdded);
				HUDdisplay.ConvertDilithiumWithReward(0,0,0,requrieDilithium, dilithiumAdded);
			}
			else
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
			}
			
			Hashtable prop1= new Hashtable();
			prop1.Add("Current_level",HUDdisplay.GetCurrentLevel());
			prop1.Add("Dilithium cost",requrieDilithium.ToString());
			prop1.Add("Guildname",MainDriver.GetSharedInstance().Guild[PVP_MainDriver.GetCurrentGuildIndex()].label);
			prop1.Add("Username",DownloadContentManager.getInstance().getSKUserID());
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Badges",prop1);
			prop1.Clear();
		}
		else
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
		}
	}

	/// <summary>
	/// Returns the first space-separated word that parses as an integer, so "CONVERT 50 DILITHIUM"
	/// gives 50. If no word parses, the result is 0, because a failed TryParse sets its out value
	/// to 0.
	/// </summary>
	private int GetRequiredDilithium(string dilithiumString)
	{
		int l_requiredDilithium = 0;
		string []sampleStrs = dilithiumString.Split(' ');

		foreach (string s in sampleStrs)
		{
			if(int.TryParse(s,out l_requiredDilithium))
			{
				break;
			}
		}
		return l_requiredDilithium;
	}

	public void OnClickExit()
	{
		// If any mission's popup type is character select, that popup gets the back event and this
		// panel stays open. Missions are checked before officer stories.
		for (int MissionIndex = 0; MissionIndex < MissionControl.SharedInstance().m_pszMissionList.Count; ++MissionIndex)
		{
			if(MissionControl.SharedInstance().m_pszMissionList[MissionIndex].GetPopUpType() == Mission.PopUpType.Mission_CharacterSelect)
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_SELECT_BACK);
				return;
			}
		}
		
		for (int OfficerStoryIndex = 0; OfficerStoryIndex < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; ++OfficerStoryIndex)
		{
			// An officer story with a non-null info popup likewise takes the back event, and the
			// method returns early.
			if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[OfficerStoryIndex].m_StoryInfoPopUp != null)
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_SELECT_BACK);
				return;
			}
		}

		// Otherwise the UI returns to the state recorded by UIController as the previous one.
		Hashtable setPreviousState = new Hashtable();
		setPreviousState.Add("state",UIController.GetSharedInstance().GetPreviousState());
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SET_UI_PREVIOUSSTATE, setPreviousState);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close,1f, false,1,-1); 

		// In PVP mode the sorting panel is reset and the back event cleared. Unity's Destroy takes
		// effect at the end of the frame, so the call after it still runs on a live object.
		if(true == MainDriver.m_bisPVP)
		{
			PVP_UIController.GetSharedInstance().SetSortButtonText(true);
			PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
			// A 0.3 second timer is stored in MenuButtonAction.m_ptrTimerMenuBackclick in both
			// branches before the panel is destroyed.
			MenuButtonAction.m_ptrTimerMenuBackclick = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null);
			Destroy(this.gameObject);
            PVP_UIController.GetSharedInstance().Resetbackevent();
		}
		else
		{
			// Outside PVP, the camera is returned to its previous state instead of resetting the
			// sorting panel.
			MainDriver.GetSharedInstance().ResetCameraToPreviousState();
			
			MenuButtonAction.m_ptrTimerMenuBackclick = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null);
			Destroy(this.gameObject);
		}
	}
}
