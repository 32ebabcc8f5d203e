/*
 * Runs a menu that converts dilithium into power in four fixed tiers. Awake loads one PowerInfo
 * record per tier, in button order, and wires the four tier buttons and the exit button to
 * handlers on this component. Each time the menu is enabled, OnEnable picks a level bracket from
 * the current level and applies the bonus percentage from master values. It then writes the
 * resulting power and dilithium cost into each button's labels. The click handlers read those same
 * labels back as the amounts to convert, so OnEnable must have run before any click, and
 * OnClickExit backs out of the menu and destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class PowerPurchaseMenuAction : MonoBehaviour
{


    /// <summary>
    /// Tier buttons One to Four, in the same order as the PowerInfo entries in powerCost, index 0
    /// to 3.
    /// </summary>
    GameObject m_ptrButton500Power;
    GameObject m_ptrButton1000Power;
    GameObject m_ptrButton2500Power;
    GameObject m_ptrButton5000Power;

    /// <summary>
    /// Bonus percentage, refreshed on each enable; zero or less means no bonus text and no offer
    /// tags.
    /// </summary>
    private float bonusPercentage;

    /// <summary>
    /// One PowerInfo per tier, filled in Awake in button order, so powerCost[i] prices button i+1.
    /// </summary>
    private List<PowerInfo> powerCost = new List<PowerInfo>();

    GameObject m_ptrButtonExit;

    // Initializer --> Run at the start of the Scriot called!!
    void Awake()
    {
        // Each tier's data comes from its own code and is added just before its button is wired;
        // the index-based lookups in OnEnable depend on this add order.
        Hashtable data_hash_table = HashTableRetrieval.GetHashTableFromStringCode("oc81-o745");
        powerCost.Add(new PowerInfo(data_hash_table));

        m_ptrButton500Power = transform.FindChild("Purachase_Center/Btn_One").gameObject;
        UIButton l_button_500_power = m_ptrButton500Power.GetComponent<UIButton>();
        List<EventDelegate> l_button_500_power_list = new List<EventDelegate>();
        l_button_500_power_list.Add(new EventDelegate(this, "OnClickButton500Power"));
        // Assigning a new list replaces any onClick handlers already on the button, so this
        // delegate is the only one. It binds by method name, so renaming the handler breaks the
        // click.
        l_button_500_power.onClick = l_button_500_power_list;

        data_hash_table = HashTableRetrieval.GetHashTableFromStringCode("oc81-o746");
        powerCost.Add(new PowerInfo(data_hash_table));

        m_ptrButton1000Power = transform.FindChild("Purachase_Center/Btn_Two").gameObject;
        UIButton l_button_1000_power = m_ptrButton1000Power.GetComponent<UIButton>();
        List<EventDelegate> l_button_1000_power_list = new List<EventDelegate>();
        l_button_1000_power_list.Add(new EventDelegate(this, "OnClickButton1000Power"));
        l_button_1000_power.onClick = l_button_1000_power_list;

        data_hash_table = HashTableRetrieval.GetHashTableFromStringCode("oc81-o747");
        powerCost.Add(new PowerInfo(data_hash_table));

        m_ptrButton2500Power = transform.FindChild("Purachase_Center/Btn_Three").gameObject;
        UIButton l_button_2500_power = m_ptrButton2500Power.GetComponent<UIButton>();
        List<EventDelegate> l_button_2500_power_list = new List<EventDelegate>();
        l_button_2500_power_list.Add(new EventDelegate(this, "OnClickButton2500Power"));
        l_button_2500_power.onClick = l_button_2500_power_list;

        data_hash_table = HashTableRetrieval.GetHashTableFromStringCode("oc81-o748");
        powerCost.Add(new PowerInfo(data_hash_table));

        m_ptrButton5000Power = transform.FindChild("Purachase_Center/Btn_Four").gameObject;
        UIButton l_button_5000_power = m_ptrButton5000Power.GetComponent<UIButton>();
        List<EventDelegate> l_button_5000_power_list = new List<EventDelegate>();
        l_button_5000_power_list.Add(new EventDelegate(this, "OnClickButton5000Power"));
        l_button_5000_power.onClick = l_button_5000_power_list;

        // The exit button sits in a different panel from the tiers but routes to the same
        // OnClickExit that the device back button uses.
        m_ptrButtonExit = transform.FindChild("Purachase_Right/Rightpannel_04").gameObject;
        UIButton l_button_exit = m_ptrButtonExit.GetComponent<UIButton>();
        List<EventDelegate> l_button_exit_list = new List<EventDelegate>();
        l_button_exit_list.Add(new EventDelegate(this, "OnClickExit"));
        l_button_exit.onClick = l_button_exit_list;


    }



    void OnEnable()
    {
        // Read on every enable rather than in Awake, so a changed bonus shows the next time the
        // menu opens.
        bonusPercentage = MasterValuesController.GetSharedInstance().GetPowerPurchaseBonusPercentageFromMasterValues();

        transform.FindChild("Purachase_Top/Text_Title").GetComponent<UILabel>().text = "BOOST POWER";

        transform.FindChild("Purachase_Center/Btn_One/Text").GetComponent<UILabel>().text = "POWER";
        transform.FindChild("Purachase_Center/Btn_Two/Text").GetComponent<UILabel>().text = "POWER";
        transform.FindChild("Purachase_Center/Btn_Three/Text").GetComponent<UILabel>().text = "POWER";
        transform.FindChild("Purachase_Center/Btn_Four/Text").GetComponent<UILabel>().text = "POWER";


        // Picks the last bracket whose level_id is at or below the current level, using tier 0's
        // brackets for all four tiers. For example, with level_id 1, 5, 10, 20 and level 12 the
        // index is 2. No match (-1) or an index above 5 falls back to 5.
        int level_index = powerCost[0].level_id.FindLastIndex(x => x <= HUDdisplay.g_icurrentLevel);
        if (level_index < 0 || level_index > 5)
            level_index = 5;

        float power = powerCost[0].cost[level_index].power;
        // Bonus-included amount, rounded to whole power. For example, 500 power at 20 percent
        // gives RoundToInt(500 * 1.2) = 600, and the bonus part passed on below is 100.
        int bonusPowerValue = Mathf.RoundToInt(power * (1f + bonusPercentage / 100f));

        // The cost is written into a sentence here and parsed back out by GetRequiredDilithium on
        // click, so the number must stay a space-separated token.
        m_ptrButton500Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " +  powerCost[0].convertCost +" DILITHIUM";
        // Count holds the bonus-included power, which is the amount the click handler converts.
        m_ptrButton500Power.transform.FindChild("Count").GetComponent<UILabel>().text = bonusPowerValue.ToString();
        EnableBonusText(m_ptrButton500Power, power, bonusPowerValue - power);

        power = powerCost[1].cost[level_index].power;
        bonusPowerValue = Mathf.RoundToInt(power * (1f + bonusPercentage / 100f));

        m_ptrButton1000Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " +  powerCost[1].convertCost + " DILITHIUM";
        m_ptrButton1000Power.transform.FindChild("Count").GetComponent<UILabel>().text = bonusPowerValue.ToString();
        EnableBonusText(m_ptrButton1000Power, power, bonusPowerValue - power);

        power = powerCost[2].cost[level_index].power;
        bonusPowerValue = Mathf.RoundToInt(power * (1f + bonusPercentage / 100f));

        m_ptrButton2500Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " +  powerCost[2].convertCost + " DILITHIUM";
        m_ptrButton2500Power.transform.FindChild("Count").GetComponent<UILabel>().text = bonusPowerValue.ToString();
        EnableBonusText(m_ptrButton2500Power, power, bonusPowerValue - power);

        power = powerCost[3].cost[level_index].power;
        bonusPowerValue = Mathf.RoundToInt(power * (1f + bonusPercentage / 100f));

        m_ptrButton5000Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text = "CONVERT " +  powerCost[3].convertCost + " DILITHIUM";
        m_ptrButton5000Power.transform.FindChild("Count").GetComponent<UILabel>().text = bonusPowerValue.ToString();
        EnableBonusText(m_ptrButton5000Power, power, bonusPowerValue - power);

        // Registers OnClickExit with the device back button again on each enable.
        EventDelegate ev = new EventDelegate(this, "OnClickExit");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ev);

        // Offer tags go on all four buttons at one fixed local position, and only when there is a
        // bonus.
        if (bonusPercentage > 0)
        {
            Vector3 position = new Vector3(-165f, -53f, 0f);
            m_ptrButton500Power.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, position, bonusPercentage, Vector3.one);
            m_ptrButton1000Power.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, position, bonusPercentage, Vector3.one);
            m_ptrButton2500Power.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, position, bonusPercentage, Vector3.one);
            m_ptrButton5000Power.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, position, bonusPercentage, Vector3.one);
        }
    }


    /// <summary>
    /// Shows the base and bonus split for one button; for example, 500 and 100 become "[500 + 100]"
    /// in a fixed grey. With no bonus the label is cleared, so text from an earlier enable does not
    /// linger.
    /// </summary>
    void EnableBonusText(GameObject _dilithiumObject, float _originalValue, float _bonusValue)
    {
        if (bonusPercentage > 0)
        {
            _dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().color = new Color32 (80, 82, 80, 255);
            _dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = "[" + Mathf.RoundToInt(_originalValue) + " + " + Mathf.RoundToInt(_bonusValue) + "]";
        }
        else
        {
            _dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = string.Empty;            
        }

    }



    /// <summary>
    /// Converts the first tier. The amounts come from the labels OnEnable wrote, not from
    /// powerCost, so the amount charged matches what is shown. When dilithium use is off, it only
    /// shows the restriction popup and returns, with no sound and no analytics.
    /// </summary>
    public void OnClickButton500Power()
    {
        // Error notice -> Can't play while using dilithium!
        if (UIController.GetSharedInstance().isDilithiumUsageOn == false)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();

            return;
        }

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        // Parses the bonus-included power from Count, relying on that label holding the plain
        // integer OnEnable set.
        int power = int.Parse(m_ptrButton500Power.transform.FindChild("Count").GetComponent<UILabel>().text);
        string dilithiumRequired = m_ptrButton500Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
        int totalDilithium = GetRequiredDilithium(dilithiumRequired);

        // The popup is shown and the conversion made only if enough dilithium is available. The
        // conversion call receives the power and the cost, and its other arguments are zero.
        if (HUDdisplay.DilithiumAvailable(totalDilithium))
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Power", totalDilithium, power);
            HUDdisplay.ConvertDilithiumWithReward(0, 0, power, totalDilithium, 0);
            
        }
        else
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
        }

        // Notify analytics
        Hashtable dict = new Hashtable();
        // The event is logged whether or not the conversion went ahead, and the cost is sent as a
        // string.
        dict.Add("Current_level", HUDdisplay.GetCurrentLevel());
        dict.Add("Dilithium cost", totalDilithium.ToString());
        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Premium_to_Power", dict);
        dict.Clear();
    }



    /// <summary>
    /// Same flow as the first tier, reading the second button's labels.
    /// </summary>
    public void OnClickButton1000Power()
    {
        // Error notice -> Can't play while using dilithium!
        if (UIController.GetSharedInstance().isDilithiumUsageOn == false)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();

            return;
        }

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        int power = int.Parse(m_ptrButton1000Power.transform.FindChild("Count").GetComponent<UILabel>().text);
        string dilithiumRequired = m_ptrButton1000Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
        int totalDilithium = GetRequiredDilithium(dilithiumRequired);

        if (HUDdisplay.DilithiumAvailable(totalDilithium))
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Power", totalDilithium, power);
            HUDdisplay.ConvertDilithiumWithReward(0, 0, power, totalDilithium, 0);
            
        }
        else
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
        }

        // Notify analytics
        Hashtable dict = new Hashtable();
        dict.Add("Current_level", HUDdisplay.GetCurrentLevel());
        dict.Add("Dilithium cost", totalDilithium.ToString());
        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Premium_to_Power", dict);
        dict.Clear();
    }



    /// <summary>
    /// Same flow, reading the third button's labels.
    /// </summary>
    public void OnClickButton2500Power()
    {
        // Error notice -> Can't play while using dilithium!
        if (UIController.GetSharedInstance().isDilithiumUsageOn == false)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();

            return;
        }

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        int power = int.Parse(m_ptrButton2500Power.transform.FindChild("Count").GetComponent<UILabel>().text);
        string dilithiumRequired = m_ptrButton2500Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
        int totalDilithium = GetRequiredDilithium(dilithiumRequired);

        if (HUDdisplay.DilithiumAvailable(totalDilithium))
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Power", totalDilithium, power);
            HUDdisplay.ConvertDilithiumWithReward(0, 0, power, totalDilithium, 0);
            
        }
        else
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
        }

        // Notify analytics
        Hashtable dict = new Hashtable();
        dict.Add("Current_level", HUDdisplay.GetCurrentLevel());
        dict.Add("Dilithium cost", totalDilithium.ToString());
        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Premium_to_Power", dict);
        dict.Clear();
    }



    /// <summary>
    /// Same flow, reading the fourth button's labels.
    /// </summary>
    public void OnClickButton5000Power()
    {
        // Error notice -> Can't play while using dilithium!
        if (UIController.GetSharedInstance().isDilithiumUsageOn == false)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();

            return;
        }

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        int power = int.Parse(m_ptrButton5000Power.transform.FindChild("Count").GetComponent<UILabel>().text);
        string dilithiumRequired = m_ptrButton5000Power.transform.FindChild("RequiredDilithium").GetComponent<UILabel>().text;
        int totalDilithium = GetRequiredDilithium(dilithiumRequired);

        if (HUDdisplay.DilithiumAvailable(totalDilithium))
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchRewardConversionPopup("Power", totalDilithium, power);
            HUDdisplay.ConvertDilithiumWithReward(0, 0, power, totalDilithium, 0);
            
        }
        else
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Sufficient Dilithium not available for conversion.");
        }

        // Notify analytics
        Hashtable dict = new Hashtable();
        dict.Add("Current_level", HUDdisplay.GetCurrentLevel());
        dict.Add("Dilithium cost", totalDilithium.ToString());
        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Premium_to_Power", dict);
        dict.Clear();
    }


    /// <summary>
    /// Returns the first space-separated token that parses as an integer, so "CONVERT 50 DILITHIUM"
    /// gives 50. TryParse sets its output to 0 on failure, so a string with no number returns 0.
    /// </summary>
    int GetRequiredDilithium(string dilithiumString)
    {
        int requiredDilithium = 0;
        string[] tempStringArray = dilithiumString.Split(' ');

        foreach (string tempString in tempStringArray)
        {            
            if (int.TryParse(tempString, out requiredDilithium))
            {
                break;
            }
        }

        return requiredDilithium;
    }

    /// <summary>
    /// Backs out in a fixed order: a character-select mission popup first, then an officer story
    /// popup. Each of these closes only that layer and keeps this menu open. The menu itself closes
    /// only when neither is found.
    /// </summary>
    public void OnClickExit()
    {
        //Up the current missions are being looked at, if any of them are world, then go up one window
        for (int i = 0; i < MissionControl.SharedInstance().m_pszMissionList.Count; i++)
        {
            if (MissionControl.SharedInstance().m_pszMissionList[i].GetPopUpType() == Mission.PopUpType.Mission_CharacterSelect )
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_SELECT_BACK);
                return;
            }
        }

        //Up the current officers are being looked at, if any of them are world, then go up one window
        for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
        {
            if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_StoryInfoPopUp != null)
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_SELECT_BACK);
                return;
            }
        }

        // Restores the UI state recorded before this menu and resets the camera. It then stores a
        // 0.3 second timer in MenuButtonAction.m_ptrTimerMenuBackclick before destroying this
        // menu's GameObject.
        Hashtable paramTable = new Hashtable();
        paramTable.Add("state", UIController.GetSharedInstance().GetPreviousState());
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SET_UI_PREVIOUSSTATE, paramTable);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        MainDriver.GetSharedInstance().ResetCameraToPreviousState();
        MenuButtonAction.m_ptrTimerMenuBackclick = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null);
        UnityEngine.Object.Destroy(gameObject);
    }


}
