/*
 * Builds and drives the exploration map: one horizontally paged panel per sector in
 * ExplorationInfo.ExplorationInfoCollection, followed by a warning page and an empty page. One
 * shared instance listens for events. Taps are raycast onto sector buttons that pay with resources
 * (which starts a probe timer) or with dilithium, and popups send their answers back as events.
 * SetSectorStatus moves a sector between ESectorStatus values and rebuilds its overlays.
 * m_pszUnlockedSectorNames and m_iCurrentUnlockedSectorNumber track the next sector to explore.
 * Saved statuses are replayed while m_bLoading is true, and Update refreshes the timer, the
 * deferred popup and the level checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
/**
    Singleton Class
    Controls all the navigation within exploration
 */
public class ExplorationControl : IEventListener
{
    /// <summary>
    /// Display states applied to one sector at a time through SetSectorStatus. NONE is only the
    /// starting value, so the first real status always differs from it. NONE and COUNT have no case
    /// in OnSectorStatusChanged.
    /// </summary>
    public enum ESectorStatus
    {
        NONE = -1,
        LOCKED,
        UNEXPLORED,
        EXPLORED,
        SHOW_PLANETS,
        PROBE_LAUNCHED,
        COUNT
    }

    /// <summary>
    /// The sector whose data the panel builders and the resource unlock use. Init, each pass of
    /// ShowExplorationPanel, the UNEXPLORED status and the unlock button all reassign it.
    /// </summary>
    ExplorationInfo m_currentExploration = null;
    /// <summary>
    /// The last status passed to SetSectorStatus, for whichever sector. It is one value for the
    /// whole map, not one per sector.
    /// </summary>
    ESectorStatus m_sectorStatus = ESectorStatus.NONE;
    /// <summary>
    /// Collection index of the next sector to explore. It starts at 1 because index 0 is explored
    /// when the map is built. SHOW_PLANETS increments it as it removes the head of
    /// m_pszUnlockedSectorNames, so that head keeps naming ExplorationInfoCollection[this index].
    /// </summary>
    private int m_iCurrentUnlockedSectorNumber = 1;
    /// <summary>
    /// True until ShowExplorationPanel has built the map and replayed the saved statuses. While it
    /// is true, status changes don't save or log analytics, and probe timers are restored from
    /// saved timestamps instead of started fresh.
    /// </summary>
    private bool m_bLoading = true;

    //Event ListenerCallBack
    public void Event_Handler_Callback(EventId type, object data)
    {
        // Dispatches the events registered in RegisterEvents; event types without a case here are
        // ignored.
        switch (type)
        {
            case EventId.EVENT_SHOW_ASSIGNMENTPANEL:
            {
                // While the assignment panel covers any of the four exploration states, taps on
                // the map are blocked by disabling the collider on each page under
                // explorationPanel. Every page child must have a BoxCollider.
                if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationMap ||
                    UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationProbe ||
                    UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationStartexplored ||
                    UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationSystemCompleted)
                {
                    for (int i = 0; i < explorationPanel.childCount; i++)
                    {
                        explorationPanel.GetChild(i).GetComponent<BoxCollider>().enabled = false;
                    }
                }
                break;
            }
            case EventId.EVENT_ASSIGNMENTSPANEL_EXIT_EXPLORATION:
            {
                // Re-enabled without checking the UI state, so leaving the assignment panel always
                // restores taps on every page.
                for (int i = 0; i < explorationPanel.childCount; i++)
                {
                    explorationPanel.GetChild(i).GetComponent<BoxCollider>().enabled = true;
                }
                break;
            }
            case EventId.EVENT_SHOW_EXPLORATIONMAPPANEL:
            {
                // The first show builds the whole map in ShowExplorationPanel, which clears
                // m_bLoading. Later shows only reload the planet atlas if it was unloaded.
                if (!m_bLoading)
                {
                    if(!MainMenuAction.getLCARSFlag() && m_PlanetsAtlas == null)
                    {
                        ShipSelectionManager.GetSharedInstance().UnloadShipHull();

                        // The loading overlay is shown only when the saved page is a sector
                        // already reached. For example, page 3 with current unlocked sector 2
                        // skips the overlay and only loads the bundle.
                        if (m_iPageNumber <= m_iCurrentUnlockedSectorNumber)
                        {
                            // Any earlier overlay is removed first so at most one object named
                            // ExplorationLoading exists, since LoadPlanetAtlas finds it by that
                            // name.
                            Transform loadingTransform = explorationPanel.parent.parent.FindChild("ExplorationLoading");
                            if(loadingTransform != null)
                            {
                                Object.Destroy(loadingTransform.gameObject);
                            }
                            // Start time that LoadPlanetAtlas reads to keep the overlay up for a
                            // minimum time.
                            PlanetAtlasLoadingStartedTime = Time.time;
                            GameObject loadingObject = Object.Instantiate(Resources.Load<GameObject>("Exploration/Prefabs/ExplorationLoading")) as GameObject;
                            loadingObject.transform.parent = explorationPanel.parent.parent;
                            loadingObject.name = "ExplorationLoading";
                            loadingObject.transform.localPosition = new Vector3(584f, 360f, 0f);
                            if (ScreenResolution.g_bIsiPadResolution)
                            {
                                loadingObject.transform.localScale = new Vector3(1.25f, 1f, 1.25f);
                            }
                            else
                            {
                                loadingObject.transform.localScale = Vector3.one * 1.25f;
                            }
                        }
						// LoadPlanetAtlas runs as the callback once the bundle is ready; it clears
						// the overlay and fills m_PlanetsAtlas.
						BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PLANET_ATLAS, LoadPlanetAtlas);
                    }
                }
                else
                {
                    ShowExplorationPanel();
                }
                break;
            }
            case EventId.EVENT_TOUCH_MOVING:
            {
                // Drags don't change the UI state while the ship tutorial runs.
                if (MainDriver.g_bIsShipTutorialRunning)
                {
                    return;
                }

                // Dragging the map while one of the four exploration panel states is shown
                // switches the UI to ExplorationMissionReady.
                if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationMap ||
                    UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationProbe ||
                    UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationStartexplored ||
                    UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationSystemCompleted)
                {
                    UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMissionReady);
                }
                break;
            }
            case EventId.EVENT_FIRST:
            {
                // Taps are ignored until the map exists, because explorationPanel and the button
                // colliders are set while it is built.
                if (m_bExplorationPanelCreated)
                {
                    // data is the screen position of the touch. It is turned into a world point on
                    // the NGUI camera and moved back 0.5 on z, so the ray cast along +z starts in
                    // front of the widgets.
                    Vector2 touchPos = (Vector2)data;
                    Vector3 startPos = UIController.camera_nui.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y));
                    startPos.z = startPos.z - 0.5f;

                    RaycastHit hit;
                    if (Physics.Raycast(startPos, Vector3.forward, out hit, Mathf.Infinity))
                    {
                        // The reveal and unlock colliders are compared by name, not by reference.
                        // Each sector's purchase panel has its own copy, and the fields hold only
                        // the ones from the last panel built, so a matching name matches that
                        // button on any sector.
                        if (m_RevealSectorButtonCollider != null && hit.collider.name == m_RevealSectorButtonCollider.name)
                        {
                            // Dilithium purchases are refused with a popup when dilithium usage is
                            // off, unless another popup is already open.
                            if (PopUp.g_PopupExists == false && UIController.GetSharedInstance().isDilithiumUsageOn == false)
                            {
                                UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
                                return;
                            }

                            Transform sector;
                            // The head of m_pszUnlockedSectorNames is the next sector to explore,
                            // the only one whose purchase panel is shown.
                            sector = explorationPanel.FindChild(m_pszUnlockedSectorNames[0]);

                            float discountPercentage = MasterValuesController.GetSharedInstance().GetSectorExplorationDiscountPercentageFromMasterValues();
                            int sectorExplorationDilithiumCost = ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.badges;
                            float badgesConvertedToFloat = (float)ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.badges;

                            // The discount is a percentage: 25 dilithium with 20 off gives
                            // round(25 * 0.8) = 20. A cost that rounds to 0, such as 1 with 90
                            // off, is raised to 1. RoundToInt sends halves to the even number, so
                            // 5 with 50 off costs 2. OnClickUnlockSectorPopUpYes repeats this
                            // formula when charging.
                            if (discountPercentage > 0)
                            {
                                sectorExplorationDilithiumCost = Mathf.RoundToInt(badgesConvertedToFloat * (1f - discountPercentage / 100));
                                if (sectorExplorationDilithiumCost <= 0)
                                {
                                    sectorExplorationDilithiumCost = 1;
                                }
                            }

                            // Hiding the purchase panel keeps it from showing behind the
                            // confirmation popup. The answer comes back as EVENT_UNLOCK_SECTOR_YES
                            // or EVENT_UNLOCK_SECTOR_NO, and NO shows the panel again.
                            if (PopUp.g_PopupExists == false && HUDdisplay.g_iDilithium >= sectorExplorationDilithiumCost)
                            {
                                sector.transform.FindChild("LockedScreenPurchase").gameObject.SetActive(false);

                                string message = "Do you want to instantly probe this sector for " + sectorExplorationDilithiumCost + " Dilithium?";
                                UIController.GetSharedInstance().GetPopupSharedInstance().CreateUnlockSectorConfirmationPopUp(message);
                            }
                            else if (PopUp.g_PopupExists == false)
                            {
                                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_NoDilithiumErrorSound);

                                UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage(Const.INSUFFICIENT_DILITHIUM, "Please purchase more dilithium to unlock this sector immediately.");
                            }
                        }
                        else if( hit.collider == m_AcceptButtonCollider )
                        {
                            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
                            OnClickAccept();
                        }
                        else if( m_UnlockSectorButtonCollider != null && hit.collider.name == m_UnlockSectorButtonCollider.name )
                        {
                            // Sector labels end in a three-digit number. The text from the first
                            // '0' is parsed and made zero-based, so a label ending in 002 gives
                            // index 1.
                            int sectorSuccessIndex = int.Parse( m_pszUnlockedSectorNames[0].Substring(m_pszUnlockedSectorNames[0].IndexOf('0') ) ) - 1;

                            m_currentExploration = ExplorationInfo.ExplorationInfoCollection[sectorSuccessIndex];

							// Only command, research and power are checked here. On success
							// OnClickUnlockSector takes them and launches the probe.
							if (PopUp.g_PopupExists == false && HUDdisplay.CheckCostValues(m_currentExploration.cost.command, m_currentExploration.cost.research, m_currentExploration.cost.power, 0, 0) )
							{
								OnClickUnlockSector();
							}
							else if(PopUp.g_PopupExists == false)
							{
								//No change to exploration panel, but player should get popup with certain error message
								UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
								UIController.GetSharedInstance().GetPopupSharedInstance().Init();
								UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)EPopupId.INSUFFICIENT_COST_FOR_SECTOR_EXPLORATION, (int)EPopupButton.OK);
							}
                            
                        }
                        else if( hit.collider == m_AfterUnlockBuyWithDilithiumCollider )
                        {
                            if (PopUp.g_PopupExists == false && UIController.GetSharedInstance().isDilithiumUsageOn == false)
                            {
                                UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
                                return;
                            }

                            // The speed-up price is the number shown on the timer widget, which
                            // Update rewrites each frame from the time remaining. int.Parse needs
                            // that label to hold digits only.
                            if( PopUp.g_PopupExists == false && HUDdisplay.CheckCostValues( 0, 0, 0, int.Parse(m_Timer_Cost.text), 0 ))
                            {        
                                // The widget is hidden and the timer paused while the confirmation
                                // is open. Both answers resume the timer; NO also shows the widget
                                // again.
                                m_ExplorationTimer.SetActive(false);
                                m_System_Timer.PauseTimer();
                                string message = "Do you want to want to speed it up with " + m_Timer_Cost.text + " Dilithium?";
                                UIController.GetSharedInstance().GetPopupSharedInstance().UnlockingSectorSpeedUpConfirmationPopUp( message );
                            }
							else if(PopUp.g_PopupExists == false)
							{
								//No change to timer, but player should get popup with certain error message
								UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
								UIController.GetSharedInstance().GetPopupSharedInstance().Init();
								UIController.GetSharedInstance().GetPopupSharedInstance().CreateOKpopups((int)EPopupId.INSUFFICIENT_COST_FOR_SECTOR_EXPLORATION_SPEEDUP, (int)EPopupButton.OK);
							}
                        }
                    }
                    // Checked after every tap on the map, whether or not it hit anything: in
                    // tutorial step 0 or 1 with a step count of 3, a tap on the exploration map
                    // moves the tutorial on.
                    if (MainDriver.g_bIsShipTutorialRunning)
                    {
                        if (UIController.GetSharedInstance().GetCurrentUIState() == UIController.EUIState.ExplorationMap)
                        {
                            if(TutorialController.getSharedInstance().getCurrentTutorialStepIndex() == 0 || TutorialController.getSharedInstance().getCurrentTutorialStepIndex() == 1)
							{
								if(TutorialController.getSharedInstance().getCurrentTutorialStepCount() == 3)
								{
									EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
								}
                            }
                        }
                    }
                }
                break;
            }
            case EventId.EVENT_UNLOCK_SECTOR_YES:
                {
                    OnClickUnlockSectorPopUpYes();
                    break;
                }
            case EventId.EVENT_UNLOCK_SECTOR_NO:
                {
                    OnClickUnlockSectorPopUpNo();
                    break;
                }
            case EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_YES:
                {
                    OnClickUnlockingSectorSpeedUpYes();
                    break;
                }
            case EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_NO:
                {
                    OnClickUnlockingSectorSpeedUpNo();
                    break;
                }
            case EventId.EVENT_TIMER_DESTROYED:
            {
                // Only this class's own probe timer is handled; other timers are ignored.
                if(m_System_Timer != null && (Timer)data == m_System_Timer)
                {
                    // An expired timer means the probe finished. The widget is removed, and
                    // clearing m_CanCreateExplorationSuccessPopup makes the next Update open the
                    // success popup.
                    if(m_System_Timer.GetTimeRemaining() <= 0.0f)
                    {
                        Object.Destroy(m_ExplorationTimer);
                        m_CanCreateExplorationSuccessPopup = false;
                    }
                    // The bounds check guards the index, which can reach the collection count once
                    // the last sector is done. The pending notification for the sector's code is
                    // cancelled.
                    if(m_iCurrentUnlockedSectorNumber < ExplorationInfo.ExplorationInfoCollection.Count && ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber] != null ) 
                    {
				    	Utility.cancleNotification( ExplorationInfo.ExplorationInfoCollection[ m_iCurrentUnlockedSectorNumber ].code );
                    }
                    // Clearing the field stops Update from reading a finished timer and lets
                    // OnClickAccept skip raising this event again.
                    m_System_Timer = null;
                }
                break;
            }
        }
    }

    private static ExplorationControl m_instance = null;
    /// <summary>
    /// Creates the single instance on the first call and returns the same one afterwards. It does
    /// not call Init, so no events are registered until Init runs.
    /// </summary>
    public static ExplorationControl SharedInstance()
    {
        if (m_instance == null)
        {
            m_instance = new ExplorationControl();
        }

        return m_instance;
    }
    /// <summary>
    /// Probe counts. Init sets both to 1. SendProbe and ReturnProbe move only the available count
    /// and keep it between 0 and the total, while removeProbe and AddProbe change both counts
    /// together.
    /// </summary>
    public int m_TotalProbes = 0;       //total number of probes
    public int m_AvailableProbes = 0;       //available number of probes
    /// <summary>
    /// Must run before the map is shown. It finds the highest sector number in entity group oc7,
    /// loads that sector's record, builds the completed task list and registers for events.
    /// </summary>
    public void Init()
    {
        Hashtable explorationInfoCollection = ((Hashtable)MainDriver.g_hashEntityGroups["oc7"])["entities"] as Hashtable;
        int maxSectorUnlocked = 0;
        foreach (string key in explorationInfoCollection.Keys)
        {
            // Keys look like o12. Leading 'o' characters are stripped and the rest is parsed, so
            // o12 gives 12 and beats o9 numerically.
            int sectorNum = int.Parse(key.TrimStart('o'));
            if (sectorNum > maxSectorUnlocked)
            {
                maxSectorUnlocked = sectorNum;
            }
        }

		m_pszCompletedTasks = new List<BaseTasks>();
		
		SetCompletedTasks();
		
		// Only the record with the highest number is loaded, as code oc7-o12 in that example.
		Hashtable sysExploration = HashTableRetrieval.GetHashTableFromStringCode("oc7-o" + maxSectorUnlocked.ToString());

        // The new object is not kept. The next line reads ExplorationInfoCollection[0], so it
        // relies on that collection being filled by this point.
        new ExplorationInfo(sysExploration);

        m_currentExploration = ExplorationInfo.ExplorationInfoCollection[0];
        m_TotalProbes = 1;
        m_AvailableProbes = 1;

        RegisterEvents();
    }

	public void SetCompletedTasks()
	{
		// Turns each finished challenge from the session into a task object and appends it to
		// m_pszCompletedTasks, which Init creates just before calling this.
		Hashtable uncompletedChallengesList = SessionManager.SharedInstance().GetFinishedChallengesList();

		Hashtable challenges = ((Hashtable)MainDriver.g_hashEntityGroups["oc29"])["entities"] as Hashtable;

		if (uncompletedChallengesList != null)
		{
			foreach (string key in uncompletedChallengesList.Keys)
			{
				// Only the first entry of each challenge's list is read, so each key gives at most
				// one task.
				ArrayList uncompletedChallenges = uncompletedChallengesList[key] as ArrayList;

				Hashtable challengeInfo = uncompletedChallenges[0] as Hashtable;

				string challengeCode = challengeInfo["challengeCode"].ToString();
				
				string challengeType = challengeInfo["challengeType"].ToString();
				
				// The challenge type and code are joined into a lookup code such as oc11-<code>,
				// and its hash table becomes the task's data.
				string challengeHashCode = challengeType +"-"+ challengeCode;


                string systemCode = (challengeInfo.ContainsKey("challengeSystemCode")) ?  challengeInfo["challengeSystemCode"].ToString() : string.Empty;

				Hashtable challengeCodeHash = HashTableRetrieval.GetHashTableFromStringCode(challengeHashCode);
				
				// The system code is looked up in entity group oc29 so the task can carry its
				// quadrant's label.
				Hashtable systemDetails = 	challenges[systemCode] as Hashtable;


				// Types oc11, oc12 and oc13 become EpisodesInfo, RedAlertInfo and AwayMissionInfo;
				// any other type is skipped.
				switch (challengeType)
				{
				case "oc11":
				{
					EpisodesInfo info = new EpisodesInfo(challengeCodeHash);

					info.quadrantCode = systemCode;

					info.quadrantLabel = systemDetails["label"].ToString();
				
					m_pszCompletedTasks.Add(info);
				
					break;
				}
				case "oc12":
				{
					RedAlertInfo info = new RedAlertInfo(challengeCodeHash);
					
					info.quadrantCode = systemCode;
					
					info.quadrantLabel = systemDetails["label"].ToString();
					
					m_pszCompletedTasks.Add(info);
					
					break;
				}
				case "oc13":
				{
					AwayMissionInfo info = new AwayMissionInfo(challengeCodeHash);
					
					info.quadrantCode = systemCode;
					
					info.quadrantLabel = systemDetails["label"].ToString();
					
					m_pszCompletedTasks.Add(info);
					
					break;
				}
				}
			}
		}
	}

    public QuadrantSystemInfo GetCurrentExplorationInfo()
    {
		// Returns the quadrant system of the planet last clicked on the map. It reads a static on
		// ExplorationMapMenuAction, not m_currentExploration.
		return ExplorationMapMenuAction.g_ptrClickedPlanet.GetQuadrantSystemInfo();
    }

    public void Destroy()
    {
        // Only unregisters the listeners; the built map, the atlases and the timer are left as
        // they are.
        UnRegisterEvents();
    }

    /// <summary>
    /// Applies m_sectorStatus to the named sector. SetSectorStatus stores the status first, so this
    /// method reads it instead of taking it as a parameter.
    /// </summary>
    public void OnSectorStatusChanged( string sector )
    {
        switch( m_sectorStatus )
        {
            case ESectorStatus.UNEXPLORED:
            {
                Transform sectorTransform;
                sectorTransform = explorationPanel.FindChild(sector);

                if (sectorTransform != null)
                {
                    GameObject sectorGO = sectorTransform.gameObject;
                    // An unexplored sector shows its purchase panel over the locked image and
                    // hides the name banner.
                    sectorGO.transform.FindChild("LockedScreenPurchase").gameObject.SetActive(true);
                    sectorGO.transform.FindChild("SectorName").gameObject.SetActive(false);
                    sectorGO.transform.FindChild("Locked Screen").gameObject.SetActive(true);

                    // Same label parsing as the unlock button: a label ending in 003 gives index
                    // 2. That sector becomes the current one before LevelCheck updates its panel.
                    int sectorNumber = int.Parse(sector.Substring(sector.IndexOf('0'))) - 1;
                    m_currentExploration = ExplorationInfo.ExplorationInfoCollection[sectorNumber];
                    LevelCheck(sector);
                }
                break;
            }
            case ESectorStatus.LOCKED:
            {
                Transform sectorTransform;
                sectorTransform = explorationPanel.FindChild(sector);

                if (sectorTransform != null)
                {
                    GameObject sectorGO = sectorTransform.gameObject;
                    // A locked sector shows only its name over the locked image, with no purchase
                    // panel.
                    sectorGO.transform.FindChild("LockedScreenPurchase").gameObject.SetActive(false);
                    sectorGO.transform.FindChild("SectorName").gameObject.SetActive(true);
                    sectorGO.transform.FindChild("Locked Screen").gameObject.SetActive(true);
                }
                break;
            }
            case ESectorStatus.EXPLORED:
            {
                Transform sectorTransform;
                sectorTransform = explorationPanel.FindChild(sector);

                if (sectorTransform != null)
                {
                    GameObject sectorGO = sectorTransform.gameObject;
                    // The overlays are removed only while all three still exist, so an already
                    // explored sector's children are not resized twice. The status is still saved
                    // below.
                    if (sectorGO.transform.FindChild("LockedScreenPurchase") != null && sectorGO.transform.FindChild("SectorName") != null && sectorGO.transform.FindChild("Locked Screen") != null)
                    {
                        GameObject purchasePanelGO = sectorGO.transform.FindChild("LockedScreenPurchase").gameObject;
                        GameObject sectorNamePanelGO = sectorGO.transform.FindChild("SectorName").gameObject;
                        GameObject lockedScreenPanelGO = sectorGO.transform.FindChild("Locked Screen").gameObject;

                        // Each overlay is detached before Object.Destroy because destruction waits
                        // until the end of the frame. Once detached, they are no longer found by
                        // FindChild or counted by the loop below.
                        purchasePanelGO.transform.parent = null;
                        sectorNamePanelGO.transform.parent = null;
                        lockedScreenPanelGO.transform.parent = null;

                        Object.Destroy(purchasePanelGO);
                        Object.Destroy(sectorNamePanelGO);
                        Object.Destroy(lockedScreenPanelGO);

                        // Each sprite child gets the planet atlas and a collider at least 80 by
                        // 60, so a 50 by 100 sprite gets an 80 by 100 collider. loadPlanetSprites
                        // and ShowExplorationPanel repeat the same sizing.
                        for( int i=0; i < sectorGO.transform.childCount; ++i )
                        {
                            Transform childTransform = sectorGO.transform.GetChild(i);

                            if( childTransform.GetComponent<UISprite>() != null )
                            {
                                childTransform.GetComponent<UISprite>().atlas = m_PlanetsAtlas;
                                childTransform.GetComponent<UISprite>().MakePixelPerfect();

                                float width = childTransform.GetComponent<UISprite>().localSize.x;
                                float height = childTransform.GetComponent<UISprite>().localSize.y;

                                if (width <= 80f)
                                {
                                    width = 80f;
                                }
                                if (height <= 60f)
                                {
                                    height = 60f;
                                }
                                childTransform.GetComponent<BoxCollider>().size = new Vector3(width, height, 1.0f);
                                childTransform.GetComponent<BoxCollider>().center = Vector3.zero;

                                // A 4:3 screen uses the iPad scales; the star base is 1.25 by 1
                                // there and 1.25 by 1.25 elsewhere. Every sprite child needs an
                                // ExplorationMapMenuAction for this check.
                                if( Mathf.Approximately((float)Screen.width / (float)Screen.height, 4.0f / 3.0f) )
                                {
                                    if( childTransform.GetComponent<ExplorationMapMenuAction>().GetIsStarBase() )
                                    {
                                        childTransform.localScale = new Vector3(1.25f, 1f, 1.0f );
                                    }
                                    else
                                    {
                                        childTransform.localScale = Const.SYSTEM_IMAGES_SCALE_IPAD;
                                    }
                                }
                                else
                                {
                                    if( childTransform.GetComponent<ExplorationMapMenuAction>().GetIsStarBase() )
                                    {
                                        childTransform.localScale = new Vector3(1.25f, 1.25f, 1.0f );
                                    }
                                    else
                                    {
                                        childTransform.localScale = Const.SYSTEM_IMAGES_SCALE;
                                    }
                                }
                            }
                        }
                    }

                    // During loading the status came from the session, so it is not written back.
                    if(!m_bLoading)
                    {
					    Debug.Log(sector);
					    SessionManager.SharedInstance().SaveExplorationSectorStatus( ExplorationInfo.ExplorationInfoCollection[ int.Parse(sector.Substring(sector.IndexOf('0'))) - 1 ], "statusExplored" );
                    }
                }
                break;
            }
            case ESectorStatus.SHOW_PLANETS:
            {
                // This is used when the current sector is basically settle down.
                // we need to show # of planets and make interactive when all # planets showns ///
                Transform sectorTransform;
                sectorTransform = explorationPanel.FindChild(sector);

                if (sectorTransform != null)
                {
                    GameObject sectorGO = sectorTransform.gameObject;		

                    // Reveals every child of the sector. ShowPlanets expects each child to have a
                    // UISprite, a BoxCollider, a UIButton and at least three children.
                    for (int i = 0; i < sectorGO.transform.childCount; i++)
                    {
                        ShowPlanets(sectorGO.transform.GetChild(i).gameObject);
                    }
                    // Removing the head and incrementing the counter together keep the head of
                    // m_pszUnlockedSectorNames naming
                    // ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].
                    m_pszUnlockedSectorNames.RemoveAt(0);
                    ++m_iCurrentUnlockedSectorNumber;
                }

                break;
            }
            case ESectorStatus.PROBE_LAUNCHED:
            {
                // The timer goes onto the head of m_pszUnlockedSectorNames, which is the sector
                // being explored.
                CreateExplorationTimer();
                // Analytics and the saved statusExploring record are skipped while loading,
                // because the record being replayed already exists.
                if(!m_bLoading)
                {
                    //Analytics Event
                    Hashtable parameters = new Hashtable();
                    parameters.Add("Item_name", ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].label);
                    parameters.Add("Item_code",ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].code);
                    parameters.Add("Category", ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].categoryCode);
                    // DilithiumCost is logged as 0 because this status is reached through the
                    // resource purchase or a resumed exploration.
                    parameters.Add("DilithiumCost", "0" );
                    parameters.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
                    Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Sector_Explored", parameters);

                    // Here the sector index comes from the last three characters of the name, so a
                    // name ending in 003 gives index 2.
                    SessionManager.SharedInstance().SaveExplorationSectorStatus( ExplorationInfo.ExplorationInfoCollection[ int.Parse(sector.Substring(sector.Length - 3)) - 1 ], "statusExploring" );
                }
                break;
            }
        }
    }

    /// <summary>
    /// Returns the page under explorationPanel with exactly this name, or null. explorationPanel
    /// must already have been set by ShowExplorationPanel.
    /// </summary>
    public GameObject GetSectorGameObject(string _sectorName)
    {
        Transform sector = explorationPanel.FindChild(_sectorName);
        if ( sector != null)
        {
            return sector.gameObject;
        }
        return null;
    }

    /// <summary>
    /// A call with the same status as the last call does nothing, even for a different sector,
    /// because m_sectorStatus holds one value for the whole map. Repeating a status for a new
    /// sector only takes effect after a different status in between.
    /// </summary>
    public void SetSectorStatus( ESectorStatus _status, string _sectorName )
    {
        if (m_sectorStatus != _status)
        {
            m_sectorStatus = _status;

            OnSectorStatusChanged( _sectorName );
        }
    }

    /// <summary>
    /// Labels of sectors from index 1 onward that are not yet fully explored, in collection order.
    /// Index 0 holds the next one, which the buttons, the timer and LevelCheck act on.
    /// </summary>
    public List<string> m_pszUnlockedSectorNames = new List<string>();

    /// <summary>
    /// Coroutine that reapplies the planet atlas. It first does every sprite in the saved page's
    /// sector in one frame, then goes through every sector one sprite per frame. It skips missing
    /// sectors, the warning page and any sector with a LockedSector child.
    /// </summary>
    public IEnumerator loadPlanetSprites()
    {
        // m_iPageNumber is one-based, so page 1 reads collection index 0.
        GameObject focusedSector = GetSectorGameObject(ExplorationInfo.ExplorationInfoCollection[m_iPageNumber - 1].label);
        if (focusedSector != null && focusedSector.transform.FindChild("LockedSector") == null)
        {
            for (int i = 0; i < focusedSector.transform.childCount; ++i)
            {
                Transform child = focusedSector.transform.GetChild(i);

                if (child.GetComponent<UISprite>() == null)
                {
                    continue;
                }
                child.GetComponent<UISprite>().atlas = m_PlanetsAtlas;
                child.GetComponent<UISprite>().MakePixelPerfect();
                float width = child.GetComponent<UISprite>().localSize.x;
                float height = child.GetComponent<UISprite>().localSize.y;

                if (width <= 80f)
                {
                    width = 80f;
                }
                if (height <= 60f)
                {
                    height = 60f;
                }

                child.GetComponent<BoxCollider>().size = new Vector3(width, height, 1.0f);
                child.GetComponent<BoxCollider>().center = Vector3.zero;

                if (Mathf.Approximately((float)Screen.width / (float)Screen.height, 4.0f / 3.0f))
                {
                    if (child.GetComponent<ExplorationMapMenuAction>().GetIsStarBase())
                    {
                        child.localScale = new Vector3(1.25f, 1f, 1.0f);
                    }
                    else
                    {
                        child.localScale = Const.SYSTEM_IMAGES_SCALE_IPAD;
                    }
                }
                else
                {
                    if (child.GetComponent<ExplorationMapMenuAction>().GetIsStarBase())
                    {
                        child.localScale = new Vector3(1.25f, 1.25f, 1.0f);
                    }
                    else
                    {
                        child.localScale = Const.SYSTEM_IMAGES_SCALE;
                    }
                }
            }
        }
        // Yielding here lets the focused sector draw before the slower pass over all sectors. In
        // that pass, children without a UISprite still take one frame each.
        yield return null;
        for (int i = 0; i < ExplorationInfo.ExplorationInfoCollection.Count; ++i)
        {
            GameObject currentSector = GetSectorGameObject(ExplorationInfo.ExplorationInfoCollection[i].label);
            if (currentSector == null || currentSector.name == "ZWarningScreen" || currentSector.transform.FindChild("LockedSector") != null)
            {
                continue;
            }

            for (int j = 0; j < currentSector.transform.childCount; ++j)
            {
                Transform child = currentSector.transform.GetChild(j);

                if (child.GetComponent<UISprite>() == null)
                {
                    yield return null;
                    continue;
                }
                child.GetComponent<UISprite>().atlas = m_PlanetsAtlas;
                child.GetComponent<UISprite>().MakePixelPerfect();
                float width = child.GetComponent<UISprite>().localSize.x;
                float height = child.GetComponent<UISprite>().localSize.y;

                if (width <= 80f)
                {
                    width = 80f;
                }
                if (height <= 60f)
                {
                    height = 60f;
                }

                child.GetComponent<BoxCollider>().size = new Vector3(width, height, 1.0f);
                child.GetComponent<BoxCollider>().center = Vector3.zero;

                if( Mathf.Approximately((float)Screen.width / (float)Screen.height, 4.0f / 3.0f) )
                {
                    if( child.GetComponent<ExplorationMapMenuAction>().GetIsStarBase() )
                    {
                        child.localScale = new Vector3(1.25f, 1f, 1.0f );
                    }
                    else
                    {
                        child.localScale = Const.SYSTEM_IMAGES_SCALE_IPAD;
                    }
                }
                else
                {
                    if( child.GetComponent<ExplorationMapMenuAction>().GetIsStarBase() )
                    {
                        child.localScale = new Vector3(1.25f, 1.25f, 1.0f );
                    }
                    else
                    {
                        child.localScale = Const.SYSTEM_IMAGES_SCALE;
                    }
                }
                
                yield return null;
            }
        }
    }

    /// <summary>
    /// Mirrors UnRegisterEvents. Any event added here must also be removed there, or Destroy leaves
    /// the listener subscribed.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_MAINMENU, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_EXPLORATIONEXIT_CLICK, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_MOVING, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCK_SECTOR_YES, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCK_SECTOR_NO, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_YES, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_NO, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_ASSIGNMENTPANEL, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_ASSIGNMENTSPANEL_EXIT_EXPLORATION, this);
    }

    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_MAINMENU, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_EXPLORATIONEXIT_CLICK, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_MOVING, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCK_SECTOR_YES, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCK_SECTOR_NO, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_YES, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UNLOCKING_SECTOR_SPEEDUP_POPUP_NO, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_ASSIGNMENTPANEL, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_ASSIGNMENTSPANEL_EXIT_EXPLORATION, this);
    }

    /// <summary>
    /// Bundle callback. If the overlay has been up for less than 2 seconds, it is destroyed after 2
    /// seconds and the atlas is made 2 seconds later. For example, a callback 0.5 s after the start
    /// still waits the full 2 s, so the overlay shows for about 2.5 s.
    /// </summary>
    public void LoadPlanetAtlas()
    {
        if (m_PlanetsAtlas == null)
        {
            Transform loadingTransform = explorationPanel.parent.parent.FindChild("ExplorationLoading");

            if(loadingTransform != null)
            {
                if(Time.time - PlanetAtlasLoadingStartedTime < 2f)
                {
                    Object.Destroy(loadingTransform.gameObject, 2f);
					MainDriver.GetSharedInstance().StartExternalCoroutine(OnLoadPlanetAtlas(2f));
                }
                else
                {
                    Object.Destroy(loadingTransform.gameObject);
					MainDriver.GetSharedInstance().StartExternalCoroutine(OnLoadPlanetAtlas(0f));
                }
            }
            else
            {
				// With no overlay present, the atlas is made at once.
				m_PlanetsAtlas = Utility.instantiateAtlasFromBundle(BundleDownloader.BUNDLEID.PLANET_ATLAS, "PlanetImages_prefab");
            }
        }
        else
        {
            // When the atlas already exists, only the overlay needs clearing.
            Transform loadingTransform = explorationPanel.parent.parent.FindChild("ExplorationLoading");
            if(loadingTransform != null)
            {
                Object.Destroy(loadingTransform.gameObject);
            }
        }
    }
    /// <summary>
    /// Makes the planet atlas after the delay. A delay of 0 skips the wait, though the atlas is
    /// still made inside the coroutine started by StartExternalCoroutine.
    /// </summary>
    public IEnumerator OnLoadPlanetAtlas(float waitTime)
    {
        if(waitTime > 0.0f)
            yield return new WaitForSeconds(waitTime);

		m_PlanetsAtlas = Utility.instantiateAtlasFromBundle(BundleDownloader.BUNDLEID.PLANET_ATLAS, "PlanetImages_prefab");
    }
    /// <summary>
    /// Made once and then kept; CreateSuccessPopUp calls this for the logo sprite.
    /// </summary>
    public void LoadSmallPlanetAtlas()
    {
        if (m_PlanetsSmallAtlas == null)
        {
	        m_PlanetsSmallAtlas = Utility.instantiateAtlasFromBundle(BundleDownloader.BUNDLEID.PLANET_ATLAS, "PlanetImagesSmall_prefab");
        }
    }
    /// <summary>
    /// Releases the bundle and unloads the atlas texture and material, then nulls the field so the
    /// next map show loads the atlas again.
    /// </summary>
    public void UnloadPlanetAtlas()
    {
        if (m_PlanetsAtlas != null)
        {
		    BundleDownloader.GetSharedInstance().releaseBundle(BundleDownloader.BUNDLEID.PLANET_ATLAS, false);

            Resources.UnloadAsset(m_PlanetsAtlas.texture );
            Resources.UnloadAsset(m_PlanetsAtlas.spriteMaterial );
            m_PlanetsAtlas = null;
        }
    }
    public void UnloadSmallPlanetAtlas()
    {
    }
    public UIAtlas m_PlanetsAtlas = null;
    public UIAtlas m_PlanetsSmallAtlas = null;
    public float PlanetAtlasLoadingStartedTime = 0.0f;
    /// <summary>
    /// Takes one available probe and raises EVENT_PROBE_SENT. The hint shows LAUNCH_PROBE while
    /// probes remain and NEW_PROBE when none are left. Returns false, changing nothing, when no
    /// probe is available.
    /// </summary>
    public bool SendProbe()
    {
        if (m_AvailableProbes > 0)
        {
            m_AvailableProbes--;
            if (m_AvailableProbes > 0)
            {
                HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.LAUNCH_PROBE);
                HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.NEW_PROBE);
            }
            else
            {
                HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.LAUNCH_PROBE);
                HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.NEW_PROBE);
            }
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PROBE_SENT);

            return true;

        }

        return false;
    }

    public void ReturnProbe()
    {

        // Available never rises above total here; a return when every probe is home does nothing.
        if (m_AvailableProbes < m_TotalProbes)
        {
            m_AvailableProbes++;
            HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.LAUNCH_PROBE);
            HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.NEW_PROBE);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PROBE_RETURNED);
        }
    }

    /// <summary>
    /// Lowers total and available by one each and raises EVENT_PROBE_REMOVED.
    /// </summary>
    public void removeProbe()
    {
        m_TotalProbes--;
        m_AvailableProbes--;
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PROBE_REMOVED);
    }
    /// <summary>
    /// Raises both counts. The hint change waits until the game has fully loaded, but the event
    /// always fires.
    /// </summary>
    public void AddProbe()
    {
        m_TotalProbes++;
        m_AvailableProbes++;
        if(MainDriver.GetSharedInstance()._gameLoadedCompletely)
        {
            HintLoopManager.GetSharedInstance().ShowHintType(EHintLoopType.LAUNCH_PROBE);
            HintLoopManager.GetSharedInstance().RemoveHintType(EHintLoopType.NEW_PROBE);
        }

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PROBE_ADDED);
    }

    /// <summary>
    /// Static flag set by ShowExplorationPanel. It stops the map from being built twice and gates
    /// tap handling in the EVENT_FIRST case.
    /// </summary>
    private static bool m_bExplorationPanelCreated = false;
    /// <summary>
    /// Saved page from PlayerPrefs, or -1 when none was saved; set when the map is built.
    /// </summary>
    public int startingSector = -1;
    /// <summary>
    /// Builds every sector page once, in collection order, then the warning and empty pages, then
    /// replays saved statuses. Each sector gets a locked image, a purchase panel, a name banner and
    /// one sprite per quadrant system; sector 0 also gets the star base.
    /// </summary>
    public void ShowExplorationPanel()
    {
        ///This function creates all the Star Sector Panels. Create templates sector.prefab
        if( m_bExplorationPanelCreated == false )
        {
            if( PlayerPrefs.HasKey("ExplorationPageNumber") )
            {
                startingSector = PlayerPrefs.GetInt("ExplorationPageNumber");
            }
            else
            {
                startingSector = -1;
            }

            m_sectorNumber = 0;

		    while(m_sectorNumber <ExplorationInfo.ExplorationInfoCollection.Count )
            {
   
                // The anchor and grid lookups repeat on each pass but find the same objects.
                UIController.camera_nui.transform.FindChild("Anchor/ExplorationMapPanel/Anchor - BottomLeft").GetComponent<UIAnchor>().uiCamera = UIController.camera_nui;
            
			    m_currentExploration = ExplorationInfo.ExplorationInfoCollection[m_sectorNumber];
			    
                m_bExplorationPanelCreated = true;
                
			    explorationPanel = UIController.camera_nui.transform.FindChild("Anchor/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView")  as Transform;
			    
                // The grid component is turned off so it doesn't rearrange the pages placed by
                // hand below.
                explorationPanel.GetComponent<UIGrid>().enabled = false;
			    
                newExploration = new GameObject();
			    newExploration.transform.parent = explorationPanel;
			    newExploration.transform.localScale = Vector3.one;
			    newExploration.name = m_currentExploration.label;
			    newExploration.gameObject.layer = LayerMask.NameToLayer("NGUI");
			    newExploration.AddComponent<UIDragScrollView>();
			    // A trigger collider covering the page lets drags on empty space scroll the map.
			    // Only sector 0's collider starts enabled.
			    BoxCollider sectorBounds = newExploration.AddComponent<BoxCollider>();
			    sectorBounds.isTrigger = true;
			    sectorBounds.center = new Vector3(570.0f, 410.0f, -125.0f);
			    sectorBounds.size = new Vector3(1230.0f, 530.0f, -125.0f);

			    if (m_sectorNumber > 0)
                {
				    sectorBounds.enabled = false;
			    }

			    m_sectorLockedScreen = new GameObject();
			    m_sectorLockedScreen.AddComponent<SpriteRenderer>();
			    // The locked image comes from the planet bundle under a one-based name, so index 0
			    // uses Sector 1.
			    m_sectorLockedScreen.GetComponent<SpriteRenderer>().sprite =  Utility.instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID.PLANET_ATLAS, "Sector " + (m_sectorNumber+1), 0, 0.001f);

			    m_sectorLockedScreen.GetComponent<SpriteRenderer>().sortingOrder = -1;
			    m_sectorLockedScreen.transform.parent = newExploration.transform;
			    m_sectorLockedScreen.layer = LayerMask.NameToLayer("NGUI");
			    m_sectorLockedScreen.name = "Locked Screen";
			    m_sectorLockedScreen.transform.localPosition = new Vector3(600.0f, 415.0f, 0.0f);
			    m_sectorLockedScreen.transform.localScale = new Vector3(0.0205f, 0.015f , 0.01f);
			    // Order matters: ShowUnexploredPanel sets m_UnlockPanel, which ShowLockedPanel
			    // then deactivates.
			    ShowUnexploredPanel();
			    ShowLockedPanel();

			    // Starting statuses: sector 0 is EXPLORED, sector 1 is queued and UNEXPLORED, and
			    // later sectors are queued and then set LOCKED. SetSectorStatus ignores a repeat
			    // of the last status, so a sector's UNEXPLORED call applies only when the previous
			    // call left a different status.
			    if (m_sectorNumber == 0)
                {
				    SetSectorStatus( ESectorStatus.EXPLORED, m_currentExploration.label );
			    }
			    
                if (m_sectorNumber >0)
                {
					m_pszUnlockedSectorNames.Add(m_currentExploration.label);
				    SetSectorStatus( ESectorStatus.UNEXPLORED, m_currentExploration.label );
			    }
			    
                if (m_sectorNumber > 1)
                {
					SetSectorStatus( ESectorStatus.LOCKED, m_currentExploration.label );
			    }

			    //Add the planet template
			    GameObject templatePlanet = Resources.Load("Exploration/Prefabs/TemplatePlanet") as GameObject;
			    // One sprite per quadrant system, named by its label and using sprite code_1 from
			    // the planet atlas. They stay hidden in every sector but the first until
			    // SHOW_PLANETS.
			    for (var i = 0; i < m_currentExploration.quadrantSystems.Count; i++)
                {

                    /**
                        * USE THE TEMPLATE FOR CREATING PLANET INFORMATION
                        */
				    QuadrantSystemInfo quadrantSystem = m_currentExploration.quadrantSystems[i];

				    newQuadrant = Object.Instantiate(templatePlanet) as GameObject;
				    newQuadrant.transform.parent = newExploration.transform;
				    
                    newQuadrant.transform.localScale = Vector3.one;
				    newQuadrant.GetComponent<UISprite>().atlas = m_PlanetsAtlas;
				    newQuadrant.GetComponent<UISprite>().spriteName = quadrantSystem.code + "_1";
				    newQuadrant.GetComponent<UISprite>().MakePixelPerfect();
				    newQuadrant.GetComponent<UISprite>().depth = -2;

                    float width = newQuadrant.GetComponent<UISprite>().localSize.x;
				    float height = newQuadrant.GetComponent<UISprite>().localSize.y;

                if (width <= 80f)
                {
                    width = 80f;
                }
                if (height <= 60f)
                {
                    height = 60f;
                }
				    newQuadrant.GetComponent<BoxCollider>().size = new Vector3(width, height, 1.0f);
				    newQuadrant.GetComponent<BoxCollider>().center = Vector3.zero;

				    newQuadrant.AddComponent<UIDragScrollView>();
				    if (m_sectorNumber > 0)
                    {
					    HidePlanets(newQuadrant);
				    }


				    newQuadrant.AddComponent<ExplorationMapMenuAction>();
				    newQuadrant.GetComponent<ExplorationMapMenuAction>().SetQuadrantSystem(m_currentExploration, quadrantSystem);

				// The click is wired through NGUI's EventDelegate to OnPlanetClicked on the
				// attached ExplorationMapMenuAction.
				EventDelegate exploration_onClick = new EventDelegate(newQuadrant.GetComponent<ExplorationMapMenuAction>(), "OnPlanetClicked");
				    newQuadrant.GetComponent<UIButton>().onClick.Add(exploration_onClick);
				    newQuadrant.name = quadrantSystem.label;

				    newQuadrant.transform.localScale = Const.SYSTEM_IMAGES_SCALE;
				    if( Mathf.Approximately((float)Screen.width / (float)Screen.height, 4.0f / 3.0f) )
                    {
                        newQuadrant.transform.localScale = Const.SYSTEM_IMAGES_SCALE_IPAD;
                    }
				    // Grid cells become local units of 20.6 by 21, and y is kept between 205 and
				    // 580. Grid y 30 gives 630, which is pulled to 580; grid y 9 gives 189, which
				    // is pushed to 205.
				    newQuadrant.transform.localPosition = new Vector3(quadrantSystem.grid.x * 20.6f, quadrantSystem.grid.y * 21.0f, 0.0f);

                if (newQuadrant.transform.localPosition.y > 610)
                {
                    newQuadrant.transform.localPosition = new Vector3(newQuadrant.transform.localPosition.x, 580, 0);
                }
                else if (newQuadrant.transform.localPosition.y < 200)
                {
                    newQuadrant.transform.localPosition = new Vector3(newQuadrant.transform.localPosition.x, 205, 0);
                }

                // Systems whose lower-case label contains inem or doorl get a collider 300 deep.
                if (newQuadrant.name.ToLower().Contains("inem") || newQuadrant.name.ToLower().Contains("doorl"))
                {
                    newQuadrant.GetComponent<BoxCollider>().size = new Vector3(width, height, 300.0f);
                }

			    }
			    

			    // Sector 0 is saved as explored and gets the star base at a fixed spot.
			    if (m_sectorNumber == 0)
                {
				    SessionManager.SharedInstance().SaveExplorationSectorStatus( ExplorationInfo.ExplorationInfoCollection[0], "statusExplored" );
				    newQuadrant = Utility.instantiateGameObjectFormBundle(null, "Exploration/Prefabs/TemplatePlanet" );
				    newQuadrant.transform.parent = newExploration.transform;
				    newQuadrant.GetComponent<UISprite>().atlas = m_PlanetsAtlas;
				    newQuadrant.GetComponent<UISprite>().spriteName = "STARBASE_exploration Map";
				    newQuadrant.GetComponent<UISprite>().MakePixelPerfect();
				    newQuadrant.GetComponent<UISprite>().depth = -2;

                float width = newQuadrant.GetComponent<UISprite>().localSize.x;
                float height = newQuadrant.GetComponent<UISprite>().localSize.y;

                if (width <= 80f)
                {
                    width = 80f;
                }
                if (height <= 60f)
                {
                    height = 60f;
                }
                newQuadrant.GetComponent<BoxCollider>().size = new Vector3(width, height, 1.0f);

				    newQuadrant.GetComponent<BoxCollider>().center = Vector3.zero;

                    
				    newQuadrant.AddComponent<ExplorationMapMenuAction>();
				    // The star base is marked through SetStarBase, which is what GetIsStarBase
				    // reads when the planet sprites are rescaled.
				    newQuadrant.GetComponent<ExplorationMapMenuAction>().SetStarBase();

				EventDelegate exploration_onClick = new EventDelegate(newQuadrant.GetComponent<ExplorationMapMenuAction>(), "OnPlanetClicked");
				    newQuadrant.GetComponent<UIButton>().onClick.Add(exploration_onClick);
				    newQuadrant.name = "StarBase";
				    
                    newQuadrant.transform.localScale = new Vector3(1.25f, 1.25f, 1.0f);
                if (Mathf.Approximately((float)Screen.width / (float)Screen.height, 4.0f / 3.0f))
                {
                    newQuadrant.transform.localScale = new Vector3(1.25f, 1f, 1.0f);
                }
				    newQuadrant.transform.localPosition = new Vector3(450.0f,200.0f,0.0f);

				    newQuadrant.AddComponent<UIDragScrollView>();
			    }
			    
                //Get target position and set position for the newlabel right next to the first one
			    newExploration.transform.position = UIController.camera_nui.ViewportToWorldPoint(new Vector3(m_sectorNumber + 0.04f, -0.075f, 0.0f));
               
                // Pages sit one viewport width apart: viewport x is the page index plus 0.04, so
                // page 2 starts at 2.04. The same counter places the warning and empty pages that
                // follow.
                m_sectorNumber++;
            }

		    // A warning page and an empty page close the strip. Each has the same trigger collider
		    // as a sector, so drags still scroll there.
		    GameObject warningScreen = Utility.instantiateGameObjectFormBundle(null, "Exploration/Prefabs/WarningScreen");
		    warningScreen.transform.parent = explorationPanel;
		    warningScreen.name = "ZWarningScreen";
		    warningScreen.transform.localScale = Vector3.one;
		    warningScreen.AddComponent<UIDragScrollView>();
		    BoxCollider sectorBounds2 = warningScreen.AddComponent<BoxCollider>();
		    sectorBounds2.isTrigger = true;
		    sectorBounds2.center = new Vector3(570.0f, 410.0f, -125.0f);
		    sectorBounds2.size = new Vector3(1230.0f, 530.0f, -125.0f);

		    warningScreen.transform.position = UIController.camera_nui.ViewportToWorldPoint(new Vector3(m_sectorNumber + 0.04f, -0.075f, 0.0f));

		    m_sectorNumber++;

		    GameObject emptyScreen = new GameObject();
		    emptyScreen.transform.parent = explorationPanel;
		    emptyScreen.name = "EmptyScreen";
		    emptyScreen.transform.localScale = Vector3.one;
		    emptyScreen.AddComponent<UIDragScrollView>();
		    BoxCollider sectorBounds3 = emptyScreen.AddComponent<BoxCollider>();
		    sectorBounds3.isTrigger = true;
		    sectorBounds3.center = new Vector3(570.0f, 410.0f, -125.0f);
		    sectorBounds3.size = new Vector3(1230.0f, 530.0f, -125.0f);

		    emptyScreen.transform.position = UIController.camera_nui.ViewportToWorldPoint(new Vector3(m_sectorNumber + 0.04f, -0.075f, 0.0f));

            Hashtable explorationStatusList = SessionManager.SharedInstance().GetSystemExplorationStatus();
            List<int> sortedExplorationStatusList = new List<int>();

            // Saved keys such as o10 are turned into numbers and sorted, so o2 comes before o10
            // rather than after it as in text order.
            foreach (string key in explorationStatusList.Keys)
            {
                sortedExplorationStatusList.Add(int.Parse(key.TrimStart('o')));
            }
            sortedExplorationStatusList.Sort();

            if (explorationStatusList != null)
            {
				// Loops over at most the number of sectors: with 5 saved keys and 10 sectors it
				// runs 5 times, and with 12 keys and 10 sectors it runs 10 times.
				for (int i = 0,end = sortedExplorationStatusList.Count<ExplorationInfo.ExplorationInfoCollection.Count+1?sortedExplorationStatusList.Count:ExplorationInfo.ExplorationInfoCollection.Count; i < end; ++i)
                {
                    string key = "o" + sortedExplorationStatusList[i].ToString();
                    if (((Hashtable)explorationStatusList[key])["Status"].ToString() == "statusExplored" )
                    {

                        // A saved explored sector other than the first is replayed through the
                        // same steps as a live exploration: EXPLORED, then the next sector
                        // UNEXPLORED, then SHOW_PLANETS, which moves the queue on.
                        int successSectorIndex = ExplorationInfo.ExplorationInfoCollection.IndexOf(ExplorationInfo.GetExplorationFromStringCode("oc7-" + key));

                        if(successSectorIndex != 0 )
                        {
                            // Names are rebuilt from the index with three digits, so index 1 gives
                            // a name ending in 002 and the next sector's name ends in 003.
                            string successSectorName = "Trexelian Sector " +(successSectorIndex+1).ToString("000");
                            string unexploredSectorName = "Trexelian Sector " +(successSectorIndex+2).ToString("000");
                            SetSectorStatus(ESectorStatus.EXPLORED, successSectorName);
                            SetSectorStatus(ESectorStatus.UNEXPLORED, unexploredSectorName);
                            SetSectorStatus(ESectorStatus.SHOW_PLANETS, successSectorName );
                        }
                    }
                    else if( ((Hashtable)explorationStatusList[key])["Status"].ToString() == "statusExploring" )
                    {
                        int unlockedSectorIndex = ExplorationInfo.ExplorationInfoCollection.IndexOf(ExplorationInfo.GetExplorationFromStringCode("oc7-" + key));

                        if (unlockedSectorIndex != 0)
                        {
                            // A sector still exploring resumes at the queue head. m_bLoading is
                            // still true, so its timer is restored from the saved start time.
                            ResmumeUnlockingSector();
                        }
                    }
                }
            }

		    // From here on, status changes are saved and timers start fresh.
		    m_bLoading = false;

        }
    }
    /// <summary>
    /// Hides a system's sprite, collider, button and first three children; the system must have at
    /// least three children.
    /// </summary>
    public void HidePlanets(GameObject planet)
    {
        planet.GetComponent<UISprite>().enabled = false;
        planet.GetComponent<BoxCollider>().enabled = false;
        planet.GetComponent<UIButton>().enabled = false;
        planet.transform.GetChild(0).gameObject.SetActive(false);
        planet.transform.GetChild(1).gameObject.SetActive(false);
        planet.transform.GetChild(2).gameObject.SetActive(false);
    }
    /// <summary>
    /// Undoes HidePlanets and sets both the sprite color and the button's default color to white.
    /// </summary>
    public void ShowPlanets(GameObject planet)
    {
        planet.GetComponent<UISprite>().enabled = true;
        planet.GetComponent<UISprite>().color = Color.white;
        planet.GetComponent<BoxCollider>().enabled = true;
        planet.transform.GetChild(0).gameObject.SetActive(true);
        planet.transform.GetChild(1).gameObject.SetActive(true);
        planet.transform.GetChild(2).gameObject.SetActive(true);
        planet.GetComponent<UIButton>().enabled = true;
        planet.GetComponent<UIButton>().defaultColor = Color.white;
        planet.GetComponent<UIButton>().UpdateColor(true);
    }
    /// <summary>
    /// Adds the name banner, with the label in capitals, to the sector being built. It stays
    /// inactive until the LOCKED status shows it. This method also hides the purchase panel that
    /// ShowUnexploredPanel just made.
    /// </summary>
    public void ShowLockedPanel()
    {
	    m_UnlockPanel.SetActive(false);

	    m_LockedScreenName = Utility.instantiateGameObjectFormBundle(null, "Exploration/Prefabs/SectorName");
	    m_LockedScreenName.transform.parent = newExploration.transform;
	    m_LockedScreenName.name = "SectorName";
	    
        // The banner is placed in world space and then scaled; at iPad resolution it is flattened
        // to 0.8 high.
        m_LockedScreenName.transform.position = new Vector3(1.3f, 1.111f, 0.0f);
	    m_LockedScreenName.transform.localScale = Vector3.one;

        if (ScreenResolution.g_bIsiPadResolution)
        {
            m_LockedScreenName.transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
        }

        m_SectorName = m_LockedScreenName.transform.FindChild("Number").GetComponent<UILabel>();
	    m_SectorName.text = m_currentExploration.label.ToUpper();

	    m_LockedScreenName.SetActive(false);
    }

    /// <summary>
    /// Adds the purchase panel to the sector being built and keeps references to its labels and
    /// buttons. Since this runs once per sector, the fields end up pointing at the last sector's
    /// panel.
    /// </summary>
    public void ShowUnexploredPanel()
    {
	    m_UnlockPanel = Utility.instantiateGameObjectFormBundle(null, "Exploration/Prefabs/LockedScreenPurchase" );
	    m_UnlockPanel.name = "LockedScreenPurchase";
	    m_UnlockPanel.transform.parent = newExploration.transform;

	    m_UnlockPanel.transform.position = new Vector3(1.6f, 1.2f, 0.25f);
	    m_UnlockPanel.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        if (ScreenResolution.g_bIsiPadResolution)
        {
            m_UnlockPanel.transform.localScale = new Vector3(0.8f, 0.65f, 0.8f);
        }

	    m_LevelRequired = m_UnlockPanel.transform.FindChild("CenterMidPanel/Text_Level_Number").GetComponent<UILabel>();
	    m_levelAchieved = m_UnlockPanel.transform.FindChild("CenterMidPanel2").gameObject;
	    m_RevealSectorButtonCollider = m_UnlockPanel.transform.FindChild("CenterBotPanel").GetComponent<BoxCollider>();
	    m_UnlockSectorButtonCollider = m_levelAchieved.GetComponent<BoxCollider>();
	    m_RevealSectorButtonCollider.isTrigger = true;
	    // Dragging on the buttons still scrolls the map; the scroll component is added only if it
	    // is missing.
	    if (m_RevealSectorButtonCollider.gameObject.GetComponent<UIDragScrollView>() == null)
        {
            m_RevealSectorButtonCollider.gameObject.AddComponent<UIDragScrollView>();
	    }

	    if (m_UnlockSectorButtonCollider.gameObject.GetComponent<UIDragScrollView>() == null)
        {
		    m_UnlockSectorButtonCollider.gameObject.AddComponent<UIDragScrollView>();
	    }

	    // The message shows the level requirement first and missing resources only after that.
	    // When both are met, the text stays as the prefab has it.
	    if (HUDdisplay.g_icurrentLevel < m_currentExploration.level_id)
	    {
		    m_LevelRequired.text = "REQUIRES LEVEL " + m_currentExploration.level_id.ToString();
	    }
	    else if (!HUDdisplay.CheckCostValuesFor3Resources(m_currentExploration.cost.command, m_currentExploration.cost.research, m_currentExploration.cost.power, 0))
	    {
		    m_LevelRequired.text = "RESOURCES REQUIRED TO EXPLORE!";
	    }

	    // While a dilithium discount is active, the panel gets an offer tag and shows the
	    // discounted dilithium price.
	    float discountPercentage = MasterValuesController.GetSharedInstance().GetSectorExplorationDiscountPercentageFromMasterValues();

	    // Offer active.
	    if (discountPercentage > 0)
        {
            Vector3 relativePosition = new Vector3(-220.0f, -140.0f, 0.0f);
            m_UnlockPanel.AddComponent<AddInGameOffer>();
            m_UnlockPanel.GetComponent<AddInGameOffer>().CreateOfferTag(false, false, relativePosition, discountPercentage, Vector3.one);
	    }

	    displayHudCostDetails(m_currentExploration.cost, m_UnlockPanel.transform, discountPercentage);

	    // The panel stays inactive until the UNEXPLORED status shows it.
	    m_UnlockPanel.SetActive(false);
    }
    
    /// <summary>
    /// Runs on every Update for the queue head and on the UNEXPLORED status. It always reads the
    /// requirements of ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber], not of the named
    /// sector. It shows either the unlock button (CenterMidPanel2) or a message (CenterMidPanel).
    /// </summary>
    public void LevelCheck(string sector)
    {
        // Precondition: the named page must exist under the grid path.
        GameObject currentSector = UIController.camera_nui.transform.FindChild("Anchor/ExplorationMapPanel/Anchor - BottomLeft/DraggablePanel/GridView/" + sector).gameObject;
        if (HUDdisplay.g_icurrentLevel >= ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].level_id)
        {
            // Pages without a purchase panel, such as explored ones, are left alone.
            if (currentSector.transform.FindChild("LockedScreenPurchase") != null && currentSector.name != "ZWarningScreen")
            {
                int sectorCommandCost = ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.command;
                int sectorResearchCost = ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.research;
                int sectorPowerCost = ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.power;

                if (!HUDdisplay.CheckCostValuesFor3Resources( sectorCommandCost, sectorResearchCost, sectorPowerCost, 0))
                {
                    currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel2").gameObject.SetActive(false);
                    currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel").gameObject.SetActive(true);
                    currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel/Text_Level_Number").GetComponent<UILabel>().text = "RESOURCES REQUIRED TO EXPLORE!";
                }
                else
                {
                    currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel2").gameObject.SetActive(true);
                    currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel").gameObject.SetActive(false);
                }
            }
        }
        else
        {
            if (currentSector.transform.FindChild("LockedScreenPurchase") != null && currentSector.name != "ZWarningScreen")
            {
                currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel2").gameObject.SetActive(false);
                currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel").gameObject.SetActive(true);
                currentSector.transform.FindChild("LockedScreenPurchase/CenterMidPanel/Text_Level_Number").GetComponent<UILabel>().text = "REQUIRES LEVEL " + ExplorationInfo.ExplorationInfoCollection[ m_iCurrentUnlockedSectorNumber ].level_id;
            }
        }
    }

    /// <summary>
    /// Runs when the dilithium confirmation is answered yes. It logs the undiscounted price and
    /// charges the discounted one, with the same rounding and floor of 1 as the tap handler. It
    /// then shows the success popup.
    /// </summary>
    public void OnClickUnlockSectorPopUpYes()
    {
        //Analytics Event
        Hashtable parameters = new Hashtable();
        parameters.Add("Item_name", ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].label);
        parameters.Add("Item_code",ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].code);
        parameters.Add("Category", ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].categoryCode);
        parameters.Add("DilithiumCost",ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.badges );
        parameters.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Instant_Sector_Exploration_Speedup", parameters);
        
        float discountPercentage = MasterValuesController.GetSharedInstance().GetSectorExplorationDiscountPercentageFromMasterValues();
        int sectorExplorationDilithiumCost = ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.badges;
        float badgesConvertedToFloat = (float)ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].cost.badges;

        if (discountPercentage > 0)
        {
            sectorExplorationDilithiumCost = Mathf.RoundToInt(badgesConvertedToFloat * (1f - discountPercentage / 100));
            if (sectorExplorationDilithiumCost <= 0)
            {
                sectorExplorationDilithiumCost = 1;
            }
        }
        
        HUDdisplay.ChangeCostValues(false, 0, 0, 0, sectorExplorationDilithiumCost, 0, 0);

        CreateSuccessPopUp();
        Object.Destroy(m_ConfirmationPopUp);
    }

    /// <summary>
    /// Shows the purchase panel again after the tap handler hid it to open the confirmation.
    /// </summary>
    public void OnClickUnlockSectorPopUpNo()
    {
        Transform sector;
        sector = explorationPanel.FindChild(m_pszUnlockedSectorNames[0].ToString());
        sector.transform.FindChild("LockedScreenPurchase").gameObject.SetActive(true);
    }

    /// <summary>
    /// Marks the queue head EXPLORED and, if there is one, the next queued sector UNEXPLORED.
    /// SHOW_PLANETS waits until OnClickAccept.
    /// </summary>
    public void CreateSuccessPopUp()
    {
        SetSectorStatus( ESectorStatus.EXPLORED, m_pszUnlockedSectorNames[0]);
        if(m_pszUnlockedSectorNames.Count > 1) 
        {
            SetSectorStatus( ESectorStatus.UNEXPLORED, m_pszUnlockedSectorNames[1]);
        }

	    // The parallax background is disabled while the popup is up; OnClickAccept enables it
	    // again.
	    Object.FindObjectOfType<ExplorationPanelParallaxControl>().DisableBg();
	    m_SuccessPopUp = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/PopUps/MissionSuccessPopUp" );
	    m_SuccessPopUp.transform.parent = UIController.camera_nui.transform.GetChild(0);
	    m_SuccessPopUp.name = "ExplorationSuccessPopUp";
	    m_SuccessPopUp.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
	    m_SuccessPopUp.transform.localPosition = Vector3.zero;

	    m_SuccessTitle = m_SuccessPopUp.transform.FindChild("Anchor - Top/Text_Title").GetComponent<UILabel>();
	    m_SuccessDescription = m_SuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<UILabel>();
	    // The tap handler matches the accept collider by reference and then calls OnClickAccept.
	    m_AcceptButtonCollider = m_SuccessPopUp.transform.FindChild("Anchor - Right/btn_Accept").GetComponent<BoxCollider>();

	    // The device back button is routed to this instance so it can accept the popup as well.
	    DeviceBackbutton.Instance.m_SelectedSectorExploration = this;
	    EventDelegate callback = new EventDelegate(DeviceBackbutton.Instance, "OnClickSectorExplorationAccept");
	    UIController.GetSharedInstance().AddDeviceBackbuttondelegate(callback);
	    m_SuccessTitle.text = "SECTOR EXPLORED";
	    m_SuccessDescription.text = "SECTOR EXPLORED SUCCESSFULLY.";
	    m_SuccessDescription.color = new Color32(65,195,255,255);

	    GameObject planetSprite = m_SuccessPopUp.transform.FindChild("Anchor - Left/Sprite_PlanetSprite").gameObject;
	    planetSprite.SetActive(true);
	    
        // The small atlas supplies the logo sprite shown in the popup.
        SharedInstance().LoadSmallPlanetAtlas();

	    planetSprite.GetComponent<UISprite>().atlas = m_PlanetsSmallAtlas;
	    planetSprite.GetComponent<UISprite>().spriteName = "FederationLogo";
	    planetSprite.transform.localScale = new Vector3(2, 1.5f, 1.0f);

	    // At iPad resolution the popup moves up 35, its anchors are flattened to 0.8 high and the
	    // side anchors move to fixed x positions.
	    if (ScreenResolution.g_bIsiPadResolution)
	    {
            m_SuccessPopUp.transform.localPosition = new Vector3(0.0f,35.0f,0.0f);
		    m_SuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
		    m_SuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().transform.localPosition = new Vector3(-220.0f,-22.0f,0.0f);
		    m_SuccessPopUp.transform.FindChild("Anchor - Center/DraggablePanel/Text_EpisodeDescription").GetComponent<BoxCollider>().size = new Vector3(830.0f,500.0f,1.0f);

		    m_SuccessPopUp.transform.FindChild("Anchor - Left").transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
		    m_SuccessPopUp.transform.FindChild("Anchor - Right").transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);
		    m_SuccessPopUp.transform.FindChild("Anchor - Top").transform.localScale = new Vector3(1.0f, 0.8f, 1.0f);

		    m_SuccessPopUp.transform.FindChild("Anchor - Left").transform.localPosition = new Vector3(-768.4955f, 0.0f, 1.0f);
		    m_SuccessPopUp.transform.FindChild("Anchor - Right").transform.localPosition = new Vector3(766.436f, 0.0f, 1.0f);
		    m_SuccessPopUp.transform.FindChild("Anchor - Top").transform.localPosition = new Vector3(0.0f, 360.0f, 1.0f);
	    }
    }

    /// <summary>
    /// Finishes an exploration. It restores the background and removes the popup. SHOW_PLANETS then
    /// reveals the sector's systems and advances the queue, before the map state is set and the
    /// session uploaded.
    /// </summary>
    public void OnClickAccept()
    {
        SharedInstance().UnloadSmallPlanetAtlas();

	    Object.FindObjectOfType<ExplorationPanelParallaxControl>().EnableBg();
	    Object.Destroy(m_SuccessPopUp);
	    SetSectorStatus( ESectorStatus.SHOW_PLANETS, m_pszUnlockedSectorNames[0] );
	    UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMap);

	    SessionManager.SharedInstance().zipAndUploadFiles();
	    // If a probe timer is still held, it is announced as destroyed so the
	    // EVENT_TIMER_DESTROYED case cancels the notification and clears the field.
	    if(m_System_Timer != null)
	    {
		    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TIMER_DESTROYED, m_System_Timer);
	    }
    }

	/// <summary>
	/// Pays the current sector's command, research and power costs, removes the lock overlays from
	/// the queue head and starts its probe timer through PROBE_LAUNCHED.
	/// </summary>
	public void OnClickUnlockSector()
	{
		// The tap handler set m_currentExploration from the tapped sector just before this call.
		HUDdisplay.ChangeCostValues(false, m_currentExploration.cost.command, m_currentExploration.cost.research, m_currentExploration.cost.power, 0, 0, 0);

		Transform sector;
		sector = explorationPanel.FindChild(m_pszUnlockedSectorNames[0].ToString());
		sector.transform.FindChild("LockedScreenPurchase").gameObject.SetActive(false);
		sector.transform.FindChild("Locked Screen").gameObject.SetActive(false);
		sector.transform.FindChild("SectorName").gameObject.SetActive(false);
        SetSectorStatus(ESectorStatus.PROBE_LAUNCHED, m_pszUnlockedSectorNames[0]);
	}

    /// <summary>
    /// Same as OnClickUnlockSector without the payment; ShowExplorationPanel calls it when a saved
    /// exploring sector is restored.
    /// </summary>
    public void ResmumeUnlockingSector()
    {
        Transform sector;
        sector = explorationPanel.FindChild(m_pszUnlockedSectorNames[0].ToString());
        sector.transform.FindChild("LockedScreenPurchase").gameObject.SetActive(false);
        sector.transform.FindChild("Locked Screen").gameObject.SetActive(false);
        sector.transform.FindChild("SectorName").gameObject.SetActive(false);
        SetSectorStatus(ESectorStatus.PROBE_LAUNCHED, m_pszUnlockedSectorNames[0]);
    }

    /// <summary>
    /// Adds the timer widget to the queue head's page and starts or restores its timer. It also
    /// captures the speed-up button collider for the tap handler.
    /// </summary>
    public void CreateExplorationTimer()
    {
	    m_ExplorationTimer = Utility.instantiateGameObjectFormBundle(null, "Exploration/Prefabs/ExplorationTimer" );
	    m_ExplorationTimer.transform.parent = explorationPanel.FindChild(m_pszUnlockedSectorNames[0] );
	    m_ExplorationTimer.name = "ExplorationTimer";
	    m_ExplorationTimer.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
	    m_ExplorationTimer.transform.localPosition = new Vector3(550.0f, 450.0f, 0.0f);

	    m_Timer_Time = m_ExplorationTimer.transform.FindChild("CenterMidPanel/Text_Timer").GetComponent<UILabel>();
	    m_Timer_Cost = m_ExplorationTimer.transform.FindChild("BottomPanel/Text_Cost").GetComponent<UILabel>();
	    
	//     LOAD TIMER FOR SECTOR EXPLORATION
	    if(!m_bLoading)
	    {
		    // A fresh timer lasts the sector's explorationDuration and carries a notification for
		    // the sector.
		    m_System_Timer = TimerController.SharedInstance().AddTimer(ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].explorationDuration, Const.NOTIFICATION_TYPE.EXPLORATION_SECTOR, ExplorationInfo.ExplorationInfoCollection[ m_iCurrentUnlockedSectorNumber ] );
	    }
	    else
	    {
		    Hashtable sectorExplorationStatus = SessionManager.SharedInstance().GetSystemExplorationStatus();
		    // The saved start time is parsed as a float and truncated to an int, so 1234.9 gives
		    // 1234, and the timer resumes from it.
		    int timeStamp = (int)float.Parse(((Hashtable)sectorExplorationStatus[ExplorationInfo.ExplorationInfoCollection[ m_iCurrentUnlockedSectorNumber ].code])["ExplorationStartSeconds"].ToString());
		    m_System_Timer = TimerController.SharedInstance().StartTimerFromTimeStamp(timeStamp, ExplorationInfo.ExplorationInfoCollection[ m_iCurrentUnlockedSectorNumber ].explorationDuration );
	    }
	    // The first value is shown now; Update keeps it current.
	    m_Timer_Time.text = m_System_Timer.GetFormattedTimeRemaining().formattedTime;

	    m_AfterUnlockBuyWithDilithiumCollider = m_ExplorationTimer.transform.FindChild("BottomPanel").GetComponent<BoxCollider>();

    }

    /// <summary>
    /// Resumes the paused timer, charges the price read from the widget label and cancels the
    /// sector's notification. It then logs analytics and ends the exploration at once with the
    /// success popup.
    /// </summary>
    public void OnClickUnlockingSectorSpeedUpYes()
    {
	    if (m_System_Timer != null)
        {
            m_System_Timer.ResumeTimer(true);
	    }
	    HUDdisplay.ChangeCostValues(false, 0, 0, 0, int.Parse(m_Timer_Cost.text), 0, 0);

	    //Notification Handling
	    if(ExplorationInfo.ExplorationInfoCollection[ m_iCurrentUnlockedSectorNumber ] != null )
	    {
		    Utility.cancleNotification( ExplorationInfo.ExplorationInfoCollection[ m_iCurrentUnlockedSectorNumber ].code );
	    }
        
        //Analytics Event
        Hashtable parameters = new Hashtable();
        parameters.Add("Item_name", ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].label);
        parameters.Add("Item_code",ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].code);
        parameters.Add("Category", ExplorationInfo.ExplorationInfoCollection[m_iCurrentUnlockedSectorNumber].categoryCode);
        parameters.Add("DilithiumCost",m_Timer_Cost.text );
        parameters.Add("Current_level", HUDdisplay.g_icurrentLevel.ToString());
        Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Sector_Exploration_Speedup", parameters);

	    // The widget goes before the popup is made. The timer object stays in m_System_Timer until
	    // OnClickAccept announces it.
	    Object.Destroy(m_ExplorationTimer);
	    CreateSuccessPopUp();
    }

    /// <summary>
    /// Declining the speed-up resumes the timer the tap handler paused and shows the widget again.
    /// </summary>
    public void OnClickUnlockingSectorSpeedUpNo()
    {
	    m_System_Timer.ResumeTimer(true);
	    m_ExplorationTimer.SetActive(true);
    }

    /// <summary>
    /// Per-frame work: opens the deferred success popup, refreshes the timer text and speed-up
    /// price, and checks the queue head's requirements.
    /// </summary>
    public void Update()
    {
        // The EVENT_TIMER_DESTROYED case clears this flag when a timer expires. Setting it back
        // first means the popup is made only once.
        if (!m_CanCreateExplorationSuccessPopup)
        {
            m_CanCreateExplorationSuccessPopup = true;
            CreateSuccessPopUp();
        }

        if (m_System_Timer != null)
        {
            Time_HHMMSS timeRemaining = m_System_Timer.GetFormattedTimeRemaining();
            m_Timer_Time.text = timeRemaining.formattedTime;
            // Each started block of 900000 time units remaining costs one dilithium. For example,
            // 1350000 remaining gives 1.5, which rounds up to 2, and exactly 900000 gives 1.
            m_Timer_Cost.text = Mathf.CeilToInt(m_System_Timer.GetTimeRemaining() / 900000f).ToString();
        }

        if (m_pszUnlockedSectorNames.Count > 0)
        {
            LevelCheck(m_pszUnlockedSectorNames[0]);
        }
    }

    /// <summary>
    /// Grid holding all the pages. ShowExplorationPanel sets it, and most other methods need it.
    /// </summary>
    private Transform explorationPanel;
    private GameObject newQuadrant;
    /// <summary>
    /// The sector page being built by ShowExplorationPanel; the panel builders attach their objects
    /// to it.
    /// </summary>
    private GameObject newExploration;
    /// <summary>
    /// Probe timer for the queue head; null when no exploration is running.
    /// </summary>
    private Timer m_System_Timer = null;
    public GameObject m_sectorLockedScreen = null;
    public GameObject m_LockedScreenName = null;
    public GameObject m_UnlockPanel = null;
    public GameObject m_ConfirmationPopUp = null;
    public GameObject m_Unlock_ConfirmationPopUp = null;
    public GameObject m_SuccessPopUp = null;
    public GameObject m_ExplorationTimer = null;

    //UNLOCK PANEL DETAILS
    UILabel m_CommandCost;
    UILabel m_ResearchCost;
    UILabel m_PowerCost;
    UILabel m_SectorName;
    UILabel m_LevelRequired;
    GameObject m_levelAchieved;
    UILabel m_DilithiumCost;
    BoxCollider m_RevealSectorButtonCollider = null;

    //CONFORMATION POPUP DETAILS
    UILabel m_Confirmation;
    UILabel m_Confirmation_Info;
    UILabel m_Confirmation_No;
    UILabel m_Confirmation_Yes;
    UILabel m_Confirmation_Bottom_Info;
    BoxCollider m_Confirmation_Yes_ButtonCollider = null;
    BoxCollider m_Confirmation_No_ButtonCollider = null;

    //UNLOCK CONFORMATION POPUP DETAILS
    UILabel m_Unlock_Confirmation;
    UILabel m_Unlock_Confirmation_Info;
    BoxCollider m_Unlock_Confirmation_Yes_Collider = null;
    BoxCollider m_Unlock_Confirmation_No_Collider = null;

    //SUCCESS POPUP DETAILS
    UILabel m_SuccessTitle;
    UILabel m_SuccessDescription;
    BoxCollider m_AcceptButtonCollider = null;
    /// <summary>
    /// False requests the success popup on the next Update.
    /// </summary>
    bool m_CanCreateExplorationSuccessPopup = true;

    //TIMER DETAILS
    UILabel m_Timer_Time;
    UILabel m_Timer_Cost;
    BoxCollider m_UnlockSectorButtonCollider = null;
    BoxCollider m_AfterUnlockBuyWithDilithiumCollider = null;

    /// <summary>
    /// Page counter in ShowExplorationPanel. After the build it equals the number of sectors plus
    /// one for the warning page.
    /// </summary>
    int m_sectorNumber;
    int m_Unlocking_duration;

    /// <summary>
    /// Redraws the cost block for the current sector without any discounts.
    /// </summary>
    public void refreshCostDetails(Transform _parentObject)
    {
        displayHudCostDetails(m_currentExploration.cost, _parentObject);
    }

    /// <summary>
    /// Fills the four cost labels under _parentObject, first removing any blink clone left by an
    /// earlier call. Command, research and power show their full price but blink when the player
    /// has less than the discounted price. Dilithium shows the discounted price and is skipped when
    /// the sector costs no dilithium.
    /// </summary>
    public void displayHudCostDetails(Cost _cost, Transform _parentObject, float _dilithiumDiscount = 0, float _resourceDiscount = 0)
    {
        //Command
        Transform parent = _parentObject.FindChild("CenterTopPanel01");
        parent.gameObject.SetActive(true);
        UILabel commandLabel = parent.FindChild("Text_Command").GetComponent<UILabel>();
        commandLabel.text = "";
        if (parent.FindChild("Text Blink(Clone)") != null)
        {
            GameObject blinkText = parent.FindChild("Text Blink(Clone)").gameObject;
            Object.Destroy(blinkText);
        }

        //Research
        parent = _parentObject.FindChild("CenterTopPanel02");
        UILabel researchLabel = parent.FindChild("Text_Research").GetComponent<UILabel>();
        researchLabel.text = "";
        if (parent.FindChild("Text Blink(Clone)") != null)
        {
            GameObject blinkText = parent.FindChild("Text Blink(Clone)").gameObject;
            Object.Destroy(blinkText);
        }

        //Power
        parent = _parentObject.FindChild("CenterTopPanel03");
        UILabel powerLabel = parent.FindChild("Text_Power").GetComponent<UILabel>();
        powerLabel.text = "";
        if (parent.FindChild("Text Blink(Clone)") != null)
        {
            GameObject blinkText = parent.FindChild("Text Blink(Clone)").gameObject;
            Object.Destroy(blinkText);
        }

        //Dilithium
        parent = _parentObject.FindChild("CenterBotPanel");
        UILabel dilithiumLabel = null;
        if (parent != null)
        {
            parent.gameObject.SetActive(true);
            dilithiumLabel = parent.FindChild("Text_Cost").GetComponent<UILabel>();
        }
        if (parent.FindChild("Text Blink(Clone)") != null)
        {
            GameObject blinkText = parent.FindChild("Text Blink(Clone)").gameObject;
            Object.Destroy(blinkText);
        }

        int discountedCost = _cost.command;
        float costConvertedToFloat = (float)_cost.command;
        // Example: command 100 with a 30 percent resource discount blinks only when the player has
        // under 70, yet the label still reads 100.
        if (_resourceDiscount > 0)
        {
            discountedCost = Mathf.RoundToInt(costConvertedToFloat * (1f - _resourceDiscount / 100));
            if (discountedCost <= 0)
            {
                discountedCost = 1;
            }
        }
        if (HUDdisplay.g_iCommand < discountedCost)
        {
            TextBlink.getSharedInstance().setParentObject(commandLabel.transform.parent);
            TextBlink.getSharedInstance().playBlinkAnimation(_cost.command.ToString(), commandLabel);
        }
        else
        {
            commandLabel.text = _cost.command.ToString();
        }

        discountedCost = _cost.research;
        costConvertedToFloat = (float)_cost.research;
        if (_resourceDiscount > 0)
        {
            discountedCost = Mathf.RoundToInt(costConvertedToFloat * (1f - _resourceDiscount / 100));
            if (discountedCost <= 0)
            {
                discountedCost = 1;
            }
        }
        if (HUDdisplay.g_iResearch < discountedCost)
        {
            TextBlink.getSharedInstance().setParentObject(researchLabel.transform.parent);
            TextBlink.getSharedInstance().playBlinkAnimation(_cost.research.ToString(), researchLabel);
        }
        else
        {
            researchLabel.text = _cost.research.ToString();
        }

        discountedCost = _cost.power;
        costConvertedToFloat = (float)_cost.power;
        if (_resourceDiscount > 0)
        {
            discountedCost = Mathf.RoundToInt(costConvertedToFloat * (1f - _resourceDiscount / 100));
            if (discountedCost <= 0)
            {
                discountedCost = 1;
            }
        }
        if (HUDdisplay.g_iPower < discountedCost)
        {
            TextBlink.getSharedInstance().setParentObject(powerLabel.transform.parent);
            TextBlink.getSharedInstance().playBlinkAnimation(_cost.power.ToString(), powerLabel);
        }
        else
        {
            powerLabel.text = _cost.power.ToString();
        }

        discountedCost = _cost.badges;
        costConvertedToFloat = (float)_cost.badges;
        if (_dilithiumDiscount > 0)
        {
            discountedCost = Mathf.RoundToInt(costConvertedToFloat * (1f - _dilithiumDiscount / 100));
            if (discountedCost <= 0)
            {
                discountedCost = 1;
            }
        }
        if (_cost.badges != 0)
        {
            if (HUDdisplay.g_iDilithium < discountedCost)
            {
                // An unaffordable dilithium price moves the label to x 170 at size 40 and blinks;
                // an affordable one sits at x 190.
                dilithiumLabel.transform.localPosition = new Vector3(170, 1, 0);
                dilithiumLabel.fontSize = 40;
                TextBlink.getSharedInstance().setParentObject(dilithiumLabel.transform.parent);
                TextBlink.getSharedInstance().playBlinkAnimation(discountedCost.ToString(), dilithiumLabel);
            }
            else
            {
                dilithiumLabel.text = discountedCost.ToString();
                dilithiumLabel.transform.localPosition = new Vector3(190, 1, 0);
            }
        }
    }

    /// <summary>
    /// Sets the page to the one-based index of the sector with this code, or to 1 when none
    /// matches; setPageNumber saves it.
    /// </summary>
    public void setSectorPageNumberWithSectorCode(string sectorCode)
    {
        setPageNumber(1);
        for (int i = 0; i < ExplorationInfo.ExplorationInfoCollection.Count; ++i)
        {
            ExplorationInfo info = ExplorationInfo.ExplorationInfoCollection[i];
            if (info.code.Equals(sectorCode) == true)
            {
                setPageNumber(i + 1);
                break;
            }
        }
    }

    /// <summary>
    /// Sets the page to the first sector containing a system with this code, or to 1 when none
    /// does.
    /// </summary>
    public void setSectorPageNumberWithSystemCode(string systemCode)
    {
        setPageNumber(1);
        for (int i = 0; i < ExplorationInfo.ExplorationInfoCollection.Count; ++i)
        {
            ExplorationInfo info = ExplorationInfo.ExplorationInfoCollection[i];
            List<QuadrantSystemInfo> systems = info.quadrantSystems;
            for (int j = 0; j < systems.Count; ++j)
            {
                QuadrantSystemInfo quadrantSystem = systems[j];
                string code = quadrantSystem.code;
                if (code.Equals(systemCode))
                {
                    setPageNumber(i + 1);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Stores the one-based page and saves it under ExplorationPageNumber, which
    /// ShowExplorationPanel reads into startingSector.
    /// </summary>
    public void setPageNumber(int _pageNumber)
    {
        m_iPageNumber = _pageNumber;
        /* Save */
        PlayerPrefs.SetInt("ExplorationPageNumber", m_iPageNumber);
    }

    public int getPageNumber()
    {
        return m_iPageNumber;
    }

    /// <summary>
    /// One-based page of the map; 0 until setPageNumber is called.
    /// </summary>
    int m_iPageNumber = 0;

	/// <summary>
	/// Tasks built from finished challenges by SetCompletedTasks; null until Init runs.
	/// </summary>
	public List<BaseTasks> m_pszCompletedTasks = null;
}
