/*
 * Builds the game's modal popups on a shared popup layer, one method per situation. Each method
 * instantiates a prefab from the asset bundle, parents it under the popup anchor, and sets its
 * scale and position, switching to the iPad scale when the camera is 4:3. It then fills labels by
 * walking fixed child names and binds NGUI button clicks to named handler methods on the
 * PopUpAction component of m_ptrPopupMenuPanel. It also passes one of those delegates to
 * UIController.AddDeviceBackbuttondelegate. Each call overwrites m_ptrPopupdisplay, or
 * m_ptrInitiateAssignmentPopup for assignments, so only the newest popup stays referenced. The
 * last four methods look up the panel and anchor in the scene themselves; the others need
 * m_ptrPopupMenu and m_ptrPopupMenuPanel already set.
 */
using UnityEngine;

public partial class PopUp : IEventListener
{
    /// <summary>
    /// Shows a yes/no popup on the PopupType1 prefab, with mainText as the heading and middleText
    /// as the body. YES calls OnClickOfficerSickPopupOK and NO calls OnClickOfficerSickPopupNo. The
    /// NO delegate is also passed to the back-button registration. Unlike the other methods here,
    /// it does not set g_PopupExists.
    /// </summary>
    public void CreateOfficerSickPopup(string mainText, string middleText)
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);

        // The `as` cast yields null if the loaded asset is not a GameObject. The next line would
        // then throw a NullReferenceException rather than an InvalidCastException.
        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1") as GameObject;
        // Setting Transform.parent keeps the world transform. Scale and position are therefore
        // assigned after reparenting, so they are interpreted relative to the popup anchor.
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        // On a 4:3 camera the default POPUP_SCALE set just above is replaced with
        // POPUP_SCALE_IPAD, so the later assignment wins.
        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        // The UIPanel depth decides where this popup is drawn among NGUI panels; a higher depth
        // draws on top.
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;

        // PopupType1 has two buttons, Btn_Empty and Btn_Ok, each with a child lbl_OK. Here
        // Btn_Empty becomes NO and Btn_Ok becomes YES. A renamed child in the prefab makes
        // FindChild return null, and the chained GetComponent then throws.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").FindChild("lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = "YES";


        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").GetComponent<UILabel>().text = mainText;
        // lbl_currentLevel is blanked with an empty string so text left in the prefab does not
        // show under the heading.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_currentLevel").GetComponent<UILabel>().text = "";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_toReachLevel").GetComponent<UILabel>().text = middleText;

        // EventDelegate binds by method name, so this string must match a method on PopUpAction.
        // Renaming that method breaks the binding without a compile error.
        EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOfficerSickPopupOK");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionOk);

        EventDelegate actionCancel = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOfficerSickPopupNo");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").GetComponent<UIButton>().onClick.Add(actionCancel);
        // The back-button registration gets the NO handler, so backing out behaves like declining.
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionCancel);
    }
    /// <summary>
    /// Builds the PopupTypeUnlockHolodeck popup with a title, message and cost label. The exact
    /// title decides whether it becomes a yes/no unlock prompt or a single-button notice.
    /// </summary>
    public void CreateHolodeckUnlockDilPopUp(string _title, string _message, string _cost)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupTypeUnlockHolodeck") as GameObject;
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        // This prefab uses POPUP2_POSITION, and no UIPanel depth is assigned here, unlike the
        // PopupType1 methods.
        m_ptrPopupdisplay.transform.localPosition = Const.POPUP2_POSITION;

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").GetComponent<UILabel>().text = _title;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_toReachLevel").GetComponent<UILabel>().text = _message;
        // The cost text goes into lbl_Commd, which is nested under tex_Commd inside lbl_Expansion.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("tex_Commd").FindChild("lbl_Commd").GetComponent<UILabel>().text = _cost;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").FindChild("lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = "YES";

        // The match is an exact, case-sensitive string comparison. "UNLOCK HOLODECK" takes the
        // yes/no path, while "Unlock Holodeck" or any other title takes the OK-only path. A null
        // _title throws here.
        if (_title.Equals("UNLOCK HOLODECK"))
        {
            // actionOk (OnClickOKpopup) is attached to Btn_Empty, labelled NO, and actionCancel
            // (OnClickHolodeckunlockDilYes) to Btn_Ok, labelled YES. The variable names do not
            // follow the labels.
            EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOKpopup");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").GetComponent<UIButton>().onClick.Add(actionOk);
            EventDelegate actionCancel = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickHolodeckunlockDilYes");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionCancel);
            // Back is bound to OnClickOKpopup, the same handler as the NO button.
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionOk);
        }
        else
        {
            // In the notice form the NO label is blanked and Btn_Ok is relabelled OK. Btn_Empty is
            // left in place but gets no click handler in this branch.
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").FindChild("lbl_OK").GetComponent<UILabel>().text ="";
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = "OK";
            EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickDilithiumUsagePopupOk");
            m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionOk);
            // Back and OK both run OnClickDilithiumUsagePopupOk.
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionOk);
        }
    }
    /// <summary>
    /// Builds the PopupType3Options popup from caller-supplied texts and delegates: okAction goes
    /// on Btn_Cancel, option1Action on Btn_Like and option2Action on Btn_Ok. No 4:3 scale override
    /// or panel depth is applied, and the title argument is not written to any label.
    /// </summary>
    public void CreateThreeOptionsPopup(string title, string message, EventDelegate okAction, EventDelegate option1Action, EventDelegate option2Action, string okText, string action1Text, string action2Text)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType3Options") as GameObject;
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;

        // The message goes into lbl_currentLevel, which sits under a DraggablePanel in this
        // prefab.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("DraggablePanel").FindChild("lbl_currentLevel").GetComponent<UILabel>().text = message;

        // Each button's label is read through GetChild(0), so the label must remain the first
        // child of the button in the prefab. Otherwise GetComponent returns null and the
        // assignment throws.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Cancel").GetChild(0).GetComponent<UILabel>().text = okText;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Cancel").GetComponent<UIButton>().onClick.Add(okAction);

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Like").GetChild(0).GetComponent<UILabel>().text = action1Text;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Like").GetComponent<UIButton>().onClick.Add(option1Action);

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetChild(0).GetComponent<UILabel>().text = action2Text;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(option2Action);

        // okAction, the delegate on Btn_Cancel, also answers the back button.
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(okAction);
    }
    /// <summary>
    /// Builds the PopupTypeHolodeck popup with three choices: cancel, like the game page, or pay
    /// the holodeck unlock cost in Dilithium.
    /// </summary>
    public void CreateHolodeckPopup()
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupTypeHolodeck") as GameObject;
        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;

        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;

        // The cost is read from RoomCostHelper at the time the popup is built. If it returned 50,
        // the text would start with "Unlock Holodeck with 50 Dilithium".
        string message = "Unlock Holodeck with " + RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost() + " Dilithium or by Connecting to Facebook and Liking the \"" + Const.GAME_NAME + "\" page.";

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_currentLevel").GetComponent<UILabel>().text = message;

        // The OK button shows only the cost number. It is fetched again here, so both reads must
        // agree for the label and message to match.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost().ToString();

        // Btn_Cancel runs OnClickOKpopup. The same delegate is passed to the back-button
        // registration at the end of the method.
        EventDelegate actionCancel = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickOKpopup");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Cancel").GetComponent<UIButton>().onClick.Add(actionCancel);

        EventDelegate actionLike = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickFBlike");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Like").GetComponent<UIButton>().onClick.Add(actionLike);

        // Btn_Ok runs OnClickHolodeckDilithiumPurchase.
        EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickHolodeckDilithiumPurchase");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionOk);

        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionCancel);
    }
    /// <summary>
    /// Builds the full-screen assignment popup. When isComplete is false it shows an assignment
    /// briefing with Cheat and Accept. When true it shows a completion summary with Share and
    /// Rewards, and stores the assignment's name, income and code on this instance.
    /// </summary>
    public void CreateAssignmentInitatePopup(string objective, string DescriptionText, string BottomDescriptionText, bool isComplete, Cost income, string Assgncode)
    {
        // In PvP mode the camera is reconfigured for the main game before anything is shown.
        if (MainDriver.m_bisPVP)
        {
            PVP_MainDriver.GetSharedInstance().SetCameraPropertiesWhileGoingMainGameFromPvP();
        }


        g_PopupExists = true;
        
        // Init runs before the prefab is created. Later lines read m_ptrPopupMenuPanel to bind
        // handlers, so it must be valid by then.
        Init();

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);
        // This uses a direct cast, unlike the `as` casts elsewhere. An asset of the wrong type
        // throws InvalidCastException here instead of causing a null reference later.
        m_ptrInitiateAssignmentPopup = (GameObject)Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/AssignmentInitiatePopup");

        // The popup is parented under UIController's m_ptrPopupMenu, not this class's
        // m_ptrPopupMenu field, and is kept in m_ptrInitiateAssignmentPopup rather than
        // m_ptrPopupdisplay.
        m_ptrInitiateAssignmentPopup.transform.parent = UIController.GetSharedInstance().m_ptrPopupMenu.transform;
        m_ptrInitiateAssignmentPopup.transform.localScale = new Vector3(.8f, .8f, .8f);

        // On iPad resolution the description blocks and the Left, Right and Top panels are
        // squashed to 0.8 vertical scale. The side panels are then moved to x = -768 and x = 766,
        // and the top panel to y = 360. FindChild accepts slash paths such as
        // "Center/DescriptionText".
        if (ScreenResolution.g_bIsiPadResolution)
        {
            m_ptrInitiateAssignmentPopup.transform.localPosition = new Vector3(0, 50f, 150f);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Center/DescriptionText").transform.localScale = new Vector3(1, .8f, 1);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Center/DescriptionData").transform.localScale = new Vector3(1, .8f, 1);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Bottom/DescriptionText").transform.localScale = new Vector3(1, .8f, 1);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Bottom/DescriptionData").transform.localScale = new Vector3(1, .8f, 1);

            m_ptrInitiateAssignmentPopup.transform.FindChild("Left").transform.localScale = new Vector3(1, .8f, 1);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").transform.localScale = new Vector3(1, .8f, 1);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Top").transform.localScale = new Vector3(1, .8f, 1);

            m_ptrInitiateAssignmentPopup.transform.FindChild("Left").transform.localPosition = new Vector3(-768, 0, 1);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").transform.localPosition = new Vector3(766, 0, 1);
            m_ptrInitiateAssignmentPopup.transform.FindChild("Top").transform.localPosition = new Vector3(0, 360, 1);

        }

        // The briefing keeps the prefab's button texts and fills the fixed headings DESCRIPTION
        // and REQUIREMENTS.
        if (!isComplete)
        {
            m_ptrInitiateAssignmentPopup.transform.FindChild("Top").FindChild("Text_Title").GetComponent<UILabel>().text = objective;
            m_ptrInitiateAssignmentPopup.transform.FindChild("Center").FindChild("DescriptionText").GetComponent<UILabel>().text = "DESCRIPTION";
            m_ptrInitiateAssignmentPopup.transform.FindChild("Center").FindChild("DescriptionData").GetComponent<UILabel>().text = DescriptionText;

            m_ptrInitiateAssignmentPopup.transform.FindChild("Bottom").FindChild("DescriptionText").GetComponent<UILabel>().text = "REQUIREMENTS";
            m_ptrInitiateAssignmentPopup.transform.FindChild("Bottom").FindChild("DescriptionData").GetComponent<UILabel>().text = BottomDescriptionText;

            // The Cheat button gets its own delegate inline, and it is never passed to the
            // back-button registration.
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Cheat").GetComponent<UIButton>().onClick.Add(new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickAssignmentInitiateCheat"));
            EventDelegate actionAccept = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickAssignmentInitiateAccept");
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Accept").GetComponent<UIButton>().onClick.Add(actionAccept);
            // Back is bound to accepting the assignment.
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionAccept);

        }

        else
        {
            m_ptrInitiateAssignmentPopup.transform.FindChild("Top").FindChild("Text_Title").GetComponent<UILabel>().text = "ASSIGNMENT COMPLETE";
            // In the completion form the objective moves into the Center heading, and the title
            // becomes the fixed "ASSIGNMENT COMPLETE".
            m_ptrInitiateAssignmentPopup.transform.FindChild("Center").FindChild("DescriptionText").GetComponent<UILabel>().text = objective;
            m_ptrInitiateAssignmentPopup.transform.FindChild("Center").FindChild("DescriptionData").GetComponent<UILabel>().text = DescriptionText;

            // The bottom block is blanked because a completed assignment has no requirements to
            // show.
            m_ptrInitiateAssignmentPopup.transform.FindChild("Bottom").FindChild("DescriptionText").GetComponent<UILabel>().text = "";
            m_ptrInitiateAssignmentPopup.transform.FindChild("Bottom").FindChild("DescriptionData").GetComponent<UILabel>().text = "";

            // The same two buttons are relabelled SHARE and REWARDS with font size 36. Only the
            // handlers added in this branch are attached, because a new instance gets one branch
            // or the other.
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Cheat").FindChild("Text_Cheat").GetComponent<UILabel>().text = "SHARE";
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Cheat").FindChild("Text_Cheat").GetComponent<UILabel>().fontSize = 36;

            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Accept").FindChild("Text_Enagage").GetComponent<UILabel>().text = "REWARDS";
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Accept").FindChild("Text_Enagage").GetComponent<UILabel>().fontSize = 36;
            // While the ship tutorial runs, disabling the Share button's BoxCollider stops it from
            // receiving clicks; its handler is still attached.
            if (MainDriver.g_bIsShipTutorialRunning)
                m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Cheat").GetComponent<BoxCollider>().enabled = false;
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Cheat").GetComponent<UIButton>().onClick.Add(
            new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickAssignmentInitiateShare"));
            EventDelegate actionRewards = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickAssignmentInitiateRewards");
            m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Accept").GetComponent<UIButton>().onClick.Add(actionRewards);

            // The objective, income and code are kept in fields of this instance so they outlive
            // this call. This method does not read them back.
            assignmentName = objective;
            assignmentIncome = income;
            AssignCode = Assgncode;
            // Back is bound to collecting rewards.
            UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionRewards);
            if (MainDriver.g_bIsShipTutorialRunning)
                m_ptrInitiateAssignmentPopup.transform.FindChild("Right").FindChild("btn_Cheat").collider.enabled = false;
            // The PvP assignment count is refreshed only when PVPAssignmentsAction.isPvPAssignment
            // is set.
            if (PVPAssignmentsAction.isPvPAssignment)
            {
                PVP_UIController.GetSharedInstance().UpdateAssignmentsCount();
            }

            // The arena button badge shows how many PvP assignments are not yet completed. If the
            // list holds 5 entries and 2 are completed, the label reads "3". This line runs for
            // every completed assignment, whether PvP or not.
            UIController.GetSharedInstance().m_ptrArenaButton.transform.FindChild("Count").FindChild("Label").GetComponent<UILabel>().text = PVP_MainDriver.m_pszPvPAssignments.FindAll(x => x.isCompleted == false).Count.ToString();

        }



    }
    /// <summary>
    /// Shows a single-OK notice that Dilithium spending is turned off.
    /// </summary>
    public void LaunchDilithiumUsageRestrictedPopup()
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1") as GameObject;
        // The panel and its "Anchor - Center" child are looked up from the GameUI object on every
        // call, so this method works without prior setup of those fields. GameObject.Find returns
        // null if GameUI is missing or inactive, and the chained call then throws. The lookup
        // overwrites the shared fields that the earlier methods depend on.
        m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
        m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;

        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
        if (checkIfCameraAspectRation4By3())
        {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        // The popup is placed at the popupDepth draw order, like the other PopupType1 popups.
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = "OK";

        // ToUpper on a literal produces the all-caps heading; the body text below keeps its mixed
        // case.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").GetComponent<UILabel>().text = "dilithium usage restricted".ToUpper();
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_currentLevel").GetComponent<UILabel>().text = "";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_toReachLevel").GetComponent<UILabel>().text = "Please enable the Dilithium usage in Menu --> Settings";

        // OK and back both run OnClickDilithiumUsagePopupOk.
        EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickDilithiumUsagePopupOk");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionOk);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionOk);
    }

    /// <summary>
    /// Asks for confirmation before a screenshot is deleted, using the PopupType1 yes/no layout.
    /// </summary>
    public void LaunchScreenShotDeletionConfirmation()
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1") as GameObject;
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

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").FindChild("lbl_OK").GetComponent<UILabel>().text = "NO";
        // The YES label here is "Yes" in mixed case, unlike the all-caps YES in the other popups.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = "Yes";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").GetComponent<UILabel>().text = "warning".ToUpper();
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_currentLevel").GetComponent<UILabel>().text = "";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_toReachLevel").GetComponent<UILabel>().text = "Do you want to delete this image?";

        // actionOk is attached to Btn_Empty, labelled NO, and runs
        // OnClickScreenShotDeletionPopupNo. The back-button registration at the end uses the same
        // delegate, so backing out keeps the image.
        EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickScreenShotDeletionPopupNo");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").GetComponent<UIButton>().onClick.Add(actionOk);

        // actionCancel is attached to Btn_Ok, labelled Yes, and runs the deletion handler.
        EventDelegate actionCancel = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickScreenShotDeletionPopupYes");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionCancel);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionOk);
    }
    /// <summary>
    /// Tells the player a quick task cannot run because the named room type is not available.
    /// roomName is placed at the start of the body text.
    /// </summary>
    public void LaunchQuickTaskRoomUnavailablePopup(string roomName)
    {
        g_PopupExists = true;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1, false, 1, -1);

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1") as GameObject;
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

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = "OK";

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").GetComponent<UILabel>().text = "Cannot Complete Quick Task".ToUpper();
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_currentLevel").GetComponent<UILabel>().text = "";
        // The explicit "\n" forces a line break before "available." regardless of how the label
        // would wrap.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_toReachLevel").GetComponent<UILabel>().text =
                roomName + " rooms are either busy/damaged/ready to collect/assigned crew is sick. Please try once they are" + "\n" + "available.";

        // This reuses the same OK handler as the Dilithium-restricted notice, for both the OK
        // button and back.
        EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickDilithiumUsagePopupOk");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionOk);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionOk);
    }
    /// <summary>
    /// Asks whether a captured photo should be saved to the gallery. It sets
    /// g_bScreenShopPopupCreated in addition to g_PopupExists, and plays no confirm sound.
    /// </summary>
    public void CreateSnapShotSaveConfirmationPopUp()
    {
        g_PopupExists = true;
        g_bScreenShopPopupCreated = true;

        m_ptrPopupdisplay = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/PopupType1") as GameObject;
        m_ptrPopupMenuPanel = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/PopUpPanel").gameObject;
        // The instance is renamed "Confirmation PopUp", so it can be found by that name in the
        // hierarchy.
        m_ptrPopupdisplay.name = "Confirmation PopUp";
        m_ptrPopupMenu = m_ptrPopupMenuPanel.transform.FindChild("Anchor - Center").gameObject;

        m_ptrPopupdisplay.transform.parent = m_ptrPopupMenu.transform;
        m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE;
        if (checkIfCameraAspectRation4By3()) {
            m_ptrPopupdisplay.transform.localScale = Const.POPUP_SCALE_IPAD;
        }

        m_ptrPopupdisplay.transform.localPosition = Const.POPUP1_POSITION;
        m_ptrPopupdisplay.GetComponent<UIPanel>().depth = popupDepth;

        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").GetComponent<UILabel>().text = "Captured Photo";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_toReachLevel").GetComponent<UILabel>().text = "Do you want to save this image to the ship's gallery?";
        // lbl_currentLevel is hidden by disabling its UILabel component, rather than by blanking
        // its text as the other methods do.
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("lbl_Expansion").FindChild("lbl_currentLevel").GetComponent<UILabel>().enabled = false;
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").FindChild("lbl_OK").GetComponent<UILabel>().text = "NO";
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").FindChild("lbl_OK").GetComponent<UILabel>().text = "YES";

        // actionOk is attached to the NO button and runs OnClickScreenShotPopupNo. It is also the
        // delegate given to the back-button registration, so backing out does not save.
        EventDelegate actionOk = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickScreenShotPopupNo");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Empty").GetComponent<UIButton>().onClick.Add(actionOk);

        // actionCancel is attached to the YES button and runs OnClickScreenShotPopupYes.
        EventDelegate actionCancel = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickScreenShotPopupYes");
        m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center").FindChild("Btn_Ok").GetComponent<UIButton>().onClick.Add(actionCancel);
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(actionOk);
    }
}
