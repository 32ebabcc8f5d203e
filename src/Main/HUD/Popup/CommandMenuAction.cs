/*
 * Runs the popup that converts dilithium into command at four price tiers. Awake loads one
 * CommandPurchaseInfo per tier into commandCost and wires each center button, plus the exit panel,
 * to its handler. OnEnable then fills each button's labels with a level-dependent command amount
 * scaled by the master-values bonus, and it registers the device back button. The click handlers
 * read the amounts back from those labels, so the values shown are the ones charged and granted.
 * OnClickExit hands control back to an open mission or officer-story selection, or else restores
 * the previous UI state and destroys the popup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CommandMenuAction : MonoBehaviour
{
	private GameObject m_ptrButton2000Command;					// 2000 command button
	private GameObject m_ptrButton4000Command;					// 4000 command button
	private GameObject m_ptrButton10000Command;					// 10000 command button
	private GameObject m_ptrButton20000Command;					// 20000 command button
	private float bonusPercentage = 0f;
	private GameObject m_ptrButtonExit;							// Exit Dialog button

	/// <summary>
	/// Holds one entry per tier, added in Awake in button order, so indexes 0 to 3 match Btn_One to
	/// Btn_Four in OnEnable.
	/// </summary>
	private List<CommandPurchaseInfo> commandCost = new List<CommandPurchaseInfo>();
	private int commandDiscount;

	void Awake()
	{
		// Each tier's data comes from a hash table looked up by string code. The Add calls are
		// interleaved with the button wiring, but their order alone fixes the tier indexes.
		commandCost.Add(new CommandPurchaseInfo(HashTableRetrieval.GetHashTableFromStringCode("oc79-o737")));
		
		m_ptrButton2000Command = this.transform.FindChild("Purachase_Center/Btn_One").gameObject;
		UIButton btn_2000Cmd = m_ptrButton2000Command.GetComponent<UIButton>();
		List<EventDelegate> onClick_2000Cmd = new List<EventDelegate>();
		onClick_2000Cmd.Add(new EventDelegate(this , "OnClickButton2000Command"));
		// Assigning a new list replaces whatever onClick delegates the button already had, so only
		// this handler is attached to it.
		btn_2000Cmd.onClick = onClick_2000Cmd;

		commandCost.Add(new CommandPurchaseInfo(HashTableRetrieval.GetHashTableFromStringCode("oc79-o738")));

		m_ptrButton4000Command = this.transform.FindChild("Purachase_Center/Btn_Two").gameObject;
		UIButton btn_4000Cmd = m_ptrButton4000Command.GetComponent<UIButton>();
		List<EventDelegate> onClick_4000Cmd = new List<EventDelegate>();
		onClick_4000Cmd.Add(new EventDelegate(this , "OnClickButton4000Command"));
		btn_4000Cmd.onClick = onClick_4000Cmd;

		commandCost.Add(new CommandPurchaseInfo(HashTableRetrieval.GetHashTableFromStringCode("oc79-o739")));

		m_ptrButton10000Command = this.transform.FindChild("Purachase_Center/Btn_Three").gameObject;
		UIButton btn_10000Cmd = m_ptrButton10000Command.GetComponent<UIButton>();
		List<EventDelegate> onClick_10000Cmd = new List<EventDelegate>();
		onClick_10000Cmd.Add(new EventDelegate(this , "OnClickButton10000Command"));
		btn_10000Cmd.onClick = onClick_10000Cmd;
		
		commandCost.Add(new CommandPurchaseInfo(HashTableRetrieval.GetHashTableFromStringCode("oc79-o740")));

		m_ptrButton20000Command = this.transform.FindChild("Purachase_Center/Btn_Four").gameObject;
		UIButton btn_20000Cmd = m_ptrButton20000Command.GetComponent<UIButton>();
		List<EventDelegate> onClick_20000Cmd = new List<EventDelegate>();
		onClick_20000Cmd.Add(new EventDelegate(this , "OnClickButton20000Command"));
		btn_20000Cmd.onClick = onClick_20000Cmd;

		// Button Exit
		m_ptrButtonExit = this.transform.FindChild("Purachase_Right/Rightpannel_04").gameObject;
		UIButton btn_exit = m_ptrButtonExit.GetComponent<UIButton>();
		List<EventDelegate> onClick_exit = new List<EventDelegate>();
		onClick_exit.Add(new EventDelegate(this , "OnClickExit"));
		btn_exit.onClick = onClick_exit;
	}
	
	/// <summary>
	/// Runs every time the popup is shown, so the bonus and the current level are read again and
	/// the labels rebuilt on each opening.
	/// </summary>
	public void OnEnable()
	{
		bonusPercentage = MasterValuesController.GetSharedInstance().GetCommandPurchaseBonusPercentageFromMasterValues();
		this.transform.FindChild("Purachase_Top/Text_Title").GetComponent<UILabel>().text = "INCREASE COMMAND";
		// Assigning Command count text
		this.transform.FindChild("Purachase_Center/Btn_One/Text").GetComponent<UILabel>().text = "COMMAND";
		this.transform.FindChild("Purachase_Center/Btn_Four/Text").GetComponent<UILabel>().text = "COMMAND";
		this.transform.FindChild("Purachase_Center/Btn_Three/Text").GetComponent<UILabel>().text = "COMMAND";
		this.transform.FindChild("Purachase_Center/Btn_Two/Text").GetComponent<UILabel>().text = "COMMAND";

		// Finds the last level threshold not above the current level, using the first tier's
		// level_id list for all four tiers. With level_id 1, 10, 20 and current level 15, the
		// match is index 1.
		int level_index = commandCost[0].level_id.FindLastIndex(x => x <= HUDdisplay.g_icurrentLevel);
		// No match gives -1, and that case, like any index past 5, is mapped to 5. A player below
		// the first threshold therefore also gets the index 5 amounts, and each cost list must
		// hold at least six entries.
		level_index = (level_index < 0 || level_index > 5) ? 5 : level_index;
		
		float commandCountFloat, bonusCommandCount; int commandCount;

		// This label is read back later: the click handler parses the dilithium price out of it
		// with GetRequiredDilithium.
		m_ptrButton2000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + commandCost[0].convertCost + " DILITHIUM";
		commandCountFloat = commandCost[0].cost[level_index].command;
		// The bonus scales the base amount, which is then rounded to the nearest whole number. A
		// base of 2000 with a 10 percent bonus gives 2000 * 1.1 = 2200.
		commandCount = Mathf.RoundToInt(commandCountFloat * (1 + (bonusPercentage / 100)));
		m_ptrButton2000Command.transform.FindChild("Count").GetComponent<UILabel>().text = commandCount.ToString();
		// The extra amount is passed as the rounded total minus the base, so with 2000 and 2200
		// the bonus text reads [2000 + 200].
		EnableBonusText(m_ptrButton2000Command,commandCountFloat,commandCount - commandCountFloat);

		m_ptrButton4000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + commandCost[1].convertCost + " DILITHIUM";
		commandCountFloat = commandCost[1].cost[level_index].command;
		
		commandCount = Mathf.RoundToInt(commandCountFloat * (1 + (bonusPercentage / 100)));
		m_ptrButton4000Command.transform.FindChild("Count").GetComponent<UILabel>().text = commandCount.ToString();
		EnableBonusText(m_ptrButton4000Command,commandCountFloat,commandCount - commandCountFloat);
		
		m_ptrButton10000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + commandCost[2].convertCost + " DILITHIUM";
		commandCountFloat = commandCost[2].cost[level_index].command;
		
		commandCount = Mathf.RoundToInt(commandCountFloat * (1 + (bonusPercentage / 100)));
		m_ptrButton10000Command.transform.FindChild("Count").GetComponent<UILabel>().text = commandCount.ToString();
		EnableBonusText(m_ptrButton10000Command,commandCountFloat,commandCount - commandCountFloat);
		
		m_ptrButton20000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " + commandCost[3].convertCost + " DILITHIUM";
		commandCountFloat = commandCost[3].cost[level_index].command;
		
		commandCount = Mathf.RoundToInt(commandCountFloat * (1 + (bonusPercentage / 100))); 
		m_ptrButton20000Command.transform.FindChild("Count").GetComponent<UILabel>().text = commandCount.ToString();
		EnableBonusText(m_ptrButton20000Command,commandCountFloat,commandCount - commandCountFloat);

		// Add deivce back button delegate
		EventDelegate deviceBackButtonEventDelegate = new EventDelegate(this, "OnClickExit");
		// Registers OnClickExit with the device back button, so pressing it behaves like the exit
		// panel.
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(deviceBackButtonEventDelegate);
		
		// Adding offer tags on command buttons if there are bonus
		if(bonusPercentage > 0){
			Vector3 offsetPosition = new Vector3(-165f,-53f,0f);
			
			m_ptrButton2000Command.GetComponent<AddInGameOffer>().CreateOfferTag(true,false,offsetPosition,bonusPercentage,Vector3.one);
			m_ptrButton4000Command.GetComponent<AddInGameOffer>().CreateOfferTag(true,false,offsetPosition,bonusPercentage,Vector3.one);
			m_ptrButton10000Command.GetComponent<AddInGameOffer>().CreateOfferTag(true,false,offsetPosition,bonusPercentage,Vector3.one);
			m_ptrButton20000Command.GetComponent<AddInGameOffer>().CreateOfferTag(true,false,offsetPosition,bonusPercentage,Vector3.one);
		}
	}

	/// <summary>
	/// When a bonus is active, shows the base and bonus parts as [base + bonus] in a fixed grey.
	/// Otherwise it blanks the text, so no breakdown from an earlier opening remains.
	/// </summary>
	void EnableBonusText(GameObject _dilithiumObject, float _originalValue, float _bonusValue){
		if(bonusPercentage > 0){
			_dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().color = new Color32(80,82,80,255);
			_dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = "[" + Mathf.RoundToInt(_originalValue) + " + " + Mathf.RoundToInt(_bonusValue) + "]";    
		}
		else{
			_dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = string.Empty;    
		}
	}

	/// <summary>
	/// The four tier handlers are identical except for the button they read. When dilithium use is
	/// switched off, only the restriction popup appears and nothing is charged or logged.
	/// </summary>
	public void OnClickButton2000Command()
	{
		if (!UIController.GetSharedInstance().isDilithiumUsageOn) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		} 

		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1.0f,false,1,-1);
		// The command granted is read from the Count label written in OnEnable, so the bonus and
		// rounding applied there carry through. A label that does not hold a plain integer makes
		// int.Parse throw.
		int command = int.Parse(m_ptrButton2000Command.transform.FindChild("Count").GetComponent<UILabel>().text);
		string dilithiumString = m_ptrButton2000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithiumCount = GetRequiredDilithium(dilithiumString);
		
		// The conversion popup is launched before ConvertDilithiumWithReward is called. When the
		// balance is short, only the insufficient-dilithium popup is shown.
		if (HUDdisplay.DilithiumAvailable(dilithiumCount)) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup ("Command",dilithiumCount ,command);
			HUDdisplay.ConvertDilithiumWithReward(command, 0, 0, dilithiumCount, 0);
		} else {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup ("Sufficient Dilithium not available for conversion.");
		}
		// The analytics event is logged whether or not the conversion went through, with the
		// current level and the parsed dilithium cost.
		Hashtable skValues = new Hashtable();
		skValues.Add("Current_level",HUDdisplay.GetCurrentLevel());
		skValues.Add("Dilithium cost",dilithiumCount.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Command",skValues);
		skValues.Clear();
	}

	public void OnClickButton4000Command()
	{
		if (!UIController.GetSharedInstance().isDilithiumUsageOn) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}
		
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1.0f,false,1,-1);
		int command = int.Parse(m_ptrButton4000Command.transform.FindChild("Count").GetComponent<UILabel>().text);
		string dilithiumString = m_ptrButton4000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithiumCount = GetRequiredDilithium(dilithiumString);
		
		if (HUDdisplay.DilithiumAvailable(dilithiumCount)) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup ("Command",dilithiumCount ,command);
			HUDdisplay.ConvertDilithiumWithReward(command, 0, 0, dilithiumCount, 0);
		} else {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup ("Sufficient Dilithium not available for conversion.");
		}
		Hashtable skValues = new Hashtable();
		skValues.Add("Current_level",HUDdisplay.GetCurrentLevel());
		skValues.Add("Dilithium cost",dilithiumCount.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Command",skValues);
		skValues.Clear();
	}

	public void OnClickButton10000Command()
	{
		if (!UIController.GetSharedInstance().isDilithiumUsageOn) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}
		
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1.0f,false,1,-1);
		int command = int.Parse(m_ptrButton10000Command.transform.FindChild("Count").GetComponent<UILabel>().text);
		string dilithiumString = m_ptrButton10000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithiumCount = GetRequiredDilithium(dilithiumString);
		
		if (HUDdisplay.DilithiumAvailable(dilithiumCount)) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup ("Command", dilithiumCount, command);
			HUDdisplay.ConvertDilithiumWithReward(command, 0, 0, dilithiumCount, 0);
		} else {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup ("Sufficient Dilithium not available for conversion.");
		}
		Hashtable skValues = new Hashtable();
		skValues.Add("Current_level",HUDdisplay.GetCurrentLevel());
		skValues.Add("Dilithium cost",dilithiumCount.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Command",skValues);
		skValues.Clear();
	}

	public void OnClickButton20000Command()
	{
		if (!UIController.GetSharedInstance().isDilithiumUsageOn) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
			return;
		}
		
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1.0f,false,1,-1);
		int command = int.Parse(m_ptrButton20000Command.transform.FindChild("Count").GetComponent<UILabel>().text);
		string dilithiumString = m_ptrButton20000Command.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
		int dilithiumCount = GetRequiredDilithium(dilithiumString);
		
		if (HUDdisplay.DilithiumAvailable(dilithiumCount)) {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup ("Command",dilithiumCount, command);
			HUDdisplay.ConvertDilithiumWithReward(command, 0, 0, dilithiumCount, 0);
		} else {
			UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup ("Sufficient Dilithium not available for conversion.");
		}
		Hashtable skValues = new Hashtable();
		skValues.Add("Current_level",HUDdisplay.GetCurrentLevel());
		skValues.Add("Dilithium cost",dilithiumCount.ToString());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Premium_to_Command",skValues);
		skValues.Clear();
	}

	/// <summary>
	/// Splits the label on spaces and returns the first word that parses as an integer, so CONVERT
	/// 50 DILITHIUM yields 50. A failed TryParse sets the out value to 0, so a label with no number
	/// returns 0.
	/// </summary>
	int GetRequiredDilithium(string dilithiumString)
	{
		int dilithiumCount = 0;
		string[] dilithiumStringArray=dilithiumString.Split(' ');
		foreach(var dilithiumSplitString in dilithiumStringArray)
		{
			if(int.TryParse(dilithiumSplitString,out dilithiumCount))
			{
				break;
			}
		}
		return dilithiumCount;
	}

	// Click on Exit Dialog Button
	public void OnClickExit()
	{
		// Exit has three outcomes, checked in this order. If any mission is in character-select,
		// its back event is raised; otherwise, if any officer story has an info popup, the story
		// back event is raised. Both of these cases return without the sound, camera reset, timer
		// or Destroy below.
		for (int i = 0; i < MissionControl.SharedInstance ().m_pszMissionList.Count; i++) 
		{
			if(MissionControl.SharedInstance().m_pszMissionList[i].GetPopUpType() == Mission.PopUpType.Mission_CharacterSelect)
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_SELECT_BACK);
				return;
			}
		}
		for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++) 
		{
			if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_StoryInfoPopUp != null)
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_SELECT_BACK);
				return;
			}
		}

		// On the fallback path, the UIController's previous state is passed under the key state
		// for the listener to restore.
		Hashtable h = new Hashtable ();
		h.Add ("state", UIController.GetSharedInstance().GetPreviousState ());
		EventHandler.SharedInstance().TriggerEvent ( EventId.EVENT_SET_UI_PREVIOUSSTATE, h );

		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1.0f,false,1,-1);
		MainDriver.GetSharedInstance ().ResetCameraToPreviousState ();
		// The 0.3 second timer handle is kept in a static field on MenuButtonAction, so it remains
		// reachable after this object is destroyed on the next line.
		MenuButtonAction.m_ptrTimerMenuBackclick = TimerController.SharedInstance ().AddTimer (0.3f, Const.NOTIFICATION_TYPE.NONE, null);

		// Destroys the whole popup object only on this path; the early returns above leave it in
		// place.
		Destroy(this.gameObject);
	}
}
