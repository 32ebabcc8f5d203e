/*
 * Drives the social menu, showing Facebook and Twitter link status and routing the connect,
 * message and invite buttons. Update polls SocialConnect every frame and repaints both status
 * buttons, so the labels follow connection changes without any event. The Facebook button does not
 * log in directly. Instead it raises EVENT_FACEBOOK_LOGIN or EVENT_FACEBOOK_LOGOUT, which this
 * same object receives through the listener it registers in Start and removes in OnDestroy. The
 * static isFromFBButton flag records that a Facebook login was started from a Facebook button.
 */
using UnityEngine;

public class MenuSocialScreen : MonoBehaviour, IEventListener {
    
    GameObject m_ptrFacebookLinkedButton = null;
    GameObject m_ptrTwitterLinkedButton = null;

    Color32 m_LinkedColor = new Color32(221, 89, 64, 255);
    Color32 m_UnlinkedColor = new Color32(104, 105, 106, 255);

    /// <summary>
    /// Both the linked and unlinked states move the Text_link label to this same local position.
    /// </summary>
    Vector3 m_LinkedPosition = new Vector3(-75, 0, 0);

    /// <summary>
    /// Set by OnClickConnectFacebook and by MenuSettingsButtonAction before its Facebook login
    /// popup.
    /// </summary>
    public static bool isFromFBButton = false;

    void Start()
    {
        m_ptrFacebookLinkedButton = transform.FindChild("Menu_Center/StatusFacebook").gameObject;
        m_ptrTwitterLinkedButton = transform.FindChild("Menu_Center/StatusTwitter").gameObject;

        (transform.FindChild("Menu_Center/Btn_Twitter")).GetComponent<UIButton>().defaultColor = m_LinkedColor;
        (transform.FindChild("Menu_Center/Btn_Facebook")).GetComponent<UIButton>().defaultColor = m_LinkedColor;
        (transform.FindChild("Menu_Center/Btn_SendMessage")).GetComponent<UIButton>().defaultColor = m_LinkedColor;
        (transform.FindChild("Menu_Center/Btn_Fleet")).GetComponent<UIButton>().defaultColor = m_LinkedColor;

        // The four social buttons above get the linked colour whatever the connection state. The
        // Twitter status stays hidden, while Update still refreshes its text and colour.
        m_ptrTwitterLinkedButton.SetActive(false);
        RegisterEvents();
    }

    void Update()
    {
        // Runs every frame, so a connection change from any source shows within a frame. It also
        // overrides the one-off repaints done in Event_Handler_Callback.
        if (SocialConnect.IsFacebookConnected())
        {
            OnFacebookLinked();
        }
        else
        {
            OnFacebookUnlinked();
        }

        if (SocialConnect.IsTwitterConnected())
        {
            OnTwitterLinked();
        }
        else
        {
            OnTwitterUnlinked();
        }
    }

	void OnDestroy()
	{
		UnRegisterEvents ();
	}

    public void OnClickBack()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
        GameObject.Destroy(this.gameObject);
    }

    public void OnEnable()
    {
        // Binds OnClickBack by name through NGUI's EventDelegate for the device back button, so
        // the name must stay unchanged.
        EventDelegate ptrEventDelegate = new EventDelegate(this, "OnClickBack");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(ptrEventDelegate);
    }

    public void OnClickConnectTwitter()
    {
        // Without network only the OK popup appears. With network, a message ending in
        // Const.PLAY_STORE_LINK goes to ST_Twitter.postwithTwitterWeb, and no login event is
        // raised.
        if (!Utility.isInternetAvailable(3000.0f))
        {

            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok", string.Empty);
            return;
        }
        else
        {
            string message = "Hey! I just played Star Trek Trexels " + Const.PLAY_STORE_LINK;
            ST_Twitter.getInstance().postwithTwitterWeb(message);
        }
    }

    public void OnClickConnectFacebook(){
		// The flag is set before the network check, so it is true even when the no-network popup
		// is shown.
		isFromFBButton = true;
		if ( !Utility.isInternetAvailable(3000.0f) )
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE,"Ok",string.Empty );
		}
		else
		{
			// A connected state picks logout and otherwise login, and both events come back to
			// Event_Handler_Callback here.
			if ( SocialConnect.IsFacebookConnected() == false )
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FACEBOOK_LOGIN);
			}
			else if( SocialConnect.IsFacebookConnected() == true )
			{
				EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FACEBOOK_LOGOUT);
			}
		}
    }

    public void OnClickSendMessage()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_SENDMESSAGE_PANEL);
    }

    public void OnClickInviteFBfriends() {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1.0f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SOCIAL_INVITEFRIENDSFROMFB);
    }

    void OnFacebookLinked()
    {
        // The linked and unlinked repaint methods differ only in label text and sprite colour.
        // Each needs a Text_link child with a UILabel and a UISprite on the status object.
        m_ptrFacebookLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().text = "Linked";
        m_ptrFacebookLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().transform.localPosition = m_LinkedPosition;
        m_ptrFacebookLinkedButton.GetComponent<UISprite>().color = m_LinkedColor;
    }

    void OnTwitterLinked()
    {
        m_ptrTwitterLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().text = "Linked";
        m_ptrTwitterLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().transform.localPosition = m_LinkedPosition;
        m_ptrTwitterLinkedButton.GetComponent<UISprite>().color = m_LinkedColor;
    }

    void OnFacebookUnlinked()
    {
        m_ptrFacebookLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().text = "Unlinked";
        m_ptrFacebookLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().transform.localPosition = m_LinkedPosition;
        m_ptrFacebookLinkedButton.GetComponent<UISprite>().color = m_UnlinkedColor;
    }

    void OnTwitterUnlinked()
    {
        m_ptrTwitterLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().text = "Unlinked";
        m_ptrTwitterLinkedButton.transform.FindChild("Text_link").GetComponent<UILabel>().transform.localPosition = m_LinkedPosition;
        m_ptrTwitterLinkedButton.GetComponent<UISprite>().color = m_UnlinkedColor;
    }

    /// <summary>
    /// Static accessor, usable without a MenuSocialScreen instance.
    /// </summary>
    public static bool GetIsFromFacebookButton()
    {
        return isFromFBButton;
    }

	public void RegisterEvents()
	{
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FACEBOOK_LOGIN, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_FACEBOOK_LOGOUT, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TWITTER_LOGIN, this);
		EventHandler.SharedInstance().AddListener(EventId.EVENT_TWITTER_LOGOUT, this);
	}
	
	public void UnRegisterEvents()
	{
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FACEBOOK_LOGIN, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_FACEBOOK_LOGOUT, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TWITTER_LOGIN, this);
		EventHandler.SharedInstance().RemoveListener(EventId.EVENT_TWITTER_LOGOUT, this);
	}

	public void Event_Handler_Callback(EventId type, System.Object data)
	{
		switch (type)
		{
		case EventId.EVENT_FACEBOOK_LOGIN: 
			
			// For the login event, the shared popup is rebound to the UI root and reinitialised,
			// then the Facebook native popup asks Yes or No. The status repaints at once only if
			// already connected.
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().faceboockNativePopup(Const.FB_LOGIN_ALERT_TITLE, Const.FB_LOGIN_ALERT_MESSAGE, "Yes", "No");

			if( SocialConnect.IsFacebookConnected())
				OnFacebookLinked();

			break;

		case EventId.EVENT_FACEBOOK_LOGOUT : 
			
			// Logout is performed here on the event rather than in the click handler, and the
			// status shows Unlinked immediately.
			ST_FB.getInstance().logOut();
			OnFacebookUnlinked();

			break;
			
		case EventId.EVENT_TWITTER_LOGIN : 
			
			// The Twitter login mirrors the Facebook case, with a Connect/Cancel native popup.
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().twitterNativePopup(Const.TW_LOGIN_ALERT_TITLE, Const.TW_LOGIN_ALERT_MESSAGE, "Connect", "Cancel");
			
			if( SocialConnect.IsTwitterConnected())
				OnTwitterLinked();			

			break;

		case EventId.EVENT_TWITTER_LOGOUT : 
			
			// Logs out through ST_Twitter and marks the status Unlinked at once.
			ST_Twitter.getInstance().logOut();
			OnTwitterUnlinked();
			
			break;
		}
	}
}
