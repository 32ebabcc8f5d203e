/*
 * Builds the game's yes/no and OK-only confirmation dialogs on one shared popup prefab, as one
 * part of the PopUp class. Each method instantiates the prefab, parents it under the popup menu's
 * centre anchor, scales it for the screen aspect and places it at a fixed position and depth. It
 * then fills the title and message labels and binds the buttons by method name to handlers on the
 * PopUpAction component of the popup panel. The cancel or single OK handler is usually also
 * registered with UIController as the device back-button action. Every method sets g_PopupExists,
 * and each one that builds a dialog replaces m_ptrPopupdisplay. The methods that do not look up
 * m_ptrPopupMenuPanel and m_ptrPopupMenu themselves need those fields assigned by an earlier call.
 */
using System;
using System.Collections;

using UnityEngine;

public partial class PopUp : IEventListener
{
    #region - Purchase PopUps

    /// <summary>
    /// Create the purchase Pop-ups with 'ship: code' as param.
    /// </summary>
    /// <param name="data">Popup data.</param>
    public void CreatePurchasePopUps(Hashtable data)
    {
        // Builds a purchase or confirmation dialog whose wording and Yes handler depend on
        // data["id"]. The flag is set as soon as the method starts, so it is already true if a
        // later lookup throws.
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);

        // m_ptrPopupMenu must already reference the centre anchor, because this method does not
        // look it up as createPopUpWithTitleAndMessage does. m_ptrPopupdisplay only ever holds the
        // newest dialog, so the previous reference is replaced here.
        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        // The base scale is set first and then replaced on 4:3 screens. The final scale is
        // POPUP_SCALE_IPAD when checkIfCameraAspectRation4By3 returns true, and POPUP_SCALE
        // otherwise.
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        // The dialog's UIPanel takes its draw depth from the shared popupDepth field, so every
        // dialog built here sits at the same layer.
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
        // Btn_Empty serves as the cancel button and Btn_Ok as the confirm button; their labels are
        // set to NO and YES.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";

        // The stored value must be a boxed int. A missing key yields null, and another numeric
        // type such as long fails the unboxing cast; both throw. Ids other than 6, 7, 8, 9, 18 and
        // 36 match no branch. For those ids no button handlers or back-key action are added, and
        // the labels show whatever mainText and middleText last held.
        int id =(int) data["id"];
        if (id == 6)
        {
            // Id 6 expects data["shipInfo"] to be a nested Hashtable holding shipName and code.
            // shipName must be non-null, because ToString is called on it.
            Hashtable shipInfo = (Hashtable)data["shipInfo"];

            mainText = shipInfo["shipName"].ToString();
            // code is compared with object Equals, so it must be stored as the same type as the
            // Const values to match. A code matching neither constant leaves middleText as it was.
            if (shipInfo["code"].Equals(Const.SHIP_TNG_CODE))
            {
                middleText = "Do you want to purchase Next Generation Ship Hull?";
            }
            else if (shipInfo["code"].Equals(Const.SHIP_USS_CODE))
            {
                middleText = "Do you want to purchase USS Voyager Ship Hull?";
            }

            // EventDelegate names the PopUpAction method as a string, resolved only at runtime. A
            // handler renamed in PopUpAction without updating this string is not caught by the
            // compiler.
            EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseGalaxyShipHullYes");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

            EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseGalaxyShipHullNo");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
            // The No delegate is registered as the back-button action too, so the hardware back
            // key runs the same handler as tapping NO.
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
        }
        else if (id == 7)
        {
            mainText = "Uniform Purchase";
            middleText = "Do you want to purchase The Wrath of Khan uniform pack?";

            // Ids 7 and 8 share this Yes handler and differ only in the text shown. The handler
            // gets nothing from this method that tells the two packs apart.
            EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickWrathofKhanPurchaseYes");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

            // Every branch, from id 6 to id 36, uses OnClickPurchaseGalaxyShipHullNo for both the
            // NO button and the back key.
            EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseGalaxyShipHullNo");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
        }
        else if (id == 8)
        {
            mainText = "Uniform Purchase";
            middleText = "Do you want to purchase The Next Generation uniform pack?";

            EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickWrathofKhanPurchaseYes");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

            EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseGalaxyShipHullNo");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
        }
        else if (id == 9)
        {
            mainText = "Series Pack Purchase";
            middleText = "Do you want to purchase The Next Generation pack?";

            // Id 9 is the only branch using OnClickPurchaseSeriesPackYes.
            EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseSeriesPackYes");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

            EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseGalaxyShipHullNo");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
        }
        else if (id == 18)
        {
            mainText = "Workschedule Stop";
            middleText = "Do you want to stop Workschedule?";

            // Ids 18 and 36 share OnClickWorkscheduleStopPopupYes, despite their different
            // wording.
            EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickWorkscheduleStopPopupYes");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

            EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseGalaxyShipHullNo");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
        }
        else if (id == 36)
        {
            mainText = "CONFIRMATION";
            middleText = "Do you want to train this officer?";

            EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickWorkscheduleStopPopupYes");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

            EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseGalaxyShipHullNo");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
        }

        // The labels are filled after the branch, so every case writes the same three labels.
        // lbl_currentLevel is blanked here, whereas the OK-only dialogs deactivate it.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = mainText;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = middleText;
    }


    /// <summary>
    /// Shows an OK-only message with the given title and text, and plays no sound. Unlike the
    /// purchase dialogs, it resolves m_ptrPopupMenuPanel and m_ptrPopupMenu from the GameUI object
    /// on each call. That also leaves those fields set for the methods that rely on them.
    /// </summary>
    public void createPopUpWithTitleAndMessage(string title, string message)
    {
        g_PopupExists = true;

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        // GameObject.Find only finds an active object named GameUI. If there is none, the chained
        // FindChild call throws.
        m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
        m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = title;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
        // Only Btn_Ok is relabelled and wired here; Btn_Empty is left as the prefab defines it.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "OK";
        // lbl_currentLevel is hidden, not just emptied, so the dialog shows only the title and one
        // message.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.SetActive(false);

        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOKpopup");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);
        // The OK delegate doubles as the back-button action, so the back key runs the same handler
        // as tapping OK.
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ok);
    }

    /// <summary>
    /// Built exactly like createPopUpWithTitleAndMessage, including the panel and anchor lookups.
    /// Only the handler differs: OnClickLessDilithiumPopUpForOfficers, which runs for both OK and
    /// the back key.
    /// </summary>
    public void CreateLessDilithiumPopUpForOfficers(string title, string message)
    {
        g_PopupExists = true;

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
        m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = title;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = message;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "OK";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.SetActive(false);

        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickLessDilithiumPopUpForOfficers");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ok);
    }

    #endregion

    #region - Dilithium Conversion PopUp

    /// <summary>
    /// Asks the player to confirm converting Dilithium into the named reward. rewardName and
    /// rewards are copied into dilithiumConversionRewardType and dilithiumConversionRewardAmount
    /// before the dialog is built. The values therefore outlive this call, since the EventDelegates
    /// bound below carry no parameters. The panel and anchor are looked up here as well.
    /// </summary>
    public void LaunchRewardConversionPopup(string rewardName, int dilithiumCost, int rewards)
    {
        g_PopupExists = true;

        // This method checks isSFXEnable before playing its prompt sound; the other methods call
        // playSound without checking it.
        if (SoundManager.SharedInstance.isSFXEnable)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt, 1f, false, 1, -1);
        }

        dilithiumConversionRewardType = rewardName;
        dilithiumConversionRewardAmount = rewards;

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
        m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = "CONVERT DILITHIUM";
        // rewardName is concatenated straight into the question. For rewardName "Credits", the
        // message reads "Are you sure you want to convert Dilithium to Credits?".
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = "Are you sure you want to convert Dilithium to " + rewardName + "?";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.SetActive(false);

        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickConvertRewardPopupYes");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

        EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickConvertRewardPopupNO");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
        // The NO button and the back key share OnClickConvertRewardPopupNO.
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
    }

    #endregion

    #region - Insufficient Dilithium PopUp

    /// <summary>
    /// Shows an OK-only error dialog with a fixed title and the caller's description, and plays the
    /// no-Dilithium error sound. Like createPopUpWithTitleAndMessage, it resolves the panel and
    /// anchor itself.
    /// </summary>
    public void LaunchInsufficientDilithiumPopup(string description)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_NoDilithiumErrorSound, 1f, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
        m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = "INSUFFICIENT DILITHIUM";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = description;
        // Btn_Ok keeps the prefab's own label text, because this dialog does not set it as the
        // other OK-only dialogs do.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").gameObject.SetActive(false);

        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickInSufficientDilithiumPopupOk");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);
        // Tapping OK and pressing back both run OnClickInSufficientDilithiumPopupOk.
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ok);
    }

    #endregion

    #region - VIP PopUp

    /// <summary>
    /// Builds a yes/no dialog from caller-supplied text, and needs m_ptrPopupMenu and
    /// m_ptrPopupMenuPanel set beforehand. The parameters mainText and middleText hide the class
    /// fields of the same names. So only the labels change, and the fields keep their previous
    /// values.
    /// </summary>
    public void CreateVipPurchasePopUp(string mainText, string middleText)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = mainText;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = middleText;
        
        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickVIPPurchasePopupOK");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

        // The NO button and the back key share OnClickVIPPurchasePopupNo.
        EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickVIPPurchasePopupNo");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
    }
    /// <summary>
    /// Built the same way as CreateVipPurchasePopUp, with the same field hiding by its parameters.
    /// The Yes handler here is OnClickVIPHirePopupOK, while NO and the back key reuse
    /// OnClickVIPPurchasePopupNo.
    /// </summary>
    public void CreateVipHirePopUp(string mainText, string middleText)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = mainText;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = middleText;

        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickVIPHirePopupOK");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

        EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickVIPPurchasePopupNo");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
    }
   

    #endregion


    #region OFFICER STORY
    /// <summary>
    /// Builds a yes/no speed-up confirmation for an officer story, the same way as the VIP dialogs,
    /// and likewise needs the panel and anchor fields set beforehand. Yes runs
    /// OnClickOfficerStorySpeedUpYes; NO and the back key run OnClickOfficerStorySpeedUpNo.
    /// </summary>
    public void CreateOfficerStorySpeedupPopUp(string mainText, string middleText)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = mainText;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = middleText;

        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOfficerStorySpeedUpYes");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

        EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOfficerStorySpeedUpNo");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
    }

    #endregion

    #region - Roomconstruction 
    /// <summary>
    /// Creates the roomconstruction speed up popup.
    /// </summary>
    /// <param name="mainText">Main text.</param>
    /// <param name="middleText">Middle text.</param>
    /// <param name="roomName">Room name.</param>
    /// <param name="roomId">Room identifier.</param>
    /// <param name="id">Identifier.</param>
    public void CreateRoomConstructionSpeedUpPopup(string mainText, string middleText, string roomName, string roomId, int id)
    {
        // The popup flag is set and the confirm sound played before the Dilithium check. Both
        // therefore happen even when the restricted-usage popup is shown instead.
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);

        // When Dilithium usage is off, LaunchDilithiumUsageRestrictedPopup is shown instead and
        // the method returns before anything is instantiated. m_ptrPopupdisplay and m_SroomId are
        // left untouched in that case.
        if(!UIController.GetSharedInstance().isDilithiumUsageOn)
        {
            LaunchDilithiumUsageRestrictedPopup();
            return;
        }


        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        // The scale is chosen by if/else rather than set then overwritten, but the result matches
        // the other methods: POPUP_SCALE_IPAD on 4:3 screens, POPUP_SCALE otherwise.
        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }
        else
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;



        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = mainText;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = middleText;

        // The room id is stored in m_SroomId before AssignSpeedUpEvents runs with the given id.
        // This method binds no buttons and registers no back-key action itself; that is left to
        // AssignSpeedUpEvents.
        m_SroomId = roomId;
        AssignSpeedUpEvents(id);
    }


    #endregion


    #region - Officer Recruit
    /// <summary>
    /// Builds a yes/no officer-recruit dialog the same way as the VIP dialogs, relying on the panel
    /// and anchor fields set earlier. Yes runs OnClickOfficerRecruitPopupOK; NO and the back key
    /// run OnClickOfficerRecruitPopupNo.
    /// </summary>
    public void CreateOfficerRecruitPopup(string mainText, string middleText)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1");
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty/lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok/lbl_OK").GetComponent<UILabel>().text = "YES";

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion").GetComponent<UILabel>().text = mainText;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_currentLevel").GetComponent<UILabel>().text = string.Empty;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/lbl_Expansion/lbl_toReachLevel").GetComponent<UILabel>().text = middleText;

        EventDelegate ok = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOfficerRecruitPopupOK");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok").GetComponent<UIButton>().onClick.Add(ok);

        EventDelegate noCallBack = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOfficerRecruitPopupNo");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty").GetComponent<UIButton>().onClick.Add(noCallBack);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(noCallBack);
    }

    #endregion
}
