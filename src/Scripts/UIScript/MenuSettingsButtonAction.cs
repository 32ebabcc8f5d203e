/*
 * Drives the settings menu, where four status buttons for door sounds, music, sound effects and
 * dilithium usage mirror flags held by SoundManager and UIController. Start finds the status
 * objects, paints them from the current flags and subscribes to timer-destroyed events, and
 * OnDestroy unsubscribes. Each toggle handler raises its event, flips the shared flag, repaints
 * its status button and stores 1 or 0 in PlayerPrefs. The Facebook sync flow clears
 * isTouchEnabled, which locks the guarded handlers, while the sync Yes and No handlers stay
 * usable. Input returns only when touchTimer, started by those two handlers, is destroyed.
 */
using UnityEngine;
using System.Collections;

public class MenuSettingsButtonAction : MonoBehaviour, IEventListener
{
    GameObject m_ptrDoorSoundStatus = null;
    GameObject m_ptrSoundStatus = null;
    GameObject m_ptrMusicStatus = null;
    GameObject m_ptrDilithiumUsageStatus = null;

    /// <summary>
    /// The linked colour tints a status button that is on, and the unlinked colour tints one that
    /// is off.
    /// </summary>
    Color32 m_LinkedColor = new Color32(221, 89, 64, 255);
    Color32 m_UnlinkedColor = new Color32(104, 105, 106, 255);

    public static bool m_bDilithiumUsageOn = true;

    /// <summary>
    /// Label texts that SetStatusButton writes to each status button's Text_Status child.
    /// </summary>
    const string ON_Status = "STATUS:ON";
    const string OFF_Status = "STATUS:OFF";

    /// <summary>
    /// Static reference to the 0.5-second timer started after a sync answer. Event_Handler_Callback
    /// matches destroyed timers against it by reference and clears it.
    /// </summary>
    public static Timer touchTimer = null;

	/// <summary>
	/// False from the end of OnClickMultipleDevices until touchTimer is destroyed. While false, the
	/// guarded click handlers, the toggles and SetStatusButton all return at once.
	/// </summary>
	bool isTouchEnabled = true;

    void Start()
    {
        m_ptrSoundStatus = transform.FindChild("Menu_Center/SoundEffects_Status").gameObject;
        m_ptrMusicStatus = transform.FindChild("Menu_Center/Music_Status").gameObject;
        m_ptrDoorSoundStatus = transform.FindChild("Menu_Center/DoorSound_Status").gameObject;
        m_ptrDilithiumUsageStatus = transform.FindChild("Menu_Center/DilithiumUsage_Status").gameObject;

        SetStatusButtonOnStart();
        RegisterEvents();
    }

	void OnDestroy()
	{
		UnRegisterEvents ();
	}

    /// <summary>
    /// Reads each flag from its owner rather than from PlayerPrefs, so the buttons show whatever
    /// SoundManager and UIController currently hold.
    /// </summary>
    void SetStatusButtonOnStart()
    {
        bool bIsDoorSoundButtonOn = SoundManager.SharedInstance.isDoorSFXEnable;
        SetStatusButton(bIsDoorSoundButtonOn, m_ptrDoorSoundStatus);

        bool bIsMusicButtonOn = SoundManager.SharedInstance.isMusicEnable;
        SetStatusButton(bIsMusicButtonOn, m_ptrMusicStatus);

        bool bIsSoundButtonOn = SoundManager.SharedInstance.isSFXEnable;
        SetStatusButton(bIsSoundButtonOn, m_ptrSoundStatus);

        bool bIsDilithiumButtonOn = UIController.GetSharedInstance().isDilithiumUsageOn;
        SetStatusButton(bIsDilithiumButtonOn, m_ptrDilithiumUsageStatus);
    }

    public void OnEnable()
    {
        // Registered by method name through NGUI's EventDelegate, so OnClickBack must keep this
        // exact name to stay reachable from the device back button.
        EventDelegate ptrEventDelegate = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ptrEventDelegate);
    }

    public void OnClickBack()
    {
		if (!isTouchEnabled) {
				
			return;
		}
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
        // EVENT_MENU_CLICK is raised before this panel destroys itself, and OnDestroy then removes
        // the timer listener.
        GameObject.Destroy(this.gameObject);
    }

    public void OnClickNotifications()
    {
		if (!isTouchEnabled) {
				
			return;
		}
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_NOTIFICATIONS);
    }

    public void OnClickFacebookSyncYes()
    {
        // Looks up the current Facebook user ID with ST_FB's SyncSession as the second argument,
        // then confirms the popup the same way the No button does.
        SocialConnect.SharedInstance().checkIfUserExistsSK(DownloadContentManager.getInstance().getFBUserID(), ST_FB.getInstance().SyncSession);
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);

        Hashtable Tempht = new Hashtable();

        bool isDirect = true;
        // Both Yes and No send this table with the popup-confirm event, but only Yes also starts
        // the user lookup.
        Tempht.Add("isDirect", isDirect);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OKPOPUP_CLICKOK, Tempht);
        // Overwrites any earlier touchTimer. Input comes back half a second later, when
        // Event_Handler_Callback sees this timer destroyed.
        touchTimer = TimerController.SharedInstance().AddTimer(0.5f, Const.NOTIFICATION_TYPE.NONE, null);
    }

    public void OnClickFacebookSyncNo()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1.0f, false, 1, -1);

        Hashtable Tempht = new Hashtable();

        bool isDirect = true;
        Tempht.Add("isDirect", isDirect);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OKPOPUP_CLICKOK, Tempht);
        touchTimer = TimerController.SharedInstance().AddTimer(0.5f, Const.NOTIFICATION_TYPE.NONE, null);
    }

    public void OnClickMultipleDevices()
    {
		// Ignored while input is locked or while another popup exists, so a second tap cannot
		// stack popups.
		if (!isTouchEnabled || PopUp.g_PopupExists) {
				return;
		}

		// The no-network case returns before isTouchEnabled is cleared, so input stays enabled.
		if (!Utility.isInternetAvailable (3000.0f)) {
			UIController.GetSharedInstance ().GetPopupSharedInstance ().m_ptrGameObject = UIController.GetSharedInstance ().ptrUIGameObject;
			UIController.GetSharedInstance ().GetPopupSharedInstance ().Init ();
			UIController.GetSharedInstance ().GetPopupSharedInstance ().okNativeNoInternetPopup (Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "OK", string.Empty);
            return;
		}

        if (SocialConnect.IsFacebookConnected())
        {
            // If the persisted ID differs from the current Facebook user ID, the Yes/No sync popup
            // is shown with the account name. Equal IDs only get an informational popup.
            if (Utility.getPersistentData(Utility.PERSISTENT_KEY.fbuserIDString) != DownloadContentManager.getInstance().getFBUserID())
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                EventDelegate eventSyncYes = new EventDelegate(this, "OnClickFacebookSyncYes");
                EventDelegate eventSyncNo = new EventDelegate(this, "OnClickFacebookSyncNo");
                UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("SYNC YOUR GAME", "Do you want to sync your game with the Facebook account" + " \"" + SA_Singleton<SPFacebook>.instance.userInfo.name + "\"?",
                                                                                           eventSyncYes, eventSyncNo, "SYNC", "CANCEL");
            }
            else
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage("SYNC YOUR GAME", "Your game is already synced with the Facebook account" + " \"" + SA_Singleton<SPFacebook>.instance.userInfo.name + "\"." );
            }
        }
        else
        {
            // Marks the login as started from a Facebook button before the login popup opens.
            // MenuSocialScreen exposes this flag through GetIsFromFacebookButton.
            MenuSocialScreen.isFromFBButton = true;

            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            UIController.GetSharedInstance().GetPopupSharedInstance().faceboockNativePopup(Const.FB_LOGIN_ALERT_TITLE, Const.FB_LOGIN_ALERT_MESSAGE, "Yes", "No");
        }
		// Reached after each of the three popup branches. Only the sync Yes and No handlers start
		// touchTimer, and its destruction is the only place isTouchEnabled becomes true again.
		isTouchEnabled = false;

    }

    public void OnClickMusic()
    {
		if (!isTouchEnabled) {
				
			return;
		}
        // The event is raised before MusicOnOff flips the flag, and the click sound plays after
        // the toggle.
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SETTINGS_MUSIC_CLICK);
        MusicOnOff();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
    }

    public void OnClickSoundeffects()
    {
		if (!isTouchEnabled) {
			return;
		}
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SETTINGS_SOUNDEFFECTS_CLICK);
        SoundEffectsONOff();
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
    }

    public void OnDilithiumUsage()
    {
		if (!isTouchEnabled) {
			return;
		}
        // Unlike the audio toggles, DilithiumOnOff also returns early while a popup exists, but
        // the sound and event here fire even then.
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SETTINGS_DILITHIUMUSAGE_CLICK);
        DilithiumOnOff();
    }

    public void OnClickDoorSounds()
    {
		if (!isTouchEnabled) {
			return;
		}
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_DOOR_SOUND_TOGGLE);
        DoorSoundsOnOff();
    }

    void DoorSoundsOnOff()
    {
		if (!isTouchEnabled) {
			return;
		}
        // The four OnOff methods share one toggle pattern: flip the shared flag, repaint the
        // status button from the new value, then persist 1 for on or 0 for off under a fixed
        // PlayerPrefs key.
        if (SoundManager.SharedInstance.isDoorSFXEnable)
        {
            SoundManager.SharedInstance.isDoorSFXEnable = false;

            bool bIsDoorSoundButtonOn = SoundManager.SharedInstance.isDoorSFXEnable;
            SetStatusButton(bIsDoorSoundButtonOn, m_ptrDoorSoundStatus);

			PlayerPrefs.SetInt("doorSound", 0);
        }
        else
        {
            SoundManager.SharedInstance.isDoorSFXEnable = true;

            bool bIsDoorSoundButtonOn = SoundManager.SharedInstance.isDoorSFXEnable;
            SetStatusButton(bIsDoorSoundButtonOn, m_ptrDoorSoundStatus);

			PlayerPrefs.SetInt("doorSound", 1);
        }
    }

    void SoundEffectsONOff()
    {
		if (!isTouchEnabled) {
			return;
		}
        if (SoundManager.SharedInstance.isSFXEnable)
        {
            SoundManager.SharedInstance.isSFXEnable = false;

            bool bIsSoundButtonOn = SoundManager.SharedInstance.isSFXEnable;
            SetStatusButton(bIsSoundButtonOn, m_ptrSoundStatus);

            PlayerPrefs.SetInt("soundEffects", 0);
        }
        else
        {
            SoundManager.SharedInstance.isSFXEnable = true;

            bool bIsSoundButtonOn = SoundManager.SharedInstance.isSFXEnable;
            SetStatusButton(bIsSoundButtonOn, m_ptrSoundStatus);

            PlayerPrefs.SetInt("soundEffects", 1);
        }
    }

    void MusicOnOff()
    {
		if (!isTouchEnabled) {
			return;
		}
        if (SoundManager.SharedInstance.isMusicEnable)
        {
            SoundManager.SharedInstance.isMusicEnable = false;

            bool bIsMusicButtonOn = SoundManager.SharedInstance.isMusicEnable;
            SetStatusButton(bIsMusicButtonOn, m_ptrMusicStatus);

            // In ship view the looping ship noise is stopped explicitly before StopAllSounds, and
            // turning music back on restarts it.
            if (MainDriver.m_bisShipView)
            {
                SoundManager.SharedInstance.stopSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_ShipView, true, false);
            }

            SoundManager.SharedInstance.StopAllSounds();

            PlayerPrefs.SetInt("music", 0);
        }
        else
        {
            SoundManager.SharedInstance.isMusicEnable = true;

            bool bIsMusicButtonOn = SoundManager.SharedInstance.isMusicEnable;
            SetStatusButton(bIsMusicButtonOn, m_ptrMusicStatus);

            if (MainDriver.m_bisShipView)
            {
                // The loop argument is true, so the ship noise repeats. It restarts only in ship
                // view, and other screens get no sound back here.
                SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_ShipNoiseLoop_ShipView, 1.0f, true, 1, -1);
            }

            PlayerPrefs.SetInt("music", 1);
        }
    }

    void DilithiumOnOff()
    {
		// Also blocked while a popup exists, so the setting cannot change under an open popup.
		if (!isTouchEnabled || PopUp.g_PopupExists)
				return;

		if(UIController.GetSharedInstance().isDilithiumUsageOn)
        {
			UIController.GetSharedInstance().isDilithiumUsageOn = false;
            
            bool bIsDilithiumButtonOn = UIController.GetSharedInstance().isDilithiumUsageOn;
            SetStatusButton(bIsDilithiumButtonOn, m_ptrDilithiumUsageStatus);

			PlayerPrefs.SetInt("dilithiumUsage", 0);
        }
        else
        {
			UIController.GetSharedInstance().isDilithiumUsageOn = true;

            bool bIsDilithiumButtonOn = UIController.GetSharedInstance().isDilithiumUsageOn;
            SetStatusButton(bIsDilithiumButtonOn, m_ptrDilithiumUsageStatus);

			PlayerPrefs.SetInt("dilithiumUsage", 1);
        }
    }

    void SetStatusButton(bool flag, GameObject button)
    {
		// While input is locked, the button keeps its old text and colour.
		if (!isTouchEnabled) {
			
			return;
		}
        // On gives ON_Status text and the linked colour, and off gives OFF_Status text and the
        // unlinked colour. The button needs a UISprite and a Text_Status child with a UILabel.
        if (flag)
        {
            (button.transform.FindChild("Text_Status")).GetComponent<UILabel>().text = ON_Status;
            button.GetComponent<UISprite>().color = m_LinkedColor;
        }
        else
        {
            (button.transform.FindChild("Text_Status")).GetComponent<UILabel>().text = OFF_Status;
            button.GetComponent<UISprite>().color = m_UnlinkedColor;
        }
    }

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TIMER_DESTROYED, this);		

	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TIMER_DESTROYED, this);
	}
	
	public void Event_Handler_Callback(EventId type, System.Object obj)
	{
		switch (type)
		{
		case EventId.EVENT_TIMER_DESTROYED: 
			
			// This is a reference comparison, so any other destroyed timer is ignored. A match
			// unlocks input and clears the static field.
			if (((Timer)obj) == touchTimer)
			{
				isTouchEnabled = true;
				touchTimer = null;
			}
			break;
		}
	}
}
