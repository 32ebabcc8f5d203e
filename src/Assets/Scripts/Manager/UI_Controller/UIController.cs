/*
 * Reconfigures the interface for the state held in m_eState. Most cases pick the panels to hand to
 * UpdatePanels, set the main camera's culling mask, switch HUD, tile and map colliders on or off,
 * and apply iPad or 4:3 layout tweaks. Several panels are created from Resources the first time
 * their state is entered and then kept in fields. The four resource-purchase menus instead
 * instantiate a fresh panel on every entry. Many cases also register, through
 * AddDeviceBackbuttondelegate, the delegate the device back button should fire. Flags shared
 * across cases, such as m_bIsFromShipView and isCostDetails, carry facts from one state into a
 * later one, so the order in which states are entered matters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class UIController : IEventListener {
    //To set disable panels given state//
    public void StateChange() {
        // Only the case matching m_eState runs, so the field must be set before this is called.
        // The None case changes nothing.
        switch (m_eState) {
        case EUIState.None:
            break;

        // Probe screen over the exploration map: the map, the unexplored-planet panel and the
        // ship-view and probe buttons are passed to UpdatePanels.
        case EUIState.ExplorationProbe:
            UpdatePanels(new GameObject[] { m_ptrExplorationMapMenu, m_ptrPanelUnexplored, m_ptrShipviewbtn, m_ptrProbesbtn }, null, true);
            DisableCDRP();
            // Any blinking text left by an earlier screen is cleared before this panel is set up.
            // RecruitScreen makes the same call before it builds its own blink.
            TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
            // The probing cost is refreshed before the probe count is checked, so the panel
            // carries the current cost in both branches below.
            UIController.GetSharedInstance().UpdateProbingCost();
            // With zero probes the engage button is left as it was and the probe-required event
            // fires instead. Any other count, negative included, takes the else branch, which
            // resets the engage label, colours and button to their usable look.
            if(ExplorationControl.SharedInstance().m_AvailableProbes == 0)
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PROBEREQUIRED_EXPLORATION);
            else {
                // The child paths are fixed prefab names. If a child is renamed in the prefab,
                // FindChild returns null and the chained GetComponent call throws.
                UIController.GetSharedInstance().m_ptrPanelUnexplored.transform.FindChild("BottomPannel_04/Text_engage").GetComponent<UILabel>().text = "ENGAGE";
                UIController.GetSharedInstance().m_ptrPanelUnexplored.transform.FindChild("BottomPannel_04").GetComponent<UISprite>().color = new Color(241, 227, 227);
                UIController.GetSharedInstance().m_ptrPanelUnexplored.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().pressed = new Color(255, 179, 0);
                UIController.GetSharedInstance().m_ptrPanelUnexplored.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().enabled = true;
                // The BottomPannel_05 collider is switched back on only outside the ship tutorial.
                // During the tutorial it keeps whatever state it already had.
                if(!MainDriver.g_bIsShipTutorialRunning)
                    UIController.GetSharedInstance().m_ptrPanelUnexplored.transform.FindChild("BottomPannel_05").collider.enabled = true;
            }
            // Planets are made tappable here only outside the tutorial.
            if(!MainDriver.g_bIsShipTutorialRunning)
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_EXPLORATION_PLANETS);
            // The back button is tied to the first onClick delegate of BottomPannel_05, so
            // pressing back does what tapping that button does. Indexing [0] directly needs the
            // button's onClick list to hold at least one delegate.
            List<EventDelegate> ExplorationProbingPanelShow_CallList = m_ptrPanelUnexplored.transform.FindChild("BottomPannel_05").GetComponent<UIButton>().onClick;
            AddDeviceBackbuttondelegate(ExplorationProbingPanelShow_CallList[0]);
            break;

        // This state shares m_ptrPanelProbing with ExplorationSystemCompleted. Here the cost, time
        // and speed-up children are shown and the Completed text is hidden, and that case does the
        // reverse, so each case must set every child it relies on.
        case EUIState.ExplorationStartexplored:
            UpdatePanels(new GameObject[] { m_ptrExplorationMapMenu, m_ptrPanelProbing, m_ptrShipviewbtn, m_ptrProbesbtn }, null, true);
            DisableCDRP();
            // isFromSystemComplete records which of the two probing-panel states was entered last:
            // false here, true in ExplorationSystemCompleted.
            UIController.GetSharedInstance().isFromSystemComplete = false;
            // The dilithium cost comes from the clicked planet's remaining timer, cast to int
            // before the lookup, so a remainder of 59.8 is looked up as 59. g_ptrClickedPlanet is
            // dereferenced here, so it must already be set when this state is entered.
            int DilithiumCost = RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)(ExplorationMapMenuAction.g_ptrClickedPlanet.GetSystemTimer().GetTimeRemaining()), Const.k_Dilithium_Type.kStory);
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_Completed").gameObject.SetActive(false);
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_DilithiumCnt").GetComponent<UILabel>().enabled = true;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_DilithiumCnt").GetComponent<UILabel>().text = DilithiumCost.ToString();
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_SpriteDil").GetComponent<UISprite>().enabled = true;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_03/Text_Time").GetComponent<UILabel>().enabled = true;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_Speedup").GetComponent<UILabel>().enabled = true;
            // Setting defaultColor does not by itself repaint the button. UpdateColor(true)
            // applies the new colour straight away.
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().defaultColor = new Color32(193, 90, 154, 255);
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().UpdateColor(true);
            if(!MainDriver.g_bIsShipTutorialRunning)
                UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_05").collider.enabled = true;
            // The back button again takes the first onClick delegate of BottomPannel_05, with the
            // same need for a non-empty list.
            List<EventDelegate> ExplorationStartExploredPanelShow_CallList = m_ptrPanelProbing.transform.FindChild("BottomPannel_05").GetComponent<UIButton>().onClick;
            AddDeviceBackbuttondelegate(ExplorationStartExploredPanelShow_CallList[0]);
            break;

        // Exploration map with the full HUD around it. The set is close to ExplorationMap's, but
        // it leaves out m_ptrMainMenu and always lists the video-ad button.
        case EUIState.ExplorationMissionReady:
            UpdatePanels(new GameObject[] { m_ptrExplorationMapMenu, m_ptrMainMenuBottomPanel, m_ptrMainMenuBottomRightPanel, m_ptrBtnCamera, m_ptrLcarsdisablebtn, m_ptrFreeDilithiumBtn, m_ptrmenubtn, m_ptrStorebtn, m_ptrOfficersbtn, m_ptrShipviewbtn, m_ptrProbesbtn, m_ptrvideoAd,m_ptrMainMenuBottomRightPanelBG,m_ptrMainMenuBottomRightPanelBG1,m_powerhourbutton}, null, true);
            DisableCDRP();

            // With LCARS off and the ad feature active, the ad button, which is in the list above,
            // is made inert: its UIButton is disabled and its symbol and background are hidden.
            if(!MainMenuAction.getLCARSFlag() && MainMenuAction.isVideoAdsButtonActivated()) {
                m_ptrvideoAd.GetComponent<UIButton>().enabled = false;
                m_ptrvideoAd.transform.FindChild("Vid Symbol").gameObject.SetActive(false);
                m_ptrvideoAd.transform.FindChild("Bg").gameObject.SetActive(false);
            }
            // Walks sectors 1 to Count. Each grid child name is built from the index padded to
            // three digits, so 7 becomes 007. The collection index is ExpIterator - 1, so sector 1
            // reads entry 0. Sectors missing from the grid, or lacking a LockedScreenPurchase
            // child, are skipped.
            for(int ExpIterator = 1; ExpIterator <= ExplorationInfo.ExplorationInfoCollection.Count; ExpIterator++) {
                string sExpPosition = "Trexelian Sector " + ExpIterator.ToString("000");
                Transform t_pszExpTransform = m_ptrExplorationMapMenu.transform.FindChild("Anchor - BottomLeft/DraggablePanel/GridView/" + sExpPosition);
                if(t_pszExpTransform != null && t_pszExpTransform.FindChild("LockedScreenPurchase") != null) {
                    GameObject ExpMapGO = t_pszExpTransform.FindChild("LockedScreenPurchase").gameObject;
                    // Only sectors whose lock overlay is active get a price. The master cost is
                    // shown through displayHudCostDetails with the current sector discount, and
                    // LevelCheck runs for that sector name; ExplorationMap does the same walk
                    // without LevelCheck.
                    if(ExpMapGO.activeSelf) {
                        Cost masterCost = ExplorationInfo.ExplorationInfoCollection[ExpIterator - 1].cost;
                        // The discount is read again for each locked sector, although nothing in
                        // it depends on the loop index.
                        float discountPercentage = MasterValuesController.GetSharedInstance().GetSectorExplorationDiscountPercentageFromMasterValues();
                        ExplorationControl.SharedInstance().displayHudCostDetails(masterCost, ExpMapGO.transform, discountPercentage);
                        ExplorationControl.SharedInstance().LevelCheck(sExpPosition);
                    }
                }
            }
            // Outside the tutorial, ChangeOfficersColorToGreen gets true when any officer is sick
            // and false when none are.
            if(!MainDriver.g_bIsShipTutorialRunning) {
                if(Avatar.GetAllSickOfficers().Count == 0)
                    GetSharedInstance().ChangeOfficersColorToGreen(false, GetSharedInstance().m_ptrOfficersbtn);
                else
                    GetSharedInstance().ChangeOfficersColorToGreen(true, GetSharedInstance().m_ptrOfficersbtn);
            }
            // HUD colliders are switched back on. The back button is tied to the ship-view
            // button's first onClick, so back leaves the map the same way that button does.
            SetHudColliders(true);
            List<EventDelegate> ExplorationShowMissionScreenPanel_CallList = m_ptrShipviewbtn.GetComponent<UIButton>().onClick;
            GetSharedInstance().AddDeviceBackbuttondelegate(ExplorationShowMissionScreenPanel_CallList[0]);

            break;

        // Reuses the probing panel for a finished system. The button stays enabled, and the cost,
        // dilithium icon, timer and speed-up are hidden while the Completed text is shown.
        case EUIState.ExplorationSystemCompleted:
            UpdatePanels(new GameObject[] { m_ptrExplorationMapMenu, m_ptrPanelProbing, m_ptrShipviewbtn, m_ptrProbesbtn }, null, true);
            DisableCDRP();
            UIController.GetSharedInstance().isFromSystemComplete = true;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().enabled = true;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_DilithiumCnt").GetComponent<UILabel>().enabled = false;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_SpriteDil").GetComponent<UISprite>().enabled = false;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_03/Text_Time").GetComponent<UILabel>().enabled = false;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_Speedup").GetComponent<UILabel>().enabled = false;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04/Text_Completed").gameObject.SetActive(true);
            // Both the button's defaultColor and the sprite's own color are set to white, and
            // UpdateColor(true) applies the button change at once.
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().defaultColor = Color.white;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().UpdateColor(true);
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04").GetComponent<UISprite>().color = Color.white;
            UIController.GetSharedInstance().m_ptrPanelProbing.transform.FindChild("BottomPannel_04").GetComponent<UIButton>().pressed = new Color(255, 179, 0);
            // The back action is the first onClick of BottomPannel_05, as in the other two probing
            // states.
            List<EventDelegate> ExplorationSystemCompletedPanelShow_CallList = m_ptrPanelProbing.transform.FindChild("BottomPannel_05").GetComponent<UIButton>().onClick;
            AddDeviceBackbuttondelegate(ExplorationSystemCompletedPanelShow_CallList[0]);
            break;

        // Ship view. All sounds are stopped and the ship-noise loop is started only when no
        // challenge is current, so during a challenge this case leaves the playing audio alone.
        case EUIState.MainMenu:
            if(ChallengeControl.SharedInstance().GetCurrentChallenge() == null) {
                SoundManager.SharedInstance.StopAllSounds();
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_ShipView, 1, true, 1);
            }
            // m_bIsFromShipView is set true here and false in ExplorationMap. AssignmentsScreen
            // reads it to choose which HUD and which exit button to show.
            m_bIsFromShipView = true;
            List<GameObject> MainMenuShow_ObjList = new List<GameObject>();
            MainMenuShow_ObjList.Add(m_ptrMainMenu);
            MainMenuShow_ObjList.Add(m_ptrMainMenuBottomRightPanel);
            MainMenuShow_ObjList.Add(m_ptrMainMenuBottomRightPanelBG);
            MainMenuShow_ObjList.Add(m_ptrMainMenuBottomRightPanelBG1);
            MainMenuShow_ObjList.Add(m_ptrMainMenuBottomPanel);
            MainMenuShow_ObjList.Add(m_ptrPopupMenu);
            MainMenuShow_ObjList.Add(m_powerhourbutton);
            // The main camera gets back the mask stored in m_iMainCameraCullingMask. Many other
            // states set the mask to 1, which renders only layer 0.
            camera_main.cullingMask = m_iMainCameraCullingMask;
            m_ptrLcarsEnablebtn.collider.enabled = true;

            // With LCARS off the whole button set joins the base list. With it on, only the
            // mini-game button is added.
            if(!MainMenuAction.getLCARSFlag()) {
                MainMenuShow_ObjList.Add(m_ptrMiniGamePlaybtn);
                MainMenuShow_ObjList.Add(m_ptrExplorationbtn);
                MainMenuShow_ObjList.Add(m_ptrActivecrewbtn);
                MainMenuShow_ObjList.Add(m_ptrmenubtn);
                MainMenuShow_ObjList.Add(m_ptrOfficersbtn);
                MainMenuShow_ObjList.Add(m_ptrStorebtn);
                MainMenuShow_ObjList.Add(m_ptrLcarsEnablebtn);
                MainMenuShow_ObjList.Add(m_ptrArenaButton);
                MainMenuShow_ObjList.Add(m_ptrBtnCamera);
                MainMenuShow_ObjList.Add(m_ptrChallengeButton);
            }
            else // the mini-game's button, which the Assignments screen hid, is back too
                MainMenuShow_ObjList.Add(m_ptrMiniGamePlaybtn);

            SetHudColliders(true);
            // Back on the ship view, its rooms take touches again (the room screens turned them off); the tutorial picks its own.
            if(!MainDriver.g_bIsShipTutorialRunning)
                DisableCollidersforTiles(true);
            // The assignment counter is refreshed from the current level's assignment list on
            // every entry into the ship view.
            SetAssignmentcount(AssignmentManager.GetSharedInstance().GetCurrentLevelAssignments(HUDdisplay.GetCurrentLevel()).Count);
            EnableGos(true);
            m_bMiniGamePanelShow = true;
            // The challenge button's notification badge is shown only when the PlayerPrefs value
            // visitedTournament is 1. With no tournament running, or with no saved
            // TournamentIDLastCount, visitedTournament is forced to 0 and the badge hides. When
            // both hold, the badge label shows the saved count and the flag is left as stored.
            if(SocialConnect.SharedInstance().isTournamentRunning) {
                if(PlayerPrefs.HasKey("TournamentIDLastCount")) {
                    UILabel labelText = m_ptrChallengeButton.transform.FindChild("Notification/Label").GetComponent<UILabel>();
                    labelText.text = PlayerPrefs.GetInt("TournamentIDLastCount").ToString();
                } else
                    PlayerPrefs.SetInt("visitedTournament", 0);
            } else
                PlayerPrefs.SetInt("visitedTournament", 0);

            m_ptrChallengeButton.transform.FindChild("Notification").gameObject.SetActive(PlayerPrefs.GetInt("visitedTournament") == 1);

            // The mini-game, screenshot and camera buttons are re-enabled and the camera,
            // mini-game and ad buttons are set back to Normal. This undoes the Disabled state that
            // AssignmentsScreen leaves on the camera and mini-game buttons.
            m_ptrMiniGamePlaybtn.GetComponent<UIButton>().enabled = true;
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = true;
            m_ptrBtnCamera.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            m_ptrMiniGamePlaybtn.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            m_ptrvideoAd.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            // When the ad feature is active, the ad panel is first hidden and made inert, then
            // listed and restored only with LCARS off. With LCARS on, the ad button therefore
            // stays hidden on the ship view.
            if(MainMenuAction.isVideoAdsButtonActivated()) {
                SetPanel(m_ptrvideoAd, false);
                m_ptrvideoAd.GetComponent<UIButton>().enabled = false;
                m_ptrvideoAd.transform.FindChild("Vid Symbol").gameObject.SetActive(false);
                m_ptrvideoAd.transform.FindChild("Bg").gameObject.SetActive(false);

                if(!MainMenuAction.getLCARSFlag()) {
                    MainMenuShow_ObjList.Add(m_ptrvideoAd);
                    m_ptrvideoAd.GetComponent<UIButton>().enabled = true;
                    m_ptrvideoAd.transform.FindChild("Vid Symbol").gameObject.SetActive(true);
                    m_ptrvideoAd.transform.FindChild("Bg").gameObject.SetActive(true);
                    m_ptrvideoAd.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
                }
            }

            // UpdateHudButtonsColors(true) here pairs with the false passed by states such as
            // MiniGameMenu, FederationRoom and the deconstruction screens.
            UpdateHudButtonsColors(true);
            if(!MainDriver.g_bIsShipTutorialRunning) {
                if(Avatar.GetAllSickOfficers().Count == 0)
                    GetSharedInstance().ChangeOfficersColorToGreen(false, GetSharedInstance().m_ptrOfficersbtn);
                else
                    GetSharedInstance().ChangeOfficersColorToGreen(true, GetSharedInstance().m_ptrOfficersbtn);

                // The crew button follows the officers button's rule: true when the sick-crew list
                // is non-empty, false when it is empty.
                if(Avatar.GetSickCrewList().Count == 0)
                    GetSharedInstance().ChangeCrewBtnColorToGreen(false, GetSharedInstance().m_ptrActivecrewbtn);
                else
                    GetSharedInstance().ChangeCrewBtnColorToGreen(true, GetSharedInstance().m_ptrActivecrewbtn);
            }
            // UpdatePanels gets a new array from ToArray, so clearing and dropping the list
            // afterwards does not change what was passed. Map colliders and planets are switched
            // off because the map is not among the listed panels.
            UpdatePanels(MainMenuShow_ObjList.ToArray(), null, true);
            SetExplorationMapColliders(false);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_EXPLORATION_PLANETS);
            MainMenuShow_ObjList.Clear();
            MainMenuShow_ObjList = null;
            break;

        // Shows no panel, limits the main camera to layer 0 and disables the screenshot button.
        // The ad panel is hidden only when the ad feature is active.
        case EUIState.Hide:
            UpdatePanels(new GameObject[] { }, null, true);
            camera_main.cullingMask = 1;
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = false;
            if(MainMenuAction.isVideoAdsButtonActivated())
                SetPanel(m_ptrvideoAd, false);
            break;

        // Mini-game overlay. Main-menu colliders and the objects handled by EnableGos are switched
        // off, the screenshot and ad buttons are made inert, and HUD colours get the false
        // variant. MainMenu turns EnableGos, the screenshot button and the HUD colours back.
        case EUIState.MiniGameMenu:
            Hashtable tab = new Hashtable();
            bool b1 = false;
            tab.Add("isDirect", b1);
            UpdatePanels(new GameObject[] { m_ptrMiniGamePanel, m_ptrMainMenu, m_ptrExplorationbtn, m_ptrActivecrewbtn, m_ptrvideoAd,m_ptrMainMenuBottomPanel,m_ptrMiniGameExitbtn }, null, true);

            camera_main.cullingMask = 1;
            SetMainMenuColliders(false);
            EnableGos(false);
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = false;
            if(MainMenuAction.isVideoAdsButtonActivated()) {
                m_ptrvideoAd.GetComponent<UIButton>().enabled = false;
                m_ptrvideoAd.transform.FindChild("Vid Symbol").gameObject.SetActive(false);
                m_ptrvideoAd.transform.FindChild("Bg").gameObject.SetActive(false);
            }
            UpdateHudButtonsColors(false);
            break;

        // Away-team selection. The probe and ship-view buttons join the main menu and selection
        // panel only with LCARS off.
        case EUIState.AwayMissionCharacterSelectionScreen:
            List<GameObject> AwayMissionCharacterSelectionShow_ObjList = new List<GameObject>();
            AwayMissionCharacterSelectionShow_ObjList.Add(m_ptrMainMenu);
            AwayMissionCharacterSelectionShow_ObjList.Add(m_ptrAwayMissionCharacterSelectionPanel);
            camera_main.cullingMask = 1;
            if(!MainMenuAction.getLCARSFlag()) {
                AwayMissionCharacterSelectionShow_ObjList.Add(m_ptrProbesbtn);
                AwayMissionCharacterSelectionShow_ObjList.Add(m_ptrShipviewbtn);
            }
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = false;

            // The room background sprite is loaded from Resources on every entry rather than
            // cached.
            m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("Room").GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Exploration/Images/TransporterRoomBG");

            if(MainMenuAction.isVideoAdsButtonActivated())
                SetPanel(m_ptrvideoAd, false);
            UpdatePanels(AwayMissionCharacterSelectionShow_ObjList.ToArray(), null, true);
            AwayMissionCharacterSelectionShow_ObjList.Clear();
            AwayMissionCharacterSelectionShow_ObjList = null;

            // On iPad the officer panels keep their current x, and only y and z are replaced. The
            // other children get fixed positions and the officers background is hidden.
            if(ScreenResolution.g_bIsiPadResolution) {
                Vector3 vDefaultOffset = m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("OfficerPanels").transform.localPosition;
                float x_DefaultOffset = vDefaultOffset.x;
                m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("GuestAnimation").transform.localPosition = new Vector3(558.3f, -205f, 283.66f);
                m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("OfficerPanels").transform.localPosition = new Vector3(x_DefaultOffset, -1f, 7.52f);
                m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("Room").transform.localPosition = new Vector3(45, 90.7f, 6f);
                m_ptrAwayMissionCharacterSelectionPanel.transform.FindChild("OfficersBG").gameObject.SetActive(false);
            }
            // The HUD colliders and the ship-view collider are switched off, so neither reacts
            // while officers are being picked.
            SetHudColliders(false);
            m_ptrShipviewbtn.collider.enabled = false;
            EnableExplorationFreeCrewAssignmentsButtons(false);
            break;

        // Store screen. The collider of top-HUD shape 07 is switched off.
        case EUIState.Store:
            camera_main.cullingMask = 1;
            UpdatePanels(new GameObject[] { m_ptrStorePanel }, null, true);
            DisableCDRP();
            m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").collider.enabled = false;
            EnableExplorationFreeCrewAssignmentsButtons(false);
            // On iPad the centre panel is scaled to 0.85 by 0.75 and four frame backgrounds are
            // enlarged to 1.12.
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrStorePanel.transform.FindChild("StoreScreen_Center").transform.localScale = new Vector3(0.85f, 0.75f, 1f);
                m_ptrStorePanel.transform.FindChild("StoreScreen_Center/FXFrame_01/FXFrameBG_01").transform.localScale = new Vector3(1.12f, 1.12f, 1.12f);
                m_ptrStorePanel.transform.FindChild("StoreScreen_Center/FXFrame_03/FXFrameBG_02").transform.localScale = new Vector3(1.12f, 1.12f, 1.12f);
                m_ptrStorePanel.transform.FindChild("StoreScreen_Center/FXFrame_05/FXFrameBG_02").transform.localScale = new Vector3(1.12f, 1.12f, 1.12f);
                m_ptrStorePanel.transform.FindChild("StoreScreen_Center/FXFrame_07/FXFrameBG_03").transform.localScale = new Vector3(1.12f, 1.12f, 1.12f);
            }
            break;

        // Holodeck menu: one HolodeckItem is built per completed task, stacked downward. Tile
        // colliders are switched off while the menu is open.
        case EUIState.HolodeckRoomMenu:
            UpdatePanels(new GameObject[] { m_ptrHolodeckRoommenuPanel }, null, true);
            DisableCDRP();
            camera_main.cullingMask = 1;
            SetMainMenuColliders(true);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            DisableCollidersforTiles(false);
            // On iPad the shared constant HOLODECK_SCROLLOFFSET_Y is overwritten with 110. The new
            // value stays for every later use of that constant, not only for this screen.
            if(ScreenResolution.g_bIsiPadResolution) {
                Const.HOLODECK_SCROLLOFFSET_Y = 110;
            }
            // Item i is placed at x 440 and y -offset*i, so with an offset of 110 the first three
            // sit at 0, -110 and -220. New items are constructed on each entry into this state.
            for(int i = 0; i < ExplorationControl.SharedInstance().m_pszCompletedTasks.Count; i++) {
                HolodeckItem Holodeck1 = new HolodeckItem(m_ptrHolodeckRoommenuPanel, new Vector3(440f, -(Const.HOLODECK_SCROLLOFFSET_Y * i), 0f), ExplorationControl.SharedInstance().m_pszCompletedTasks[i], i);
            }
            // With no completed tasks, the scroll view, the empty-list label and the bottom button
            // keep whatever state they already had.
            if(ExplorationControl.SharedInstance().m_pszCompletedTasks.Count > 0) {
                m_ptrHolodeckRoommenuPanel.transform.FindChild("CenterPanel/ScrollViewForItems").gameObject.SetActive(true);
                m_ptrHolodeckRoommenuPanel.transform.FindChild("CenterPanel/NoChallenges").gameObject.GetComponent<UILabel>().enabled = false;
                m_ptrHolodeckRoommenuPanel.transform.FindChild("BottomPanel/Bottom Panel06").gameObject.GetComponent<UIButton>().enabled = true;
            }
            break;

        // With LCARS off the main menu and exploration button are shown as well. The CDRP buttons
        // are enabled here by event, whereas most screens in this method call DisableCDRP.
        case EUIState.VIPofficersScreen:
            camera_main.cullingMask = 1;
            if(!MainMenuAction.getLCARSFlag())
                UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrVIPofficersPanel, m_ptrBtnActiveCrew, m_ptrExplorationbtn }, null, true);
            else
                UpdatePanels(new GameObject[] { m_ptrVIPofficersPanel, m_ptrBtnActiveCrew }, null, true);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_CDRP_BUTTONS);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            // On iPad the empty-list notice is set back to unit scale.
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrVIPofficersPanel.transform.FindChild("CenterAnchor/NoVIPsAvailable").transform.localScale = Vector3.one;
            }
            break;

        // Mission info. The first mission whose popup type is kTypeMission is chosen. If none
        // exists, the officer items and the cost panel are skipped and only the colliders and back
        // button are set.
        case EUIState.MissionInfoScreen:
            UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrMainMenuBottomRightPanel, m_ptrExplorationbtn, m_ptrProbesbtn }, null, true);
            GameObject panelMissionInfo = m_ptrGameObject.transform.FindChild("Camera/Anchor/MissionInfo").gameObject;
            Mission missionInfo = null;
            for(int iMissionIndex = 0; iMissionIndex < MissionControl.SharedInstance().m_pszMissionList.Count; iMissionIndex++) {
                if((EPOPUPTYPE)MissionControl.SharedInstance().m_pszMissionList[iMissionIndex].GetPopUpType() == EPOPUPTYPE.kTypeMission) {
                    missionInfo = MissionControl.SharedInstance().m_pszMissionList[iMissionIndex];
                    break;
                }
            }
            if(missionInfo != null) {
                // Officer items are built only while the mission's officer list is empty, so they
                // are made once per mission and later visits reuse them.
                if(missionInfo.GetMissionOfficers().Count == 0) {
                    // Starts from every reserved officer, looking up each code in
                    // PurchasedOfiicerCodes to build its OfficerInfo. The session keys must be
                    // spelled exactly as the session stores them.
                    List<OfficerInfo> listreservedAvatars = new List<OfficerInfo>();
                    Hashtable officersdata = SessionManager.SharedInstance().GetOfficerDetailsSession();
                    Hashtable aReserveOfficers = officersdata["ReserveOfficers"] as Hashtable;
                    Hashtable purchasedOfficersCodes = officersdata["PurchasedOfiicerCodes"] as Hashtable;
                    Hashtable aSickOfficers = officersdata["SickOfficers"] as Hashtable;
                    listreservedAvatars.Clear();
                    foreach(string key in aReserveOfficers.Keys) {
                        ArrayList reservedOfficer = (ArrayList)aReserveOfficers[key];
                        for(int j = 0; j < reservedOfficer.Count; j++) {
                            OfficerInfo info = new OfficerInfo(purchasedOfficersCodes[reservedOfficer[j].ToString()] as Hashtable);
                            listreservedAvatars.Add(info);
                        }
                    }

                    // Busy officers are those assigned to any mission, plus each story officer
                    // that is neither VIP nor assigned, taken from the reserved list by code.
                    List<OfficerInfo> listBusyOfficers = new List<OfficerInfo>();
                    for(int missionId = 0; missionId < MissionControl.SharedInstance().m_pszMissionList.Count; missionId++) {
                        listBusyOfficers.AddRange(MissionControl.SharedInstance().m_pszMissionList[missionId].GetAssignedOfficers());
                    }

                    for(int storyi = 0; storyi < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; storyi++) {
                        var _storyOfficer = OfficerStoryControl.SharedInstance().m_pszOfficerStories[storyi].m_officerAvatar;
                        if(!_storyOfficer.GetVip() && !_storyOfficer.GetIsAvatarAssigned()) {
                            listBusyOfficers.Add(listreservedAvatars.Find(delegate (OfficerInfo x) {
                                return x.code == _storyOfficer.GetOfficerInfo().code;
                            }));
                        }
                    }

                    // Busy officers are removed from the reserved list by code, one match each.
                    // When Find matches nothing, Remove is given null and the list stays as it
                    // was.
                    for(int i = 0; i < listBusyOfficers.Count; i++) {
                        listreservedAvatars.Remove(listreservedAvatars.Find(delegate (OfficerInfo x) {
                            return x.code == listBusyOfficers[i].code;
                        }));
                    }

                    // Sick officers are read from the SickOfficers table the same way reserved
                    // ones were, then removed from the reserved list.
                    List<OfficerInfo> listSickOfficers = new List<OfficerInfo>();
                    foreach(string key in aSickOfficers.Keys) {
                        ArrayList sickofficer = (ArrayList)aSickOfficers[key];
                        for(int j = 0; j < sickofficer.Count; j++) {
                            OfficerInfo info = new OfficerInfo(purchasedOfficersCodes[sickofficer[j].ToString()] as Hashtable);
                            listSickOfficers.Add(info);
                        }
                    }

                    for(int i = 0; i < listSickOfficers.Count; i++) {
                        listreservedAvatars.Remove(listreservedAvatars.Find(delegate (OfficerInfo x) {
                            return x.code == listSickOfficers[i].code;
                        }));
                    }

                    // Training officers are every purchased officer whose current process is
                    // kStarFleetAcademy.
                    List<OfficerInfo> listOfficersInTraining = new List<OfficerInfo>();
                    if(purchasedOfficersCodes.Keys.Count > 0) {
                        foreach(string key in purchasedOfficersCodes.Keys) {
                            OfficerInfo info = new OfficerInfo(purchasedOfficersCodes[key] as Hashtable);
                            if(info.currentProcessType == (int)EPROCESSTYPE.kStarFleetAcademy)
                                listOfficersInTraining.Add(info);
                        }
                    }

                    // Only training officers still in the reserved list are kept, so an officer
                    // already counted as busy or sick is not shown a second time.
                    listOfficersInTraining.RemoveAll(x => listreservedAvatars.Find(y => y.code == x.code) == null);

                    for(int i = 0; i < listOfficersInTraining.Count; i++) {
                        listreservedAvatars.Remove(listreservedAvatars.Find(delegate (OfficerInfo x) {
                            return x.code == listOfficersInTraining[i].code;
                        }));
                    }

                    // Items fill one row of 280-unit slots: free reserved officers first, then
                    // busy, sick and training ones. With 3 free, 2 busy, 1 sick and 1 training,
                    // busy items start at 840, the sick one is at 1400 and the training one at
                    // 1680. The first, second or third extra bool is true for busy, sick and
                    // training items respectively.
                    Object ptrMissionOfficerItemPrefab = Resources.Load("UI/Prefabs/MissionOfficerItem");
                    for(int iIndex = 0; iIndex < listreservedAvatars.Count; iIndex++) {
                        MissionOfficers officer = new MissionOfficers(missionInfo.m_MissionInfo, panelMissionInfo, new Vector3(280 * iIndex, 0f, 0f), listreservedAvatars[iIndex], ptrMissionOfficerItemPrefab);
                        missionInfo.GetMissionOfficers().Add(officer);
                    }

                    for(int iIndex = 0; iIndex < listBusyOfficers.Count; iIndex++) {
                        OfficerInfo info = listBusyOfficers[iIndex];
                        MissionOfficers officer = new MissionOfficers(missionInfo.m_MissionInfo, panelMissionInfo, new Vector3(280 * (listreservedAvatars.Count + iIndex), 0, 0), listBusyOfficers[iIndex], ptrMissionOfficerItemPrefab, true);
                        missionInfo.GetMissionOfficers().Add(officer);
                    }

                    for(int iIndex = 0; iIndex < listSickOfficers.Count; iIndex++) {
                        MissionOfficers officer = new MissionOfficers(missionInfo.m_MissionInfo, panelMissionInfo, new Vector3(280 * (listreservedAvatars.Count + listBusyOfficers.Count + iIndex), 0, 0), listSickOfficers[iIndex], ptrMissionOfficerItemPrefab, false, true);
                        missionInfo.GetMissionOfficers().Add(officer);
                    }

                    for(int iIndex = 0; iIndex < listOfficersInTraining.Count; iIndex++) {
                        OfficerInfo info = listOfficersInTraining[iIndex];
                        MissionOfficers officer = new MissionOfficers(missionInfo.m_MissionInfo, panelMissionInfo, new Vector3(280 *(listreservedAvatars.Count + listBusyOfficers.Count + listSickOfficers.Count+ iIndex), 0f, 0f), listOfficersInTraining[iIndex], ptrMissionOfficerItemPrefab,false,false,true);
                        missionInfo.GetMissionOfficers().Add(officer);
                    }
                }
            }
            // The cost panel is refreshed on every entry, even when the officer items were built
            // on an earlier visit.
            if(missionInfo != null)
                missionInfo.refreshMissionCostDetails(panelMissionInfo.transform.FindChild("BottomAnchor/Menu/CostPanel"));
            // Main-menu colliders go on, but the assignment and ship-view buttons stay off while
            // this screen is up.
            SetMainMenuColliders(true);
            m_ptrbtnAssignment.collider.enabled = false;
            m_ptrShipviewbtn.collider.enabled = false;
            EnableExplorationFreeCrewAssignmentsButtons(false);

            if(ScreenResolution.g_bIsiPadResolution) {
                panelMissionInfo.transform.FindChild("CenterAnchor").transform.localScale = new Vector3(1f, 0.8f, 1f);
                panelMissionInfo.transform.FindChild("CenterAnchor").GetComponent<UIAnchor>().relativeOffset = new Vector2(0f, 0.05f);
            }
            // The back delegate is built from a method name. NGUI resolves it by name, so renaming
            // OnClickExplorationMissionBack breaks the back button without a compile error.
            EventDelegate missionBackDel = new EventDelegate(DeviceBackbutton.Instance, "OnClickExplorationMissionBack");
            GetSharedInstance().AddDeviceBackbuttondelegate(missionBackDel);
            break;

        // Officer story info shows the exploration and crew buttons only with LCARS off. Back goes
        // to OnClickOfficerStoryBack, which is also resolved by name.
        case EUIState.OfficerStoryInfoScreen:
            if(!MainMenuAction.getLCARSFlag()) {
                UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrMainMenuBottomRightPanel, m_ptrExplorationbtn, m_ptrActivecrewbtn }, null, true);
            }
            else {
                UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrMainMenuBottomRightPanel }, null, true);
            }
          
            SetMainMenuColliders(true);
            EventDelegate storyBackDel = new EventDelegate(DeviceBackbutton.Instance, "OnClickOfficerStoryBack");
            GetSharedInstance().AddDeviceBackbuttondelegate(storyBackDel);
            break;

        // Room deconstruction screen. On iPad its centre and text line are flattened to 0.8 in y.
        case EUIState.DeconstructionScreen:
            UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrRoomDestructionPanel }, null, true);
            UpdateHudButtonsColors(false);
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrRoomDestructionPanel.transform.FindChild("CenterAnchor").transform.localScale = new Vector3(1f, 0.8f, 1f);
                m_ptrRoomDestructionPanel.transform.FindChild("BottomAnchor/Text-Line01").transform.localScale = new Vector3(1f, 0.8f, 1f);
            }
            break;

        // Crew quarters and occupied rooms share one panel. The label text is the only difference
        // between this case and DeconstructionScreenForWorkSchedule.
        case EUIState.DeconstructionScreenForCrew:
            UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrRoomDestructionCrewQuarter }, null, true);
            m_ptrRoomDestructionCrewQuarter.transform.FindChild("CenterAnchor/Text-CQcannotBeDestroyed").GetComponent<UILabel>().text = "Crew Quarter cannot be deconstructed.";
            SetMainMenuColliders(false);
            UpdateHudButtonsColors(false);
            break;

        case EUIState.DeconstructionScreenForWorkSchedule:
            UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrRoomDestructionCrewQuarter }, null, true);
            m_ptrRoomDestructionCrewQuarter.transform.FindChild("CenterAnchor/Text-CQcannotBeDestroyed").GetComponent<UILabel>().text = "Room Occupied! Crew/Officer is working in the room.";
            SetMainMenuColliders(false);
            UpdateHudButtonsColors(false);
            break;

        // The panel's OfficersMenuAction draws the avatars. The purchase menus below call
        // RestoreAllAvatars when this was the previous state.
        case EUIState.OfficersScreen:
            UpdatePanels(new GameObject[] { m_ptrOfficersScreen }, null, true);
            m_ptrOfficersScreen.GetComponent<OfficersMenuAction>().ShowOfficerAvatars();
            camera_main.cullingMask = 1;
            // The collider of top-HUD shape 07 and the ship-view collider go off while the
            // officers list is open.
            m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").collider.enabled = false;
            DisableCDRP();
            m_ptrShipviewbtn.collider.enabled = false;
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrOfficersScreen.transform.FindChild("MiddlePanel").transform.localScale = new Vector3(1f, 0.8f, 1f);
                m_ptrOfficersScreen.transform.FindChild("CenterPannel").transform.localScale = new Vector3(1f, 0.8f, 1f);
                m_ptrOfficersScreen.transform.FindChild("CenterPannel").transform.localPosition = new Vector3(0f, 85f, 0f);
            }
            break;

        // The bridge sound loop restarts only when no challenge is current, as the ship-noise loop
        // does in MainMenu.
        case EUIState.ExplorationMap:
            if(ChallengeControl.SharedInstance().GetCurrentChallenge() == null) {
                SoundManager.SharedInstance.StopAllSounds();
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Astrogator_on_Bridge, 1, true, 1);
            }
            // Records that the player is on the map rather than the ship view, for
            // AssignmentsScreen. The popup OK event is then fired with isDirect false.
            m_bIsFromShipView = false;
            Hashtable tab1 = new Hashtable();
            bool b2 = false;
            tab1.Add("isDirect", b2);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_POPUPPANEL_CLICKOK, tab1);

            camera_main.cullingMask = 1;
            List<GameObject> ExplorationMapShow_ObjList = new List<GameObject>();
            ExplorationMapShow_ObjList.Add(m_ptrExplorationMapMenu);
            ExplorationMapShow_ObjList.Add(m_ptrMainMenu);
            ExplorationMapShow_ObjList.Add(m_ptrMainMenuBottomPanel);
            ExplorationMapShow_ObjList.Add(m_ptrMainMenuBottomRightPanel);
            ExplorationMapShow_ObjList.Add(m_ptrBtnCamera);
            ExplorationMapShow_ObjList.Add(m_ptrLcarsdisablebtn);
            ExplorationMapShow_ObjList.Add(m_ptrFreeDilithiumBtn);
            ExplorationMapShow_ObjList.Add(m_ptrmenubtn);
            ExplorationMapShow_ObjList.Add(m_ptrStorebtn);
            ExplorationMapShow_ObjList.Add(m_ptrOfficersbtn);
            ExplorationMapShow_ObjList.Add(m_ptrShipviewbtn);
            ExplorationMapShow_ObjList.Add(m_ptrProbesbtn);
            ExplorationMapShow_ObjList.Add(m_ptrMainMenuBottomRightPanelBG);
            ExplorationMapShow_ObjList.Add(m_ptrMainMenuBottomRightPanelBG1);
            ExplorationMapShow_ObjList.Add(m_powerhourbutton);
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = true;
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_EXPLORATION_PLANETS);
            // Same sector walk as in ExplorationMissionReady, but without LevelCheck.
            for(int ExpIterator = 1; ExpIterator <= ExplorationInfo.ExplorationInfoCollection.Count; ExpIterator++) {
                string sExpPosition = "Trexelian Sector " + ExpIterator.ToString("000");
                Transform t_pszExpTransform = m_ptrExplorationMapMenu.transform.FindChild("Anchor - BottomLeft/DraggablePanel/GridView/" + sExpPosition);
                if(t_pszExpTransform != null && t_pszExpTransform.FindChild("LockedScreenPurchase") != null) {
                    GameObject ExpMapGO = t_pszExpTransform.FindChild("LockedScreenPurchase").gameObject;
                    if(ExpMapGO.activeSelf) {
                        float discountPercentage = MasterValuesController.GetSharedInstance().GetSectorExplorationDiscountPercentageFromMasterValues();
                        Cost masterCost = ExplorationInfo.ExplorationInfoCollection[ExpIterator - 1].cost;
                        ExplorationControl.SharedInstance().displayHudCostDetails(masterCost, ExpMapGO.transform, discountPercentage);
                    }
                }
            }
            // Back is tied to the ship-view button's first onClick, so it leaves the map as that
            // button does.
            List<EventDelegate> ExplorationMapBackPanel_CallList = m_ptrShipviewbtn.GetComponent<UIButton>().onClick;
            GetSharedInstance().AddDeviceBackbuttondelegate(ExplorationMapBackPanel_CallList[0]);

            // The map's drag scroll is switched off during the tutorial or while the screenshot
            // popup is up, and on otherwise.
            if(MainDriver.g_bIsShipTutorialRunning || MainMenuAction.g_bscreenshotPopupenable) {
                m_ptrExplorationMapMenu.transform.FindChild("Anchor - BottomLeft/DraggablePanel").GetComponent<UIScrollView>().enabled = false;
            }
            else {
                m_ptrExplorationMapMenu.transform.FindChild("Anchor - BottomLeft/DraggablePanel").GetComponent<UIScrollView>().enabled = true;
            }
            // During the tutorial, the main-menu colliders, the exploration, crew and assignment
            // buttons and the camera collider are all switched off.
            if(MainDriver.g_bIsShipTutorialRunning) {
                SetMainMenuColliders(false);
                EnableExplorationFreeCrewAssignmentsButtons(false);
                m_ptrBtnCamera.collider.enabled = false;
            }
            else {
                SetMainMenuColliders(true);
                EnableExplorationFreeCrewAssignmentsButtons(true);
            }
            if(!MainDriver.g_bIsShipTutorialRunning) {
                if(Avatar.GetAllSickOfficers().Count == 0)
                    GetSharedInstance().ChangeOfficersColorToGreen(false, GetSharedInstance().m_ptrOfficersbtn);
                else
                    GetSharedInstance().ChangeOfficersColorToGreen(true, GetSharedInstance().m_ptrOfficersbtn);
            }

            // With LCARS off, the probe and ship-view buttons are added and, when ads are active,
            // the ad button is listed but made inert. With LCARS on, the LCARS-enable button is
            // listed instead.
            if(!MainMenuAction.getLCARSFlag()) {
                ExplorationMapShow_ObjList.Add(m_ptrProbesbtn);
                ExplorationMapShow_ObjList.Add(m_ptrShipviewbtn);
                if(MainMenuAction.isVideoAdsButtonActivated()) {
                    ExplorationMapShow_ObjList.Add(m_ptrvideoAd);
                    m_ptrvideoAd.GetComponent<UIButton>().enabled = false;
                    m_ptrvideoAd.transform.FindChild("Vid Symbol").gameObject.SetActive(false);
                    m_ptrvideoAd.transform.FindChild("Bg").gameObject.SetActive(false);
                }
            }
            else {
                ExplorationMapShow_ObjList.Add(m_ptrLcarsEnablebtn);
            }

            // Map colliders are switched on after UpdatePanels has run, and the CDRP buttons are
            // disabled last.
            UpdatePanels(ExplorationMapShow_ObjList.ToArray(), null, true);
            SetExplorationMapColliders(true);
            DisableCDRP();
            ExplorationMapShow_ObjList.Clear();
            ExplorationMapShow_ObjList = null;
            break;

        // The load event carries StarBaseAction.m_SelectedVIPRoom as its argument before the room
        // panel is shown.
        case EUIState.FederationRoom:
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_LOAD_FEDERATION_EMABCY_OT_ASSETS, StarBaseAction.m_SelectedVIPRoom);
            camera_main.cullingMask = 1;
            UpdatePanels(new GameObject[] { m_ptrFederationRoom }, null, true);
            if(MainMenuAction.isVideoAdsButtonActivated())
                SetPanel(m_ptrvideoAd, false);
            SetMainMenuColliders(false);
            UpdateHudButtonsColors(false);
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = false;
            break;

        // VIPRoomAction.currentRoom is copied from the star base selection before the cantina
        // panel is shown.
        case EUIState.TrexilianCantina:
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_LOAD_TREXILIAN_CANTINA_OT_ASSETS);
            VIPRoomAction.currentRoom = StarBaseAction.m_SelectedVIPRoom;
            camera_main.cullingMask = 1;
            // Created once. Unity's == null is also true for a destroyed object, so a destroyed
            // cantina would be rebuilt here. localScale is reset because assigning
            // transform.parent keeps the world transform and changes the local one.
            if(m_ptrTrexilianCantina == null) {
                m_ptrTrexilianCantina = Instantiate(Resources.Load<GameObject>("Exploration/Prefabs/TrexilianCantina")) as GameObject;
                m_ptrTrexilianCantina.transform.parent = m_ptrMainMenu.transform.parent;
                m_ptrTrexilianCantina.transform.FindChild("Anchor - Bottom").GetComponent<UIAnchor>().uiCamera = camera_nui;
                m_ptrTrexilianCantina.transform.FindChild("Anchor - BottomRight").GetComponent<UIAnchor>().uiCamera = camera_nui;
                m_ptrTrexilianCantina.name = "TrexilianCantina";
                m_ptrTrexilianCantina.transform.localScale = Vector3.one;
            }
            // On iPad the bottom-right anchor is flattened to 0.8 in y on every entry.
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrTrexilianCantina.transform.FindChild("Anchor - BottomRight").transform.localScale = new Vector3(1f, .8f, 1f);
            }
            UpdatePanels(new GameObject[] { m_ptrTrexilianCantina }, null, true);
            if(MainMenuAction.isVideoAdsButtonActivated())
                SetPanel(m_ptrvideoAd, false);
            SetMainMenuColliders(false);
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = false;
            break;

        // The background sprite is loaded from Resources on each entry. On iPad the panel gets a
        // fixed scale and offset.
        case EUIState.StarBase:
            UpdatePanels(new GameObject[] { m_ptrStarBase }, null, true);
            camera_main.cullingMask = 1;
            if(MainMenuAction.isVideoAdsButtonActivated())
                SetPanel(m_ptrvideoAd, false);
            SetMainMenuColliders(false);
            m_ptrStarBase.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Exploration/Images/STARBASE_BG");
            m_ptrScreenShotCam.transform.parent.gameObject.GetComponent<UIButton>().enabled = false;
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrStarBase.transform.localScale = new Vector3(5.5f, 4.5f, 0.25f);
                m_ptrStarBase.transform.localPosition = new Vector3(37, 0, 0);
                m_ptrStarBase.transform.FindChild("Anchor - BottomRight").transform.localScale = new Vector3(0.19f, 0.18f, 0.25f);
            }
            break;

        // Passes an empty array, like Hide, but leaves the camera mask and colliders untouched.
        case EUIState.Story:
            UpdatePanels(new GameObject[] { }, null, true);
            break;

        // Created once under the first child of camera_nui at 0.8 scale and centred. ChallengeOld
        // below does the same with its own prefab and field.
        case EUIState.Challenge:
            if(m_ptrChallengeMenu_1_5_0 == null) {
                m_ptrChallengeMenu_1_5_0 = Instantiate(Resources.Load<GameObject>("UI/Panels/Challenge_1_5_0_Panel")) as GameObject;
                m_ptrChallengeMenu_1_5_0.transform.parent = camera_nui.transform.GetChild(0);
                m_ptrChallengeMenu_1_5_0.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                m_ptrChallengeMenu_1_5_0.transform.localPosition = Vector3.zero;
            }
            UpdatePanels(new GameObject[] { m_ptrChallengeMenu_1_5_0 }, null, true);
            break;

        case EUIState.ChallengeOld:
            if(m_ptrChallengeMenu_1_4_0 == null) {
                m_ptrChallengeMenu_1_4_0 = Instantiate(Resources.Load<GameObject>("UI/Panels/Challenge_1_4_1_Panel")) as GameObject;
                m_ptrChallengeMenu_1_4_0.transform.parent = camera_nui.transform.GetChild(0);
                m_ptrChallengeMenu_1_4_0.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                m_ptrChallengeMenu_1_4_0.transform.localPosition = Vector3.zero;
            }
            UpdatePanels(new GameObject[] { m_ptrChallengeMenu_1_4_0 }, null, true);
            break;

        // Built once under m_ptrGameObject. iPad gets a flatter 0.6 y scale against 0.7 elsewhere,
        // and both sit at x -75.
        case EUIState.MenuSettingsScreen:
            if(m_ptrMenuSettings == null) {
                m_ptrMenuSettings = Instantiate(Resources.Load<GameObject>("UI/Panels/MenuSettings")) as GameObject;
                m_ptrMenuSettings.transform.parent = m_ptrGameObject.transform;
                if(ScreenResolution.g_bIsiPadResolution) {

                    m_ptrMenuSettings.transform.localScale = new Vector3(0.9f, .6f, 0.9f);
                }
                else {
                    m_ptrMenuSettings.transform.localScale = new Vector3(0.9f, 0.7f, 0.9f);
                }
                m_ptrMenuSettings.transform.localPosition = new Vector3(-75f, 0f, 0f);

            }
            UpdatePanels(new GameObject[] { m_ptrMenuSettings }, null, true);
            break;

        // Unlike ConstructRoomMenu and StaticRoomsMenu, this passes false with its second array.
        // The move menu, non-resource panel and boost cover go first; the bottom HUD, reassign,
        // boost, assign and power-hour objects go second.
        case EUIState.RoomMoveMenu:
            UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrPopupMenu, m_ptrMoveMenu, m_ptrNonresource, m_ptrBoostcover }, new GameObject[] { m_ptrMainMenuBottomPanel, m_ptrMainMenuBottomRightPanel, m_ptrReassign, m_ptrBoostbtn, m_ptrassign, m_powerhourbutton }, false);
            camera_main.cullingMask = m_iMainCameraCullingMask;
            DisableCDRP();
            break;

        // The power-hour button goes in the second array. The main camera gets its stored mask, as
        // on the ship view.
        case EUIState.ConstructRoomMenu:
            UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrPopupMenu, m_ptrConstructRoomsMenu }, new GameObject[] { m_powerhourbutton }, true);
            camera_main.cullingMask = m_iMainCameraCullingMask;
            DisableCDRP();
            break;

        case EUIState.StaticRoomsMenu:
            UpdatePanels(new GameObject[] { m_ptrMainMenu, m_ptrPopupMenu, m_ptrStaticRoomsMenu }, new GameObject[] { m_powerhourbutton }, true);
            camera_main.cullingMask = m_iMainCameraCullingMask;
            DisableCDRP();
            break;

        // Empty-room build menu. Both top-HUD shape colliders go off and every child of the
        // personnel grid gets its collider on. The room-cost event then fires.
        case EUIState.EmptyRoomClickMenu:
            UpdatePanels(new GameObject[] { m_ptrEmptyRoomClickMenu }, null, true);
            camera_main.cullingMask = 1;
            DisableCDRP();
            m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").collider.enabled = false;
            m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_08").collider.enabled = false;
            EnableExplorationFreeCrewAssignmentsButtons(false);
            foreach(Transform iter in m_ptrGridPersonnel.transform) {
                iter.collider.enabled = true;
            }
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_UPDATE_ROOM_COST);
            // On iPad the six category and exit labels are flattened to 0.8 in y.
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrMenuBtnOperations.transform.FindChild("lbl_operations").GetComponent<UILabel>().transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrMenuBtnPersonnel.transform.FindChild("lbl_personnel").GetComponent<UILabel>().transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrMenuBtnScience.transform.FindChild("lbl_science").GetComponent<UILabel>().transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrMenuBtnSecurity.transform.FindChild("lbl_security").GetComponent<UILabel>().transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrEmptyRoomClickMenu.transform.FindChild("Anchor - Bottom/Panel/btn_federation/lbl_federation").GetComponent<UILabel>().transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrEmptyRoomClickMenu.transform.FindChild("Anchor - Bottom/Panel/btn_exit/lbl_exit").GetComponent<UILabel>().transform.localScale = new Vector3(1f, .8f, 1f);
            }
            break;

        // PVP variant of the empty-room menu. The federation button and label are disabled while
        // m_bisPVP is set and enabled otherwise, so they follow the flag as it is at entry.
        case EUIState.EmptyRoomClickMenu_PVP:
            UpdatePanels(new GameObject[] { m_ptrEmptyRoomClickMenu_PVP }, null, true);
            camera_main.cullingMask = 1;
            DisableCDRP();
            m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").collider.enabled = false;
            m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_08").collider.enabled = false;
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(MainDriver.m_bisPVP) {
                GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.transform.FindChild("Anchor - Bottom/Panel/btn_federation").GetComponent<UIButton>().enabled = false;
                GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.transform.FindChild("Anchor - Bottom/Panel/btn_federation/lbl_federation").GetComponent<UILabel>().enabled = false;
            }
            else {
                GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.transform.FindChild("Anchor - Bottom/Panel/btn_federation").GetComponent<UIButton>().enabled = true;
                GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.transform.FindChild("Anchor - Bottom/Panel/btn_federation/lbl_federation").GetComponent<UILabel>().enabled = true;
            }

            // Each PVP store item key is passed with its dictionary value to UnlockItem. An empty
            // dictionary unlocks nothing.
            foreach(PVPStoreItem sItem in m_pszStoreItemsDict.Keys) {
                UnlockPVPStoreItem.GetSharedInstance().UnlockItem(sItem, m_pszStoreItemsDict[sItem]);
            }
            break;

        // Character-info layout. Its buttons are switched on by SetCharacterInfoPanelButtonsStatus
        // only when neither the tutorial nor PVP is running.
        case EUIState.OfficerButtonClick:
            UpdatePanels(new GameObject[] {
                                m_ptrCharacterInfoBottom,
                                m_ptrOfficerArrows,
                                m_ptrOfficersInfoPanel }, null, true);
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrOfficerInfoCenterPanel.transform.localScale = new Vector3(1, .9f, 1);
                m_ptrOfficerInfoLeftPanel.transform.localScale = new Vector3(1, .9f, 1);
            }

            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(!MainDriver.g_bIsShipTutorialRunning && !MainDriver.m_bisPVP)
                SetCharacterInfoPanelButtonsStatus(true);
            // Back goes to OnClickCharacterInfoBack on the panel's CharacterInfoClickAction,
            // resolved by name.
            EventDelegate recruitBackDel = new EventDelegate(m_ptrOfficersInfoPanel.GetComponent<CharacterInfoClickAction>(), "OnClickCharacterInfoBack");
            GetSharedInstance().AddDeviceBackbuttondelegate(recruitBackDel);
            break;

        // VIP purchase view of the character-info panel. The blink-check event fires after the
        // panels are updated.
        case EUIState.VIPPurchaseButtonClick:
            UpdatePanels(new GameObject[] {
                                m_ptrCharacterInfoVIPBottom,
                                m_ptrVIPRecruitArrows,
                                m_ptrOfficersInfoPanel }, null, true);
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrOfficerInfoCenterPanel.transform.localScale = new Vector3(1, .9f, 1);
                m_ptrOfficerInfoLeftPanel.transform.localScale = new Vector3(1, .9f, 1);
            }
            DisableCDRP();
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_VIP_UNLOCKED_COST_CHECK_FOR_BLINK);
            UpdateHudButtonsColors(false);
            // The back button is wired only when the VIP bottom bar is active and its back button
            // has at least one onClick delegate.
            if(m_ptrCharacterInfoVIPBottom.activeSelf) {
                List<EventDelegate> VIPOfficerBackPanel_CallList = m_ptrCharacterInfoVIPBottom.transform.FindChild("CIBBack_Pannel").GetComponent<UIButton>().onClick;
                if(VIPOfficerBackPanel_CallList.Count > 0)
                    GetSharedInstance().AddDeviceBackbuttondelegate(VIPOfficerBackPanel_CallList[0]);
            }
            break;

        // The sick-officer avatars are drawn by the panel's SickCrewPanelMenuAction after the
        // panel is shown.
        case EUIState.SickOfficersScreen:
            UpdatePanels(new GameObject[] { m_ptrSickOfficersPanel }, null, true);
            DisableCDRP();
            m_ptrSickOfficersPanel.GetComponent<SickCrewPanelMenuAction>().ShowSickOfficerAvatars();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrSickOfficersPanel.transform.FindChild("MiddlePannel").transform.localScale = new Vector3(1f, 0.8f, 1f);
                m_ptrSickOfficersPanel.transform.FindChild("CenterPannel").transform.localScale = new Vector3(1f, 0.8f, 1f);
                m_ptrSickOfficersPanel.transform.FindChild("CenterPannel").transform.localPosition = new Vector3(0f, 185f, 0f);
            }
            break;

        // Shows the sick-crew panel and lets SickCrewManager fill it. No colliders or camera mask
        // are changed here.
        case EUIState.SickCrewScreen:
            UpdatePanels(new GameObject[] { m_ptrSickCrewPanel }, null, true);
            SickCrewManager.GetSharedInstance().ShowPanel();
            break;

        // Shows the no-officers panel with the CDRP and exploration/crew/assignment buttons
        // switched off.
        case EUIState.NoOfficersScreen:
            Debug.Log("O_o");
            UpdatePanels(new GameObject[] { m_ptrNoOfficersPanel }, null, true);
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            break;

        // The 4:3 test divides width by height as floats: 1024x768 gives 1.3333 and matches, while
        // 1136x640 gives 1.775 and does not. Only matching screens get the rescaled tabs and
        // texts; others keep their existing scales.
        case EUIState.ShipSeriesScreen:
            UpdatePanels(new GameObject[] { m_ptrShipseriesScreen }, null, true);
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(Mathf.Approximately(((float)Screen.width / (float)Screen.height), ((float)4 / (float)3))) {
                m_ptrShipseriesScreen.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Character_02").transform.localScale = new Vector3(1.25f, 1.05f, 1.25f);
                m_ptrShipseriesScreen.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Character_02").transform.localScale = new Vector3(1.25f, 1.05f, 1.25f);
                m_ptrShipseriesScreen.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Character_02").transform.localScale = new Vector3(1.25f, 1.05f, 0.251f);

                m_ptrShipseriesScreen.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Info").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);
                m_ptrShipseriesScreen.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Info").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);
                m_ptrShipseriesScreen.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Info").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);

                m_ptrShipseriesScreen.transform.FindChild("Pannel/Text_Ships").transform.localScale = Const.SCREEN_NAME_IPAD;
                m_ptrShipseriesScreen.transform.FindChild("Pannel/Text_TRX-1701").transform.localScale = Const.TRX_TEXT_IPAD;
                m_ptrShipseriesScreen.transform.FindChild("Pannel/Text_Uss trexelprise").transform.localScale = Const.TRX_TEXT_IPAD;
            }
            break;

        // The ship image scale is set in both branches, 1.25 tall on 4:3 and 1.6 elsewhere, so a
        // scale from an earlier visit does not linger.
        case EUIState.NextGenerationPackScreen:
            UpdatePanels(new GameObject[] { m_ptrNextGenerationScreen }, null, true);
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(Mathf.Approximately(((float)Screen.width / (float)Screen.height), ((float)4 / (float)3))) {
                m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/ship").transform.localScale = new Vector3(1.6f, 1.25f, 1.6f);

            }
            else {
                m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/ship").transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            }
            break;


        // Uses the same panel and ship scaling as NextGenerationPackScreen, and also switches tile
        // colliders off.
        case EUIState.OfferPackScreen:
            UpdatePanels(new GameObject[] { m_ptrNextGenerationScreen }, null, true);
            DisableCDRP();
            DisableCollidersforTiles(false);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(Mathf.Approximately(((float)Screen.width / (float)Screen.height), ((float)4 / (float)3))) {
                m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/ship").transform.localScale = new Vector3(1.6f, 1.25f, 1.6f);

            }
            else {
                m_ptrNextGenerationScreen.transform.FindChild("Anchor_Center/ship").transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
            }
            break;

        // A new ResourcePurchasePanel is instantiated on every entry rather than cached. Power,
        // Research and FleetBadge below do the same, each adding its own action component.
        case EUIState.CommandMenu:
            m_ptrCommandPanel = Instantiate(Resources.Load<GameObject>("UI/Panels/ResourcePurchasePanel")) as GameObject;
            m_ptrCommandPanel.transform.parent = m_ptrGameObject.transform;
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrCommandPanel.transform.localScale = Const.RESOURCE_SCREEN_SCALE_IPAD;
                m_ptrCommandPanel.transform.localPosition = Const.RESOURCE_SCREEN_POSITION_IPAD;
            }
            else {
                m_ptrCommandPanel.transform.localScale = new Vector3(.8f, .81f, .8f);
                m_ptrCommandPanel.transform.localPosition = new Vector3(-480f, 46363.9f, 0f);
            }

            m_ptrCommandPanel.AddComponent<CommandMenuAction>();
            UpdatePanels(new GameObject[] { m_ptrCommandPanel }, null, true);
            // When the officers screen was the previous state, its avatars are restored before
            // this menu is shown.
            if(GetPreviousState() == EUIState.OfficersScreen) {
                OfficersMenuAction.RestoreAllAvatars();
            }
            // Only the first mission of popup type kTypeMission has its info popup hidden. Every
            // story popup that exists is hidden.
            for(int MisIndex = 0; MisIndex < MissionControl.SharedInstance().m_pszMissionList.Count; MisIndex++) {
                if((EPOPUPTYPE)MissionControl.SharedInstance().m_pszMissionList[MisIndex].GetPopUpType() == EPOPUPTYPE.kTypeMission) {
                    MissionControl.SharedInstance().m_pszMissionList[MisIndex].m_MissionInfoPopUp.SetActive(false);
                    break;
                }
            }
            for(int StoryIndex = 0; StoryIndex < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; StoryIndex++) {
                if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp != null) {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp.SetActive(false);
                }
            }
            camera_main.cullingMask = 1;
            break;

        case EUIState.PowerMenu:

            m_ptrPowerPanel = Instantiate(Resources.Load<GameObject>("UI/Panels/ResourcePurchasePanel")) as GameObject;
            m_ptrPowerPanel.transform.parent = m_ptrGameObject.transform;
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrPowerPanel.transform.localScale = Const.RESOURCE_SCREEN_SCALE_IPAD;
                m_ptrPowerPanel.transform.localPosition = Const.RESOURCE_SCREEN_POSITION_IPAD;
            }
            else {
                m_ptrPowerPanel.transform.localScale = new Vector3(.8f, .81f, .8f);
                m_ptrPowerPanel.transform.localPosition = new Vector3(-480f, 46363.9f, 0f);
            }

            // PowerPurchaseMenuAction is attached here, then the same avatar and popup cleanup
            // runs as for CommandMenu.
            m_ptrPowerPanel.AddComponent<PowerPurchaseMenuAction>();
            UpdatePanels(new GameObject[] { m_ptrPowerPanel }, null, true);
            if(GetPreviousState() == EUIState.OfficersScreen) {
                OfficersMenuAction.RestoreAllAvatars();
            }
            for(int MisIndex = 0; MisIndex < MissionControl.SharedInstance().m_pszMissionList.Count; MisIndex++) {
                if((EPOPUPTYPE)MissionControl.SharedInstance().m_pszMissionList[MisIndex].GetPopUpType() == EPOPUPTYPE.kTypeMission) {
                    MissionControl.SharedInstance().m_pszMissionList[MisIndex].m_MissionInfoPopUp.SetActive(false);

                    break;
                }
            }
            for(int StoryIndex = 0; StoryIndex < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; StoryIndex++) {
                if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp != null) {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp.SetActive(false);
                }
            }
            camera_main.cullingMask = 1;
            break;

        case EUIState.ResearchMenu:
            m_ptrResearchPanel = Instantiate(Resources.Load<GameObject>("UI/Panels/ResourcePurchasePanel")) as GameObject;
            m_ptrResearchPanel.transform.parent = m_ptrGameObject.transform;
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrResearchPanel.transform.localScale = Const.RESOURCE_SCREEN_SCALE_IPAD;
                m_ptrResearchPanel.transform.localPosition = Const.RESOURCE_SCREEN_POSITION_IPAD;
            }
            else {
                m_ptrResearchPanel.transform.localScale = new Vector3(.8f, .81f, .8f);
                m_ptrResearchPanel.transform.localPosition = new Vector3(-480f, 46363.9f, 0f);
            }

            // ResearchScreenMenuAction is attached here, with the same cleanup afterwards.
            m_ptrResearchPanel.AddComponent<ResearchScreenMenuAction>();
            UpdatePanels(new GameObject[] { m_ptrResearchPanel }, null, true);
            if(GetPreviousState() == EUIState.OfficersScreen) {
                OfficersMenuAction.RestoreAllAvatars();
            }
            for(int MisIndex = 0; MisIndex < MissionControl.SharedInstance().m_pszMissionList.Count; MisIndex++) {
                if((EPOPUPTYPE)MissionControl.SharedInstance().m_pszMissionList[MisIndex].GetPopUpType() == EPOPUPTYPE.kTypeMission) {
                    MissionControl.SharedInstance().m_pszMissionList[MisIndex].m_MissionInfoPopUp.SetActive(false);
                    break;
                }
            }
            for(int StoryIndex = 0; StoryIndex < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; StoryIndex++) {
                if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp != null) {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp.SetActive(false);
                }
            }
            camera_main.cullingMask = 1;
            break;

        case EUIState.FleetBadgeMenu:
            m_ptrFleetBadgePanel = Instantiate(Resources.Load<GameObject>("UI/Panels/ResourcePurchasePanel")) as GameObject;
            m_ptrFleetBadgePanel.transform.parent = m_ptrGameObject.transform;
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrFleetBadgePanel.transform.localScale = Const.RESOURCE_SCREEN_SCALE_IPAD;
                m_ptrFleetBadgePanel.transform.localPosition = Const.RESOURCE_SCREEN_POSITION_IPAD;
            }
            else {
                m_ptrFleetBadgePanel.transform.localScale = new Vector3(.8f, .81f, .8f);
                m_ptrFleetBadgePanel.transform.localPosition = new Vector3(-480f, 46363.9f, 0f);
            }

            // FleetBadgesMenuAction is attached here, with the same cleanup afterwards.
            m_ptrFleetBadgePanel.AddComponent<FleetBadgesMenuAction>();
            UpdatePanels(new GameObject[] { m_ptrFleetBadgePanel }, null, true);
            if(GetPreviousState() == EUIState.OfficersScreen) {
                OfficersMenuAction.RestoreAllAvatars();
            }
            for(int MisIndex = 0; MisIndex < MissionControl.SharedInstance().m_pszMissionList.Count; MisIndex++) {
                if((EPOPUPTYPE)MissionControl.SharedInstance().m_pszMissionList[MisIndex].GetPopUpType() == EPOPUPTYPE.kTypeMission) {
                    MissionControl.SharedInstance().m_pszMissionList[MisIndex].m_MissionInfoPopUp.SetActive(false);
                    break;
                }
            }
            for(int StoryIndex = 0; StoryIndex < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; StoryIndex++) {
                if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp != null) {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp.SetActive(false);
                }
            }
            camera_main.cullingMask = 1;
            break;

        // Uses the existing dilithium panel rather than a new instance, but does the same avatar
        // and popup cleanup as the purchase menus above.
        case EUIState.DilithiumMenu:
            UpdatePanels(new GameObject[] { m_ptrDilithiumPanel }, null, true);
            if(GetPreviousState() == EUIState.OfficersScreen) {
                OfficersMenuAction.RestoreAllAvatars();
            }
            for(int MisIndex = 0; MisIndex < MissionControl.SharedInstance().m_pszMissionList.Count; MisIndex++) {
                if((EPOPUPTYPE)MissionControl.SharedInstance().m_pszMissionList[MisIndex].GetPopUpType() == EPOPUPTYPE.kTypeMission) {
                    MissionControl.SharedInstance().m_pszMissionList[MisIndex].m_MissionInfoPopUp.SetActive(false);
                    break;
                }
            }
            for(int StoryIndex = 0; StoryIndex < OfficerStoryControl.SharedInstance().m_pszOfficerStories.Count; StoryIndex++) {
                if(OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp != null) {
                    OfficerStoryControl.SharedInstance().m_pszOfficerStories[StoryIndex].m_StoryInfoPopUp.SetActive(false);
                }
            }
            camera_main.cullingMask = 1;
            break;

        // Built once under m_ptrGameObject with a 0.7 y scale on iPad and 0.9 elsewhere.
        case EUIState.Menu:
            if(m_ptrMenu == null) {
                m_ptrMenu = Instantiate(Resources.Load<GameObject>("UI/Panels/MenuScreen")) as GameObject;
                m_ptrMenu.transform.parent = m_ptrGameObject.transform;
                if(ScreenResolution.g_bIsiPadResolution) {

                    m_ptrMenu.transform.localScale = new Vector3(0.9f, .7f, 0.9f);
                }
                else {
                    m_ptrMenu.transform.localScale = new Vector3(.9f, .9f, .9f);
                }
                m_ptrMenu.transform.localPosition = new Vector3(-74.66904f, 0.60516f, 0f);
            }
            UpdatePanels(new GameObject[] { m_ptrMenu }, null, true);
            camera_main.cullingMask = 1;
            break;
        // Built once like MenuSettings, with the same scales and x offset.
        case EUIState.MenuSocial:
            if(m_ptrMenuSocial == null) {
                m_ptrMenuSocial = Instantiate(Resources.Load<GameObject>("UI/Panels/MenuSocial")) as GameObject;
                m_ptrMenuSocial.transform.parent = m_ptrGameObject.transform;
                if(ScreenResolution.g_bIsiPadResolution) {

                    m_ptrMenuSocial.transform.localScale = new Vector3(0.9f, .6f, 0.9f);
                }
                else {
                    m_ptrMenuSocial.transform.localScale = new Vector3(0.9f, 0.7f, 0.9f);
                }
                m_ptrMenuSocial.transform.localPosition = new Vector3(-75f, 0f, 0f);
            }
            UpdatePanels(new GameObject[] { m_ptrMenuSocial }, null, true);
            break;

        // Built once. Init runs before friendsLimitToCreate is read, and then that many FleetItem
        // prefabs are parented under the grid. With a limit of 0 the grid stays empty.
        case EUIState.MyFleet:
            if(m_ptrFleetPanel == null) {
                m_ptrFleetPanel = Instantiate(Resources.Load<GameObject>("UI/Panels/FleetScreen")) as GameObject;
                m_ptrFleetPanel.name = "FleetScreen";
                m_ptrFleetPanel.transform.parent = camera_nui.transform.GetChild(0);
                m_ptrFleetPanel.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                m_ptrFleetPanel.transform.localPosition = new Vector3(-85, -23, 0);
                m_ptrFleetPanel.GetComponent<FleetScreenAction>().Init();
                int noFriends = m_ptrFleetPanel.GetComponent<FleetScreenAction>().friendsLimitToCreate;
                Object fleetitem = Resources.Load("UI/Prefabs/FleetItem");
                for(int i = 0; i < noFriends; i++) {
                    GameObject fleetpanel = Instantiate(fleetitem) as GameObject;
                    fleetpanel.transform.parent = m_ptrFleetPanel.transform.FindChild("Menu_Center/DraggablePanel/Grid").transform;

                }
            }
            UpdatePanels(new GameObject[] { m_ptrFleetPanel }, null, true);
            // The iPad scales, scroll position and clip range are applied again on every entry.
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrFleetPanel.transform.FindChild("Menu_Right").transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrFleetPanel.transform.FindChild("Menu_Left").transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrFleetPanel.transform.FindChild("Menu_Top").transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrFleetPanel.transform.FindChild("Menu_Bottom").transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrFleetPanel.transform.FindChild("Menu_Center/DraggablePanel").transform.localPosition = new Vector3(22, 170, -1f);
                m_ptrFleetPanel.transform.FindChild("Menu_Center/DraggablePanel").GetComponent<UIPanel>().clipRange = new Vector4(32f, -236f, 860f, 380f);
                m_ptrFleetPanel.transform.FindChild("Menu_Center/Text_Menu").transform.localScale = new Vector3(1f, .8f, 1f);
            }
            break;
        // Built once under Camera/Anchor, with InitializeGallery called only when it is created.
        case EUIState.Gallery:
            if(m_ptrGallery == null) {
                m_ptrGallery = Instantiate(Resources.Load<GameObject>("UI/Panels/Gallery")) as GameObject;
                m_ptrGallery.transform.parent = m_ptrGameObject.transform.FindChild("Camera/Anchor");
                m_ptrGallery.name = "Gallery";
                m_ptrGallery.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                m_ptrGallery.transform.localPosition = new Vector3(-.6050684f, -.6050634f, 0f);
                SocialConnect.SharedInstance().InitializeGallery();
            }

            UpdatePanels(new GameObject[] { m_ptrGallery }, null, true);
            camera_main.cullingMask = 1;
            // Each entry shows the list view titled GALLERY and hides both share buttons.
            // Gallery_ImageClick turns the Facebook one back on.
            GalleryScreenAction.ShowPanel(false, "GALLERY");
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel01/btn_Facebook").GetComponent<UISprite>().enabled = false;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel01/Text_Share").GetComponent<UILabel>().enabled = false;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel03/btn_Twitter").GetComponent<UISprite>().enabled = false;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel03/Text_Share").GetComponent<UILabel>().enabled = false;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel01").GetComponent<UIButton>().enabled = false;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel03").GetComponent<UIButton>().enabled = false;
            if(ScreenResolution.g_bIsiPadResolution) {
                GameObject leftPanel = m_ptrGallery.transform.FindChild("LeftAnchor").gameObject;
                m_ptrGallery.transform.FindChild("BottomAnchor").transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrGallery.transform.FindChild("TopAnchor").transform.localScale = new Vector3(1f, .8f, 1f);
                m_ptrGallery.transform.FindChild("CenterAnchor/lbl_NoItemsFound").transform.localScale = new Vector3(1f, .8f, 1f);
                leftPanel.transform.localScale = new Vector3(1f, 0.8f, 1f);
                leftPanel.transform.FindChild("LeftPanel01").transform.localScale = new Vector3(1f, 1.05f, 1f);
                leftPanel.transform.FindChild("LeftPanel01").transform.localPosition = new Vector3(20f, 513.3f, 0f);
                leftPanel.transform.FindChild("LeftPanel02").transform.localScale = new Vector3(1f, 1.33f, 1f);
                leftPanel.transform.FindChild("LeftPanel 03").transform.localPosition = new Vector3(42f, -485f, 0f);
            }
            break;

        case EUIState.Gallery_ImageClick:
            UpdatePanels(new GameObject[] { m_ptrGallery }, null, true);
            camera_main.cullingMask = 1;

            // The title reads current/total, where total is the child count of the draggable
            // panel: image 3 among 12 children shows 3/12.
            int currentImg = SocialConnect.m_currentImageId;
            int TotalImg = m_ptrGallery.transform.FindChild("CenterAnchor/DraggablePanel").childCount;
            GalleryScreenAction.ShowPanel(true, currentImg.ToString() + "/" + TotalImg.ToString());

            // On a single image only the Facebook share sprite, label and button are enabled; the
            // Twitter ones stay off.
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel01/btn_Facebook").GetComponent<UISprite>().enabled = true;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel01/Text_Share").GetComponent<UILabel>().enabled = true;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel01").GetComponent<UIButton>().enabled = true;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel03/btn_Twitter").GetComponent<UISprite>().enabled = false;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel03/Text_Share").GetComponent<UILabel>().enabled = false;
            m_ptrGallery.transform.FindChild("BottomAnchor/BottomPanel03").GetComponent<UIButton>().enabled = false;
            break;

        case EUIState.UniformsScreen:
            UpdatePanels(new GameObject[] { m_ptrUniformsPanel }, null, true);
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrUniformsPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Character_02").transform.localScale = new Vector3(1.50f, 1.20f, 1.50f);
                m_ptrUniformsPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Character_02").transform.localScale = new Vector3(1.50f, 1.20f, 1.50f);
                m_ptrUniformsPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Character_02").transform.localScale = new Vector3(1.50f, 1.20f, 1.50f);
                m_ptrUniformsPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FourthTab/Character_02").transform.localScale = new Vector3(1.50f, 1.20f, 1.50f);

                m_ptrUniformsPanel.transform.FindChild("Pannel/Text_Uniforms").transform.localScale = new Vector3(1f, 0.8f, 1f);
                m_ptrUniformsPanel.transform.FindChild("Pannel/Text_TRX-1701").transform.localScale = Vector3.one;
                m_ptrUniformsPanel.transform.FindChild("Pannel/Text_Uss trexelprise").transform.localScale = Vector3.one;
            }
            break;

        // HUD, tile and map colliders are blocked while the screen is open, and
        // AchievementScreenExit switches all three back on.
        case EUIState.AchievementScreen:
            UpdatePanels(new GameObject[] { m_ptrAchievementPanel }, null, true);
            camera_main.cullingMask = 1;
            SetHudColliders(false);
            DisableCollidersforTiles(false);
            SetExplorationMapColliders(false);
            // The left label is overwritten with a two-line Google Play title at font size 50.
            m_ptrAchievementPanel.transform.FindChild("LeftPanel/TextGameCenter").GetComponent<UILabel>().text = "GOOGLE PLAY\nACHIEVEMENTS";
            m_ptrAchievementPanel.transform.FindChild("LeftPanel/TextGameCenter").GetComponent<UILabel>().fontSize = 50;
            // The list is filled by a coroutine run on MainDriver's shared instance, so it can
            // finish after this method has returned.
            MainDriver.GetSharedInstance().StartCoroutine(AchievementManager.GetSharedInstance().DisplayAchievements(m_ptrAchievementPanel));
            break;

        case EUIState.AchievementScreenExit:
            SetHudColliders(true);
            DisableCollidersforTiles(true);
            SetExplorationMapColliders(true);
            break;

        case EUIState.ShipsScreen:
            UpdatePanels(new GameObject[] { m_ptrShipPanel }, null, true);
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            // Values are pushed to the screen before the 4:3 rescale of tabs and texts.
            ShipSelectionManager.GetSharedInstance().SetValuesToScreen();
            if(Mathf.Approximately(((float)Screen.width / (float)Screen.height), ((float)4 / (float)3))) {

                m_ptrShipPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Character_02").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);
                m_ptrShipPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Character_02").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);
                m_ptrShipPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Character_02").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);

                m_ptrShipPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/FirstTab/Info").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);
                m_ptrShipPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/SecondTab/Info").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);
                m_ptrShipPanel.transform.FindChild("Pannel/CenterPannel/DraggablePanel/ThirdTab/Info").transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);

                m_ptrShipPanel.transform.FindChild("Pannel/Text_Ships").transform.localScale = Const.SCREEN_NAME_IPAD;
                m_ptrShipPanel.transform.FindChild("Pannel/Text_TRX-1701").transform.localScale = Const.TRX_TEXT_IPAD;
                m_ptrShipPanel.transform.FindChild("Pannel/Text_Uss trexelprise").transform.localScale = Const.TRX_TEXT_IPAD;
            }
            break;

        case EUIState.PVPStoreShipsScreen:
            UpdatePanels(new GameObject[] { m_ptrPvPStoreShipsScreen }, null, true);
            camera_main.cullingMask = 1;

            // The price icon's sprite name decides which balance the cost label is checked
            // against: one name pairs with dilithium, the other with fleet badges. Any other name
            // skips the check.
            UISprite t_pszResourceSpriteShips = m_ptrPvPStoreShipsScreen.transform.FindChild("LabBottom/BottomPannel_01/BottomPannel_01a/image").GetComponent<UISprite>();
            UILabel t_pszResourceCountLabelShips = m_ptrPvPStoreShipsScreen.transform.FindChild("LabBottom/BottomPannel_01/BottomPannel_01a/Numeric").GetComponent<UILabel>();

            if(t_pszResourceSpriteShips.spriteName == "TREXELS_UI_HUD+ROOMS-31-iPADhi") {
                CheckCostValueForPvPStoreItemInfo(HUDdisplay.g_iDilithium, t_pszResourceCountLabelShips);
            }
            else if(t_pszResourceSpriteShips.spriteName == "TREXELS_UI_HUD+ROOMS-34-iPADhi") {
                CheckCostValueForPvPStoreItemInfo(HUDdisplay.g_iFleetBadges, t_pszResourceCountLabelShips);
            }
            DisableCDRP();
            SetMainMenuColliders(true);
            DisableCollidersforTiles(false);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            // Back is wired only when the bottom button has at least one onClick delegate.
            List<EventDelegate> m_ptrPvPStoreShipsScreenCallList = m_ptrPvPStoreShipsScreen.transform.FindChild("LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick;
            if(m_ptrPvPStoreShipsScreenCallList.Count > 0) {
                GetSharedInstance().AddDeviceBackbuttondelegate(m_ptrPvPStoreShipsScreenCallList[0]);
            }
            break;

        case EUIState.PVPStoreInfo:
            UpdatePanels(new GameObject[] { m_ptrRoomScreenInfo }, null, true);
            camera_main.cullingMask = 1;
            // The item code label is split on '-', dropping empty pieces, so AB-12 gives AB and
            // 12, and --AB gives AB alone. Only the first piece is compared with the card-pack and
            // ship-ticket category codes.
            string tempString = m_ptrRoomScreenInfo.transform.FindChild("code").GetComponent<UILabel>().text;
            char[] delimiter = { '-' };
            string[] splittedCode = tempString.Split(delimiter, System.StringSplitOptions.RemoveEmptyEntries);
            UISprite t_pszResourceSprite = m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01e/image").GetComponent<UISprite>();
            UILabel t_pszResourceCountLabel = m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_01/BottomPannel_01e/Numeric").GetComponent<UILabel>();
            // The balance check uses the same two sprite names as PVPStoreShipsScreen. Codes of
            // other categories skip it.
            if(splittedCode != null && splittedCode.Length > 0) {
                if(splittedCode[0] == Const.PVP_CARDSPACK_CATEGORY_CODE || splittedCode[0] == Const.PVP_SHIP_TICKET_CATEGORY_CODE) {
                    if(t_pszResourceSprite.spriteName == "TREXELS_UI_HUD+ROOMS-31-iPADhi") {
                        CheckCostValueForPvPStoreItemInfo(HUDdisplay.g_iDilithium, t_pszResourceCountLabel);
                    }
                    else if(t_pszResourceSprite.spriteName == "TREXELS_UI_HUD+ROOMS-34-iPADhi") {
                        CheckCostValueForPvPStoreItemInfo(HUDdisplay.g_iFleetBadges, t_pszResourceCountLabel);
                    }
                }
            }
            DisableCDRP();
            SetMainMenuColliders(true);
            DisableCollidersforTiles(false);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            List<EventDelegate> m_ptrRoomScreenInfoCallList = m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick;
            if(m_ptrRoomScreenInfoCallList.Count > 0) {
                GetSharedInstance().AddDeviceBackbuttondelegate(m_ptrRoomScreenInfoCallList[0]);
            }
            break;

        // Shows the PVP ship info panel and wires back to its bottom button when that button has
        // an onClick delegate.
        case EUIState.PVPStoreShipInfo:
            UpdatePanels(new GameObject[] { m_ptrPvPStoreShipInfo }, null, true);
            camera_main.cullingMask = 1;
            DisableCDRP();
            SetMainMenuColliders(true);
            DisableCollidersforTiles(false);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            List<EventDelegate> m_ptrPvPStoreShipInfoCallList = m_ptrPvPStoreShipInfo.transform.FindChild("LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick;
            if(m_ptrPvPStoreShipInfoCallList.Count > 0) {
                GetSharedInstance().AddDeviceBackbuttondelegate(m_ptrPvPStoreShipInfoCallList[0]);
            }
            break;

        case EUIState.RoomScreenInfo:
            UpdatePanels(new GameObject[] { m_ptrRoomScreenInfo }, null, true);
            camera_main.cullingMask = 1;
            // The upgrade button is re-enabled only when cost details were shown, the button is
            // active and isCostDetails is set. This case then clears isCostDetails, while
            // SpecialRoomScreenInfo leaves it set.
            bool isCostDetailsDisplayed = HUDdisplay.GetSharedInstance().refreshCostDetails(m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_01"));
            if(isCostDetailsDisplayed && m_ptrRoomInfoupgradebtn.activeSelf && isCostDetails) {
                isCostDetails = false;
                m_ptrRoomInfoupgradebtn.gameObject.GetComponent<UIButton>().enabled = true;
                m_ptrRoomInfoupgradebtn.gameObject.GetComponent<UIButton>().UpdateColor(true);
                m_ptrRoomInfoupgradebtn.gameObject.GetComponent<UISprite>().color = Color.white;
                m_ptrRoomInfoupgradebtn.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text = "UPGRADE";
            }
            DisableCDRP();
            SetMainMenuColliders(true);
            DisableCollidersforTiles(false);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            List<EventDelegate> m_ptrRoomScreenInfoCallList1 = m_ptrRoomScreenInfo.transform.FindChild("Pannel/LabBottom/BottomPannel_04").GetComponent<UIButton>().onClick;
            if(m_ptrRoomScreenInfoCallList1.Count > 0) {
                GetSharedInstance().AddDeviceBackbuttondelegate(m_ptrRoomScreenInfoCallList1[0]);
            }
            break;

        case EUIState.SpecialRoomScreenInfo:
            UpdatePanels(new GameObject[] { m_ptrSpecialRoomScreenInfo }, null, true);
            camera_main.cullingMask = 1;
            // Same test as RoomScreenInfo, on the special-room upgrade panel, without clearing
            // isCostDetails or calling UpdateColor.
            bool isUpgradeCostDetailsDisplayed = HUDdisplay.GetSharedInstance().refreshCostDetails(m_ptrSpecialRoomScreenInfo.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_01"));
            if(isUpgradeCostDetailsDisplayed && m_ptrSpecialRoomInfoupgradebtn.activeSelf && isCostDetails) {
                m_ptrSpecialRoomInfoupgradebtn.gameObject.GetComponent<UIButton>().enabled = true;
                m_ptrSpecialRoomInfoupgradebtn.gameObject.GetComponent<UISprite>().color = Color.white;
                m_ptrSpecialRoomInfoupgradebtn.transform.FindChild("Text_Upgrade").GetComponent<UILabel>().text = "UPGRADE";
            }
            DisableCDRP();
            SetMainMenuColliders(true);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            List<EventDelegate> m_ptrSpecialRoomScreenInfoCallList = m_ptrSpecialRoomScreenInfo.transform.FindChild("Pannel/UpgradeDetail_Bottom/BottomPannel_04").GetComponent<UIButton>().onClick;
            if(m_ptrSpecialRoomScreenInfoCallList.Count > 0) {
                GetSharedInstance().AddDeviceBackbuttondelegate(m_ptrSpecialRoomScreenInfoCallList[0]);
            }
            break;

        case EUIState.OfficerTrainScreenInfo:
            // SearchforStarfleetAcademy returns a string. Exactly TRAIN shows the train button;
            // anything else hides it and shows that string as the not-found message.
            var bRes = Map.GetSharedInstance().SearchforStarfleetAcademy();
            if(bRes.CompareTo("TRAIN") == 0) {
                m_ptrTrainbutton.gameObject.SetActive(true);
                m_ptrStarfleetnotfound.gameObject.SetActive(false);
            }
            else {
                m_ptrTrainbutton.gameObject.SetActive(false);
                m_ptrStarfleetnotfound.gameObject.SetActive(true);
                m_ptrStarfleetnotfound.transform.FindChild("Text_NoStarfleet").GetComponent<UILabel>().text = bRes;
            }
            UpdatePanels(new GameObject[] { m_ptrOfficerTrainingInfoPanel }, null, true);
            EnableExplorationFreeCrewAssignmentsButtons(false);
            DisableCDRP();
            UpdateHudButtonsColors(false);
            break;

        case EUIState.OriginalSeriesShipInfoScreen:
            UpdatePanels(new GameObject[] { }, null, true);
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            break;

        case EUIState.NextGenerationShipInfoScreen:
            // The ship code shown on the panel's label is read back and handed to
            // SeriesPackManager to fill the rest of the panel.
            UpdatePanels(new GameObject[] { m_ptrNextGenerationShipInfo }, null, true);
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            string shipNumber = GetSharedInstance().m_ptrNextGenerationShipInfo.transform.FindChild("Anchor_Center/lblShipCode").GetComponent<UILabel>().text;
            SeriesPackManager.GetSharedInstance().SetNextGenShipInfoValues(shipNumber);
            break;
        case EUIState.OfficerTrainingScreen:
            UpdatePanels(new GameObject[] { m_ptrOfficerTrainingPanel }, null, true);
            camera_main.cullingMask = 1;
            DisableCDRP();
            EnableExplorationFreeCrewAssignmentsButtons(false);
            DisableCollidersforTiles(false);
            // The officer item prefab is loaded once and reused for every scroll item below.
            Object ptrOfficerItemPrefab = Resources.Load("UI/Prefabs/OfficerItem");

            // m_pszActiveNReserverOfficers persists between entries, so only purchased codes not
            // yet in it get new scroll items.
            if(m_pszActiveNReserverOfficers == null) {
                m_pszActiveNReserverOfficers = new List<string>();
            }

            int activeCount = 0;
            var trainingOfficersData = SessionManager.SharedInstance().GetOfficerDetailsSession();
            var trainingPurchasedCodes = trainingOfficersData["PurchasedOfiicerCodes"] as Hashtable;
            List<string> pszNotActiveList = new List<string>();
            foreach(string code in trainingPurchasedCodes.Keys) {
                if(m_pszActiveNReserverOfficers.Contains(code)) {
                    activeCount++;
                }
                else {
                    pszNotActiveList.Add(code);
                }
            }
            // k starts after the codes already listed, and each new item sits at x 225*k. When
            // every listed code is also purchased, such as 3 purchased with 1 listed, the loop
            // runs twice, places items at 225 and 450, and grows the list to 3.
            int k = activeCount, m = 0;
            int max = pszNotActiveList.Count + m_pszActiveNReserverOfficers.Count;
            while(k < max) {
                m_pszActiveNReserverOfficers.Add(pszNotActiveList[m]);
                new OfficerScrollItem(m_ptrOfficerTrainingPanel, new Vector3(225 * k, 74f, 0), new OfficerInfo(trainingPurchasedCodes[pszNotActiveList[m]] as Hashtable), ptrOfficerItemPrefab);
                k++;
                m++;
            }
            m_ptrOfficerTrainingPanel.transform.FindChild("CenterAnchor/ScrollPanel/ScrollViewForOfficers").GetComponent<UIScrollView>().ResetPosition();
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrOfficerTrainingPanel.transform.FindChild("CenterAnchor/Officer1/CharacterBG_Grid").transform.localScale = new Vector3(1.48f, 1, 1);
            }
            // The first listed code is selected. When it is non-null, its details are requested
            // through EVENT_DISPLAYOFFICER_DETAILS; otherwise the first scroll child is
            // highlighted and the first officer avatar's code is sent.
            OfficerScrollMenuAction.OfficerId = m_pszActiveNReserverOfficers[0];
            if(OfficerScrollMenuAction.OfficerId != null || OfficerScrollMenuAction.OfficerId != null) {
                Hashtable OfficerReassign = new Hashtable();
                OfficerReassign.Add("OfficerId", OfficerScrollMenuAction.OfficerId);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISPLAYOFFICER_DETAILS, OfficerReassign);
            }
            else {
                GameObject OId = m_ptrOfficerTrainingPanel.transform.FindChild("CenterAnchor/ScrollPanel/ScrollViewForOfficers").GetChild(0).gameObject;
                OfficerScrollMenuAction.ResetColor(OId.transform.parent.gameObject);
                OfficerScrollMenuAction.OfficerId = OId.transform.FindChild("code").GetComponent<UILabel>().text;
                OId.transform.FindChild("disable").GetComponent<UISprite>().color = new Color32(55, 115, 167, 255);
                Hashtable OfficerReassign = new Hashtable();
                OfficerReassign.Add("OfficerId", CharacterControl.SharedInstance().m_pszOfficerAvatarList[0].GetOfficerInfo().code);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISPLAYOFFICER_DETAILS, OfficerReassign);
            }
            break;

        // Shows no panels, then hands the shared popup the root object, runs Init, and builds the
        // popup from the current expansion and unlock levels, in that order.
        case EUIState.PopUpMenu:
            UpdatePanels(new GameObject[] { }, null, true);
            m_ptrIpopUp = GetSharedInstance().GetPopupSharedInstance();
            m_ptrIpopUp.m_ptrGameObject = m_ptrGameObject;
            m_ptrIpopUp.Init();
            m_ptrIpopUp.CreatePopup(MapExpansions.GetSharedInstance().Expansionlevel, MapExpansions.GetSharedInstance().unlockLevel);
            break;

        // The mini-game and camera buttons lose both their UIButton and BoxCollider and are set to
        // Disabled; MainMenu puts them back. The bottom curve collider, map colliders, HUD
        // colliders and planets are switched off as well.
        case EUIState.AssignmentsScreen:
            m_ptrMiniGamePlaybtn.GetComponent<UIButton>().enabled = false;
            m_ptrMiniGamePlaybtn.GetComponent<BoxCollider>().enabled = false;

            m_ptrBtnCamera.GetComponent<UIButton>().enabled = false;
            m_ptrBtnCamera.GetComponent<BoxCollider>().enabled = false;
            m_ptrBtnCamera.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            m_ptrMiniGamePlaybtn.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            m_ptrHudBottomCurveBg.GetComponent<BoxCollider>().enabled = false;
            SetExplorationMapColliders(false);
            SetHudColliders(false);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_EXPLORATION_PLANETS);
            // m_bIsFromShipView picks the layout. From the map, the map HUD and the exploration
            // exit button are used. From the ship view, the ship HUD (or only the panel when LCARS
            // is on) and the plain exit are used. The matching exit button's first onClick becomes
            // the back action.
            if(!m_bIsFromShipView) {
                UpdatePanels(new GameObject[] { m_ptrAssignmentsPanel, m_ptrExplorationMapMenu, m_ptrMainMenu, m_ptrMainMenuBottomPanel, m_ptrMainMenuBottomRightPanel, m_ptrBtnCamera, m_ptrLcarsdisablebtn, m_ptrmenubtn, m_ptrFreeDilithiumBtn, m_ptrStorebtn, m_ptrOfficersbtn, m_ptrShipviewbtn, m_ptrProbesbtn, m_ptrvideoAd }, null, true);
                m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/ExitBGExploration").gameObject.SetActive(true);
                m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/ExitBG").gameObject.SetActive(false);
                AddDeviceBackbuttondelegate(m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/ExitBGExploration").GetComponent<UIButton>().onClick[0]);
            }
            else {
                if(MainMenuAction.getLCARSFlag()) {
                    UpdatePanels(new GameObject[] { m_ptrAssignmentsPanel }, null, false);
                }
                else {
                    UpdatePanels(new GameObject[] { m_ptrAssignmentsPanel, m_ptrMainMenu, m_ptrMainMenuBottomPanel, m_ptrMainMenuBottomRightPanel, m_ptrBtnCamera, m_ptrLcarsEnablebtn, m_ptrMiniGamePlaybtn, m_ptrmenubtn, m_ptrStorebtn, m_ptrOfficersbtn, m_ptrvideoAd, m_ptrArenaButton, m_ptrChallengeButton }, null, true);
                }
                m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/ExitBGExploration").gameObject.SetActive(false);
                m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/ExitBG").gameObject.SetActive(true);
                AddDeviceBackbuttondelegate(m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/ExitBG").GetComponent<UIButton>().onClick[0]);
            }
           
            // This comes after the UpdatePanels calls, whose arrays include the same panel, so it
            // is the last change this case makes to that panel.
            m_ptrMainMenuBottomRightPanel.SetActive(false);


            // With LCARS on, the mini-game button is deactivated outright; MainMenu lists it again
            // on return.
            if(MainMenuAction.m_bIsLCAROn) {
                m_ptrMiniGamePlaybtn.SetActive(false);
            }

            // When ads are active, the ad button is disabled and set to Disabled even though it
            // was listed above.
            if(MainMenuAction.isVideoAdsButtonActivated()) {
                m_ptrvideoAd.GetComponent<UIButton>().enabled = false;
                m_ptrvideoAd.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            }

            // Outside the tutorial, the four top-HUD shapes get fixed disabled colours, applied at
            // once with UpdateColor(true).
            if(!MainDriver.g_bIsShipTutorialRunning) {
                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_05a").GetComponent<UIButton>().disabledColor = new Color32(255, 255, 255, 255);
                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").GetComponent<UIButton>().disabledColor = new Color32(208, 123, 26, 255);

                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_08").GetComponent<UIButton>().disabledColor = new Color32(244, 195, 72, 255);

                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07a").GetComponent<UIButton>().disabledColor = new Color32(208, 123, 26, 255);

                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_05a").GetComponent<UIButton>().UpdateColor(true);
                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07").GetComponent<UIButton>().UpdateColor(true);
                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_07a").GetComponent<UIButton>().UpdateColor(true);
                m_ptrMainMenu.transform.FindChild("Anchor - Top/Panel/HudTopShape_08").GetComponent<UIButton>().UpdateColor(true);
            }

            // On iPad the assignment scroll area is moved and clipped to a fixed rectangle, and
            // the info panel is flattened to 0.8 in y.
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/DraggablePanel").transform.localPosition = new Vector3(1, -51, 1f);
                m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/DraggablePanel").GetComponent<UIPanel>().clipRange = new Vector4(21, 24, 850, 325);
                m_ptrAssignmentsPanel.transform.FindChild("Center Anchor/Info panel").transform.localScale = new Vector3(1f, 0.8f, 1f);
            }
            // Map colliders are switched off a second time at the end, after the panel and colour
            // changes above.
            SetExplorationMapColliders(false);
            break;

        // Sick-officer view of the character-info panel. Back goes to OnClickSickOfficerInfoBack,
        // resolved by name.
        case EUIState.SickOfficerInfoScreen:
            UpdatePanels(new GameObject[] {
                                m_ptrCharacterInfoSick,
                                m_ptrRecruitArrows,
                                m_ptrOfficersInfoPanel }, null, true);

            camera_main.cullingMask = 1;
            DisableCDRP();
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrOfficerInfoCenterPanel.transform.localScale = new Vector3(1, .9f, 1);
                m_ptrOfficerInfoLeftPanel.transform.localScale = new Vector3(1, .9f, 1);
            }
            EnableExplorationFreeCrewAssignmentsButtons(false);
            EventDelegate sickInfoBackDel = new EventDelegate(m_ptrOfficersInfoPanel.GetComponent<CharacterInfoClickAction>(), "OnClickSickOfficerInfoBack");
            GetSharedInstance().AddDeviceBackbuttondelegate(sickInfoBackDel);
            break;

        // Recruit view of the character-info panel. Its price label is rebuilt on each entry.
        case EUIState.RecruitScreen:
            UpdatePanels(new GameObject[] {
                                m_ptrCharacterInfoRecruit,
                                m_ptrRecruitArrows,
                                m_ptrOfficersInfoPanel }, null, true);
            camera_main.cullingMask = 1;
            DisableCDRP();
            if(ScreenResolution.g_bIsiPadResolution) {
                m_ptrOfficerInfoCenterPanel.transform.localScale = new Vector3(1, .9f, 1);
                m_ptrOfficerInfoLeftPanel.transform.localScale = new Vector3(1, .9f, 1);
            }
            // The price handling runs only when a recruit info object is set.
            if(m_ptrIrecruitPanelInfo != null) {
                TextBlink.getSharedInstance().DestroyBlinkingAnimations(null);
                int recruitCost = m_ptrIrecruitPanelInfo.getOfficerInfo().cost.badges;

                UILabel purchaseLabel = m_ptrCharacterInfoRecruit.transform.FindChild("CIBDilithium_Pannel/Text_Assign").GetComponent<UILabel>();
                // The label's position and scale are reset and any earlier blink clone under it is
                // destroyed, so a label moved, scaled or blinking from a previous entry starts
                // from its default again.
                purchaseLabel.transform.localPosition = new Vector3(185f, -44f, 0f);
                purchaseLabel.transform.localScale = Vector3.one;
                if(purchaseLabel.transform.FindChild("Text Blink(Clone)") != null) {
                    GameObject textBlinkObj = purchaseLabel.transform.FindChild("Text Blink(Clone)").gameObject;
                    Destroy(textBlinkObj);
                }

                // The price is handled only when the current level has reached the officer's start
                // level.
                if(HUDdisplay.g_icurrentLevel >= m_ptrIrecruitPanelInfo.getOfficerInfo().startLevel) {
                    int costToUse = recruitCost;

                    float discountPercentage = MasterValuesController.GetSharedInstance().GetOffiecrPurchaseDiscountPercentageFromMasterValues();
                    float discountedCost = (float)recruitCost;

                    // A positive discount scales the badge cost: 100 at 25 percent gives
                    // round(75.0) = 75. A result that rounds to 0 or below is raised to 1. With no
                    // discount the full cost is used.
                    if(discountPercentage > 0) {
                        costToUse = Mathf.RoundToInt(discountedCost * (1.0f - (discountPercentage / 100.0f)));
                        if(costToUse <= 0)
                            costToUse = 1;
                    }

                    // The label shows the undiscounted cost, while the blink test uses the
                    // discounted one. When the dilithium balance is below it, the label blinks and
                    // is moved and enlarged to 1.65.
                    purchaseLabel.text = recruitCost + " DILITHIUM";
                    if(HUDdisplay.g_iDilithium < costToUse) {
                        TextBlink.getSharedInstance().setParentObject(purchaseLabel.transform);
                        TextBlink.getSharedInstance().playBlinkAnimation(purchaseLabel.text, purchaseLabel);
                        purchaseLabel.transform.localPosition = new Vector3(-208f, 53f, 0f);
                        purchaseLabel.transform.localScale = new Vector3(1.65f, 1.65f, 1.65f);
                    }
                }
            }

            EnableExplorationFreeCrewAssignmentsButtons(false);
            // Back goes to OnClickCharacterInfoBack, as in OfficerButtonClick.
            EventDelegate recruitBackDel1 = new EventDelegate(m_ptrOfficersInfoPanel.GetComponent<CharacterInfoClickAction>(), "OnClickCharacterInfoBack");
            GetSharedInstance().AddDeviceBackbuttondelegate(recruitBackDel1);
            break;

        case EUIState.Notifications:
            // Built once under m_ptrGameObject with the same iPad and default scales and x offset
            // as MenuSettings.
            if(m_ptrNotificationsPanel == null) {
                m_ptrNotificationsPanel = Instantiate(Resources.Load<GameObject>("UI/Panels/NotificationsPanel")) as GameObject;
                m_ptrNotificationsPanel.transform.parent = m_ptrGameObject.transform;
                if(ScreenResolution.g_bIsiPadResolution) {
                    m_ptrNotificationsPanel.transform.localScale = new Vector3(0.9f, .6f, 0.9f);
                }
                else {
                    m_ptrNotificationsPanel.transform.localScale = new Vector3(0.9f, 0.7f, 0.9f);
                }
                m_ptrNotificationsPanel.transform.localPosition = new Vector3(-75f, 0f, 0f);
            }
            UpdatePanels(new GameObject[] { m_ptrNotificationsPanel }, null, true);
            break;

        case EUIState.SendMessage:
            // Built once with the same scales and offset as the notifications panel.
            if(m_ptrSendMessagePanel == null) {
                m_ptrSendMessagePanel = Instantiate(Resources.Load<GameObject>("UI/Panels/SendMessagePanel")) as GameObject;
                m_ptrSendMessagePanel.transform.parent = m_ptrGameObject.transform;
                if(ScreenResolution.g_bIsiPadResolution) {
                    m_ptrSendMessagePanel.transform.localScale = new Vector3(0.9f, .6f, 0.9f);
                }
                else {
                    m_ptrSendMessagePanel.transform.localScale = new Vector3(0.9f, 0.7f, 0.9f);
                }
                m_ptrSendMessagePanel.transform.localPosition = new Vector3(-75f, 0f, 0f);
            }
            UpdatePanels(new GameObject[] { m_ptrSendMessagePanel }, null, true);
            break;

        case EUIState.Credits:
            // Created once under camera_nui's first child at unit scale and centred.
            if(m_ptrCredits == null) {
                m_ptrCredits = Instantiate(Resources.Load<GameObject>("UI/Panels/CreditsPanel")) as GameObject;
                m_ptrCredits.transform.parent = camera_nui.transform.GetChild(0);
                m_ptrCredits.transform.localScale = Vector3.one;
                m_ptrCredits.transform.localPosition = Vector3.zero;
            }
            UpdatePanels(new GameObject[] { m_ptrCredits }, null, true);
            break;

        case EUIState.ContactUs:
            // Built once under m_ptrGameObject, 0.65 tall on iPad and 0.8 elsewhere.
            if(m_ptrContactUs == null) {
                m_ptrContactUs = Instantiate(Resources.Load<GameObject>("UI/Panels/ContactUsPanel")) as GameObject;
                m_ptrContactUs.transform.parent = m_ptrGameObject.transform;
                if(ScreenResolution.g_bIsiPadResolution) {
                    m_ptrContactUs.transform.localScale = new Vector3(0.8f, .65f, 0.8f);
                }
                else {
                    m_ptrContactUs.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                }
                m_ptrContactUs.transform.localPosition = new Vector3(-75f, 0f, 0f);
            }
            UpdatePanels(new GameObject[] { m_ptrContactUs }, null, true);
            break;

        // Announcement show and exit are a pair that block and then restore HUD, tile and map
        // colliders, as the achievement pair does.
        case EUIState.AnnouncementShow:
            SetHudColliders(false);
            DisableCollidersforTiles(false);
            SetExplorationMapColliders(false);
            break;

        case EUIState.AnnouncementExit:
            SetHudColliders(true);
            DisableCollidersforTiles(true);
            SetExplorationMapColliders(true);
            break;

        case EUIState.PVPBattle:
            // The achievement panel is moved to a fixed position on every entry, whether or not
            // PVP was already running.
            GameObject tempp = GameObject.Find("GameUI").transform.FindChild("Camera/Anchor/AchievementPanel").gameObject;
            tempp.transform.localPosition = new Vector3(-21, 6, 1);
            // When m_bisPVP is already set, the camera is adjusted through
            // SetCameraPropertiesWhileGoingPvPFromOtherState and nothing new is created.
            if(MainDriver.m_bisPVP) {//Already in PVP state
                SetCameraPropertiesWhileGoingPvPFromOtherState();
            }
            else {
                // Otherwise the ship hull and planet atlas are unloaded, the PVP root is
                // instantiated, and the mode flags are set so that only m_bisPVP is true.
                ShipSelectionManager.GetSharedInstance().UnloadShipHull();
                ExplorationControl.SharedInstance().UnloadPlanetAtlas();

                PVPROOT = Instantiate(Resources.Load<GameObject>("PVP/Prefabs/Root")) as GameObject;
                PVPROOT.name = "Root";
                PVPROOT.SetActive(true);
                PVP_MainDriver.ChallengeMode = MainMenuAction.PVPCHALLENGE;
                MainDriver.m_bisShipView = false;
                MainDriver.m_bisChallenge = false;
                MainDriver.m_bisPVP = true;

                // The main camera's position and orthographic size are saved into fields before
                // being overwritten with the PVP values, and touch dragging is switched off.
                m_ptrCamPosition = camera_main.transform.position;
                _orthographicSize = camera_main.orthographicSize;
                camera_main.cullingMask = 1;
                camera_main.GetComponent<ViewDrag>().m_bDisableTouch = true;
                camera_main.GetComponent<ViewDrag>().enabled = false;
                camera_main.transform.position = new Vector3(4601, 2764, -730);
                camera_main.nearClipPlane = -6000;
                camera_main.farClipPlane = 5000;
                camera_nui.aspect = 1.7066667f;
                // The culling mask ends as the Default layer bit, which is bit 0 and so the same
                // value as the 1 set above.
                camera_main.cullingMask = 1 << LayerMask.NameToLayer("Default");

                camera_main.orthographicSize = 2800;
                PVP_MainDriver ptrMainDriver = PVPROOT.GetComponent<PVP_MainDriver>();
                // The root is parented under camera_nui and its local scale reset to one after the
                // reparent, then passed alone to UpdatePanels.
                PVPROOT.transform.parent = camera_nui.transform;
                PVPROOT.transform.localScale = Vector3.one;
                UpdatePanels(new GameObject[] { PVPROOT }, null, true);
            }

            break;
        }
    }
}//End UIController Class
