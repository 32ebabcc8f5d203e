/*
 * Handles the buttons on the game's confirmation and info popups, with one public method per
 * button. Most handlers play the confirm sound and then turn the click into one or more events on
 * the shared EventHandler. Those events often carry a Hashtable whose keys (tile, roomId,
 * isDirect, code, dilithium) the listeners read back by name. Handlers that spend resources deduct
 * the price through HUDdisplay.ChangeCostValues, and several then log an analytics Hashtable. They
 * read shared singleton state, such as the clicked tile from Map, the selected officer story or
 * the current challenge, so that state has to be set before the matching popup button can be
 * pressed.
 */
using UnityEngine;
using System.Collections;

public class PopUpAction : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	//PopUp Button Actions

	public void OnClickWorkscheduleStopPopupYes()
	{
		// Confirming the stop hands the clicked room over to an upgrade: the room code is taken
		// from the tile's frame name and stored with the tile under the tile and roomId keys.
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		
		Hashtable paramTable = new Hashtable();
		Tile clickedTile = Map.GetClickedTile();
		string roomID;
		roomID = Map.GetRoomCodefromOTFrameName(clickedTile);
		paramTable.Add("tile",clickedTile);
		paramTable.Add("roomId",roomID);
		// Events are raised in this order: collect, then stop, both with the bare tile as payload,
		// then the popup-yes and upgrade-start events, which both receive the shared tile/roomId
		// table.
		EventHandler.SharedInstance ().TriggerEvent(EventId.EVENT_COLLECT_RESOURCES,clickedTile);
		EventHandler.SharedInstance ().TriggerEvent(EventId.EVENT_STOP_RESOURCES,clickedTile);
		EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_WORKSCHEDULEPOPUP_CLICKYES,paramTable);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INITATE_ROOMUPGRADE,paramTable);
		//Analytics
		Hashtable tableAnalytics =  new Hashtable();
		// The room code is looked up again for every analytics field. Dilithiumcost is a fixed "0"
		// because this method deducts nothing itself.
		tableAnalytics.Add("Item_code", Map.GetRoomCodefromOTFrameName(clickedTile));
		tableAnalytics.Add("Item_name", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomLabel);
		tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
		tableAnalytics.Add("Dilithiumcost", "0");
		tableAnalytics.Add("Room_level", clickedTile.getUpgradeLevel());
		tableAnalytics.Add("Category", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomCategoryCode);
		
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Room_Upgrade", tableAnalytics);
		tableAnalytics.Clear();
	}

	/// <summary>
	/// Passes only the clicked tile to the boost event; this handler plays no sound and deducts no
	/// cost.
	/// </summary>
	public void OnClickBoostConfirmationYes()
	{
		Hashtable paramTable = new Hashtable();
		paramTable.Add("tile",Map.GetClickedTile());
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_BOOST_ONCLICK,paramTable);
	}

	/// <summary>
	/// Reads the construction speed-up price from UIController as a string and deducts it through
	/// the fourth cost slot of ChangeCostValues, the slot every dilithium charge in this class
	/// uses. int.Parse throws on an empty or non-integer string, which would end the calling
	/// handler before its event and analytics steps.
	/// </summary>
	public void updateDilithiumCost()
	{
		int iExpandDilithium  = int.Parse(UIController.GetSharedInstance().GetDilithiumCnt());
		HUDdisplay.ChangeCostValues(false,0,0,0,iExpandDilithium,0,0);

	}

	/// <summary>
	/// Expansion pays the full current cost when the player confirms. Each Cost field is passed
	/// positionally as command, research, power and badges, and the expansion then starts with
	/// isDirect set to true.
	/// </summary>
	public void OnClickExpandYes()
	{ 		
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		Hashtable paramTable = new Hashtable();
		bool dilithiumPurchase = true;
		paramTable.Add("isDirect",dilithiumPurchase);
		// The price is read before the expansion event is raised. Expansionlevel is read after
		// that event, so it reflects whatever state the event's listeners leave behind.
		Cost expansionCost = MapExpansions.GetSharedInstance().GetCurrentCost ();
		HUDdisplay.ChangeCostValues(false,expansionCost.command,expansionCost.research,expansionCost.power,expansionCost.badges,0,0);
		EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_INITIATE_MAPEXPANSION,paramTable);
		// The expand achievement check passes UNKNOWN for both sub-type and currency, so only the
		// EXPAND type distinguishes it.
		AchievementManager.GetSharedInstance().CheckAchievements(Achievements.ACHIEVEMENT_TYPE.EXPAND, Achievements.ACHIEVEMENT_SUB_TYPE.UNKNOWN, Achievements.ACHIEVEMENT_CURRENCY_TYPE.UNKNOWN);
		Hashtable tableAnalytics = new Hashtable();
		tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
		tableAnalytics.Add("Expansion_level",MapExpansions.GetSharedInstance().Expansionlevel);
		// The badges amount deducted above is the one logged as Dilithium_Cost.
		tableAnalytics.Add("Dilithium_Cost", expansionCost.badges);
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Ship_Expansion_1",tableAnalytics);
		tableAnalytics.Clear();
		// Session files are zipped and uploaded on every confirmed expansion, after analytics has
		// been logged.
		SessionManager.SharedInstance().zipAndUploadFiles();
}

	/// <summary>
	/// The story is resumed before the price check, so it runs again whether or not the player can
	/// pay. The price comes from the story timer's remaining time, cast to int and converted by
	/// RoomCostHelper for the story dilithium type; for example, 90.9 seconds left is priced as 90
	/// seconds.
	/// </summary>
	public void OnClickOfficerStorySpeedUpYes()	//Triggered from popUp.cs
	{
		OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.ResumeStory();
		int dilithium = RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.GetStoryTimer().GetTimeRemaining(), Const.k_Dilithium_Type.kStory);
		// The dilithium is deducted and the timer destroyed only when the player holds enough of
		// it.
		if(HUDdisplay.DilithiumAvailable(dilithium))
		{
			HUDdisplay.ChangeCostValues(false,0,0,0,dilithium,0,0);
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED,OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.GetStoryTimer());

			Hashtable tableAnalytics = new Hashtable();
			tableAnalytics.Add("Item_code", OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.m_OfficerStoryInfo.code);
			tableAnalytics.Add("Story_name", OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.m_OfficerStoryInfo.label);
			tableAnalytics.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
			tableAnalytics.Add("Dilithiumcost", dilithium.ToString());	//speedup cost
			tableAnalytics.Add("Category", "oc101");
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Officer_Story_Speedup", tableAnalytics);

			// Touch comes back 0.1 seconds later through EnableTouch. Invoke finds the method by
			// its name string, so renaming EnableTouch breaks this call.
			Invoke("EnableTouch",0.1f);
		}
		else
		{
			// Without enough dilithium, the shared popup is pointed at the UI root object and
			// reinitialised before the insufficient-dilithium OK popup is created with no
			// follow-up action.
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)GlobalConstants.ESHOWOKPOPUP.INSUFFICIENT_DILITHIUM_POPUP, (int)GlobalConstants.EENSUREOKPOPUP.NONE);
		}
		// The panel-OK event is raised on both branches with isDirect false. The No handler below
		// sends true instead.
		Hashtable paramTable = new Hashtable();
		bool isdirect = false;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
	}

	/// <summary>
	/// Declining only resumes the paused story and closes the panel with isDirect true; nothing is
	/// charged.
	/// </summary>
	public void OnClickOfficerStorySpeedUpNo()		//Triggered from popUp.cs
	{
		OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.ResumeStory();
		Hashtable paramTable = new Hashtable();
		bool isdirect = true;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
	}

	/// <summary>
	/// Target of the delayed Invoke in OnClickOfficerStorySpeedUpYes; the event it raises has no
	/// payload.
	/// </summary>
	public void EnableTouch()
	{
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ENABLE_TOUCH);
	}

	/// <summary>
	/// Starting a repair deducts its cost here, before the repair event fires. The cost is priced
	/// from the room code and the tile's current upgrade level.
	/// </summary>
	public void OnClickRepairInitate()
	{
		Hashtable paramTable = new Hashtable();
		Tile clickedTile = Map.GetClickedTile();
		string roomID;
		roomID = Map.GetRoomCodefromOTFrameName(clickedTile);
		paramTable.Add("tile",clickedTile);
		paramTable.Add("roomId",roomID);

		Cost repairCost = RoomCostHelper.GetSharedInstance().GetCurrentRepairCost(roomID, clickedTile.getUpgradeLevel());
	
		//Analytics
		Hashtable tableAnalytics =  new Hashtable();
		// Unlike the upgrade and speed-up logs, this analytics table has no Room_level field.
		tableAnalytics.Add("Item_code", Map.GetRoomCodefromOTFrameName(clickedTile));
		tableAnalytics.Add("Item_name", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomLabel);
		tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
		tableAnalytics.Add("Dilithiumcost", "0");
		tableAnalytics.Add("Category", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomCategoryCode);
		
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Room_Repair", tableAnalytics);

		// Cost fields are passed to ChangeCostValues in the same positions as in OnClickExpandYes.
		HUDdisplay.ChangeCostValues(false, repairCost.command, repairCost.research, repairCost.power, repairCost.badges, 0,0);

		EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_INITIATE_ROOMREPAIR,paramTable);
	}

	/// <summary>
	/// Cancelling an expansion only closes the panel with isDirect true; no sound is played.
	/// </summary>
	public void OnClickExpandNo()
	{
		Hashtable paramTable = new Hashtable();
		bool isdirect = true;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
	}

	//instant heal for officers
	public void OnClickHealCrewSpeedUpUppopUpyes()
	{
        // Here the sound is gated on isSFXEnable and plays after the event, while most other
        // handlers call playSound unconditionally before raising their event.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SICKCREWPANEL_CLICKINDIVIDUALSPEEDUP);
		if(SoundManager.SharedInstance.isSFXEnable)
		{
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		}
	}

	/// <summary>
	/// The No button raises a separate event rather than the shared panel-OK event.
	/// </summary>
	public void OnClickHealCrewSpeedUpUppopUpNo()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HEALCREWPOPUP_CLICKNO);
	}

	/// <summary>
	/// The holodeck flag on UIController is set before the like event, so listeners of that event
	/// already see it as true.
	/// </summary>
	public void OnClickFBlike()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		UIController.GetSharedInstance().m_bIsFromHolodeckPopupLike=true;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HOLODECK_FB_LIKE);
	}

	/// <summary>
	/// The two holodeck unlock handlers raise different events: one starts the dilithium unlock and
	/// the other confirms it.
	/// </summary>
	public void OnClickHolodeckDilithiumPurchase()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCKHOLODECK_WITHDILITHIUM);
	}
	public void OnClickHolodeckunlockDilYes ()
	{        
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCKHOLODECK_CLICKYES);
	}

	/// <summary>
	/// Generic OK: closes the panel with isDirect true, the value the other direct-close handlers
	/// use.
	/// </summary>
	public void OnClickPopUpOK()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        Hashtable paramTable = new Hashtable();
		bool isdirect = true;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
	}
	
	/// <summary>
	/// The room id comes from PopUp's stored placement id, not from the clicked tile.
	/// </summary>
	public void OnClickRoomPlacePopupOK()
	{	
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		Hashtable paramTable = new Hashtable ();
		bool isdirect = true;
		string roomID = PopUp.GetRoomPlaceId ();
		paramTable.Add("isDirect",isdirect);
		paramTable.Add("roomId",roomID);
		// The two flags are cleared together whenever either is set, so the yes event always runs
		// with both isRoomStore and isRoomInfo false.
		if(UIController.GetSharedInstance().isRoomStore ||  UIController.GetSharedInstance().isRoomInfo )
		{
			UIController.GetSharedInstance().isRoomStore = false;
			UIController.GetSharedInstance().isRoomInfo = false;
		}
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKYES,paramTable);
	}

	/// <summary>
	/// Closes the panel with isDirect false, then raises the purchase event; this handler deducts
	/// nothing itself.
	/// </summary>
	public void OnClickVIPPurchasePopupOK()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		Hashtable paramTable = new Hashtable ();
		bool isdirect = false;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_VIP_PURCHASED);
	}

	/// <summary>
	/// Declining returns the UI to the VIP purchase state and re-enables the CDRP buttons. It then
	/// calls EnableExplorationFreeCrewAssignmentsButtons with false. OnClickVIPHirePopupNo repeats
	/// these steps exactly.
	/// </summary>
	public void OnClickVIPPurchasePopupNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_VIP_PURCHASE_POPUPPANEL_CLICK_NO);
		UIController.GetSharedInstance().SetState(UIController.EUIState.VIPPurchaseButtonClick);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ENABLE_CDRP_BUTTONS);
		UIController.GetSharedInstance().EnableExplorationFreeCrewAssignmentsButtons(false);
	}

	/// <summary>
	/// The recruit price comes from RecruitPanelInfo and is deducted before the popup closes and
	/// the recruit event fires.
	/// </summary>
	public void OnClickOfficerRecruitPopupOK()
	{	
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);		
		int imycurrentDilithium = RecruitPanelInfo.OfficerPurchaseCostValue();
		HUDdisplay.ChangeCostValues(false,0,0,0,imycurrentDilithium,0,0);
		Hashtable paramTable = new Hashtable ();
		bool isdirect = false;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_OFFICER_RECRUIT);
	}

	/// <summary>
	/// Raises the officer low-dilithium event and then re-enables the CDRP buttons.
	/// </summary>
	public void OnClickLessDilithiumPopUpForOfficers()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_LESS_DILITHIUM_POPUP_FOR_OFFICERS);
		EventHandler.SharedInstance ().TriggerEvent (EventId.EVENT_ENABLE_CDRP_BUTTONS);
	}

	/// <summary>
	/// Closing without recruiting puts the UI back into the recruit screen state after the panel-OK
	/// event.
	/// </summary>
	public void OnClickOfficerRecruitPopupNo()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		Hashtable paramTable = new Hashtable ();
		bool isdirect = false;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
		UIController.GetSharedInstance().SetState(UIController.EUIState.RecruitScreen);
	}

	/// <summary>
	/// Reuses OfficerPurchaseCostValue as the heal price, so healing costs the same amount as
	/// recruiting. The officer is healed before the panel closes, and the exit and click events are
	/// raised in that order.
	/// </summary>
	public void OnClickOfficerSickPopupOK()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		int imycurrentDilithium = RecruitPanelInfo.OfficerPurchaseCostValue();
		HUDdisplay.ChangeCostValues(false,0,0,0,imycurrentDilithium,0,0);
		RecruitPanelInfo.HealOfficer();
		Hashtable paramTable = new Hashtable ();
		bool isdirect = false;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_SICKOFFICERS_INFO_EXIT);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_SICKOFFICERS_CLICK);
	
	}

	/// <summary>
	/// Returns the UI state to the sick officer info screen once the panel has closed.
	/// </summary>
	public void OnClickOfficerSickPopupNo()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		Hashtable paramTable = new Hashtable ();
		bool isdirect = false;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
		UIController.GetSharedInstance().SetState(UIController.EUIState.SickOfficerInfoScreen);
	
	}

	/// <summary>
	/// Follows the same pattern as the VIP purchase OK: close with isDirect false, then raise the
	/// hire event.
	/// </summary>
	public void OnClickVIPHirePopupOK()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		Hashtable paramTable = new Hashtable();
		bool isdirect = false;
		paramTable.Add("isDirect",isdirect);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_POPUPPANEL_CLICKOK,paramTable);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_VIP_HIRE);
	}

	public void OnClickVIPHirePopupNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_VIP_PURCHASE_POPUPPANEL_CLICK_NO);
		UIController.GetSharedInstance().SetState(UIController.EUIState.VIPPurchaseButtonClick);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_ENABLE_CDRP_BUTTONS);
		UIController.GetSharedInstance().EnableExplorationFreeCrewAssignmentsButtons(false);
	}
	/// <summary>
	/// The parsed heal price is both deducted and sent as the event payload, so listeners receive a
	/// bare int rather than a Hashtable.
	/// </summary>
	public void OnClickInstantHealyes()
	{
		int myDilithium  = int.Parse(UIController.GetSharedInstance().GetDilithiumCntforInstantHeal());
		HUDdisplay.ChangeCostValues(false,0,0,0,myDilithium,0,0);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INSTANTHEAL_CLICKYES, myDilithium);
	}
	/// <summary>
	/// The officer instant-heal buttons only forward the choice; pricing is left to the event's
	/// listeners.
	/// </summary>
	public void OnClickInstantHealOfficerYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKYES);
	}
	public void OnClickInstantHealOfficerNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_INSTANTHEAL_OFFICERS_CLICKNO);
	}

	/// <summary>
	/// Stores a new 0.5 second timer in the shared MenuSettingsButtonAction.touchTimer, replacing
	/// any timer already there. The connect handlers further down write the same field with 1.5 or
	/// 0.5 seconds.
	/// </summary>
	public void OnClickOKpopup()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OKPOPUP_CLICKOK);
		MenuSettingsButtonAction.touchTimer=TimerController.SharedInstance().AddTimer(0.5f, Const.NOTIFICATION_TYPE.NONE);
	}
	/// <summary>
	/// Room placement No only raises its event; neither flag that the OK handler clears is touched
	/// here.
	/// </summary>
	public void OnClickRoomPlacePopupNo()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMPLACEPOPUPPANEL_CLICKNO);
    }

	//trigerring destroy popup once train is clicked
	public void	OnClickTrainConfirmationYes()
	{
		// The popup object is destroyed directly rather than through an event, so g_PopupExists is
		// cleared by hand straight after. Drag and zoom are re-enabled before training starts.
		Destroy (UIController.GetSharedInstance().GetPopupSharedInstance ().m_ptrPopupdisplay);
		PopUp.g_PopupExists = false;
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_START_TRAINING_YES);
	}
	
	//triggering destroy the popups
	public void OnClickTrainConfirmationNo()
	{
		// The training panel's OnClickBackStarfleet is registered as the device back-button
		// handler before the no event. EventDelegate resolves that method by its name string.
		EventDelegate evntdelagate = new EventDelegate(UIController.GetSharedInstance().m_ptrOfficerTrainingInfoPanel.GetComponent<OfficerTrainingMenuAction>(),"OnClickBackStarfleet");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(evntdelagate);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_START_TRAINING_NO);
	}
	
	/// <summary>
	/// Unlike the other speed-ups, this one adds the price to the event table under the dilithium
	/// key and raises the event before deducting the price.
	/// </summary>
	public void OnClickTrainingSpeedUppopUpyes()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        Tile clickedTile = Map.GetClickedTile ();
		Hashtable paramTable = new Hashtable();
		paramTable.Add("tile",clickedTile);
		
		int myDilithium  =  int.Parse(UIController.GetSharedInstance().GetDilithiumCntforTraining());
		paramTable.Add("dilithium",myDilithium);
		EventHandler.SharedInstance ().TriggerEvent(EventId.EVENT_ROOMTRAINING_SPEEPUP,paramTable);
		HUDdisplay.ChangeCostValues(false,0,0,0,myDilithium,0,0);
	}
	
	public void OnClickUpgradingSpeedUppopUpyes()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        // Tile colliders are switched with true before the speed-up event is raised.
        UIController.GetSharedInstance().DisableCollidersforTiles(true);
		Tile clickedTile = Map.GetClickedTile ();
		Hashtable paramTable = new Hashtable();
		paramTable.Add("tile",clickedTile);
		EventHandler.SharedInstance ().TriggerEvent(EventId.EVENT_ROOMUPGRADATION_SPEEDUP,paramTable);
		// The upgrade price is parsed after the speed-up event has been raised and read again for
		// analytics. If a listener changes what GetDilithiumCntforUpgrade returns, the charge and
		// the logged cost both follow the new value.
		int myDilithium  =  int.Parse(UIController.GetSharedInstance().GetDilithiumCntforUpgrade());
		HUDdisplay.ChangeCostValues(false,0,0,0,myDilithium,0,0);
		
		//Analytics
		Hashtable tableAnalytics =  new Hashtable();
		tableAnalytics.Add("Item_code", Map.GetRoomCodefromOTFrameName(clickedTile));
		tableAnalytics.Add("Item_name", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomLabel);
		tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
		tableAnalytics.Add("Dilithiumcost", UIController.GetSharedInstance().GetDilithiumCntforUpgrade());
		tableAnalytics.Add("Room_level", clickedTile.getUpgradeLevel());
		tableAnalytics.Add("Category", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomCategoryCode);
		
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Room_Upgrade_Speedup", tableAnalytics);
		tableAnalytics.Clear();
	}
	
	/// <summary>
	/// The deduction goes through updateDilithiumCost, which reads GetDilithiumCnt, the same string
	/// later logged as Dilithiumcost.
	/// </summary>
	public void OnClickSpeedUppopUpyes()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        Tile clickedTile = Map.GetClickedTile ();
		Hashtable paramTable = new Hashtable();
		paramTable.Add("tile",clickedTile);	
		EventHandler.SharedInstance ().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP,paramTable);
		updateDilithiumCost();
		
		//Analytics
		Hashtable tableAnalytics =  new Hashtable();
		tableAnalytics.Add("Item_code", Map.GetRoomCodefromOTFrameName(clickedTile));
		tableAnalytics.Add("Item_name", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomLabel);
		tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
		tableAnalytics.Add("Dilithiumcost", UIController.GetSharedInstance().GetDilithiumCnt());
		tableAnalytics.Add("Category", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomCategoryCode);
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Room_Construction_Speedup", tableAnalytics);
		tableAnalytics.Clear();
	}
	
	/// <summary>
	/// Follows the same order as the upgrade speed-up: raise the event, then parse and deduct the
	/// price, then log analytics including Room_level.
	/// </summary>
	public void OnClickRepairingSpeedUppopUpyes()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        Tile clickedTile = Map.GetClickedTile ();
		Hashtable paramTable = new Hashtable();
		paramTable.Add("tile",clickedTile);
		EventHandler.SharedInstance ().TriggerEvent(EventId.EVENT_ROOMREPAIRING_SPEEDUP,paramTable);
		int myDilithium  =  int.Parse(UIController.GetSharedInstance().GetDilithiumCntforRepair());
		HUDdisplay.ChangeCostValues(false,0,0,0,myDilithium,0,0);
		
		//Analytics
		Hashtable tableAnalytics =  new Hashtable();
		tableAnalytics.Add("Item_code", Map.GetRoomCodefromOTFrameName(clickedTile));
		tableAnalytics.Add("Item_name", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomLabel);
		tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
		tableAnalytics.Add("Dilithiumcost", UIController.GetSharedInstance().GetDilithiumCntforRepair());
		tableAnalytics.Add("Room_level", clickedTile.getUpgradeLevel());
		tableAnalytics.Add("Category", UIController.GetSharedInstance().GetBaseRoom(Map.GetRoomCodefromOTFrameName(clickedTile)).roomCategoryCode);
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Room_Repair_Speedup", tableAnalytics);
		tableAnalytics.Clear();
	}

	/// <summary>
	/// These pack purchase yes handlers only play the sound and raise their own event; the purchase
	/// itself is left to the listeners.
	/// </summary>
	public void OnClickWrathofKhanPurchaseYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_WRATHOFKHAN_PURCHASEPOPUP_CLICKYES);
	}
	
	public void OnClickNextGenerationPurchaseYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NEXTGENERATION_PURCHASEPOPUP_CLICKYES);
	}
	public void OnClickPurchaseGalaxyShipHullYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		// The ship code is read from a label at a fixed path under the first child of the UI
		// camera. If any object on that path is renamed, FindChild returns null and the gameObject
		// access throws.
		GameObject Shipinfodetails= UIController.camera_nui.transform.GetChild(0).FindChild("NextGenerationInfoScreen/Anchor_Center/lblShipCode").gameObject;
		string Shipcode = Shipinfodetails.GetComponent< UILabel >().text;
		Hashtable paramTable = new Hashtable();
		paramTable.Add("code", Shipcode);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKYES, paramTable);
	}
	public void OnClickFirstPackPurchaseYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		// Starts a store purchase using the identifier from g_shipPackPurchaseInfo and the order
		// tag "order1". The second and third handlers differ only in their tag.
		ST_GPIAP.getInstance().purchase(MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[1].iapidentifier, "order1");
	}
	public void OnClickSecondPackPurchaseYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		ST_GPIAP.getInstance().purchase(MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[1].iapidentifier, "order2");
	}
	public void OnClickThirdPackPurchaseYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		ST_GPIAP.getInstance().purchase(MainDriver.GetSharedInstance().g_shipPackPurchaseInfo[1].iapidentifier, "order3");
	}
	/// <summary>
	/// A single No handler serves all three pack purchase popups.
	/// </summary>
	public void OnClickPackPurchaseNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PACK_PURCHASE_POPUPCLICKNO);
	}
	/// <summary>
	/// Raises the series pack yes event first, then the real-purchase event with a null payload.
	/// </summary>
	public void OnClickPurchaseSeriesPackYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SERIESPACKPURCHASE_CLICKYES);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REAL_PURCHASE_NEXT_GENERATION_PACK,null);
	}
	public void OnClickPurchaseGalaxyShipHullNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GALAXYSHIPHULLPURCHASE_POPUPCLICKNO);
	}
	/// <summary>
	/// The officer purchase speed-up buttons forward the choice; no price is read or deducted here.
	/// </summary>
	public void OnClickPurchaseSpeedUppopUpno()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_NO);
	}
	public void OnClickPurchaseSpeedUppopUpyes()
	{		
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PURCHASEOFFICER_SPEEDUPPOPUP_YES);
	}
	/// <summary>
	/// Declining the exploration speed-up only raises its event.
	/// </summary>
	public void OnClickExplorationSpeedUppopUpNo()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_NO);
    }

	/// <summary>
	/// The speed-up price is deducted first. If the clicked planet is still probing, the UI moves
	/// to the mission-ready state; for any other status the probing panel is only hidden. HUD
	/// colliders are turned back on in both cases before the yes event.
	/// </summary>
	public void OnClickExplorationSpeedUppopUpyes()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);		
        int exlplorationSpeedupCost = int.Parse(UIController.GetSharedInstance().GetDilithiumCntforExlplorationSpeedup());
		HUDdisplay.ChangeCostValues(false,0,0,0,exlplorationSpeedupCost,0,0);
		if(ExplorationMapMenuAction.g_ptrClickedPlanet.GetSystemStatus() == ESystemStatus.PROBING_SYSTEM) 
		{
			UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMissionReady);
		} 
		else 
		{
			UIController.GetSharedInstance().m_ptrPanelProbing.gameObject.SetActive(false);
		}
		UIController.GetSharedInstance().SetHudColliders(true);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES);
	}

	/// <summary>
	/// Getcodeaccepted is called twice, once for the event payload and once for analytics. If the
	/// accept event changes the accepted code, the logged objective belongs to the new code. The
	/// sound plays after the event here.
	/// </summary>
	public void OnClickAssignmentInitiateAccept()
	{
		Hashtable paramTable = new Hashtable();
		paramTable.Add("code", Assignments.Getcodeaccepted());
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_INITIATE_ASSIGNMENT_ACCEPTCLICK,paramTable);

		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		Hashtable tableAnalytics =  new Hashtable();
		tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
		tableAnalytics.Add("Assignment_Name",AssignmentManager.GetSharedInstance().GetAssignmentData(Assignments.Getcodeaccepted()).objective);
		
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS,"Assignment_Start",tableAnalytics);
		tableAnalytics.Clear();
	}
	public void OnClickAssignmentInitiateShare()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		MenuSocialScreen.isFromFBButton=true;
		string description = "I just completed the \"" + PopUp.GetAssignmentName() + "\" assignment in " + Const.GAME_NAME + "!";
		Hashtable paramTable = new Hashtable();

		paramTable.Add("description",description);
		EventHandler.SharedInstance().TriggerEvent (EventId.EVENT_FB_POST_MESSAGE,paramTable);
	}

	public void OnClickAssignmentInitiateRewards()
	{		
		// Both panels are closed and the congratulation animation is raised with the stored income
		// before anything is recorded.
		UIController.GetSharedInstance().SetPanel(UIController.GetSharedInstance().m_ptrNextGenerationScreen,false);
		UIController.GetSharedInstance().SetPanel(UIController.GetSharedInstance().m_ptrAssignmentsPanel,false);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ASSIGNMENT_CONGRATULATION_PLAY,PopUp.GetassignmentIncomevalue());
		AssignmentsStructData data = AssignmentManager.GetSharedInstance().GetAssignmentData(PopUp.GetassignmentCompletedCode());

		
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        // While the ship tutorial runs, completion is not recorded: there is no PvP mark, no save,
        // no manager update, no collider change and no analytics.
        if(!MainDriver.g_bIsShipTutorialRunning)
		{
			// All three recording steps use the same data object: the PvP mark by code, then the
			// session save, then the manager update. HUD colliders are switched off afterwards.
			SessionManager.SharedInstance().MarkPvPAssignmentAsComplete(data.code);
			SessionManager.SharedInstance().SaveCompletedAssignment(data);
			AssignmentManager.GetSharedInstance().UpdateAssignmentsasComplete(data);
			UIController.GetSharedInstance().SetHudColliders(false);
			
			Hashtable tableAnalytics =  new Hashtable();
			tableAnalytics.Add("Current_level", HUDdisplay.GetCurrentLevel());
			tableAnalytics.Add("Assignment_Name",data.objective);
			Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Assignment_Finish", tableAnalytics);
			tableAnalytics.Clear();
		}
	}

	/// <summary>
	/// Construction speed-up No has its own event, separate from the other speed-up No events.
	/// </summary>
	public void OnClickSpeedUppopUpNo()
	{
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOM_CONSTRUCTION_SPEEDUPPOPUP_CLICKNO);
    }
	
	/// <summary>
	/// The insufficient-dilithium OK only raises its event; the popup it closes is created
	/// elsewhere, for example in OnClickOfficerStorySpeedUpYes.
	/// </summary>
	public void OnClickInSufficientDilithiumPopupOk()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INSUFFICIENT_DILITHIUM_OK);
	}
	//**********Season 2***********
	public void OnClickConvertRewardPopupYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CONVERT_REWARD_YES);
	}
	
	public void OnClickConvertRewardPopupNO()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CONVERT_REWARD_NO);
	}

	//For Season 2
	public void OnClickDilithiumUsagePopupOk()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm,1F);
		// The selected officer story is resumed only if one exists, and then the popup is
		// destroyed through an event.
		if(OfficerStoryControl.SharedInstance().m_SelectedOfficerStory != null)
		{			
			OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.ResumeStory();
		}
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DESTROY_POPUP);
		// In PvP, the battle screen's player profile is shown again, but only when a BattleRoot
		// child exists under the PvP game UI.
		if (MainDriver.m_bisPVP && PVP_UIController.GetSharedInstance().m_ptrGameUI.transform.FindChild("BattleRoot") != null) 
		{			
			PVP_UIController.GetSharedInstance().m_BattleScreenPanel.transform.FindChild ("PlayerProfile").gameObject.SetActive (true);
		}
	}

	/// <summary>
	/// The screenshot delete and save buttons each raise a distinct yes or no event and do nothing
	/// else.
	/// </summary>
	public void OnClickScreenShotDeletionPopupYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCREENSHOT_DELETE_YES);
	}

	public void OnClickScreenShotDeletionPopupNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCREENSHOT_DELETE_NO);
	}

	//ScreenShots
	public void OnClickScreenShotPopupYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCREENSHOT_SAVE_YES);
	}
	
	public void OnClickScreenShotPopupNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCREENSHOT_SAVE_NO);
	}

	/// <summary>
	/// Sector unlock and unlock speed-up buttons forward their choice without reading any price.
	/// </summary>
	public void OnClickSectorUnlockPopupYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCK_SECTOR_YES);
	}

	public void OnClickSectorUnlockPopupNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCK_SECTOR_NO);
	}

	public void OnClickUnlockingSectorSpeedUpPopupYes()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_YES);
	}

	public void OnClickUnlockingSectorSpeedUpPopupNo()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_NO);
	}

	/// <summary>
	/// The holodeck challenge OK buttons raise separate events for selection and for insufficient
	/// resources.
	/// </summary>
	public void OnClickHolodeckSclectChallengeOKpopup()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HOLODECK_SELECT_CHALLENGEPOPUP_OK);
	}

	public void OnClickHolodeckChallengeInsufficientResourcesOKpopup()
	{
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1F);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_HOLODECK_CHALLENGE_INSUFFICIENT_RESOURCEPOPUP_OK);
	}

	//Social
	public void OnClickConnectFacebookYes()
	{
		// Yes blocks touch for 1.5 seconds and No for 0.5; both overwrite the shared touchTimer
		// field.
		MenuSettingsButtonAction.touchTimer=TimerController.SharedInstance().AddTimer(1.5f, Const.NOTIFICATION_TYPE.NONE);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FACEBOOK_POPUP_YES);
	}

	public void OnClickConnectFacebookNo()
	{
		MenuSettingsButtonAction.touchTimer=TimerController.SharedInstance().AddTimer(0.5f, Const.NOTIFICATION_TYPE.NONE);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FACEBOOK_POPUP_NO);
	}

	/// <summary>
	/// The Twitter handlers set no touch timer and play no sound, unlike the Facebook ones.
	/// </summary>
	public void OnClickConnectTwitterYes()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TWITTER_POPUP_YES);
	}

	public void OnClickConnectTwitterNo()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TWITTER_POP_NO);
	}

	/// <summary>
	/// The default, quit, like and no-network popups only forward their button as an event.
	/// </summary>
	public void OnClickDefaultPopUpOk()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DEFAULT_POPUP_OK);
	}

	public void OnClickQuitGamePopUpYes()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_QUIT_GAME_POPUP_YES);
	}

	public void OnClickQuitGamePopUpNo()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_QUIT_GAME_POPUP_NO);
	}

	public void OnClickFBLikePopUpOk()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_LIKE_POPUP_OK);
	}

	public void OnClickNoInternetPopUpOk()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_NO_NETWORK);
	}

	public void OnClickTutorialPopUpYes()
	{
        Application.Quit();
		// After the yes event, the same visuals are restored as in the No handler: the guest
		// animation on the away-mission character selection panel if that panel is active, then
		// the avatars.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ALERT_POPUP_YES);

		//activating the animations which in awaymissionmisisonCharacterselectionpanel
		if(UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel.activeSelf)
		{
			UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("GuestAnimation").gameObject.SetActive(true);
		}

		//for captains log 
		if(EpisodeControl.SharedInstance().GetCurrentEpisode() != null && 
		   EpisodeControl.SharedInstance().GetCurrentEpisode().m_CaptainsLogPopUp != null && 
		   EpisodeControl.SharedInstance().GetCurrentEpisode().m_CaptainsLogPopUp.activeSelf && 
		   EpisodeControl.SharedInstance().GetCurrentEpisode().m_EpisodeInfo != null 
		   )
		{
			// The condition checks each link of the episode chain for null and requires the
			// captain's log popup to be active, and it relies on captainsLogCharacter being set
			// whenever m_EpisodeInfo is.
			EpisodeControl.SharedInstance().GetCurrentEpisode().m_EpisodeInfo.captainsLogCharacter.GetAvatarGameObject().SetActive(true);
		}
		//for away mission after the intro story of the away mission
		if(AwayMissionControl.SharedInstance().GetCurrentAwayMission()!=null && AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_DescriptionPopUp!=null && AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_DescriptionCharacter!=null)
		{
			// Requires only a current away mission with a description popup and a description
			// character. Unlike the captain's log case, the popup's active state is not checked.
			AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_DescriptionCharacter.GetAvatarGameObject().SetActive(true);
		}
	}

	//Tutorial popUP
	public void OnClickTutorialPopUpNo()
	{	

		//For away mission / intro story : resumtostory is called so that we can resume the animation which was paused due to tutorial popup
		if(AwayMissionControl.SharedInstance().GetCurrentAwayMission()!=null && AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_IntroStory!=null)
		{
			// Resuming the intro story scene restarts the animation the tutorial popup paused; the
			// description character avatar is re-shown further down as well.
			AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_IntroStory.ResumeScene();
		}

		//activating the animations which in awaymissionmisisonCharacterselectionpanel
		if(UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel.activeSelf)
		{
			UIController.GetSharedInstance().m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("GuestAnimation").gameObject.SetActive(true);
		}		

		//for captains log 
		if(EpisodeControl.SharedInstance().GetCurrentEpisode() != null && 
		   EpisodeControl.SharedInstance().GetCurrentEpisode().m_CaptainsLogPopUp != null && 
		   EpisodeControl.SharedInstance().GetCurrentEpisode().m_CaptainsLogPopUp.activeSelf && 
		   EpisodeControl.SharedInstance().GetCurrentEpisode().m_EpisodeInfo != null 
		   )
		{
			EpisodeControl.SharedInstance().GetCurrentEpisode().m_EpisodeInfo.captainsLogCharacter.GetAvatarGameObject().SetActive(true);
		}
		//for away mission after the intro story of the away mission
		if(AwayMissionControl.SharedInstance().GetCurrentAwayMission()!=null && AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_DescriptionPopUp!=null && AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_DescriptionCharacter!=null)
		{
			AwayMissionControl.SharedInstance().GetCurrentAwayMission().m_DescriptionCharacter.GetAvatarGameObject().SetActive(true);
		}
		// Challenge handling splits by state. Before the start or after a win or loss, listed
		// challenge types drop their speech bubble and resume their story scene. During play, the
		// resume depends on the challenge type and the current tutorial step.
		if(ChallengeControl.SharedInstance().GetCurrentChallenge()!=null)
		{
			//for engineering/science/medical challenge intro story. when open is not pressed for speech bubbles
			if( (ChallengeControl.SharedInstance().GetCurrentChallenge().GetState()== EChallengeState.UNINITIALISED) || 
			   (ChallengeControl.SharedInstance().GetCurrentChallenge().GetState()==EChallengeState.SUCCESS) || 
			   (ChallengeControl.SharedInstance().GetCurrentChallenge().GetState()==EChallengeState.FAILURE) )
			{
				if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SPACE_COMBAT || 
				   ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT || 
				   ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.TRANS ||
				   ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.MEDICAL ||
				   ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SCIENCE ||
				   ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.ENGINEERING)
				{
					ChallengeControl.SharedInstance().GetCurrentChallenge().DestroySpeechBubble();
					ChallengeControl.SharedInstance().GetCurrentChallenge().m_ChallengeStory.ResumeScene();
				}
			}
			//in challenge conditions
			else if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetState()==EChallengeState.IN_CHALLENGE)
			{
				int currentindex = TutorialController.getSharedInstance().getCurrentTutorialIndex();
				// The tutorial index decides whether cube creation stays paused after the
				// character combat challenge resumes.
				if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.CHARACTER_COMBAT)
				{
					// Indexes up to 5 and from 7 to 12 resume the challenge but pause cube
					// creation again straight away. Index 6, and 13 or above, resume with cube
					// creation running; for example, index 9 pauses it and index 6 does not.
					if(currentindex<=5 || (currentindex>=7 && currentindex<=12))
					{
						ChallengeControl.SharedInstance().GetCurrentChallenge().ResumeChallenge();
						if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager() != null)
						{
							ChallengeControl.SharedInstance().GetCurrentChallenge().GetCubeManager().PauseCubeCreation();
						}
					}
					else
					{
						ChallengeControl.SharedInstance().GetCurrentChallenge().ResumeChallenge();
					}
				}
				else if(ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.TRANS ||
				        ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.MEDICAL ||
				        ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.SCIENCE ||
				        ChallengeControl.SharedInstance().GetCurrentChallenge().GetChallengeInfo().challengeType == EChallengeType.ENGINEERING)
				{
					//for engineering tutorial movement is changed
					if(currentindex == 14 || currentindex ==15 )
					{
						// At tutorial steps 14 and 15, the challenge stays paused while the left
						// tutorial popup clone exists and is active. Otherwise it resumes and
						// keeps its speech bubble.
						if(UIController.GetSharedInstance().m_ptrPopupMenu.transform.FindChild("Tutorial_PopUp_Type_Left(Clone)")!=null && UIController.GetSharedInstance().m_ptrPopupMenu.transform.FindChild("Tutorial_PopUp_Type_Left(Clone)").gameObject.activeSelf)
						{
						}						
						else
						{
							ChallengeControl.SharedInstance().GetCurrentChallenge().ResumeChallenge();
						}
					}
					else
					{
						// At every other tutorial index, the speech bubble is removed before the
						// challenge resumes.
						ChallengeControl.SharedInstance().GetCurrentChallenge().DestroySpeechBubble();
						ChallengeControl.SharedInstance().GetCurrentChallenge().ResumeChallenge();
					}
				}
			}
		}
		// The no event is raised last, after every resume above has run.
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ALERT_POPUP_NO);
	}

	/// <summary>
	/// Both abort buttons leave the challenge handling to the event listeners.
	/// </summary>
	public void OnClickAbortChallengePopUpYes()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ABORT_CHALLENGE_POPUP_YES);
	}

	public void OnClickAbortChallengePopUpNo()
	{
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ABORT_CHALLENGE_POPUP_NO);
	}


}
