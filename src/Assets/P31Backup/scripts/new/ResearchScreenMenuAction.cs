/*
 * Shows a screen of four offers that convert dilithium into research, and handles its purchase and
 * exit buttons. Awake loads one ResearchInfo per offer and wires each button to its click handler.
 * OnEnable picks a cost tier from the current level and writes the research amount (with any
 * bonus) and the dilithium price into each button's labels. The click handlers do not recompute
 * anything: they parse the amount and price back from those labels, then spend dilithium through
 * HUDdisplay or show a popup. OnClickExit either hands back to an open mission or officer-story
 * popup, or restores the previous UI state and destroys this screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ResearchScreenMenuAction : MonoBehaviour
{
	
	/// <summary>
	/// Cached in Awake and reused in two ways: OnEnable writes into their child labels, and the
	/// click handlers read those same labels back.
	/// </summary>
	private GameObject m_ptrButton1000Research;
	private GameObject m_ptrButton2000Research;
	private GameObject m_ptrButton5000Research;
	private GameObject m_ptrButton10000Research;
	/// <summary>
	/// Holds one entry per purchase button, in button order (Btn_One to Btn_Four). OnEnable indexes
	/// it 0 to 3, so the Add calls in Awake must stay in this order.
	/// </summary>
	private List<ResearchInfo> researchCost = new List<ResearchInfo>();
	/// <summary>
	/// Read again on every enable. Above zero, it scales each amount by (1 + bonusPercentage/100),
	/// shows the bonus breakdown text and adds offer tags.
	/// </summary>
	private float bonusPercentage;
	private GameObject m_ptrButtonExit;

	//load required script 
	void Awake()
	{
		// Each ResearchInfo is added just before its button is wired, so its list position matches
		// the button it prices.
		researchCost.Add(new ResearchInfo(HashTableRetrieval.GetHashTableFromStringCode("oc80-o741")));

		m_ptrButton1000Research = transform.FindChild("Purachase_Center/Btn_One").gameObject;
		UIButton m_ptrButton1000ResearchUI = m_ptrButton1000Research.GetComponent<UIButton>();
		List<EventDelegate> delegateList1000Research = new List<EventDelegate>();
		delegateList1000Research.Add(new EventDelegate(this, "OnClickButton1000Research"));
		// Assigning a new list replaces any onClick delegates set on the button in the prefab; it
		// does not append to them.
		m_ptrButton1000ResearchUI.onClick = delegateList1000Research;

		researchCost.Add(new ResearchInfo(HashTableRetrieval.GetHashTableFromStringCode("oc80-o742")));

		m_ptrButton2000Research = transform.FindChild("Purachase_Center/Btn_Two").gameObject;
		UIButton m_ptrButton2000ResearchUI = m_ptrButton2000Research.GetComponent<UIButton>();
		List<EventDelegate> delegateList2000Research = new List<EventDelegate>();
		delegateList2000Research.Add(new EventDelegate(this, "OnClickButton2000Research"));
		m_ptrButton2000ResearchUI.onClick = delegateList2000Research;

		researchCost.Add(new ResearchInfo(HashTableRetrieval.GetHashTableFromStringCode("oc80-o743")));

		m_ptrButton5000Research = transform.FindChild("Purachase_Center/Btn_Three").gameObject;
		UIButton m_ptrButton5000ResearchUI = m_ptrButton5000Research.GetComponent<UIButton>();
		List<EventDelegate> delegateList5000Research = new List<EventDelegate>();
		delegateList5000Research.Add(new EventDelegate(this, "OnClickButton5000Research"));
		m_ptrButton5000ResearchUI.onClick = delegateList5000Research;

		researchCost.Add(new ResearchInfo(HashTableRetrieval.GetHashTableFromStringCode("oc80-o744")));

		m_ptrButton10000Research = transform.FindChild("Purachase_Center/Btn_Four").gameObject;
		UIButton m_ptrButton10000ResearchUI = m_ptrButton10000Research.GetComponent<UIButton>();
		List<EventDelegate> delegateList10000Research = new List<EventDelegate>();
		delegateList10000Research.Add(new EventDelegate(this, "OnClickButton10000Research"));
		m_ptrButton10000ResearchUI.onClick = delegateList10000Research;

		// The exit button and the device back button, registered in OnEnable, both route to
		// OnClickExit.
		m_ptrButtonExit = transform.FindChild("Purachase_Right/Rightpannel_04").gameObject;
		UIButton m_ptrButtonExitUI = m_ptrButtonExit.GetComponent<UIButton>();
		List<EventDelegate> delegateListExit = new List<EventDelegate>();
		delegateListExit.Add(new EventDelegate(this, "OnClickExit"));
		m_ptrButtonExitUI.onClick = delegateListExit;
		
	}
	
	//Initializing values on enable call
	public void OnEnable()
	{
		bonusPercentage = MasterValuesController.GetSharedInstance().GetResearchPurchaseBonusPercentageFromMasterValues();
		
		transform.FindChild("Purachase_Top/Text_Title").GetComponent<UILabel>().text = "AUGMENT RESEARCH";
		
		UILabel m_ptrButton1000ResearchUILabel = transform.FindChild("Purachase_Center/Btn_One/Text").GetComponent<UILabel>();

		// Takes the last tier whose level_id is at or below the player's level. For example, with
		// level_id {1, 5, 10} and current level 7, the result is index 1. Only the first
		// ResearchInfo's level list is consulted, and that index is used for all four buttons.
		int currentLevelResearchArrayIndex = researchCost[0].level_id.FindLastIndex(x => x <= HUDdisplay.g_icurrentLevel);
		// A level below every entry (-1) or an index past 5 both fall back to tier 5. So the cost
		// arrays must have at least six entries.
		currentLevelResearchArrayIndex = (currentLevelResearchArrayIndex < 0 || currentLevelResearchArrayIndex > 5) ? 5 : currentLevelResearchArrayIndex;

		string btnText = "RESEARCH";
		transform.FindChild("Purachase_Center/Btn_Four/Text").GetComponent<UILabel>().text = btnText;
		transform.FindChild("Purachase_Center/Btn_Three/Text").GetComponent<UILabel>().text = btnText;
		transform.FindChild("Purachase_Center/Btn_Two/Text").GetComponent<UILabel>().text = btnText;
		m_ptrButton1000ResearchUILabel.text =btnText ;

		// Example: base research 1000 with bonusPercentage 20 gives RoundToInt(1000 * 1.2) = 1200,
		// which is shown as the Count label.
		float researchValue = researchCost[0].cost[currentLevelResearchArrayIndex].research;
		int researchBonusValue = Mathf.RoundToInt(researchValue * (1 + bonusPercentage/100));
		// The price is embedded in a sentence. GetRequiredDilithium later recovers it as the first
		// space-separated integer word, so the number must stay a separate word in this text.
		m_ptrButton1000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + researchCost[0].convertCost + " DILITHIUM";
		m_ptrButton1000Research.transform.FindChild("Count").GetComponent<UILabel>().text = researchBonusValue.ToString();
		// The bonus passed is the rounded total minus the raw value, e.g. 1200 - 1000 = 200, which
		// is displayed as "[1000 + 200]".
		EnableBonusText(m_ptrButton1000Research, researchValue, (researchBonusValue - researchValue));
		
		// Buttons two to four repeat the same steps with researchCost entries 1 to 3 and the same
		// tier index.
		researchValue = researchCost[1].cost[currentLevelResearchArrayIndex].research;
		researchBonusValue = Mathf.RoundToInt(researchValue * (1 + bonusPercentage/100));
		m_ptrButton2000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + researchCost[1].convertCost + " DILITHIUM";
		m_ptrButton2000Research.transform.FindChild("Count").GetComponent<UILabel>().text = researchBonusValue.ToString();
		EnableBonusText(m_ptrButton2000Research, researchValue, (researchBonusValue - researchValue));
		
		researchValue = researchCost[2].cost[currentLevelResearchArrayIndex].research;
		researchBonusValue = Mathf.RoundToInt(researchValue * (1 + bonusPercentage/100));
		m_ptrButton5000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + researchCost[2].convertCost + " DILITHIUM";
		m_ptrButton5000Research.transform.FindChild("Count").GetComponent<UILabel>().text = researchBonusValue.ToString();
		EnableBonusText(m_ptrButton5000Research, researchValue, (researchBonusValue - researchValue));
		
		researchValue = researchCost[3].cost[currentLevelResearchArrayIndex].research;
		researchBonusValue = Mathf.RoundToInt(researchValue * (1 + bonusPercentage/100));
		m_ptrButton10000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + researchCost[3].convertCost + " DILITHIUM";
		m_ptrButton10000Research.transform.FindChild("Count").GetComponent<UILabel>().text = researchBonusValue.ToString();
		EnableBonusText(m_ptrButton10000Research, researchValue, (researchBonusValue - researchValue));
		
		EventDelegate subscribeHwBackbuttonForResearchScreen = new EventDelegate(this ,"OnClickExit");
		// Registered on every enable, so the hardware back button also runs OnClickExit while this
		// screen is shown.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(subscribeHwBackbuttonForResearchScreen);

		// Tags are only added when a bonus applies; with no bonus, EnableBonusText has already
		// cleared the breakdown text.
		if(bonusPercentage > 0)
		{
			Vector3 offerTagOffsetPosition = new Vector3(-165,-53,0);
			m_ptrButton1000Research.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offerTagOffsetPosition,bonusPercentage, Vector3.one);
			m_ptrButton2000Research.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offerTagOffsetPosition,bonusPercentage, Vector3.one);
			m_ptrButton5000Research.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offerTagOffsetPosition,bonusPercentage, Vector3.one);
			m_ptrButton10000Research.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offerTagOffsetPosition,bonusPercentage, Vector3.one);
		}
	}
	
	/// <summary>
	/// Writes "[base + bonus]" under a button when a bonus is active, rounding both parts to whole
	/// numbers; otherwise it blanks the label.
	/// </summary>
	private void EnableBonusText(GameObject _dilithiumObject, float _originalValue, float _bonusValue)
	{
		if(bonusPercentage > 0)
		{
			_dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().color = new Color32(80,82,80,255);
			_dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = "[" + Mathf.RoundToInt(_originalValue) + " + " +Mathf.RoundToInt(_bonusValue) + "]";
		}
		else
		{
			// Clearing matters because the label persists between enables and could otherwise keep
			// an earlier bonus breakdown.
			_dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = string.Empty;
		}	
	}

	//to access on click action for button
	public void OnClickButton1000Research()
	{
		// When dilithium usage is off, a restriction popup is shown and nothing else happens: no
		// sound, no conversion and no analytics.
		if(!UIController.GetSharedInstance().isDilithiumUsageOn)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}

		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		// int.Parse throws if the Count label does not hold a plain integer, which OnEnable
		// guarantees by writing researchBonusValue.ToString().
		int researchValue = int.Parse(m_ptrButton1000Research.transform.FindChild("Count").GetComponent<UILabel>().text);
		string cost = m_ptrButton1000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithium = GetRequiredDilithium(cost);
		// Dilithium is spent only if HUDdisplay reports enough is available; otherwise only the
		// insufficient-dilithium popup appears.
		if (HUDdisplay.DilithiumAvailable(dilithium))
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Research", dilithium, researchValue);
			// Research goes in the second argument and the dilithium cost in the fourth; the other
			// arguments are zero.
			HUDdisplay.ConvertDilithiumWithReward(0, researchValue, 0, dilithium,0);
		}
		else
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
		}
		// The event is logged whether or not the conversion succeeded, as long as dilithium usage
		// was allowed.
		Hashtable param = new Hashtable();
		param.Add("Current_level", HUDdisplay.GetCurrentLevel());
		param.Add("Dilithium cost",dilithium.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Research",param);
		param.Clear();
	}

	/// <summary>
	/// Same flow as OnClickButton1000Research, using the Btn_Two labels.
	/// </summary>
	public void OnClickButton2000Research()
	{
		if(!UIController.GetSharedInstance().isDilithiumUsageOn)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}

		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		int researchValue = int.Parse(m_ptrButton2000Research.transform.FindChild("Count").GetComponent<UILabel>().text);
		string cost = m_ptrButton2000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithium = GetRequiredDilithium(cost);
		if (HUDdisplay.DilithiumAvailable(dilithium))
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Research", dilithium, researchValue);
			HUDdisplay.ConvertDilithiumWithReward(0, researchValue, 0, dilithium,0);
		}
		else
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
		}
		Hashtable param = new Hashtable();
		param.Add("Current_level", HUDdisplay.GetCurrentLevel());
		param.Add("Dilithium cost",dilithium.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Research",param);
		param.Clear();
	}

	/// <summary>
	/// Same flow as OnClickButton1000Research, using the Btn_Three labels.
	/// </summary>
	public void OnClickButton5000Research()
	{
		if(!UIController.GetSharedInstance().isDilithiumUsageOn)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}

		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		int researchValue = int.Parse(m_ptrButton5000Research.transform.FindChild("Count").GetComponent<UILabel>().text);
		string cost = m_ptrButton5000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithium = GetRequiredDilithium(cost);
		if (HUDdisplay.DilithiumAvailable(dilithium))
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Research", dilithium, researchValue);
			HUDdisplay.ConvertDilithiumWithReward(0, researchValue, 0, dilithium,0);
		}
		else
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
		}
		Hashtable param = new Hashtable();
		param.Add("Current_level", HUDdisplay.GetCurrentLevel());
		param.Add("Dilithium cost",dilithium.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Research",param);
		param.Clear();
	}

	/// <summary>
	/// Same flow as OnClickButton1000Research, using the Btn_Four labels.
	/// </summary>
	public void OnClickButton10000Research()
	{
		if(!UIController.GetSharedInstance().isDilithiumUsageOn)
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}

		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		int researchValue = int.Parse(m_ptrButton10000Research.transform.FindChild("Count").GetComponent<UILabel>().text);
		string cost = m_ptrButton10000Research.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithium = GetRequiredDilithium(cost);
		if (HUDdisplay.DilithiumAvailable(dilithium))
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Research", dilithium, researchValue);
			HUDdisplay.ConvertDilithiumWithReward(0, researchValue, 0, dilithium,0);
		}
		else
		{
			//show feedback popup
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
		}
		Hashtable param = new Hashtable();
		param.Add("Current_level", HUDdisplay.GetCurrentLevel());
		param.Add("Dilithium cost", dilithium.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Research",param);
		param.Clear();
	}

	/// <summary>
	/// Returns the first word that parses as an integer. For example, "CONVERT 50 DILITHIUM" splits
	/// into three words; "CONVERT" fails, so the result is 50.
	/// </summary>
	private int GetRequiredDilithium(string dilithiumString)
	{
		int temp = 0;
		string[] seperateFromDilithiumString = dilithiumString.Split(' ');
		foreach (string digitString in seperateFromDilithiumString)
		{
			// TryParse sets temp to 0 on failure, so a string with no integer word yields 0.
			if(int.TryParse(digitString,out temp))
			{
				break;
			}
		}
		return temp;
	}
	
	/// <summary>
	/// Closes the screen. An open mission or officer-story popup takes precedence: the first one
	/// found fires its own back event and returns without destroying this screen.
	/// </summary>
	public void OnClickExit()
	{
		// Only the first mission in AVAILABLE_MISSIONS_POPUP state matters, because the method
		// returns at once.
		foreach(var aMission in MissionControl.SharedInstance().m_pszMissionList)
		{
			if(aMission.GetPopUpType() == E_MISSION_INFO_POPUP_TYPE.AVAILABLE_MISSIONS_POPUP)
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_SELECT_BACK);
				return;
			}
		}

		foreach(OfficerStory officerStoryInterface in OfficerStoryControl.SharedInstance().m_pszOfficerStories)
		{
			// A non-null m_StoryInfoPopUp counts as an open story popup.
			if(officerStoryInterface.m_StoryInfoPopUp != null)
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_SELECT_BACK);
				return;
			}
		}

		// The state to return to is read from UIController at the moment of exit and passed as the
		// "state" entry.
		Hashtable newparam = new Hashtable();
		newparam.Add("state", UIController.GetSharedInstance().GetPreviousState());
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SET_UI_PREVIOUSSTATE, newparam);
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false);
		MainDriver.GetSharedInstance().ResetCameraToPreviousState();

		// The timer handle is stored in a static field of MenuButtonAction, where other code can
		// read it.
		MenuButtonAction.m_ptrTimerMenuBackclick = TimerController.SharedInstance().AddTimer(0.3f,Const.NOTIFICATION_TYPE.NONE);

		// Destroys this whole screen object, so Awake runs again if the screen is created anew.
		Destroy(gameObject);
		return;
	}
}
