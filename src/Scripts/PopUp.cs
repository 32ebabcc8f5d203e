/*
 * Part of PopUp that reacts to events from the shared EventHandler. Event_Handler_Callback maps
 * each popup button or state event to a cleanup. The cleanup usually destroys the current popup
 * display and clears g_PopupExists. Depending on the event, it also restores the device
 * back-button handler for the current UI state and re-enables map drag and zoom. Some cases chain
 * more work: the holodeck unlock cost check, social login or sharing, or a 0.3-second timer whose
 * EVENT_TIMER_DESTROYED re-enables scroll colliders. AssignSpeedUpEvents wires a speed-up popup's
 * two buttons to PopUpAction methods by name. Destroy unregisters events and detaches this
 * instance from the UI controller.
 */
using System;
using UnityEngine;

public partial class PopUp : IEventListener
{
    /// <summary>
    /// Members after POPUP_CONSTRUCTING are numbered implicitly, so each one's int value depends on
    /// its position. These ints are what CreateOKpopups receives and what AssignSpeedUpEvents
    /// switches on. For example, POPUP_INSTANT_HEAL is 12 and matches case 12. Inserting a member
    /// shifts every later number.
    /// </summary>
    public enum POPUP_ID : int
    {
		POPUP_NONE = -1,
        POPUP_CONSTRUCTING = 0,
        POPUP_TRAINING, // 1
        POPUP_UPGRADING, // 2

        POPUP_EXPLORATION, // 3
        POPUP_REPAIRING, // 4
        POPUP_PURCHASEOFFICERS, // 5

        POPUP_PURCHASE_GALAXY_SHIPHULL, // 6
        POPUP_WRATHOFKHAN, // 7
        POPUP_NEXTGENERATION_UNIFORM, // 8

        POPUP_SERIESPACK_PURCHASE,//9
        POPUP_FREECREW_REQUIRED,//10

        POPUP_ROOMS_MAXLIMIT,//11
        POPUP_INSTANT_HEAL,//12
        POPUP_INSTANT_HEAL_OFFICERS,//13
        POPUP_HOLODECKCOMFIRMATION,//14
        POPUP_ROOMLOCKED,//15
        POPUP_HOLODECKPOPUP,//16
        POPUP_HEALCREWPOPUP,//17
        POPUP_WORKSCHEDULE_STOP,//18
        POPUP_COMINGSOON,//19
		POPUP_UNLOCKSIN_NEXTEXPANSION,//20
		POPUP_INMISSION_OFFICER,//21
		POPUP_OFFICER_SICK,//22
		POPUP_EXPAND_SHIPAREA_FOR_NOTILES,//23
		POPUP_REPAIR_CONFIRMATION,//24
		POPUP_OFFICER_ON_THE_WAY,//25
        POPUP_INSUFFICIENT_RESOURCES,//26
        POPUP_INSUFFICIENT_DILITHIUM,//27
        POPUP_HOLODECK_ACCEPT,//28
        POPUP_INSUFFICIENT_HOLODECK_RESOURCES,//29
        POPUP_INSUFFICIENT_ROOM_STORE_RESOURCES,//30
        POPUP_INSUFFICIENT_DILITHIUM_FOR_HOLODECK,//31
        POPUP_COMPLETED_NODE_TAP,//32
        POPUP_ROOMCANNOT_BE_MOVED,//33
        POPUP_BOOST6H_CONFIRMATION,//34
        POPUP_FULLY_TRAINED,//35
        POPUP_START_TRAINING//36

    }

    /// <summary>
    /// The data argument is read only for EVENT_TIMER_DESTROYED. Events not listed fall through the
    /// switch with no effect.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            // Drag and zoom come back only when no away mission is current, so the map stays
            // locked during one.
            case EventId.EVENT_POPUPPANEL_CLICKOK:
                {
                    DestroyPopup();
                    if (AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null)
                    {
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
                    }
                }
                break;
            case EventId.EVENT_POPUP_SHOW:
                break;
            case EventId.EVENT_UNLOCKHOLODECK_WITHDILITHIUM:
                {
                    // Hands the device back button back to the current screen's own delegate
                    // before removing the holodeck popup, so hardware back no longer targets a
                    // popup that is gone.
                    UIController.GetSharedInstance().AddDeviceBackbuttondelegate(UIController.GetSharedInstance().GetCurrentDelegateState(UIController.GetSharedInstance().GetCurrentUIState()));
                    // The lookup relies on the "(Clone)" suffix Unity appends to instantiated
                    // prefab names. Renaming the prefab makes FindChild return null, and the popup
                    // stays.
                    if (m_ptrPopupMenu.transform.FindChild("PopupTypeHolodeck(Clone)") != null)
                        UnityEngine.Object.Destroy((m_ptrPopupMenu.transform.FindChild("PopupTypeHolodeck(Clone)")).gameObject);

                    g_PopupExists = false;
                }
                break;

            case EventId.EVENT_DILITHIUM_ROLL_BACK:
                {
                    // On a dilithium roll-back, removes the assignment initiate popup and also
                    // hides the assignments panel, returning the player to the screen beneath.
                    if (m_ptrPopupMenu.transform.FindChild("AssignmentInitiatePopup(Clone)") != null)
                        UnityEngine.Object.Destroy((m_ptrPopupMenu.transform.FindChild("AssignmentInitiatePopup(Clone)")).gameObject);

                    if (UIController.GetSharedInstance().m_ptrAssignmentsPanel.activeSelf)
                        UIController.GetSharedInstance().m_ptrAssignmentsPanel.gameObject.SetActive(false);

                    g_PopupExists = false;
                }
                break;

            case EventId.EVENT_INITIATE_ASSIGNMENT_CHEATCLICK:
            case EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK:
            case EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY:
                {
                	// Unlike the roll-back case above, this checks m_ptrPopupMenu for null before
                	// searching it. The flag is cleared either way.
                	if(m_ptrPopupMenu != null && m_ptrPopupMenu.transform.FindChild("AssignmentInitiatePopup(Clone)") != null)
                    	UnityEngine.Object.Destroy((m_ptrPopupMenu.transform.FindChild("AssignmentInitiatePopup(Clone)")).gameObject);
                    
                    g_PopupExists = false;
                }
                break;
            case EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES:
            case EventId.EVENT_HEALCREWPOPUP_CLICKNO:
            case EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_NO:
            case EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_YES:
            case EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_NO:
            case EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES:
            case EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES:
            case EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKNO:
            case EventId.EVENT_WRATHOFKHAN_PURCHASEPOPUP_CLICKYES:
            case EventId.EVENT_NEXTGENERATION_PURCHASEPOPUP_CLICKYES:
            case EventId.EVENT_SERIESPACKPURCHASE_CLICKYES:
            case EventId.EVENT_WORKSCHEDULEPOPUP_CLICKYES:
            case EventId.EVENT_INSUFFICIENT_DILITHIUM_OK:
            case EventId.EVENT_INITIATE_MAPEXPANSION:
            case EventId.EVENT_DESTROY_POPUP:
            case EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP:
            case EventId.EVENT_BOOST_ONCLICK:
            case EventId.EVENT_SCREENSHOT_SAVE_YES:
            case EventId.EVENT_SCREENSHOT_SAVE_NO:
            case EventId.EVENT_SCREENSHOT_DELETE_YES:
            case EventId.EVENT_SCREENSHOT_DELETE_NO:
            case EventId.EVENT_PACK_PURCHASE_POPUPCLICKYES:
            case EventId.EVENT_PACK_PURCHASE_POPUPCLICKNO:
            case EventId.EVENT_ROOMREPAIRING_SPEEDUP:
            case EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP:
            case EventId.EVENT_ROOMTRAINING_SPEEPUP:
            case EventId.EVENT_ROOMUPGRADATION_SPEEDUP:
            case EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKYES:
            case EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKNO:
            case EventId.EVENT_INSTANTHEAL_CLICKYES:
            case EventId.EVENT_INITIATE_ROOMREPAIR:
            {
                    // Every event in this group ends the same way: the popup closes and drag and
                    // zoom are re-enabled unconditionally, without the away-mission check used for
                    // the OK click.
                    DestroyPopup();
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
                }

                break;
            case EventId.EVENT_FACEBOOK_POPUP_NO:
            case EventId.EVENT_TWITTER_POP_NO:
            case EventId.EVENT_NO_NETWORK:
            case EventId.EVENT_DEFAULT_POPUP_OK:
            case  EventId.EVENT_QUIT_GAME_POPUP_YES:
            case EventId.EVENT_FB_LIKE_POPUP_OK:
                {
                    // These alert and cancel events also restore the screen's back-button handler
                    // before closing the popup.
                    UIController.GetSharedInstance().AddDeviceBackbuttondelegate(UIController.GetSharedInstance().GetCurrentDelegateState(UIController.GetSharedInstance().GetCurrentUIState()));
                    DestroyPopup();
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
                }

                break;
            case EventId.EVENT_TWITTER_POPUP_YES:
                {
                    DestroyPopup();
                    // The popup is closed first, so with no network the native OK alert replaces
                    // it rather than stacking on it.
                    if (!Utility.isInternetAvailable())
                    {
                        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                        UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok", string.Empty);
                    }
                    else
                    {
                        string postmessage = "Hey! I just played Star Trek Trexels " + Const.APP_STORE_LINK;
                        postmessage = "Hey! I just played Star Trek Trexels " + Const.PLAY_STORE_LINK;
       
                        // The message is fixed text followed by a store link constant, posted
                        // through ST_Twitter.
                        ST_Twitter.getInstance().postMessage(postmessage);
                    }
                }

                break;
            case EventId.EVENT_FACEBOOK_POPUP_YES:
                {
                    DestroyPopup();
                    // Only the map screen gets drag and zoom back. Other screens keep their
                    // current input state.
                    if(UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.MapScreen)
                       EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);

                    // When the popup came from the Facebook button, a login runs if online;
                    // otherwise the no-network alert is shown. On the share path, sharing is
                    // triggered only when online, and offline it ends with no alert.
                    if (MenuSocialScreen.GetIsFromFacebookButton())
                    {
                        if(Utility.isInternetAvailable())
                        ST_FB.getInstance().login();
                        else
                        {
                            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                            UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok", string.Empty);
                        }
                        
                    }
                    else if(!(MenuSocialScreen.GetIsFromFacebookButton()) && Utility.isInternetAvailable())
                    {
                        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_SHARE_IMAGE); 
                    }
                }
                break;
            case EventId.EVENT_QUIT_GAME_POPUP_NO:
            case EventId.EVENT_ABORT_CHALLENGE_POPUP_YES:
            case EventId.EVENT_ABORT_CHALLENGE_POPUP_NO:
            case EventId.EVENT_START_TRAINING_NO:
                {
                    // These cases only close the popup. The back-button handler and drag and zoom
                    // are left as they are.
                    DestroyPopup();
                }
                break;
            case EventId.EVENT_START_TRAINING_YES:
                break;
            case EventId.EVENT_TUTORIAL_ALERT_POPUP_YES:
            case EventId.EVENT_TUTORIAL_ALERT_POPUP_NO:
                {
                    // The tutorial popup is a separate object from m_ptrPopupdisplay, so
                    // DestroyPopup would not remove it. Its back-button flag is cleared too.
                    UnityEngine.Object.Destroy(m_ptrTutorialPopUpDisplay);
                    g_PopupExists = false;
                    g_BackBtnTutorialPopupExists = false;
                }
                break;
            case EventId.EVENT_VIP_PURCHASE_POPUPPANEL_CLICK_NO:
            case EventId.EVENT_LESS_DILITHIUM_POPUP_FOR_OFFICERS:
            case EventId.EVENT_UNLOCK_SECTOR_YES:
            case EventId.EVENT_UNLOCK_SECTOR_NO:
            case EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_YES:
            case EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_NO:
            case EventId.EVENT_HOLODECK_SELECT_CHALLENGEPOPUP_OK:
            case EventId.EVENT_HOLODECK_CHALLENGE_INSUFFICIENT_RESOURCEPOPUP_OK:
                {
                    DestroyPopup();
                    break;
                }
            case EventId.EVENT_HOLODECK_FB_LIKE:
                {
                    // Restores the screen's back handler and closes the popup. It then raises the
                    // like event and disables the exploration, free-crew and assignments buttons,
                    // in that order.
                    UIController.GetSharedInstance().AddDeviceBackbuttondelegate(UIController.GetSharedInstance().GetCurrentDelegateState(UIController.GetSharedInstance().GetCurrentUIState()));
                    DestroyPopup();
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_LIKE);
                    UIController.GetSharedInstance().EnableExplorationFreeCrewAssignmentsButtons(false);
                    break;
                }
            case EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKNO:
            case EventId.EVENT_ROOM_CONSTRUCTION_SPEEDUPPOPUP_CLICKNO:
            case EventId.EVENT_OKPOPUP_CLICKOK:
                DestroyPopup();
                // Stores a 0.3-second timer in m_Itimer. When EVENT_TIMER_DESTROYED later arrives
                // with this timer as its data, the scroll colliders are turned back on.
                m_Itimer = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null);
                if (AwayMissionControl.SharedInstance().GetCurrentAwayMission() == null)
                {
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
                }
                break;
            case EventId.EVENT_UNLOCKHOLODECK_CLICKYES:
                {
                    // Does nothing unless a popup display is present, so a repeated click after it
                    // is gone triggers no cost check.
                    if (m_ptrPopupdisplay != null)
                    {
                        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(UIController.GetSharedInstance().GetCurrentDelegateState(UIController.GetSharedInstance().GetCurrentUIState()));
                        DestroyPopup();
                        m_Itimer = TimerController.SharedInstance().AddTimer(0.3f, Const.NOTIFICATION_TYPE.NONE, null);
                        int cost = RoomCostHelper.GetSharedInstance().GetHolodeckUnlockCost();
                        // The unlock is blocked only when the player both lacks enough dilithium
                        // and has not liked the page; either condition alone lets it proceed.
                        // Example: cost 50 and dilithium 30 with no like opens popup 31. The same
                        // numbers with a like go straight to the after-cost-check event.
                        if (cost > HUDdisplay.g_iDilithium && !ST_FB.getInstance().CheckLike())
                        {
                            // Records whether the request came from the room store or from room
                            // info. If both flags are set, room info wins because it is checked
                            // second.
                            if (UIController.GetSharedInstance().isRoomStore || UIController.GetSharedInstance().isRoomInfo)
                            {
                                UIController.GetSharedInstance().isFromHolodeckPopUp = true;
                                if (UIController.GetSharedInstance().isRoomStore)
                                {
                                    UIController.GetSharedInstance().isFromRoomStore = true;
                                    UIController.GetSharedInstance().isFromRoomInfo = false;
                                }

                                if (UIController.GetSharedInstance().isRoomInfo)
                                {
                                    UIController.GetSharedInstance().isFromRoomStore = false;
                                    UIController.GetSharedInstance().isFromRoomInfo = true;
                                }
                            }
                            CreateOKpopups((int)POPUP_ID.POPUP_INSUFFICIENT_DILITHIUM_FOR_HOLODECK, 0);
                        }
                        else
                        {
                            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCKHOLODECK_AFTERCOSTCHECK);
                        }
                        
                    }

                }
                break;
            case EventId.EVENT_TIMER_DESTROYED:
                {
                    // Compares references, so only the timer this class created matches and other
                    // timers' events are ignored. Because of the && short-circuit, the cast of
                    // data runs only when m_Itimer is set.
                    if (m_Itimer != null && (object)(Timer)data == (object)m_Itimer)
                    {
                        // Clearing m_Itimer afterwards means a later event for the same timer does
                        // nothing.
                        UIController.EnableScrollColliders(true);
                        m_Itimer = null;
                    }

                }
                break;
            case EventId.EVENT_CONVERT_REWARD_YES:
                {
                    // The popup is closed before the success popup is requested, so the two never
                    // show together.
                    DestroyPopup();
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CREATE_RESOURCE_CONVERSION_SUCCESS_POPUP);
                }
                break;
            case EventId.EVENT_CONVERT_REWARD_NO:
                {
                    // Declining plays the confirm sound, calls ConvertDilithium(false), and then
                    // closes the popup.
                    SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
                    HUDdisplay.ConvertDilithium(false);                    
                    DestroyPopup();
                }
                break;
            case EventId.EVENT_DILITHIUM_USAGE_RESTRICTED:
                {
                    LaunchDilithiumUsageRestrictedPopup();
                }
                break;
        }
    }
	
	/// <summary>
	/// Unregisters this listener and clears the shared flag. It clears the controller's popup
	/// reference only if it still points to this instance, so a newer PopUp that took its place is
	/// not detached.
	/// </summary>
	public void Destroy ()
	{
		UnRegisterEvents();
        g_PopupExists = false;
		if (UIController.GetSharedInstance().m_ptrIpopUp == this) UIController.GetSharedInstance().m_ptrIpopUp = null;
	}
	

    /// <summary>
    /// Removes the initiate popup object directly. Unlike DestroyPopup, it plays the close sound
    /// and clears the flag even if that object is already null.
    /// </summary>
    public void DestroyAssignmentInitiatePopup()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
        UnityEngine.Object.Destroy(m_ptrInitiateAssignmentPopup);
        g_PopupExists = false;
    }

    /// <summary>
    /// With no popup display, this is a no-op: no sound plays and g_PopupExists is left unchanged.
    /// Unity's Destroy completes at the end of the frame, so until then m_ptrPopupdisplay still
    /// compares non-null.
    /// </summary>
    public void DestroyPopup()
    {
        if (m_ptrPopupdisplay != null)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
            UnityEngine.Object.Destroy(m_ptrPopupdisplay);
            g_PopupExists = false;
        }
    }

    /// <summary>
    /// The id is a POPUP_ID value. Only 0 to 5, 12, 13 and 17 are handled; any other id wires
    /// nothing. For each handled id, the "Btn_Ok" child gets the yes handler and "Btn_Empty" gets
    /// the no handler. The no handler is also registered as the device back-button delegate, so
    /// hardware back acts as No. Handlers are added, not replaced, so wiring the same display twice
    /// runs each one twice.
    /// </summary>
    private void AssignSpeedUpEvents(int id)
    {
        switch (id)
        {
            case 0:
                EventDelegate okConstructSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSpeedUppopUpyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okConstructSpeedPopupDelegate); //Event triggered when yes in popup is done

                EventDelegate cancelConstructSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSpeedUppopUpNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelConstructSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelConstructSpeedPopupDelegate);
                break;
            case 1:
                EventDelegate okTrainingSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickTrainingSpeedUppopUpyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okTrainingSpeedPopupDelegate); //Event triggered when yes in popup is done

                EventDelegate cancelTrainingSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSpeedUppopUpNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelTrainingSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelTrainingSpeedPopupDelegate);
                break;
            case 2:
                // Only the upgrading case calls DisableCollidersforTiles(true) before wiring its
                // buttons.
                UIController.GetSharedInstance().DisableCollidersforTiles(true);
                EventDelegate okUpgradingSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickUpgradingSpeedUppopUpyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okUpgradingSpeedPopupDelegate); //Event triggered when yes in popup is done

                EventDelegate cancelUpgradingSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSpeedUppopUpNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelUpgradingSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelUpgradingSpeedPopupDelegate);
                break;
            case 3:
                EventDelegate okExplorationSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickExplorationSpeedUppopUpyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okExplorationSpeedPopupDelegate); //Event triggered when yes in popup is done

                EventDelegate cancelExplorationSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickExplorationSpeedUppopUpNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelExplorationSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelExplorationSpeedPopupDelegate);
                break;
            case 12:
                EventDelegate okInstantHealSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickInstantHealyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okInstantHealSpeedPopupDelegate); //Event triggered when yes in popup is done

                EventDelegate cancelInstantHealSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSpeedUppopUpNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelInstantHealSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelInstantHealSpeedPopupDelegate);
                break;
            case 13://INSTANT HEAL OFFICERS
                EventDelegate okInstantHealOfficerSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickInstantHealOfficerYes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okInstantHealOfficerSpeedPopupDelegate); //Event triggered when yes in popup is done

                // Officer instant heal is one of the cases with its own No handler instead of the
                // shared OnClickSpeedUppopUpNo.
                EventDelegate cancelInstantHealOfficerSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickInstantHealOfficerNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelInstantHealOfficerSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelInstantHealOfficerSpeedPopupDelegate);
                break;

            // Case order has no effect in a switch, so 4 listed after 13 behaves the same as in
            // numeric order.
            case 4:
                EventDelegate okRepairingSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickRepairingSpeedUppopUpyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okRepairingSpeedPopupDelegate); //Event triggered when yes in popup is done

                EventDelegate cancelRepairingSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickSpeedUppopUpNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelRepairingSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelRepairingSpeedPopupDelegate);
                break;
            case 5:
                EventDelegate okPurchaseOfficerSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseSpeedUppopUpyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okPurchaseOfficerSpeedPopupDelegate); //Event triggered when yes in popup is done

                // Officer purchase also has its own No handler.
                EventDelegate cancelPurchaseOfficerSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickPurchaseSpeedUppopUpno");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelPurchaseOfficerSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelPurchaseOfficerSpeedPopupDelegate);
                break;
            case 17:
                // The heal-crew popup, id 17, has dedicated handlers for both buttons.
                EventDelegate okHealCrewSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickHealCrewSpeedUpUppopUpyes");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Ok")).GetComponent<UIButton>().onClick.Add(okHealCrewSpeedPopupDelegate); //Event triggered when yes in popup is done

                EventDelegate cancelHealCrewSpeedPopupDelegate = new EventDelegate(m_ptrPopupMenuPanel.GetComponent<PopUpAction>(), "OnClickHealCrewSpeedUpUppopUpNo");
                (m_ptrPopupdisplay.transform.FindChild("InsufficientFund_Center/Btn_Empty")).GetComponent<UIButton>().onClick.Add(cancelHealCrewSpeedPopupDelegate); //Event triggered when no in popup is done
                UIController.GetSharedInstance().AddDeviceBackbuttondelegate(cancelHealCrewSpeedPopupDelegate);
                break;
        }
    }

    /// <summary>
    /// Only the iPad resolution flag counts as 4:3. Every other screen returns false, whatever its
    /// real aspect ratio.
    /// </summary>
    bool checkIfCameraAspectRation4By3()
    {
        if (ScreenResolution.g_bIsiPadResolution) //1024 * 768
        {
            return true;
        }

        return false;
    }
}
