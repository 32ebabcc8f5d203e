/*
 * Runs a two-step rate-the-app panel. On enable it caches its child screens, hides them and
 * registers for EVENT_SHOW_RATE_APP; when that event arrives it shows the first screen and turns
 * off tile and HUD colliders. Five stars marks the game rated and opens the store link. Four stars
 * switches to a review screen, whose submit checks connectivity and non-blank text, then sends the
 * review with player stats through a coroutine. A "success" reply marks the game rated, restores
 * the UI through CloseThis, logs analytics and destroys the panel. OnEnable must run before
 * ActivateScreen or ResetInputField, since both use the cached children.
 */
using System;
using System.Collections;
using SimpleJSON;
using UnityEngine;

public class RateTheAppButtonAction : MonoBehaviour, IEventListener
{
    /// <summary>
    /// Children are cached in OnEnable. ActivateScreen and ResetInputField dereference them without
    /// null checks.
    /// </summary>
    private GameObject m_ptrScreen1;
    private GameObject m_ptrScreen2;
    private GameObject m_ptrRateTheAppBg;
    private GameObject m_ptrAnchor;

    // Start is called before the first frame update
    private void Start()
    {

    }

    /// <summary>
    /// Removes this listener from the shared EventHandler so the event no longer calls back into a
    /// destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        UnRegisterEvents();
    }

    /// <summary>
    /// Reached through the EVENT_SHOW_RATE_APP callback. It flags the rate screen as open and
    /// disables HUD colliders so taps don't reach the HUD behind the panel.
    /// </summary>
    private void ShowRateApp()
    {
        UIController.GetSharedInstance().m_bIsRateTheAppScreen = true;

        ActivateScreen(EActivate.Screen1);
        UIController.GetSharedInstance().SetHudColliders(false);
    }

    /// <summary>
    /// ActivateScreen handles only None, Screen1 and Screen2. Count matches no branch and leaves
    /// every child's active state unchanged.
    /// </summary>
    public enum EActivate
    {
        None,
        Screen1,
        Screen2,
        Count
    }



    /// <summary>
    /// The request is asynchronous, so the field is cleared right after sendUserInfoToServer has
    /// read its text. Closing happens later, and only on a successful reply.
    /// </summary>
    public void OnClickSubmit()
    {
        sendUserInfoToServer();
        ResetInputField();
    }



    /// <summary>
    /// Records the game as not rated and restores the UI before destroying the panel object held by
    /// UIController.
    /// </summary>
    public void OnClickNotNow()
    {
        MainDriver.GetSharedInstance().SetGameRatedStatus(false);

        CloseThis();
        ResetInputField();

        Destroy(UIController.GetSharedInstance().g_ptrRateTheAppPanel);
    }

    /// <summary>
    /// Runs on every activation. FindChild returns null for a missing child name, so the
    /// .gameObject access would throw here if the prefab lacks one of these children.
    /// </summary>
    public void OnEnable()
    {

        if (ScreenResolution.g_bIsiPadResolution)
            transform.localScale = Const.RATE_THE_APP_SCALE_IPAD;



        m_ptrScreen1 = transform.FindChild("Screen_1").gameObject;
        m_ptrScreen2 = transform.FindChild("Screen_2").gameObject;
        m_ptrRateTheAppBg = transform.FindChild("RateTheAppBg").gameObject;

        UIController.GetSharedInstance().m_ptrEmptyRoomClickMenu_PVP.SetActive(false);

        // All screens start hidden. The panel stays invisible until EVENT_SHOW_RATE_APP arrives.
        ActivateScreen(EActivate.None);
        RegisterEvents();
    }

    public void OnClick5Stars()
    {
        Debug.Log("Rate The App 5 Stars Button Clicked");
        MainDriver.GetSharedInstance().SetGameRatedStatus(true);
        CloseThis();
        Destroy(UIController.GetSharedInstance().g_ptrRateTheAppPanel);

        Application.OpenURL(Const.PLAY_STORE_LINK);

    }

    /// <summary>
    /// Clears any leftover review text before showing the review screen, so a previous draft never
    /// reappears.
    /// </summary>
    public void OnClick4Stars()
    {

        ResetInputField();
        ActivateScreen(EActivate.Screen2);

    }

    private void ResetInputField()
    {
        m_ptrScreen2.transform.FindChild("ReviewMsg").GetComponent<UIInput>().value = string.Empty;
    }

    /// <summary>
    /// In PVP it only reapplies the current PVP state. Otherwise it re-enables colliders, clears
    /// the rate-screen flag, hides the screens and shows the main menu. It then either returns to
    /// the MainMenu state with drag and zoom, or shows the exploration map, depending on
    /// m_bIsFromShipView.
    /// </summary>
    private void CloseThis()
    {
        if (MainDriver.m_bisPVP)
        {
            PVP_UIController.GetSharedInstance().SetState(PVP_UIController.GetSharedInstance().GetState());
        }
        else
        {

            UIController.GetSharedInstance().DisableCollidersforTiles(true);
            UIController.GetSharedInstance().SetHudColliders(true);

            UIController.GetSharedInstance().m_bIsRateTheAppScreen = false;


            ActivateScreen(EActivate.None);


            UIController.GetSharedInstance().SetPanel(UIController.GetSharedInstance().m_ptrMainMenu, true);


            if (UIController.m_bIsFromShipView)
            {
                UIController.GetSharedInstance().SetState(UIController.EUIState.MainMenu);
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_ENABLE_DRAGANDZOOM);
            }
            else
            {
                EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_SHOW_EXPLORATIONMAPPANEL);
            }
        }
    }

    /// <summary>
    /// The background is shown with either screen and hidden with None.
    /// </summary>
    private void ActivateScreen(EActivate screen)
    {
        if (screen == EActivate.None)
        {
            m_ptrScreen1.SetActive(false);
            m_ptrScreen2.SetActive(false);
            m_ptrRateTheAppBg.SetActive(false);
        }

        else if (screen == EActivate.Screen1)
        {
            m_ptrScreen1.SetActive(true);
            m_ptrScreen2.SetActive(false);
            m_ptrRateTheAppBg.SetActive(true);
        }
        else if (screen == EActivate.Screen2)
        {
            m_ptrScreen1.SetActive(false);
            m_ptrScreen2.SetActive(true);
            m_ptrRateTheAppBg.SetActive(true);
        }
    }


    private void sendUserInfoToServer()
    {
        string strSubject = string.Empty;
        strSubject = "Android User Review";

        string strUserName = DownloadContentManager.getInstance().getSKUserID();
        string strVersionNumber = MainDriver.packageInfo[0] + " (" + MainDriver.packageInfo[1] + ")";
        string strDeviceType = SystemInfo.deviceModel.ToString();


        string strMessage = m_ptrScreen2.transform.FindChild("ReviewMsg").GetComponent<UIInput>().value;
        strVersionNumber = MainDriver.GetSharedInstance().GetAppCurrentVersion();

        // The 3000 is passed straight to Utility.isInternetAvailable. Without a connection, a
        // network popup appears and nothing is sent.
        if (Utility.isInternetAvailable(3000))
        {
            // Whitespace-only text counts as empty: "   " trims to length 0, so the popup appears
            // and no request is made.
            if ((strMessage.Length == 0) || strMessage.Trim().Length == 0)
            {
                Debug.Log("No Message");
                Debug.Log("Please enter your Review about this app.");


                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("No Message", "Please enter your Review about this app.", "Ok", string.Empty);
            }
            else
            {
                // Text fields are URL-escaped, while the numeric HUD stats are appended as they
                // are. The subject doubles as the name field, and the device model fills both
                // deviceType and displayName.
                string url1 = DownloadContentManager.getInstance().getSKServer(false) + "/support/send.json?"
                 + "username=" +  WWW.EscapeURL(strUserName)
                 + "&subject=" + WWW.EscapeURL(strSubject)
                 + "&udid=" +  WWW.EscapeURL(DownloadContentManager.getInstance().getNativeUDID())
                 + "&name=" + WWW.EscapeURL(strSubject)
                 + "&email=" + WWW.EscapeURL("review@studio.example")
                 + "&phone=" + "" 
                 + "&description=" + WWW.EscapeURL(strMessage)
                 + "&appVersion=" + WWW.EscapeURL(strVersionNumber)
                 + "&deviceOS=" + WWW.EscapeURL(SystemInfo.operatingSystem.ToString())
                 + "&deviceType=" + WWW.EscapeURL(strDeviceType)
                 + "&displayName=" + WWW.EscapeURL(strDeviceType)
                 + "&score=" + HUDdisplay.g_iXP
                 +"&power=" + HUDdisplay.g_iPower
                 + "&research=" + HUDdisplay.g_iResearch
                 + "&coins=" + HUDdisplay.g_iCommand
                 + "&cash=" + HUDdisplay.g_iDilithium
                 + "&level=" + HUDdisplay.GetCurrentLevel();

                StartCoroutine(processServerRequest(url1));
            }
        }
        else
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup(Const.NO_NETWORK_ALERT_TITLE, Const.NO_NETWORK_ALERT_MESSAGE, "Ok", string.Empty);
        }


    }


    /// <summary>
    /// Yields until the request completes. A transport error is only logged, and the panel stays
    /// open. The handle is disposed after either branch.
    /// </summary>
    private IEnumerator processServerRequest(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("URL: " + url);
        if (www.error != null)
        {
            Debug.Log(" There is some problem in uploading data " + www.error);
        }
        else
        {
            Debug.Log(www.text);

            // Success marks the game rated and closes the UI before logging analytics, and
            // destroys the panel last.
            if (isSuccess(www.text))
            {
                MainDriver.GetSharedInstance().SetGameRatedStatus(true);

                Debug.Log("RateTheApp Details Sent Succesfully");
                Utility.showToast("Review has been sent successfully.", true);

                CloseThis();


                Hashtable analyticsInfo = new Hashtable();
                analyticsInfo.Add("Crrent_Level", HUDdisplay.g_icurrentLevel);
                analyticsInfo.Add("UserName", DownloadContentManager.getInstance().getSKUserID());
                Analytics.Instance.onLogEvent(Analytics.ANALYTICS_TYPE.SK_ANALYTICS, "FourStar", analyticsInfo);

                Destroy(UIController.GetSharedInstance().g_ptrRateTheAppPanel);
            }
            else
            {
                Utility.showToast("Sending review failed.", true);
                Debug.Log("RateTheApp Details failed to sent !!! ");
                OnDestroy();


            }
        }

        www.Dispose();
    }

    /// <summary>
    /// Only an exact "success" status counts. {"status":"success"} returns true, while
    /// {"status":"ok"}, a missing status or unparsable text returns false.
    /// </summary>
    private Boolean isSuccess(string status)
    {
        JSONNode jsonParsedNode = JSONResult.Parse(status);
        if (jsonParsedNode == null || jsonParsedNode["status"] == null)
        {
            return false;
        }
        else if (jsonParsedNode["status"].Value.Equals("success"))
        {
            return true;
        }

        return false;
    }

    #region Event_Handling
    public void RegisterEvents()
    {
        EventHandler.SharedInstance().AddListener(EventId.EVENT_SHOW_RATE_APP, this);
    }

    public void UnRegisterEvents()
    {
        EventHandler.SharedInstance().RemoveListener(EventId.EVENT_SHOW_RATE_APP, this);
    }

    /// <summary>
    /// Only EVENT_SHOW_RATE_APP is handled, and other ids are ignored. Tile colliders are disabled
    /// first so the board underneath can't be touched while the panel is up.
    /// </summary>
    public void Event_Handler_Callback(EventId type, System.Object data)
    {
        switch (type)
        {
            case EventId.EVENT_SHOW_RATE_APP:
                {
                    UIController.GetSharedInstance().DisableCollidersforTiles(false);
                    ShowRateApp();
                }
                break;
        }
    }
    #endregion
}
