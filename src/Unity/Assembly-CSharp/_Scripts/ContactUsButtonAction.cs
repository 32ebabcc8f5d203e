/*
 * Drives a contact-support panel with an email field, a message field, Send and Cancel. Send
 * checks connectivity and input, then builds a GET query with the user's text, device details and
 * HUD statistics, and starts a coroutine that sends it. Send, Back and both fields stay disabled
 * while the request is in flight. The coroutine parses the JSON reply. On success it clears the
 * fields and destroys the panel. On failure it shows an error popup and enables the controls
 * again. OnEnable enables the controls and registers OnClickCancel as the device back-button
 * handler.
 */
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class ContactUsButtonAction:MonoBehaviour
{
    /// <summary>
    /// Cached in Start, along with m_ptrContent. Every later read of the email or message goes
    /// through the UIInput on these objects.
    /// </summary>
    private GameObject m_ptrEmailText;
	private GameObject m_ptrContent;
    private GameObject m_ptrSendButton;
    private GameObject m_ptrCancelButton;
    
    /// <summary>
    /// OnEnable runs before Start on the first activation, so OnEnable looks the inputs up by path
    /// instead of relying on these cached fields.
    /// </summary>
    void Start()
    {
        m_ptrEmailText = transform.FindChild("Menu_Center/BG_Email").gameObject;
        m_ptrEmailText.GetComponent<UIInput>().activeTextColor = Color.black;
        
		m_ptrContent = transform.FindChild("Menu_Center/BG_Message").gameObject;
		m_ptrContent.GetComponent<UIInput>().activeTextColor = Color.white;
    }
    
    /// <summary>
    /// sendUserInfoToServer only starts the request and returns. ResetInputField therefore runs in
    /// the same frame, before any server reply arrives.
    /// </summary>
    public void OnClickSend()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Confirm, 1f, false, 1, -1);
        sendUserInfoToServer();
        ResetInputField();     
    }
    
    private Hashtable ComposeMailContent()
    {
        Hashtable emailHastable = new Hashtable();
        String email = m_ptrEmailText.GetComponent<UIInput>().value;
        String content = m_ptrContent.GetComponent<UIInput>().value;
        if (email.Length > 0 && content.Length > 0)
        {
            emailHastable.Add("EmailID", email);
        }
        if (content.Length > 0)
        {
            emailHastable.Add("Message", content);
        }

        if (email.Length < 0 && content.Length < 0)
        {
            emailHastable = null;
        }
        return emailHastable;
    }
    /// <summary>
    /// Pairs a Hashtable with a Cost value. The constructor simply stores both.
    /// </summary>
    private struct temp
    {
        public Hashtable data;
        public Cost cost;

        public temp(Hashtable _data, Cost _cost)
        {
            data = _data;
            cost = _cost;
        }
    }

    
    /// <summary>
    /// Checks run in order: network, then a valid email, then a non-blank message. The first check
    /// that fails shows a popup and sends nothing.
    /// </summary>
    private void sendUserInfoToServer ()
	{
        string sKUserID = DownloadContentManager.getInstance().getSKUserID();
		string appVersionCode = MainDriver.packageInfo[0] + " (" + MainDriver.packageInfo[1] + ")";
		String deviceType = SystemInfo.deviceModel.ToString();

        string email = m_ptrEmailText.GetComponent<UIInput>().value;
        string message = m_ptrContent.GetComponent<UIInput>().value;    
        
        // The appVersion sent to the server is the value returned here, replacing the packageInfo
        // string built above.
        appVersionCode = MainDriver.GetSharedInstance().GetAppCurrentVersion();

		// The 3000f argument is passed to the connectivity check. With no network, the no-network
		// popup is the only outcome.
		if (Utility.isInternetAvailable(3000f))
		{
			if (Utility.isValidEmail(email) == false)
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Invalid Email Address", "Please enter valid email address.", "Ok");
			}
			
			else if ((message.Length == 0) || (message.Trim().Length == 0))
			{
				UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
				UIController.GetSharedInstance().GetPopupSharedInstance().Init();
				UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("No Message", "Please enter your message to contact us.", "Ok");
			}

			else {
                // This holds the device model, and it is sent as the "name" query parameter.
                String curDLCVersion = SystemInfo.deviceModel.ToString();

                // Each user-typed value and device string is URL-escaped. phone is sent empty. The
                // HUD counters and level are appended unescaped, as their string form.
                String supportAddress = DownloadContentManager.getInstance().getSKServer(false) + "/support/send.json?" + "username=" + 
                        WWW.EscapeURL(sKUserID) + "&udid=" + WWW.EscapeURL(DownloadContentManager.getInstance().getNativeUDID()) + "&name=" + WWW.EscapeURL(curDLCVersion) 
                        + "&email=" + WWW.EscapeURL(email) + "&phone=" + "&description=" + WWW.EscapeURL(message) + "&appVersion=" + WWW.EscapeURL(appVersionCode) +
                        "&deviceOS=" + WWW.EscapeURL(SystemInfo.operatingSystem.ToString()) + "&deviceType=" + WWW.EscapeURL(deviceType) 
                        + "&displayName=" + WWW.EscapeURL(deviceType)
                        + "&score=" + HUDdisplay.g_iXP
                        + "&power=" + HUDdisplay.g_iPower
                        + "&research=" + HUDdisplay.g_iResearch
                        + "&coins=" + HUDdisplay.g_iCommand
                        + "&cash=" + HUDdisplay.g_iDilithium
                        + "&level=" + HUDdisplay.GetCurrentLevel();

                // The request runs as a coroutine, so this method returns before any reply.
                StartCoroutine(processServerRequest(supportAddress));

                
                // Disabling both inputs and both buttons blocks a second send, or leaving the
                // panel, while the request is pending. processServerRequest enables them again on
                // failure.
                transform.FindChild("Menu_Center/BG_Email").GetComponent<UIInput>().enabled = false;
                transform.FindChild("Menu_Center/BG_Message").GetComponent<UIInput>().enabled = false;
                transform.FindChild("Menu_Right/Btn_Back").GetComponent<UIButton>().enabled = false;
                transform.FindChild("Menu_Right/Btn_Send").GetComponent<UIButton>().enabled = false;
            }
        }
		else 
		{
			UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
			UIController.GetSharedInstance().GetPopupSharedInstance().Init();
			UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok");
		}
    }
    
    /// <summary>
    /// Waits for the WWW request to finish. A reply counts as a success only when there is no
    /// transport error and isSuccess accepts the body.
    /// </summary>
    IEnumerator processServerRequest(String url)
    {
        WWW www = new WWW(url);
        yield return www;
        
        if(www.error != null)
        {
            Debug.Log (" There is some problem in uploading data ");
        }
        {
            if (www.error == null && isSuccess(www.text))
            {
                m_ptrEmailText.GetComponent<UIInput>().value = String.Empty;
                m_ptrContent.GetComponent<UIInput>().value = String.Empty;
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Your Thoughts Received", "Your message has been sent successfully! One of our officers will get back to you soon.", "Ok");
                // Destroy takes effect at the end of the frame, so the coroutine still reaches the
                // Dispose call below.
                Destroy(this.gameObject); 
            }
            else
            {
                
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Error Connecting to Server", "Unable to communicate with server. Please try again", "Try Again");

                transform.FindChild("Menu_Center/BG_Email").GetComponent<UIInput>().enabled = true;
                transform.FindChild("Menu_Center/BG_Message").GetComponent<UIInput>().enabled = true;
                transform.FindChild("Menu_Right/Btn_Back").GetComponent<UIButton>().enabled = true;
                transform.FindChild("Menu_Right/Btn_Send").GetComponent<UIButton>().enabled = true;
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Returns true only when the body parses and its "status" value equals "success" exactly.
    /// string.Equals is ordinal, so {"status":"Success"} returns false.
    /// </summary>
    private bool isSuccess(string status)
    {
        JSONNode response = JSONResult.Parse(status);
        if (response == null || response["status"] == null)
        {
            return false;
        }

        return response["status"].Value.Equals("success");
    }

    /// <summary>
    /// Also runs from the device back button, through the delegate registered in OnEnable. It
    /// clears both fields before destroying the panel.
    /// </summary>
    public void OnClickCancel()
    {
        SoundManager.SharedInstance.playSound(SoundManager.ALLSOUNDS.ID_HUD_Button_Close, 1f, false, 1, -1);
        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_MENU_CLICK);
        m_ptrEmailText.GetComponent<UIInput>().value = String.Empty;
        m_ptrContent.GetComponent<UIInput>().value = String.Empty;

        Destroy(this.gameObject);   
    }
    
    /// <summary>
    /// Enabling the controls here undoes any disabled state left over from an earlier send.
    /// </summary>
    public void OnEnable()
    {
        transform.FindChild("Menu_Center/BG_Email").GetComponent<UIInput>().enabled = true;
        transform.FindChild("Menu_Center/BG_Message").GetComponent<UIInput>().enabled = true;
        transform.FindChild("Menu_Right/Btn_Back").GetComponent<UIButton>().enabled = true;
        transform.FindChild("Menu_Right/Btn_Send").GetComponent<UIButton>().enabled = true;

        EventDelegate OnClickContactusBackDelegate = new EventDelegate(this, "OnClickCancel");
        UIController.GetSharedInstance().AddDeviceBackbuttondelegate(OnClickContactusBackDelegate);
    }
    
    /// <summary>
    /// A valid email is kept and an invalid one is cleared. The message is kept whenever its length
    /// is non-zero; "   " passes the first test and is kept. Only an empty message takes the else
    /// branch.
    /// </summary>
    private void ResetInputField()
    {
        string email = m_ptrEmailText.GetComponent<UIInput>().value;
        string message = m_ptrContent.GetComponent<UIInput>().value;

        if (Utility.isValidEmail(email))
        {
            m_ptrEmailText.GetComponent<UIInput>().value = email;
        }
        else {
            m_ptrEmailText.GetComponent<UIInput>().value = String.Empty;
        }
        
        if ((message.Length != 0 || message.Trim().Length != 0))
        {
            m_ptrContent.GetComponent<UIInput>().value = message;
        }
        else {
            m_ptrContent.GetComponent<UIInput>().value = String.Empty;
        }
    }
}
