/*
 * Runs the main heads-up display: Start looks up NGUI labels, buttons and colliders by hierarchy
 * path, sets the level label and the video-ad button, and registers this object with the shared
 * EventHandler; OnDestroy removes it again. Update redraws the XP text and bar every frame from
 * the level table rows loaded by SetLevelData. Most click handlers first return if the LCARS
 * animation is running (m_bIsLCARInProgress) or the ship tutorial is running, then call
 * Map.SetMovingTileClick, play a sound and raise an EventHandler event for other controllers to
 * act on. OnClickLCARS starts an LCARS animation, and SetLCARFlag clears the in-progress flag and
 * lays out the HUD for the resulting mode. Static flags and getters expose some of this state to
 * other classes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MainMenuAction : MonoBehaviour, IEventListener
{
	#region PrivateMembers

	/// <summary>
	/// Transform whose x scale is set every frame to the player's progress through the current
	/// level, from 0 to 1.
	/// </summary>
	private Transform m_trXpBar;
	/// <summary>
	/// Top panel that holds the XPDetails child; OnClickXp looks it up again if it is null.
	/// </summary>
	private GameObject xpPanel;
	private int savedLevel = 0;
    /// <summary>
    /// Set the first time SetLcarType finds that ads may be shown, so that method's button setup
    /// runs at most once per instance; it is also copied into the static m_videoAdsButtonStatus.
    /// </summary>
    private bool m_bIsVidAdActivated = false;
    /// <summary>
    /// HUD buttons cached in Start; SetLcarType and SetLCARFlag show, hide or disable them
    /// depending on the LCARS mode.
    /// </summary>
    private GameObject m_ptrVidAdButton;
    private GameObject m_ptrArenaButton;
    private GameObject m_ptrCameraButton;

	/// <summary>
	/// Level table rows loaded by SetLevelData; their points values are the XP thresholds that
	/// bound the XP bar.
	/// </summary>
	private LevelArrayStructs currentLevelDetails;
	private LevelArrayStructs previousLevelDetails;
    /// <summary>
    /// Records which button led into LoadPVP: OnclickArenachallenge sets it to true and
    /// OnClickArena sets it to false.
    /// </summary>
    public static bool PVPCHALLENGE = false;
	/// <summary>
	/// Same label that OnClickXp writes; UpdateXpValues overwrites it every frame.
	/// </summary>
	private UILabel m_uiXpDetail;
	private UILabel m_uiFreeCrewCount;
	private UILabel m_uiSickCrewCount;
	private UILabel m_uiBusyCrewCount;
	/// <summary>
	/// Colliders of the XP panel and the crew panel. A tap whose raycast hits anything else closes
	/// the matching detail panel.
	/// </summary>
	private BoxCollider m_CrewDetailBoxCollider;
	private BoxCollider m_XpDetailBoxCollider;
	/// <summary>
	/// Set in LoadPVP from the session's "entered arena" flag.
	/// </summary>
	private bool _isTappedonIntroPanel = false;
    

    /// <summary>
    /// True from an OnClickDummy call until the event callback sees m_ptrtimerDummy reported as
    /// destroyed.
    /// </summary>
    public static bool g_bisDummy = false;
    private Timer m_ptrtimerDummy;
    /// <summary>
    /// Set by OnClickFreeDilithium just before it raises its event; nothing in this class resets
    /// it.
    /// </summary>
    public static bool g_bIsFromFreeDilithiumButton = false;
    /// <summary>
    /// Set when a screenshot is started in OnClickCaptureScreenShot; nothing in this class clears
    /// it.
    /// </summary>
    public static bool g_bscreenshotPopupenable = false;
    private int tempGuildLevel = 0;
    /// <summary>
    /// LCARS mode flag. OnClickLCARS flips it before starting an animation, and SetLCARFlag reads
    /// it to choose which layout to apply.
    /// </summary>
    public static bool m_bIsLCAROn = true;
    /// <summary>
    /// True from the start of an LCARS animation in OnClickLCARS until SetLCARFlag clears it. Most
    /// click handlers return early while it is set, so the HUD ignores input during the transition.
    /// </summary>
    public static bool m_bIsLCARInProgress = false;
    /// <summary>
    /// Looked up lazily by path the first time either LCARS method needs to hide it.
    /// </summary>
    private GameObject m_ptrCheatPanel;
    bool timerStarted = false;

    //For ArenaHud
    private static bool m_videoAdsButtonStatus = false;
    private static bool m_arenaButtonStatus = false;
	#endregion

	#region EngineMethod
	// Use this for initialization
	void Start()
	{
		// Each lookup depends on the prefab's exact child names. Unity's Find returns null for a
		// missing path, so the .gameObject or GetComponent call that follows throws at startup.
		xpPanel = transform.Find("Anchor - Top/Panel/HudTopShape_05a").gameObject;
		m_uiXpDetail =xpPanel.transform.FindChild("XPDetails/Text_xpDetails").GetComponent<UILabel>();
		m_trXpBar = transform.Find("Anchor - Top/Panel/HudTopShape_05b/XP_Bar");

		m_uiFreeCrewCount = transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/CrewDetails/Text_FreeCount").GetComponent<UILabel>();
        m_uiSickCrewCount = transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/CrewDetails/Text_SickCount").GetComponent<UILabel>();
        m_uiBusyCrewCount = transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/CrewDetails/Text_BusyCount").GetComponent<UILabel>();

        m_ptrVidAdButton = transform.FindChild("Anchor - Left/Panel/HudLeftShape_04").gameObject;
        m_ptrArenaButton = transform.FindChild("Anchor - Bottom/HudBottomPanel/BottomLeft/ArenaButton").gameObject;
        m_ptrCameraButton = transform.FindChild("Anchor - Left/Panel/HudLeftShape_03").gameObject;
		m_XpDetailBoxCollider = transform.FindChild ("Anchor - Top/Panel/HudTopShape_05a").GetComponent<BoxCollider> ();
		m_CrewDetailBoxCollider = transform.FindChild ("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06").GetComponent<BoxCollider> ();
		// On iPad resolutions the crew and XP detail panels are scaled to 80% height, and the crew
		// details are moved to a local y of 72.
		if(ScreenResolution.g_bIsiPadResolution)
		{
			transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/CrewDetails").transform.localScale = new Vector3(1,0.8f,1);
			xpPanel.transform.FindChild("XPDetails").transform.localScale = new Vector3(1,0.8f,1);		
			transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/CrewDetails").transform.localPosition = new Vector3(0,72,0);	
		}
        // This order is required. SetLcarType uses the buttons found above, and SetLevelData fills
        // the level rows that the first Update reads, because Unity runs Start before the first
        // Update.
        SetLcarType();
        SetLevelData();
        // Paired with UnRegisterEvents in OnDestroy, so the shared EventHandler never keeps a
        // listener pointing at a destroyed HUD.
        RegisterEvents();
        AdQueueController.SharedInstance().SetRemainingVidCount();

	}

	// Update is called once per frame
	void Update()
	{
        // The XP label and bar are polled from HUDdisplay every frame instead of being updated by
        // events.
        UpdateXpValues();
	}
    void OnDestroy()
    {
        UnRegisterEvents();
    }

    /// <summary>
    /// Raises g_bisDummy and starts a 0.5 s timer with no notification. The EVENT_TIMER_DESTROYED
    /// case lowers the flag only when the destroyed timer is this one.
    /// </summary>
    public void OnClickDummy() 
    {
        g_bisDummy = true;
        m_ptrtimerDummy = TimerController.SharedInstance().AddTimer(0.5f, Const.NOTIFICATION_TYPE.NONE, null);

    }
    #endregion

    #region CustomMethod
    /// <summary>
    /// Changes the symbol on UIController's m_ptrvideoAd, not on this class's m_ptrVidAdButton:
    /// premium users see the "giftbox" sprite and everyone else sees "video2x".
    /// </summary>
    private void setVideoButtonImage ()
    {
        if (AdQueueController.SharedInstance().isPremiumUser())
        {
            UIController.GetSharedInstance().m_ptrvideoAd.transform.FindChild("Vid Symbol").GetComponent<UISprite>().spriteName = "giftbox";
        }
        else 
        {
            UIController.GetSharedInstance().m_ptrvideoAd.transform.FindChild("Vid Symbol").GetComponent<UISprite>().spriteName = "video2x";
        }
    }
    /// <summary>
    /// Also runs on EVENT_LEVEL_INCREASED and on tutorial completion. Because m_bIsVidAdActivated
    /// latches, the first call that finds ads allowed does the setup and later calls do nothing;
    /// calls made while ads are not allowed leave it open for a later call.
    /// </summary>
    void SetLcarType()
    {
        Debug.Log("canShowAdsButtonToThisUser: " + AdQueueController.SharedInstance().canShowAdsButtonToThisUser());
        if (AdQueueController.SharedInstance().canShowAdsButtonToThisUser() && !m_bIsVidAdActivated)
        {
            m_bIsVidAdActivated = true;
            m_videoAdsButtonStatus = m_bIsVidAdActivated;
            // Visible state is applied only when LCARS mode is off. When it is on, the button
            // keeps its state until SetLCARFlag reads the static status.
            if (!getLCARSFlag())
            {
                m_ptrVidAdButton.SetActive(true);
                m_ptrVidAdButton.GetComponent<UIButton>().enabled = true;
                m_ptrVidAdButton.transform.FindChild("Vid Symbol").gameObject.SetActive(true);
                m_ptrVidAdButton.transform.FindChild("Bg").gameObject.SetActive(true);
                m_ptrVidAdButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal,true);
                // Outside the ship view the button's GameObject stays active, but the button is
                // switched off, its symbol and background are hidden, and it is drawn in the
                // Disabled state.
                if (!UIController.m_bIsFromShipView)
                {
                    m_ptrVidAdButton.GetComponent<UIButton>().enabled = false;
                    m_ptrVidAdButton.transform.FindChild("Vid Symbol").gameObject.SetActive(false);
                    m_ptrVidAdButton.transform.FindChild("Bg").gameObject.SetActive(false);
                    m_ptrVidAdButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
                }
            }
            setVideoButtonImage ();
        }
    }
	/// <summary>
	/// Loads the rows for the previous and current levels by key, so level 1 loads "level0" and
	/// "level1". The level label is zero-padded to two digits: level 7 shows "07" and level 12
	/// shows "12".
	/// </summary>
	void SetLevelData()
	{
		previousLevelDetails = new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level" + (HUDdisplay.g_icurrentLevel-1)));
		currentLevelDetails = new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level" + HUDdisplay.g_icurrentLevel));
        if(HUDdisplay.g_icurrentLevel < 10)
		{
			HUDdisplay.GetSharedInstance().m_ptrLevelCount.text = "0" + HUDdisplay.g_icurrentLevel;
		}
		else
		{
			HUDdisplay.GetSharedInstance().m_ptrLevelCount.text = HUDdisplay.g_icurrentLevel.ToString();
		}
	}

	void UpdateXpValues()
	{
        // Shows the raw total XP against the current level's threshold, for example "150/300".
        this.m_uiXpDetail.text = HUDdisplay.g_iXP + "/" + currentLevelDetails.points;
		// The cast makes this a float division. Example: with XP 150, previous threshold 100 and
		// current threshold 300, (150-100)/(300-100) gives 0.25. The result is then clamped to
		// [0,1], so XP below the previous threshold shows an empty bar and XP past the current one
		// shows a full bar.
		float fXp = (float)(HUDdisplay.g_iXP - previousLevelDetails.points) / (currentLevelDetails.points - previousLevelDetails.points);
		if(fXp < 0)	
			fXp = 0;
		else if(fXp > 1)
			fXp = 1;
		
		// Only x is scaled; y and z are kept so the bar shrinks along its length.
		m_trXpBar.localScale = new Vector3(fXp, m_trXpBar.localScale.y, m_trXpBar.localScale.z);
	}

    /// <summary>
    /// Fills the three crew labels. It is called only when the crew panel is opened, so the counts
    /// do not change while the panel stays open.
    /// </summary>
    void UpdateCrewDetails()
    {
        int tempFreeCrew = HUDdisplay.g_iAvailableCrew;

        // A negative available-crew count is shown as "00".
        if(tempFreeCrew < 0)
            tempFreeCrew = 0;

        if(tempFreeCrew < 10)
            m_uiFreeCrewCount.text = "0" + tempFreeCrew;
        else
            m_uiFreeCrewCount.text = tempFreeCrew.ToString();

        // Sick count is the size of Avatar's sick crew list, zero-padded like the other counts.
        int tempSickCrew = Avatar.GetSickCrewList().Count;

        if(tempSickCrew <= 0)
            tempSickCrew = 0;
        if(tempSickCrew < 10)
            m_uiSickCrewCount.text = "0" + tempSickCrew;
        else
            m_uiSickCrewCount.text = tempSickCrew.ToString();

        // Starts from the busy-avatar list, capped at the total crew.
        int tempActiveCrew = CharacterControl.SharedInstance().m_pszBusyCrewAvatarList.Count;

        if(tempActiveCrew > HUDdisplay.g_iTotalCrew)
            tempActiveCrew = HUDdisplay.g_iTotalCrew;
        // The busy figure is then forced to equal total minus free minus sick, so the three labels
        // always add up to the total. Example: total 20, free 5, sick 3 gives busy 12 even if the
        // busy list holds 10.
        if(HUDdisplay.g_iTotalCrew - (tempFreeCrew + tempSickCrew) != tempActiveCrew)
            tempActiveCrew = HUDdisplay.g_iTotalCrew - (tempFreeCrew + tempSickCrew);
        if(tempActiveCrew < 10)
            m_uiBusyCrewCount.text = "0" + tempActiveCrew;
        else
            m_uiBusyCrewCount.text = tempActiveCrew.ToString();

    }

    /// <summary>
    /// Premium users skip the connectivity check. Others need Utility.isInternetAvailable (called
    /// with 3000) to succeed, or they get the no-network popup and no ad event is raised.
    /// </summary>
    public void OnClickVideoAd()
    {
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        if (!AdQueueController.SharedInstance().isPremiumUser() && !Utility.isInternetAvailable(3000))
        {
            // Every popup in this class is set up the same way: first point the shared popup at
            // the UI root, then call Init, then call the method that builds the popup.
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok", string.Empty);
            return;
        }
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PLAY_VIDEO_ADS);
    }

    private void UpdateVidIndex()
    {
        
    }

	/// <summary>
	/// Toggles the XPDetails child. When it opens, the label shows XP against the threshold of the
	/// next level (current + 1) instead of the current one.
	/// </summary>
	public void OnClickXp()
	{
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        // Looked up again because the cached panel may be null here.
        if(xpPanel == null)
            xpPanel = transform.Find("Anchor - Top/Panel/HudTopShape_05a").gameObject;

        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
		if(xpPanel.transform.FindChild("XPDetails").gameObject.activeSelf)
		{			
			DisableXpDetailPanel();
		}
		else
		{
			xpPanel.transform.FindChild("XPDetails").gameObject.SetActive(true);
			int tempLevel = HUDdisplay.g_icurrentLevel + 1;
			LevelArrayStructs tempLevelDetails = new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level" + tempLevel));
			xpPanel.transform.FindChild("XPDetails/Text_xpDetails").GetComponent<UILabel>().text = string.Empty + HUDdisplay.g_iXP + "/" + tempLevelDetails.points;
		}
	}

    /// <summary>
    /// Unlike most handlers, this has no LCARS or tutorial guard; it marks the source and raises
    /// the free-dilithium event.
    /// </summary>
    public void OnClickFreeDilithium ()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
        g_bIsFromFreeDilithiumButton = true;
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FREE_DILITHIUM_CLICK);
    }

    /// <summary>
    /// Clears all session data through SessionManager straight away; this handler shows no
    /// confirmation.
    /// </summary>
    public void OnClickClearSave()
    {
        SessionManager.SharedInstance().ClearAllData();
    }
	/// <summary>
	/// The local variable hides the xpPanel field and points at the XPDetails child, not at the top
	/// panel, so only the detail view is hidden.
	/// </summary>
	public void DisableXpDetailPanel()
	{
		GameObject xpPanel = transform.Find("Anchor - Top/Panel/HudTopShape_05a/XPDetails").gameObject;
		xpPanel.SetActive(false);
	}

    /// <summary>
    /// Thin wrappers over BundleDownloader's bundle-reading coroutine that log when they start or
    /// stop it.
    /// </summary>
    private void CallStartReadBundleCoroutine()
    {
        BundleDownloader.GetSharedInstance().StartReadBundleCoroutine();
        Debug.Log("Started.......");
    }

    private void CallStopReadBundleCoroutine()
    {
        BundleDownloader.GetSharedInstance().StopReadBundleCoroutine();
        Debug.Log("Stopped.......");
    }

	/// <summary>
	/// Logs an analytics event with the user id, level, guild and rank before any check. Entry is
	/// then refused with a popup until the PVP tutorial is complete, and only after that are
	/// PVPCHALLENGE set and LoadPVP called.
	/// </summary>
	public void OnclickArenachallenge()
	{
		Hashtable argv = new Hashtable();
		argv.Add("Username", DownloadContentManager.getInstance().getSKUserID());
		argv.Add("Current_level", HUDdisplay.g_icurrentLevel);
		// The value logged is one more than the value GetCurrentGuild returns.
		argv.Add("Guildname", SessionManager.SharedInstance().GetCurrentGuild()+1);
		argv.Add("RankPoints", SessionManager.SharedInstance().GetRank());
		Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "Events_Button", argv);
		if(!PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage("SKIRMISH TUTORIAL INCOMPLETE",
			                                                                                          "Starfleet requests you to complete the tutorial before accessing the events, Admiral.");
	        return;
		}
        PVPCHALLENGE = true;
        LoadPVP();
	}

    /// <summary>
    /// Returns silently during the ship tutorial, during an LCARS animation, or while the
    /// congratulation screen is up. If m_lastBundleLoaded is anything other than -1, the arena is
    /// not entered and a popup is shown instead. At -1 the arena state is set up.
    /// </summary>
    private void LoadPVP()
    {
        if (MainDriver.g_bIsShipTutorialRunning ||m_bIsLCARInProgress || LevelManager.SharedInstance().m_bIsCongratulationScreen)
            return;
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
        if (BundleDownloader.GetSharedInstance().m_lastBundleLoaded != -1)
        {
            // A negative current index is clamped to 0 only for this log's array lookup.
            Debug.Log("Inside m_bundleLoadedCurrentIndex: " + BundleDownloader.GetSharedInstance().m_bundleLoadedCurrentIndex + " Bundle: " + BundleDownloader.GetSharedInstance().AssetBundleFileNames[BundleDownloader.GetSharedInstance().m_bundleLoadedCurrentIndex < 0 ? 0 : BundleDownloader.GetSharedInstance().m_bundleLoadedCurrentIndex]);
            if (!Utility.isInternetAvailable(3000))
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok", string.Empty);
                // With no connection, the bundle-reading coroutine is stopped and started again
                // after the no-network popup, and the arena stays closed.
                BundleDownloader.GetSharedInstance().StopReadBundleCoroutine();
                BundleDownloader.GetSharedInstance().StartReadBundleCoroutine();
                return;
            }
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            // With a connection, the player is only told to wait, and the arena is not entered on
            // this click.
            UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Downloading Assets", "Please wait while we download the required assets. This should just take a moment.", "Ok", string.Empty);
            return;
        }
        else
        {
            // Default ships are written to the session once per UIController, and that same flag
            // set also marks the default cards as added.
            if (!UIController.GetSharedInstance().isDefaultShipsAddedToSession)
            {
                SessionManager.SharedInstance().SaveDefaultShipsToSession();
                UIController.GetSharedInstance().isDefaultShipsAddedToSession = UIController.GetSharedInstance().isDefaultCardsAddedToSession = true;
            }
            //check whether player can eligible to enter Arena
            if (SessionManager.SharedInstance().GetAllShips().Count <= 0 && !PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage("Sorry!", "You have to own atleast one ship to enter into Arena.\nTo buy a new ship please go to\nSTORE --> FLEET");
                return;
            }
            // The UI switches to PVPBattle before any tutorial step is chosen, so both tutorial
            // branches below run inside the arena state.
            UIController.GetSharedInstance().SetState(UIController.EUIState.PVPBattle);
            _isTappedonIntroPanel = SessionManager.SharedInstance().IsUserEnteredIntoArena();
            if (!PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
            {
                // With the tutorial incomplete, a player who never entered the arena, or whose
                // tutorial status is below 11, is marked as entered, has the status reset to 0,
                // sees the intro popup and has Camera/Root hidden. A status of 11 or more resumes
                // the tutorial through the else branch.
                if ((!SessionManager.SharedInstance().IsUserEnteredIntoArena()) ||
                    (SessionManager.SharedInstance().IsUserEnteredIntoArena() && SessionManager.SharedInstance().GetCurrentPVPTutorialStatus() < 11))
                {
                    PVPTutorialController.GetSharedInstance().b_IsPVPTutorialRunning = true;
                    SessionManager.SharedInstance().SetIsUserEnteredIntoArena(1);
                    SessionManager.SharedInstance().UpdatePVPTutorialStatus(0);
                    PVPIntroPopUp.GetSharedInstance().Init();
                    UIController.GetSharedInstance().m_ptrGameObject.transform.FindChild("Camera/Root").gameObject.SetActive(false);
                }
                else if (!PVPTutorialController.GetSharedInstance().IsPVPTutorialCompleted())
                {
                    PVPTutorialController.GetSharedInstance().b_IsPVPTutorialRunning = true;
                    // Resuming loads the tutorial info, starts the tutorial and then raises the
                    // next-step event, in that order.
                    PVP_MainDriver.GetSharedInstance().LoadPVPTutorialInfo();
                    PVPTutorialController.GetSharedInstance().StartPVPTutorial();
                    EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PVP_TUTORIAL_NEXT_STEP);
                }
            }
        }
    }

	/// <summary>
	/// Normal arena entry: clears PVPCHALLENGE so code reading it can tell this path from the
	/// challenge button.
	/// </summary>
	public void OnClickArena()
	{
        PVPCHALLENGE = false;
        LoadPVP();
	}

	/// <summary>
	/// Toggles the CrewDetails child of the crew panel. Counts are refreshed only when it opens.
	/// </summary>
	public void OnClickActiveCrew()
    {
        timerStarted = false;
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
		SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
        GameObject ptrCrewDetailPanel = transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06").gameObject;
        if(ptrCrewDetailPanel.transform.FindChild("CrewDetails").gameObject.activeSelf == true)
        {
            DisableCrewDetailPanel();
        }
        else
        {
            ptrCrewDetailPanel.transform.FindChild("CrewDetails").gameObject.SetActive(true);
            UpdateCrewDetails();
        }
    }

    public void DisableCrewDetailPanel()
    {
        GameObject ptrCrewDetailPanel = transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudTopShape_06/CrewDetails").gameObject;
        ptrCrewDetailPanel.SetActive(false);
    }
    
    /// <summary>
    /// Works out which UI state to return to. ExplorationMissionReady is stored as ExplorationMap,
    /// so leaving the gallery goes back to the map. The method then hides the main menu panel,
    /// disables drag and zoom, plays the click animation and schedules the screenshot event.
    /// </summary>
    public void OnClickCaptureScreenShot()
    {
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);
        GalleryScreenAction.prevUiState = UIController.GetSharedInstance().GetCurrentUIState();
        if (GalleryScreenAction.prevUiState == UIController.EUIState.ExplorationMissionReady)
        {
            GalleryScreenAction.prevUiState = UIController.EUIState.ExplorationMap;
        }
        UIController.camera_nui.transform.GetChild(0).FindChild("MainMenuPanel").gameObject.SetActive(false);
        g_bscreenshotPopupenable = true;
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DISABLE_DRAGANDZOOM);
        // Called by name through Invoke, so renaming TriggerCaptureScreenShotEvent silently stops
        // screenshots. The 0.55 s delay is longer than the 0.5 s lifetime of the click animation,
        // so that object is destroyed before the capture event fires.
        Invoke("TriggerCaptureScreenShotEvent", 0.55f);
        GameObject clickanimation = Utility.instantiateGameObjectFormBundle(null, "UI/Prefabs/CameraClickAnimation").gameObject;
        clickanimation.animation.Play();
        clickanimation.transform.parent = UIController.camera_nui.transform.GetChild(0); 
        float destroyTimer = 0.5f;
        Destroy(clickanimation,destroyTimer);
    }
   
    void TriggerCaptureScreenShotEvent()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TAKE_SCREENSHOT);
    }

    /// <summary>
    /// Raises the store event first and then requests the PVP ship and card info bundles.
    /// </summary>
    public void OnClickStore()
    {
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_STORE);
        BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_SHIPSINFO);
        BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.PVP_CARDSINFO);
    }
   
    /// <summary>
    /// Requests the minigame sound bundle and runs the wait on MainDriver's coroutine runner, so
    /// the coroutine belongs to that object's lifetime, not to this HUD's.
    /// </summary>
    public void OnClickMiniGamePlay()
    {
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        if (SoundManager.SharedInstance.isSFXEnable)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
        }
        BundleDownloader.GetSharedInstance().loadBundle(BundleDownloader.BUNDLEID.SOUND_MINIGAME);
        MainDriver.GetSharedInstance().StartExternalCoroutine(startMiniGame());
        
    }

    /// <summary>
    /// Polls getBundle once per frame, with no timeout, until the bundle is non-null. Only then are
    /// the sounds loaded, the ship loop swapped for the minigame loop when music is on, and the
    /// start event raised.
    /// </summary>
    IEnumerator startMiniGame()
    {
        while (BundleDownloader.GetSharedInstance().getBundle(BundleDownloader.BUNDLEID.SOUND_MINIGAME) == null)
        {
            Debug.Log("In while loop 34 bundle");
            yield return null;
        }
        SoundManager.SharedInstance.loadSounds(BundleDownloader.BUNDLEID.SOUND_MINIGAME);
        if (SoundManager.SharedInstance.isMusicEnable)
        {
            SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_ShipView, true, false);
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_Minigame, 1.0f, true);
        }
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MINIGAME_START);
    }
  
    /// <summary>
    /// The five menu handlers from here down all follow the same pattern: refuse during the ship
    /// tutorial or an LCARS animation, play the open sound, reset the camera through MainDriver,
    /// then raise their own menu event.
    /// </summary>
    public void OnClickCommand()
    {
        if (MainDriver.g_bIsShipTutorialRunning || m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        MainDriver.GetSharedInstance().SetCameraToCurrentState();
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENUCOMMAND_CLICK);
    }
    
    /// <summary>
    /// Same pattern as OnClickCommand, raising the research menu event.
    /// </summary>
    public void OnClickResearch()
    {
        if (MainDriver.g_bIsShipTutorialRunning || m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        MainDriver.GetSharedInstance().SetCameraToCurrentState();
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENURESEARCH_CLICK);
    }
    
    /// <summary>
    /// Same pattern, raising the power menu event.
    /// </summary>
    public void OnClickPower()
    {
        if (MainDriver.g_bIsShipTutorialRunning || m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        MainDriver.GetSharedInstance().SetCameraToCurrentState();
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENUPOWER_CLICK); 
    }

    /// <summary>
    /// Same pattern, raising the fleet badge menu event.
    /// </summary>
    public void OnClickFleetBadge()
    {
        if (MainDriver.g_bIsShipTutorialRunning || m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        MainDriver.GetSharedInstance().SetCameraToCurrentState();
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENUFLEETBADGE_CLICK);
    }
    
    /// <summary>
    /// Same pattern, raising the dilithium menu event.
    /// </summary>
    public void OnClickDilithium()
    {
        if (MainDriver.g_bIsShipTutorialRunning || m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        MainDriver.GetSharedInstance().SetCameraToCurrentState();
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENUDILITHIUM_CLICK);
    }
    
    /// <summary>
    /// Clears UIController delegates. When the ship view is showing, it leaves it, swaps the music
    /// for the bridge loop and opens the exploration map. zipAndUploadFiles runs on every call that
    /// gets past the LCARS guard, whether or not the view changed.
    /// </summary>
    public void OnClickExplorationMap()
    {
        if (m_bIsLCARInProgress)
            return;
        UIController.GetSharedInstance().ClearAlldelegates();
        Map.GetSharedInstance().SetMovingTileClick();
        if(MainDriver.m_bisShipView)
        {
            MainDriver.m_bisShipView = false;
            UIController.m_bIsFromShipView = false;
            if(SoundManager.SharedInstance.isMusicEnable)
            {
                SoundManager.SharedInstance.StopAllSounds();
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Astrogator_on_Bridge, 1.0f, true);
            }
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Exploration);
        }

        SessionManager.SharedInstance().zipAndUploadFiles();
    }


    public void OnClickCheat()
    {

    }



    /// <summary>
    /// Undoes startMiniGame: raises the exit event, stops all sounds, restarts the ship-view loop
    /// and unloads the minigame sound category.
    /// </summary>
    public void OnClickMiniGameExit()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MINIGAME_EXITCLICK);
        SoundManager.SharedInstance.StopAllSounds();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_ShipView, 1.0f, true);
        SoundManager.SharedInstance.unloadSounds(SoundManager.SOUND_CATEGORY.MINIGAME);
    }

    /// <summary>
    /// The three close handlers only play the close sound and raise their panel's close event; the
    /// panel listening for it does the closing.
    /// </summary>
    public void OnClickMoveRoomClose ()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMMOVE_CLOSE);
    }

    public void OnClickStaticRoomClose()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_STATICROOM_CLOSE);
    }
    public void OnClickRoomConstructClose()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_CONSTRUCTIONPANEL_CLOSE);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
    }

    /// <summary>
    /// Plays three sounds in a row before raising the officers event.
    /// </summary>
    public void OnClickOfficers()
    {
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Open);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Officer_Options_Window_Open);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OFFICERSCLICK);
    }

    /// <summary>
    /// Raises the assign event, and during the ship tutorial also moves the tutorial one step
    /// forward.
    /// </summary>
    public void OnClickAssignRoom()
    {
        if (SoundManager.SharedInstance.isSFXEnable)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Room_Collection_Dilithium);
        }
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOM_ASSIGN_YES);
        if (MainDriver.g_bIsShipTutorialRunning)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
        }
    }

    public void OnClickReassignRoom()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
        // The clicked tile travels with the event as its data.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_REASSIGN_ROOM, Map.GetClickedTile());
    }

    /// <summary>
    /// A boost is refused when dilithium use is off. Otherwise the cost comes from the move menu's
    /// speed-up label text, for example "12" gives 12, and int.Parse throws if that text is not a
    /// whole number. The confirmation popup appears only if HUDdisplay reports enough dilithium.
    /// </summary>
    public void OnClickBoost()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm); 
        if (!UIController.GetSharedInstance().isDilithiumUsageOn)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
            return;
        }
   
        string roomCode = Map.GetRoomCodefromOTFrameName(Map.GetClickedTile());
        string roomName = UIController.GetSharedInstance().GetBaseRoom(roomCode).roomLabel;
        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject =
        UIController.GetSharedInstance().ptrUIGameObject;
        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
        string cnt = UIController.GetSharedInstance().m_ptrMoveMenu.transform.FindChild("borderboost/lbl_SpeedupCnt").GetComponent<UILabel>().text;

        if (HUDdisplay.DilithiumAvailable(int.Parse(cnt)))
                UIController.GetSharedInstance().GetPopupSharedInstance().CreateBoost6HConfirmation(roomName, int.Parse(cnt));
        else
                UIController.GetSharedInstance().GetPopupSharedInstance().LaunchInsufficientDilithiumPopup("Please purchase more Dilithium to proceed further.");
    }

    /// <summary>
    /// Opens the room info screen for the clicked tile with the build, item, requirement and
    /// max-limit flags all false.
    /// </summary>
    public void OnClickInfo()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
        Hashtable tempInfo = new Hashtable();
        string roomCode = Map.GetRoomCodefromOTFrameName(Map.GetClickedTile());
        bool isbeingbuild = false;
        tempInfo.Add("roomCode", roomCode);
        tempInfo.Add("isbuild", isbeingbuild);
        tempInfo.Add("tile",Map.GetClickedTile());
        tempInfo.Add("itemenable",false);
        tempInfo.Add("requireenable",false);
        tempInfo.Add("maxlimitenable",false);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO, tempInfo);
    }

    /// <summary>
    /// Runs only when a story is selected and has a timer. Its remaining time is cast to int, which
    /// truncates, and turned into a dilithium cost. The story is paused and its bar hidden before
    /// the usage check, so those two steps also happen when the restricted popup is shown.
    /// </summary>
    public void OnClickOfficerStorySpeedUp()
    {
        if (OfficerStoryControl.SharedInstance().m_SelectedOfficerStory != null &&
            OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.GetStoryTimer() != null)
        {
            int dilAvailable = RoomCostHelper.GetSharedInstance().GetRequiredDilithium((int)OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.GetStoryTimer().GetTimeRemaining(), Const.k_Dilithium_Type.kStory);
            OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.PauseStory();
            OfficerStoryControl.SharedInstance().m_SelectedOfficerStory.HideSpeedupBar();
             if (!UIController.GetSharedInstance().isDilithiumUsageOn)
             {
                 UIController.GetSharedInstance().GetPopupSharedInstance().LaunchDilithiumUsageRestrictedPopup();
                 return;
             }
            PopUp ptrPopup = UIController.GetSharedInstance().GetPopupSharedInstance();
            ptrPopup.m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            ptrPopup.Init();
            ptrPopup.CreateOfficerStorySpeedupPopUp("SPEED UP CONFIRMATION", "Do you want to speed it up for " + dilAvailable + " dilithium?");
        }
    }
	
	// New LCAR

	public static bool getLCARSFlag()
	{
		// Static so other classes can read the LCARS mode without a reference to this HUD.
		return m_bIsLCAROn;
	}

	public static bool getLCARProgressStatus()
	{
		return m_bIsLCARInProgress;
	}

	/// <summary>
	/// Clears the in-progress flag and sets the animation clip to "Empty". When m_bIsLCAROn is
	/// true, it hides the cheat panel, the video button and the camera button. Otherwise it returns
	/// the UI to MainMenu, colours the officer and crew buttons green when anyone is sick, and
	/// restores the camera button and the video button from the static status.
	/// </summary>
	public void SetLCARFlag()
	{

		m_bIsLCARInProgress = false;
		animation.clip = animation.GetClip("Empty");

        // Grey used for whichever of the On and Off labels is not selected; the selected one is
        // drawn black.
        Color32 originalColor = new Color32(0x69,0x6A,0x6A,255);

		if(m_bIsLCAROn)
		{
			if(m_ptrCheatPanel == null)
			{
				m_ptrCheatPanel = transform.FindChild("Panel_Cheat").gameObject;
			}
			m_ptrCheatPanel.SetActive(false);
            transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_07/Text_Off").GetComponent<UILabel>().color = originalColor;
            transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_07/Text_On").GetComponent<UILabel>().color = Color.black;
            m_ptrVidAdButton.SetActive(false);
            m_ptrCameraButton.SetActive(false);
            return;
		}
        else
        {
            UIController.GetSharedInstance().SetState(UIController.EUIState.MainMenu);
        	// ChangeOfficersColorToGreen gets true when at least one officer is sick, and the crew
        	// button below follows the same rule.
        	if (Avatar.GetAllSickOfficers().Count == 0)
            { 
                UIController.GetSharedInstance().ChangeOfficersColorToGreen(false, UIController.GetSharedInstance().m_ptrOfficersbtn);
            }
            else
            {
                UIController.GetSharedInstance().ChangeOfficersColorToGreen(true, UIController.GetSharedInstance().m_ptrOfficersbtn);
            }

            if (Avatar.GetSickCrewList().Count == 0)
            {
                UIController.GetSharedInstance().ChangeCrewBtnColorToGreen(false, UIController.GetSharedInstance().m_ptrActivecrewbtn);
            }
            else
            {
                UIController.GetSharedInstance().ChangeCrewBtnColorToGreen(true, UIController.GetSharedInstance().m_ptrActivecrewbtn);
            }

            transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_07/Text_Off").GetComponent<UILabel>().color = Color.black;
            transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_07/Text_On").GetComponent<UILabel>().color = originalColor;
            transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_07A").gameObject.SetActive(false);
            // Uses the static status so the button matches what SetLcarType decided, even if that
            // was decided by an earlier instance.
            if (isVideoAdsButtonActivated())
            {
                m_ptrVidAdButton.SetActive(true);
                m_ptrVidAdButton.GetComponent<UIButton>().enabled = true;
                m_ptrVidAdButton.transform.FindChild("Vid Symbol").gameObject.SetActive(true);
                m_ptrVidAdButton.transform.FindChild("Bg").gameObject.SetActive(true);
            }
            else
            {
                m_ptrVidAdButton.SetActive(false);
                m_ptrVidAdButton.GetComponent<UIButton>().enabled = false;
                m_ptrVidAdButton.transform.FindChild("Vid Symbol").gameObject.SetActive(false);
                m_ptrVidAdButton.transform.FindChild("Bg").gameObject.SetActive(false);
            }
            m_ptrCameraButton.SetActive(true);
        }
	}

	/// <summary>
	/// The two ifs run one after the other, but the first sets m_bIsLCARInProgress, which stops the
	/// second in the same call, so each click makes exactly one change. Example: with m_bIsLCAROn
	/// true, the first block sets it false and plays "LCAR_ON", and the second block is skipped.
	/// </summary>
	public void OnClickLCARS()
	{
        if(m_bIsLCARInProgress)
            return;
		Map.GetSharedInstance().SetMovingTileClick();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Prompt);
        //Disabled FULL LCAR
	    if (m_bIsLCAROn && !m_bIsLCARInProgress)
        {
            m_bIsLCARInProgress = true;
            m_bIsLCAROn = false;
			animation.Play("LCAR_ON");
            transform.FindChild("Anchor - ButtonsBg").gameObject.SetActive(true);
			if(m_ptrCheatPanel == null)
			{
				m_ptrCheatPanel = transform.FindChild("Panel_Cheat").gameObject;
			}
			m_ptrCheatPanel.SetActive(false);
			transform.Find("Anchor - Bottom/HudBottomPanel/BottomRight/HudBottomShape_07").GetComponent<UISprite>().spriteName = "Extended_Task_Box";
        }
	    //Enable Full LCAR
        if (!m_bIsLCAROn && !m_bIsLCARInProgress)
        {
            m_bIsLCARInProgress = true;
            m_bIsLCAROn = true;
            animation.Play("LCAR_OFF");
            transform.FindChild("Anchor - ButtonsBg").gameObject.SetActive(false);
		}
	}


    #endregion

    /// <summary>
    /// Cancels any UpdateScore still pending, then sets XP to the next level's threshold and writes
    /// the new level label without zero padding. HUDdisplay.g_icurrentLevel is not changed here.
    /// The score event fires once now and once more after one second.
    /// </summary>
    public void LevelIncrement()
    {
        CancelInvoke("UpdateScore");
        int newLevel = HUDdisplay.g_icurrentLevel + 1;
        HUDdisplay.g_iXP = new LevelArrayStructs(HashTableRetrieval.GetHashTableFromStringCode("level" + newLevel)).points;
        HUDdisplay.GetSharedInstance().m_ptrLevelCount.text = "" + newLevel;

        //Added delay for updating the information of Xp and Level so that it plays Popup animation.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCORE_UPDATE);
        Invoke("UpdateScore", 1.0f);
    }


    /// <summary>
    /// Target of the string-based Invoke and CancelInvoke calls in LevelIncrement, so its name must
    /// stay in step with those strings.
    /// </summary>
    void UpdateScore()
    {
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SCORE_UPDATE);

    }

    /// <summary>
    /// Raises the menu event; both sounds play only when sound effects are on.
    /// </summary>
    public void OnClickMenu()
    {
        if (m_bIsLCARInProgress)
            return;
        Map.GetSharedInstance().SetMovingTileClick();
        if(SoundManager.SharedInstance.isSFXEnable)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close);
        }
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);        
    }

    /// <summary>
    /// Reverse of OnClickExplorationMap: marks the ship view active again, restarts the ship loop
    /// when music is on and raises the exit event. It is refused during the ship tutorial.
    /// </summary>
    public void OnClickExplorationExit()
    {
        if (MainDriver.g_bIsShipTutorialRunning)
            return;
        MainDriver.m_bisShipView = true;
        UIController.m_bIsFromShipView = true;
        if(SoundManager.SharedInstance.isMusicEnable)
        {
            SoundManager.SharedInstance.StopAllSounds();
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_ShipView, 1.0f, true);
        }

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EXPLORATIONEXIT_CLICK);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipView);
    }
    /// <summary>
    /// Stops the blinking text animations before returning the UI to ExplorationMissionReady.
    /// </summary>
    public void OnClickSystemExit()
    {
        TextBlink.getSharedInstance().DestroyBlinkingAnimations();
        UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMissionReady);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, 0);
    }

    /// <summary>
    /// Sends a room speed-up request with id 0, the clicked tile, its room code and the current
    /// dilithium count. During the ship tutorial the speed-up event is raised directly; otherwise
    /// the confirmation popup event is raised.
    /// </summary>
    public void OnClickSpeedUptask()
    {
        Hashtable tempInfo = new Hashtable();
        Tile t = Map.GetClickedTile();
        tempInfo.Add("tile", t);
        tempInfo.Add("roomId", Map.GetRoomCodefromOTFrameName(t));
        tempInfo.Add("dil", UIController.GetSharedInstance().GetDilithiumCnt());
        tempInfo.Add("id", 0);
        
        if(MainDriver.g_bIsShipTutorialRunning)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUP, tempInfo);
        }
        else
        {            
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, tempInfo);
        }
    }

    /// <summary>
    /// Sends the same payload and event as OnClickInfo, so upgrade opens the room info screen.
    /// </summary>
    public void OnClickRoomUpgrade()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
        Hashtable tempInfo = new Hashtable();
        string roomCode = Map.GetRoomCodefromOTFrameName(Map.GetClickedTile());
        bool isbeingbuild = false;
        tempInfo.Add("roomCode", roomCode);
        tempInfo.Add("isbuild", isbeingbuild);
        tempInfo.Add("tile", Map.GetClickedTile());
        tempInfo.Add("itemenable", false);
        tempInfo.Add("requireenable", false);
        tempInfo.Add("maxlimitenable", false);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ROOMSCREENINFO, tempInfo);
    }

    /// <summary>
    /// Sends only the clicked tile to the repair confirmation flow.
    /// </summary>
    public void OnClickRoomRepair()
    {
        Hashtable roomInfo = new Hashtable();
        Tile clickedTile = Map.GetClickedTile();
        roomInfo.Add("tile", clickedTile);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_INITIATE_ROOMREPAIRCONFIRMATION, roomInfo);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Display_Initialization, 1.0f, false, 1, 0);
    }

    /// <summary>
    /// During the ship tutorial this works only from tutorial step 5 on. It ends the tutorial, logs
    /// an analytics step chosen by TutorialEpsiodeSuccess, clears the walkers and assigned crew on
    /// tile (28, 3), then shows the panel. Outside the tutorial it only shows the panel; during
    /// earlier tutorial steps it does nothing.
    /// </summary>
    public void OnClickAssignments()
    {
        timerStarted = true;
        Map.GetSharedInstance().SetMovingTileClick();
        if (TutorialController.getSharedInstance().getCurrentTutorialStepCount() >= 5 && MainDriver.g_bIsShipTutorialRunning)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENTIRE_TUTORIAL_FINISHED);
			if(MainDriver.TutorialEpsiodeSuccess)
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP,"78");
			else
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_ANALYTICS_STEP,"77");
            Tile newTile = Tile.getTilePtr(28, 3);
            newTile.m_AvatarsWalkingList.Clear();
            newTile.setAssignedCrew(null);

            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL);
        }
        else if(!MainDriver.g_bIsShipTutorialRunning)
        {
            SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_Computerbeep_6_3);
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_ASSIGNMENTPANEL);
        }
    }

    /// <summary>
    /// SendProbe's result decides which path runs: on success, the engage event, a sound and,
    /// during the tutorial, the next tutorial step; on failure, the probe-required event.
    /// </summary>
    public void OnClickExplorationEngage()
    {
        if (ExplorationControl.SharedInstance().SendProbe())
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ONCLICKENGAGE_EXPLORATION);
            if (SoundManager.SharedInstance.isSFXEnable)
            {
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
            }
            if (MainDriver.g_bIsShipTutorialRunning)
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_TUTORIAL_NEXT_STEP);
            }
        }
        else
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_PROBEREQUIRED_EXPLORATION);
        }
    }

    public void OnClickProbingSpeedUp()
    {
        // After a completed system, this button accepts the clicked planet instead of speeding
        // anything up, and clears the flag first so the next click takes the speed-up path.
        if (UIController.GetSharedInstance().isFromSystemComplete)
        {
            UIController.GetSharedInstance().isFromSystemComplete = false;
            ExplorationMapMenuAction.g_ptrClickedPlanet.OnClickAccept();
            UIController.GetSharedInstance().SetState(UIController.EUIState.ExplorationMissionReady);
            return;
        }
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm);
        Hashtable tempInfo = new Hashtable();
        tempInfo.Add("tile", null);
        tempInfo.Add("roomId", null);
        tempInfo.Add("dil", UIController.GetSharedInstance().GetDilithiumCntforExlplorationSpeedup());
        // Id 3 marks an exploration speed-up, so tile and roomId are sent as null.
        tempInfo.Add("id", 3);
        
		if(MainDriver.g_bIsShipTutorialRunning)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_EXPLORATIONSPEEDUP_POPUPCLICK_YES, tempInfo);
        }
        else
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ROOMCONSTRUCTION_SPEEDUPPOPUP, tempInfo);
        }
    }

    //For ArenaHud

    public static bool isVideoAdsButtonActivated()
    {
        // Static, so it keeps the value set by SetLcarType after this HUD is destroyed and
        // rebuilt.
        return m_videoAdsButtonStatus;
    }
    public static bool isArenaButtonActivated()
    {
        return m_arenaButtonStatus;
    }
    //For ArenaHud End

    IEnumerator SetLcarRemainingVid()
    {
        // Waits two end-of-frame yields before reading the remaining video count from
        // AdQueueController into the button's index label.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        int remainingVidCount = AdQueueController.SharedInstance().GetRemainingVidCount();
        m_ptrVidAdButton.transform.FindChild("Bg/Index").GetComponent<UILabel>().text = remainingVidCount.ToString();
    }
    void SetLcarRemainingVid(int remainingVid)
    {
        // Called from EVENT_UPDATE_VID_COUNT with the count carried as the event's data.
        m_ptrVidAdButton.transform.FindChild("Bg/Index").GetComponent<UILabel>().text = remainingVid.ToString();
    }

    /// <summary>
    /// This list must match UnRegisterEvents exactly. A new event needs an entry in both lists and
    /// a case in Event_Handler_Callback.
    /// </summary>
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TOUCH_START, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_LEVEL_INCREASED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UPDATE_VID_COUNT, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().AddListener(EventId.EVENT_UPDATE_LCAR_WHEN_TUTORIAL_COMPLETED, this);
    }
    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TOUCH_START, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FIRST, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_LEVEL_INCREASED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UPDATE_VID_COUNT, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_UPDATE_LCAR_WHEN_TUTORIAL_COMPLETED, this);

    }

    /// <summary>
    /// Dispatches the events registered above. Casts of data are unboxing casts, so a sender that
    /// passes the wrong type makes them throw.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_TOUCH_START:
                {
                    // Turns the screen tap into a point in the NGUI camera's world space, moves it
                    // 0.5 back in z and casts forward without limit. An open detail panel closes
                    // when the first collider hit is not its own. A tap that hits nothing leaves
                    // both panels as they are.
                    Vector2 tapped = (Vector2)data;
                    Vector3 worldPos = UIController.camera_nui.ScreenToWorldPoint(tapped);
                    worldPos.z -= 0.5f;
                    RaycastHit hit;
                    if (Physics.Raycast(worldPos, Vector3.forward, out hit, Mathf.Infinity))
                    {
                        if (hit.collider != m_XpDetailBoxCollider && m_uiXpDetail.enabled == true)
                        {
                            DisableXpDetailPanel();
                        }
                        // The crew panel counts as open when the UISprite on the busy label's
                        // parent is enabled.
                        if (hit.collider != m_CrewDetailBoxCollider && m_uiBusyCrewCount.transform.parent.GetComponent<UISprite>().enabled == true)
                        {
                            DisableCrewDetailPanel();
                        }
                        break;
                    }
                    break;
                }
            case EventId.EVENT_FIRST:
                break;
            case EventId.EVENT_TIMER_DESTROYED:
                // Compares by reference, so only the timer started by OnClickDummy lowers
                // g_bisDummy.
                if(m_ptrtimerDummy != null && (Timer)data == m_ptrtimerDummy)
                {
                    g_bisDummy = false;
                }
                break;
            case EventId.EVENT_UPDATE_VID_COUNT:
                SetLcarRemainingVid((int)data);
                break;
            // After a level-up, the video button check runs again and the level rows are reloaded,
            // so the XP bar uses the new thresholds.
            case EventId.EVENT_LEVEL_INCREASED:
                SetLcarType();
                SetLevelData();
                break;
            // Tutorial completion can change whether ads may be shown, so the latched video button
            // check runs again.
            case EventId.EVENT_UPDATE_LCAR_WHEN_TUTORIAL_COMPLETED:
                SetLcarType();
                break;
        }
    }
}
