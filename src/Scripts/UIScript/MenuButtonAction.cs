/*
 * Handles the main menu buttons. Each click handler plays the close and open HUD sounds and then
 * raises one EventHandler event, leaving the screen change to whichever listener handles it. On
 * start, the empty left slot becomes the Google achievements button through a new label and icon.
 * While enabled, the object registers BackClick as the device back-button handler. BackClick picks
 * the next screen from UIController.m_bIsFromShipView, starts a one-second timer and destroys the
 * menu. The Google achievements handler checks connectivity first, then shows a no-network popup,
 * starts a Google Play login or opens the achievements UI.
 */
using System;
using UnityEngine;

public class MenuButtonAction : MonoBehaviour
{
	GameObject m_ptrGoogleLoginStatus = null;
	GameObject m_ptrGooGleAchievementsButton = null;

	Color32 m_LinkedColor = new Color32 (221, 89, 64, 255);
	Color32 m_UnlinkedColor = new Color32 (104, 105, 106, 255);
	public static bool fromAchievementButton = false;
	void Start ()
	{
		// Btn_LeftEmpty is repurposed here. The child paths Menu_Center/Btn_LeftEmpty,
		// Text_Purchase and Icon must exist, because each FindChild result is dereferenced
		// directly.
		m_ptrGooGleAchievementsButton = transform.FindChild("Menu_Center/Btn_LeftEmpty").gameObject;
		(m_ptrGooGleAchievementsButton.transform.FindChild("Text_Purchase")).GetComponent<UILabel>().text = "ACHIEVEMENTS";
		(m_ptrGooGleAchievementsButton.transform.FindChild("Icon")).GetComponent<UISprite>().spriteName = "PlayStoreIcon";
	}

	void Update ()
	{
	}

	public void PurchaseResourcesClick ()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENUDILITHIUM_CLICK);
	}
	
	public void SocialClick ()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENUSOCIAL_CLICK);
	}
	
	public void AchievementsClick ()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ACHIEVEMENT_CLICK);
	}
	
	public void SettingsClick ()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SETTINGS_CLICK);
	}

	public void ContactusClick()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_CONTACTUS_PANEL);
	}

	public void CreditsClick()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_CREDITS_PANEL);
	}
	
	/// <summary>
	/// Static, so the reference outlives this menu, which BackClick destroys right after storing
	/// it. Each press replaces the previous timer.
	/// </summary>
	public static Timer m_ptrTimerMenuBackclick = null;

	public void BackClick ()
	{
		// Coming from the ship view returns to the main menu. Otherwise the exploration map panel
		// is shown.
		if (UIController.m_bIsFromShipView) 
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_MAINMENU);	
		}
		else
		{
			EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);	
		}

		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		m_ptrTimerMenuBackclick = TimerController.SharedInstance().AddTimer(1.0f,Const.NOTIFICATION_TYPE.NONE,null);
		GameObject.Destroy(this.gameObject);
	}

	public void OnEnable ()
	{
		// NGUI's EventDelegate binds by method name, so renaming BackClick breaks the device back
		// button without any compile error.
		EventDelegate ptrEventDelegate = new EventDelegate(this, "BackClick");
		UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ptrEventDelegate);
	}

	public void GalleryClick ()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_GALLERY_CLICK);
	}

	public void OnClickGoogleAchievementsLogin()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		// In the no-network case the shared popup is pointed at the UI root and initialised before
		// the native OK popup is shown, and nothing else happens.
		if ( !Utility.isInternetAvailable(3000.0f) )
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE,"Ok",string.Empty );
		}
		else
		{
			// When not yet connected to Google Play, only the login is started, and the
			// achievements UI is not opened on this press.
			if ( GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED )
			 {
				ST_GPAchievements.getInstance ().loginGPServices ();
			}
			else
			{
				// After this block the flag is true either way, before the achievements UI is
				// requested.
				if (ST_GPAchievements.showGoogleAchievementUINow == false)
				{
					ST_GPAchievements.showGoogleAchievementUINow = true;
				}
				ST_GPAchievements.getInstance ().showAchivmentsUI ();
			}
		}
	}

	public void OnClickShowGoogleAchievements()
	{
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
		SoundManager.SharedInstance.playSound (SoundManager.ALLSOUNDS.ID_HUD_Button_Open, 1.0f, false, 1, -1);
		// Unlike OnClickGoogleAchievementsLogin, this skips the internet check and does nothing
		// when not connected.
		if (ST_GPAchievements.getInstance ().isConnected ()) {
			ST_GPAchievements.getInstance ().showAchivmentsUI ();
		}
	}
}
