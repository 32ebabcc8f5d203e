/*
 * Fills in and runs a menu of six dilithium purchase buttons. Awake reads a bonus percentage from
 * master values. For each button it also reads a value and cost entry from MainDriver's
 * g_dilithiumPurchaseInfo, writes the boosted count, price and bonus breakdown into the button's
 * labels, and keeps the button in a field. OnEnable runs after Awake on the first activation. It
 * swaps in localised prices saved in PlayerPrefs when they exist, registers OnClickExit for the
 * device back button, and adds offer tags when a bonus applies. Each click handler starts a store
 * purchase for its entry, and OnClickExit uses origin flags on UIController to go back to the
 * screen that opened the menu.
 */
using UnityEngine;
using System.Collections;

public class DilithiumPurchaseMenuAction : MonoBehaviour
{
    /// <summary>
    /// The six button objects, found in Awake. Buttons 1 to 6 use purchase entries 0, 3, 1, 2, 4
    /// and 5 in that order, and OnEnable and the click handlers keep the same pairing, so changing
    /// one place means changing all three.
    /// </summary>
    GameObject m_ptrDilithium_1;
    GameObject m_ptrDilithium_2;
    GameObject m_ptrDilithium_3;
    GameObject m_ptrDilithium_4;
    GameObject m_ptrDilithium_5;
    GameObject m_ptrDilithium_6;
    /// <summary>
    /// Read once in Awake. A value above zero turns on the bonus breakdown text in EnableBonusText
    /// and the offer tags in OnEnable.
    /// </summary>
    private float bonusPercentage;
    public static GameObject processingBar = null;

    void Awake()
    {
        bonusPercentage = MasterValuesController.GetSharedInstance().GetDilithiumPurchaseBonusPercentageFromMasterValues();

        // The entry's value string is parsed with float.Parse, so it must be numeric in the
        // current culture or the call throws and the buttons after it are not filled in.
        float originalValue = float.Parse(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[0].value);
        // bonusPercentage is a float, so the division keeps its fraction. With value "100" and a
        // bonus of 20, 100 * 1.2 = 120 is shown as the count, and EnableBonusText gets 100 and 20.
        // With no bonus the count equals the original value.
        int bonusValue = Mathf.RoundToInt(originalValue * (1 + bonusPercentage / 100));
        // Child paths are relative to this object, so the menu must keep this layout; Transform
        // lookups return null for a missing child and the .gameObject access would then throw.
        m_ptrDilithium_1 = this.transform.FindChild("Purachase_Center/Btn_25Dilithium").gameObject;
        // The price label is found by its fixed object name while only its text changes, which
        // lets OnEnable find it again by the same name and overwrite the convertCost text.
        m_ptrDilithium_1.transform.FindChild("Text_300.00").GetComponent<UILabel>().text = "PURCHASE FOR " + MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[0].convertCost;
        m_ptrDilithium_1.transform.FindChild("DilithiumCount").GetComponent<UILabel>().text = bonusValue.ToString();
        //Hide not implemented icon
        m_ptrDilithium_1.transform.FindChild("Rupe symbol_01").gameObject.SetActive(false);
        EnableBonusText(m_ptrDilithium_1, originalValue, bonusValue - originalValue);

        // Button 2 reads entry 3, not entry 1; the click handler OnClick60Dilithium uses the same
        // entry.
        originalValue = float.Parse(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[3].value);
        bonusValue = Mathf.RoundToInt(originalValue * (1 + bonusPercentage / 100));
        m_ptrDilithium_2 = this.transform.FindChild("Purachase_Center/Btn_60Dilithium").gameObject;
        m_ptrDilithium_2.transform.FindChild("Text_620.00").GetComponent<UILabel>().text = "PURCHASE FOR " + MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[3].convertCost;
        m_ptrDilithium_2.transform.FindChild("DilithiumCount").GetComponent<UILabel>().text = bonusValue.ToString();
        //Hide not implemented icon
        m_ptrDilithium_2.transform.FindChild("Rupe symbol_02").gameObject.SetActive(false);
        EnableBonusText(m_ptrDilithium_2, originalValue, bonusValue - originalValue);

        // Button 3 reads entry 1, matching OnClick90Dilithium.
        originalValue = float.Parse(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[1].value);
        bonusValue = Mathf.RoundToInt(originalValue * (1 + bonusPercentage / 100));
        m_ptrDilithium_3 = this.transform.FindChild("Purachase_Center/Btn_90Dilithium").gameObject;
        m_ptrDilithium_3.transform.FindChild("Text_920.00").GetComponent<UILabel>().text = "PURCHASE FOR " + MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[1].convertCost;
        m_ptrDilithium_3.transform.FindChild("DilithiumCount").GetComponent<UILabel>().text = bonusValue.ToString();
        //Hide not implemented icon
        m_ptrDilithium_3.transform.FindChild("Rupe symbol_03").gameObject.SetActive(false);
        EnableBonusText(m_ptrDilithium_3, originalValue, bonusValue - originalValue);

        // Button 4 reads entry 2, matching OnClick175Dilithium.
        originalValue = float.Parse(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[2].value);
        bonusValue = Mathf.RoundToInt(originalValue * (1 + bonusPercentage / 100));
        m_ptrDilithium_4 = this.transform.FindChild("Purachase_Center/Btn_175Dilithium").gameObject;
        m_ptrDilithium_4.transform.FindChild("Text_1,550.00").GetComponent<UILabel>().text = "PURCHASE FOR " + MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[2].convertCost;
        m_ptrDilithium_4.transform.FindChild("DilithiumCount").GetComponent<UILabel>().text = bonusValue.ToString();
        //Hide not implemented icon
        m_ptrDilithium_4.transform.FindChild("Rupe symbol_04").gameObject.SetActive(false);
        EnableBonusText(m_ptrDilithium_4, originalValue, bonusValue - originalValue);

        originalValue = float.Parse(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[4].value);
        bonusValue = Mathf.RoundToInt(originalValue * (1 + bonusPercentage / 100));
        m_ptrDilithium_5 = this.transform.FindChild("Purachase_Center/Btn_245Dilithium").gameObject;
        m_ptrDilithium_5.transform.FindChild("Text_2,150.00").GetComponent<UILabel>().text = "PURCHASE FOR " + MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[4].convertCost;
        m_ptrDilithium_5.transform.FindChild("DilithiumCount").GetComponent<UILabel>().text = bonusValue.ToString();
        //Hide not implemented icon
        m_ptrDilithium_5.transform.FindChild("Rupe symbol_05").gameObject.SetActive(false);
        EnableBonusText(m_ptrDilithium_5, originalValue, bonusValue - originalValue);

        originalValue = float.Parse(MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[5].value);
        bonusValue = Mathf.RoundToInt(originalValue * (1 + bonusPercentage / 100));
        m_ptrDilithium_6 = this.transform.FindChild("Purachase_Center/Btn_375Dilithium").gameObject;
        m_ptrDilithium_6.transform.FindChild("Text_ 3,100.00").GetComponent<UILabel>().text = "PURCHASE FOR " + MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[5].convertCost;
        m_ptrDilithium_6.transform.FindChild("DilithiumCount").GetComponent<UILabel>().text = bonusValue.ToString();
        //Hide not implemented icon
        m_ptrDilithium_6.transform.FindChild("Rupe symbol_06").gameObject.SetActive(false);
        EnableBonusText(m_ptrDilithium_6, originalValue, bonusValue - originalValue);
    }

    /// <summary>
    /// Runs on every activation and after Awake on the first one, so the six button fields are
    /// already set here.
    /// </summary>
    void OnEnable()
    {
        // A saved JSON table of localised prices, keyed by store identifier, replaces the
        // convertCost text written in Awake. Without the PlayerPrefs key the Awake prices stay.
        if (PlayerPrefs.HasKey("LocalisedCurrency"))
        {
            Hashtable iaps = new Hashtable();
            PListManager.ParseJSONText(PlayerPrefs.GetString("LocalisedCurrency"), ref iaps);

            // Each identifier used here must be a key in the parsed table, because a Hashtable
            // gives null for a missing key and the ToString call would then throw.
            m_ptrDilithium_1.transform.FindChild("Text_300.00").GetComponent<UILabel>().text = "PURCHASE FOR " + iaps[MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[0].iapidentifier].ToString();
            m_ptrDilithium_2.transform.FindChild("Text_620.00").GetComponent<UILabel>().text = "PURCHASE FOR " + iaps[MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[3].iapidentifier].ToString();
            m_ptrDilithium_3.transform.FindChild("Text_920.00").GetComponent<UILabel>().text = "PURCHASE FOR " + iaps[MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[1].iapidentifier].ToString();
            m_ptrDilithium_4.transform.FindChild("Text_1,550.00").GetComponent<UILabel>().text = "PURCHASE FOR " + iaps[MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[2].iapidentifier].ToString();
            m_ptrDilithium_5.transform.FindChild("Text_2,150.00").GetComponent<UILabel>().text = "PURCHASE FOR " + iaps[MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[4].iapidentifier].ToString();
            m_ptrDilithium_6.transform.FindChild("Text_ 3,100.00").GetComponent<UILabel>().text = "PURCHASE FOR " + iaps[MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[5].iapidentifier].ToString();
        }
        // Registered on each enable so the device back button runs OnClickExit while this menu is
        // showing.
        EventDelegate eb = new EventDelegate(this, "OnClickExit");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(eb);

        //Show the offer text if there is a bonus
        if (bonusPercentage > 0)
        {
            // One offset and unit scale are shared by all six tags, so each tag sits at the same
            // spot relative to its own button.
            Vector3 offset = new Vector3(-150.0f, -53.0f, 0.0f);

            m_ptrDilithium_1.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offset, bonusPercentage, Vector3.one);
            m_ptrDilithium_2.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offset, bonusPercentage, Vector3.one);
            m_ptrDilithium_3.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offset, bonusPercentage, Vector3.one);
            m_ptrDilithium_4.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offset, bonusPercentage, Vector3.one);
            m_ptrDilithium_5.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offset, bonusPercentage, Vector3.one);
            m_ptrDilithium_6.GetComponent<AddInGameOffer>().CreateOfferTag(true, false, offset, bonusPercentage, Vector3.one);
        }
    }


    /// <summary>
    /// Writes one button's bonus breakdown label. _bonusValue is the rounded total minus the
    /// original, so with value 60 and a 25 percent bonus the total is 75 and the label reads "[60 +
    /// 15]".
    /// </summary>
    private void EnableBonusText(GameObject _dilithiumObject, float _originalValue, float _bonusValue)
    {
        if (bonusPercentage > 0)
        {
            // The colour is set only in the bonus case. With no bonus the text is emptied and the
            // colour is left as it was.
            _dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().color = new Color32(80, 82, 80, 255);
            _dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = "[" + Mathf.RoundToInt(_originalValue) + " + " + Mathf.RoundToInt(_bonusValue) + "]";
        }
        else
        {
            _dilithiumObject.transform.FindChild("TextBonus").GetComponent<UILabel>().text = string.Empty;
        }
    }

    /// <summary>
    /// Every purchase button follows one flow: play the confirm sound, clear the IAP loading flag,
    /// hide the shared processing bar, then hand the entry's store identifier and a session ID to
    /// ST_GPIAP. This one uses entry 0.
    /// </summary>
    public void OnClick25Dilithium()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        MainDriver.GetSharedInstance().g_isIAPLoading = false;
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        string iapidentifier = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[0].iapidentifier;
        string roombagId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[0].code;
        string roombagCategoryId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[0].categoryCode;
        // The session ID joins categoryCode and code with a hyphen, so category "C" and code "7"
        // give "C-7".
        string sessionID = roombagCategoryId + "-" + roombagId;
        ST_GPIAP.getInstance().purchase(iapidentifier, sessionID);

    }

    /// <summary>
    /// Uses entry 3, matching button 2 in Awake.
    /// </summary>
    public void OnClick60Dilithium()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        MainDriver.GetSharedInstance().g_isIAPLoading = false;
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        string iapidentifier = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[3].iapidentifier;
        string roombagId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[3].code;
        string roombagCategoryId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[3].categoryCode;
        string sessionID = roombagCategoryId + "-" + roombagId;
        ST_GPIAP.getInstance().purchase(iapidentifier, sessionID);

    }

    /// <summary>
    /// Uses entry 1, matching button 3 in Awake.
    /// </summary>
    public void OnClick90Dilithium()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        MainDriver.GetSharedInstance().g_isIAPLoading = false;
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        string iapidentifier = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[1].iapidentifier;
        string roombagId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[1].code;
        string roombagCategoryId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[1].categoryCode;
        string sessionID = roombagCategoryId + "-" + roombagId;
        ST_GPIAP.getInstance().purchase(iapidentifier, sessionID);
    }

    /// <summary>
    /// Uses entry 2, matching button 4 in Awake.
    /// </summary>
    public void OnClick175Dilithium()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        MainDriver.GetSharedInstance().g_isIAPLoading = false;
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        string iapidentifier = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[2].iapidentifier;
        string roombagId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[2].code;
        string roombagCategoryId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[2].categoryCode;
        string sessionID = roombagCategoryId + "-" + roombagId;
        ST_GPIAP.getInstance().purchase(iapidentifier, sessionID);

    }

    /// <summary>
    /// Uses entry 4, matching button 5 in Awake.
    /// </summary>
    public void OnClick245Dilithium()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        MainDriver.GetSharedInstance().g_isIAPLoading = false;
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        string iapidentifier = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[4].iapidentifier;
        string roombagId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[4].code;
        string roombagCategoryId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[4].categoryCode;
        string sessionID = roombagCategoryId + "-" + roombagId;
        ST_GPIAP.getInstance().purchase(iapidentifier, sessionID);

    }

    /// <summary>
    /// Uses entry 5, matching button 6 in Awake.
    /// </summary>
    public void OnClick375Dilithium()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);
        MainDriver.GetSharedInstance().g_isIAPLoading = false;
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        string iapidentifier = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[5].iapidentifier;
        string roombagId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[5].code;
        string roombagCategoryId = MainDriver.GetSharedInstance().g_dilithiumPurchaseInfo[5].categoryCode;
        string sessionID = roombagCategoryId + "-" + roombagId;
        ST_GPIAP.getInstance().purchase(iapidentifier, sessionID);

    }
    
    /// <summary>
    /// Clears the loading state, then goes back to whatever opened the menu. That is the room
    /// store, the room info screen, or otherwise an open mission or officer story popup or the
    /// previous UI state.
    /// </summary>
    public void OnClickExit()
    {
        MainDriver.GetSharedInstance().g_isIAPLoading = false;
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        // Both origin branches clear all three origin flags, so the next time the menu opens it
        // does not inherit a stale origin.
        if (UIController.GetSharedInstance().isFromRoomStore)
        {
            UIController.GetSharedInstance().isFromHolodeckPopUp = false;
            UIController.GetSharedInstance().isFromRoomStore = false;
            UIController.GetSharedInstance().isFromRoomInfo = false;
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EMPTYROOMCLICK);
            // When m_sUnlockHolodeckOnlyWithDilithium is "1" the unlock event is raised. Otherwise
            // the holodeck popup is rebuilt, with m_ptrGameObject assigned before Init and
            // CreateHolodeckPopup run.
            if (UIController.GetSharedInstance().m_sUnlockHolodeckOnlyWithDilithium.Equals ("1"))
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HOLODECK_UNLOCK_WITHOUT_FB_LIKE);
            }
            else
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().CreateHolodeckPopup();
            } 
        }
        else if (UIController.GetSharedInstance().isFromRoomInfo)
        {
            UIController.GetSharedInstance().isFromHolodeckPopUp = false;
            UIController.GetSharedInstance().isFromRoomStore = false;
            UIController.GetSharedInstance().isFromRoomInfo = false;
            Hashtable tempHashtable = new Hashtable();
            // Replays the room data that EmptyRoomClickAction.OnClickExclamation stored for room
            // code "o1925". It is null if that method has not yet run for that code.
            tempHashtable = EmptyRoomClickAction.GetRoomScreenInfo();
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO, tempHashtable);
            if (UIController.GetSharedInstance().m_sUnlockHolodeckOnlyWithDilithium.Equals("1"))
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HOLODECK_UNLOCK_WITHOUT_FB_LIKE);
            }
            else
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().CreateHolodeckPopup();
            }
        }
        else
        {
            // A mission whose popup type casts to 0 wins, then any officer story with an open info
            // popup. Both return early, so the close sound, the camera or PVP reset and the
            // back-click timer below are skipped.
            for (int i = 0; i < MissionControl.SharedInstance().m_pszMissionList.Count; i++)
            {
                if ((int)(MissionControl.SharedInstance().m_pszMissionList[i].GetPopUpType()) == 0)
                {
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MISSION_SELECT_BACK);
                    return;
                }
            }

            for (int i = 0; i < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; i++)
            {
                if (OfficerStoryControl.SharedInstance().m_pszOfficerStories[i].m_StoryInfoPopUp != null)
                {
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICER_STORY_SELECT_BACK);
                    return;
                }
            }
            // The UI returns to its previous state only when no mission or officer story popup was
            // found.
            Hashtable data = new Hashtable();
            data.Add("state", UIController.GetSharedInstance().GetPreviousState());
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SET_UI_PREVIOUSSTATE, data);
        }
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        // In PVP the sort panel is reset instead of the camera. Both branches store a 0.3 second
        // timer in MenuButtonAction.m_ptrTimerMenuBackclick.
        if (MainDriver.m_bisPVP == true)
        {
            PVP_UIController.GetSharedInstance().SetSortButtonText(true);
            PVP_UIController.GetSharedInstance().EnableSortingPanel(false);
            MenuButtonAction.m_ptrTimerMenuBackclick = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null);

            PVP_UIController.GetSharedInstance().Resetbackevent();
        }
        else
        {
            MainDriver.GetSharedInstance().ResetCameraToPreviousState();
            MenuButtonAction.m_ptrTimerMenuBackclick = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null);
        }
    }

    public void createProcessingBar()
    {
    }
}
