/*
 * Wraps the SPFacebook plugin singleton for the game. A single lazily created ST_FB object
 * subscribes to the plugin's events in init(), forwards login, posting, app requests, friend
 * loading and score calls to it, and reacts to the callbacks. A successful login, or an init that
 * finds an existing login, runs OnAuth. OnAuth chains user-data, like-status and friend-list
 * loading, and coroutines on MainDriver copy the friend lists into g_FriendsData and
 * g_InvitableFriendsData. Like status lives in isUserLikedFBPage, mirrored in persistent data and
 * SessionManager. The sync methods use a doesUserExist flag to link the device session to the
 * Facebook ID, start a fresh game or restore the existing one, then ask the player to relaunch.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml.Serialization;
using System.IO;
using UnionAssets.FLE;

public class ST_FB
{
    private const string ShareUrl = "http://www.facebook.com/dialog/feed";
    private const string STAR_TREK_PAGE_ID = "YOUR_FACEBOOK_PAGE_ID";
    /// <summary>
    /// Set to true by OnFriendsDataLoaded as soon as the copy coroutines are started, not when they
    /// finish, so g_FriendsData may still be filling while this reads true.
    /// </summary>
    public static bool IsFrindsInfoLoaded = false;
    /// <summary>
    /// Static, so it is shared across the whole run rather than tied to the instance. OnAuth sets
    /// it and logOut clears it; login() only sends a request to the plugin while this is false.
    /// </summary>
    static bool IsAuthenticated = false;
    /// <summary>
    /// Opened in the external browser by LikePage; it is not checked against STAR_TREK_PAGE_ID.
    /// </summary>
    public string STARTREK_FB_APP_PAGE = "https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID";

    public static string STARTREK_FEED_LINK = "https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID";
    public static string STARTREK_FEED_LINK_NAME = Const.GAME_NAME;
    public static string STARTREK_FEED_LINK_CAPTION = Const.GAME_NAME;
    public static string STARTREK_FEED_PICTURE_LINK = "https://cdn.example/Icon2.png";
    public static string STARTREK_REDIRECT_LINK = "https://www.facebook.com/YOUR_FACEBOOK_PAGE_ID";

    public string FriendSelectorTitle = string.Empty;
    public string FriendSelectorMessage = "Derp";
    public string FriendSelectorFilters = @"[""all"",""app_users"",""app_non_users""]";
    public string FriendSelectorData = "{}";
    public string FriendSelectorExcludeIds = string.Empty;
    /// <summary>
    /// Kept as a string and parsed by CallAppRequestAsFriendSelector. An empty value, or one that
    /// fails int.Parse, means no recipient limit is sent.
    /// </summary>
    public string FriendSelectorMax = "50";
    /// <summary>
    /// Null until the first friends load, rebuilt from scratch on every load and reset to null by
    /// logOut. Callers must check for null.
    /// </summary>
    public System.Collections.Generic.List<FacebookUserInfo> g_FriendsData;
    /// <summary>
    /// Same lifecycle as g_FriendsData, filled from the plugin's invitable friends list.
    /// </summary>
    public System.Collections.Generic.List<FacebookUserInfo> g_InvitableFriendsData;

    /// <summary>
    /// Difference between the current friend count and the count stored under
    /// "noOfFriendsInMyFleet" at the previous load. It keeps its old value (0 initially) when no
    /// count was stored yet, and it can be negative if friends were removed.
    /// </summary>
    public int newFriendsAddedInFleet;
    private static ST_FB m_FBInstance = null;
	
	/// <summary>
	/// Base for SubmitScore, which adds 10 before each submission. The first call sends 45, the
	/// next 55, and so on for the life of the instance.
	/// </summary>
	private int startScore = 35;

	
	/// <summary>
	/// Set by LikePage once the page has been opened; nothing in this class reads it.
	/// </summary>
	public bool m_userDirectedToFBLike = false;
    /// <summary>
    /// Cached like state returned by CheckLike. Only CheckFBLike and OnLikesLoaded change it.
    /// </summary>
    public bool isUserLikedFBPage = false;

    //  Callbacks
    public delegate void CallBack(bool userExists);
    /// <summary>
    /// Lazily creates the one shared instance on first call. All per-instance state (friend lists,
    /// like flags, startScore) lives on that object, so callers must go through this method to see
    /// it.
    /// </summary>
    public static ST_FB getInstance()
    {
        if (m_FBInstance == null)
        {
            m_FBInstance = new ST_FB();
        }

        return m_FBInstance;
    }

    /// <summary>
    /// Image sharing goes through SPShareUtility rather than the SPFacebook Post path, so OnPost
    /// and OnPostFailed are not involved here.
    /// </summary>
    public void ShareToFacebookWeb(string IOSMessage, Texture2D image)
    {
        SPShareUtility.FacebookShare(IOSMessage, image);
    }

    public void ShareToFacebookWeb(string link, string pictureLink, string name, string caption, string description)
    {
    }

    /// <summary>
    /// Registers every SPFacebook listener before calling Init, so the facebook_inited event raised
    /// by initialisation, and the login it may trigger through OnInit, already reach this object.
    /// Each event name maps to one private handler below.
    /// </summary>
    public void init()
    {

        //subscribe for SPFacebook events

        SA_Singleton<SPFacebook>.instance.addEventListener("facebook_inited", OnInit);
        SA_Singleton<SPFacebook>.instance.addEventListener("authentication_succeeded", OnAuth);
        SA_Singleton<SPFacebook>.instance.addEventListener("authentication_failed", OnAuthFailed);


        SA_Singleton<SPFacebook>.instance.addEventListener("user_data_loaded", OnUserDataLoaded);
        SA_Singleton<SPFacebook>.instance.addEventListener("user_data_failed_to_load", OnUserDataLoadFailed);

        SA_Singleton<SPFacebook>.instance.addEventListener("friends_data_loaded", OnFriendsDataLoaded);
        SA_Singleton<SPFacebook>.instance.addEventListener("friends_failed_to_load", OnFriendDataLoadFailed);


        SA_Singleton<SPFacebook>.instance.addEventListener("post_failed", OnPostFailed);
        SA_Singleton<SPFacebook>.instance.addEventListener("post_succeeded", OnPost);



        SA_Singleton<SPFacebook>.instance.addEventListener("game_focus_changed", OnFocusChanged);


        SA_Singleton<SPFacebook>.instance.addEventListener("player_scores_request_complete", OnPlayerScoreRequestComplete);
        SA_Singleton<SPFacebook>.instance.addEventListener("app_scores_request_complete", OnAppScoreRequestComplete);
        SA_Singleton<SPFacebook>.instance.addEventListener("submit_score_request_complete", OnSubmitScoreRequestComplete);
        SA_Singleton<SPFacebook>.instance.addEventListener("delete_scores_request_complete", OnDeleteScoreRequestComplete);



        //init Facbook call
        SA_Singleton<SPFacebook>.instance.Init();
        SA_StatusBar.text = "initializing Facebook";



    }

    /// <summary>
    /// Clears MenuSocialScreen.isFromFBButton on every call, even when already authenticated. The
    /// permission list is one comma-separated string passed as is to the plugin.
    /// </summary>
    public void login()
    {
        MenuSocialScreen.isFromFBButton = false;
        if (!IsAuthenticated)
        {
            SA_Singleton<SPFacebook>.instance.Login("user_about_me,publish_actions,email,user_friends,read_friendlists,user_likes");
        }
    }

    /// <summary>
    /// The result arrives asynchronously through OnUserDataLoaded or OnUserDataLoadFailed.
    /// </summary>
    public void LoadUserData()
    {
        SA_Singleton<SPFacebook>.instance.LoadUserData();
        SA_StatusBar.text = "Loadin user data..";
    }
    /// <summary>
    /// Passes an empty first argument and empty trailing arguments, filling only link, name,
    /// caption, description and picture. The outcome is reported to OnPost or OnPostFailed.
    /// </summary>
    public void PostMessage(string link,string linkName, string linkCaption,string linkDescription, string pictureURL)
    {
        SA_Singleton<SPFacebook>.instance.Post(string.Empty, link,linkName,linkCaption, linkDescription, pictureURL, string.Empty, string.Empty, string.Empty);
        SA_StatusBar.text = "Positng..";
    }

    public void PostImage(string message, Texture2D image)
    {
        SA_Singleton<SPFacebook>.instance.PostImage(message, image);
    }


    /// <summary>
    /// Sends an app request using the FriendSelector fields. With FriendSelectorMax "50",
    /// maxRecipientsValue becomes 50. With "abc", the parse exception is swallowed and the value
    /// stays null.
    /// </summary>
    public void CallAppRequestAsFriendSelector()
    {
        int? maxRecipientsValue = null;
        string[] excludeIdsArray = null;
        if (FriendSelectorMax != string.Empty)
        {
            try
            {
                // int.Parse throws on non-numeric or out-of-range text; the empty catch leaves
                // maxRecipientsValue null in that case.
                maxRecipientsValue = int.Parse(FriendSelectorMax);
            }
            catch (Exception)
            {
            }
        }

        excludeIdsArray = FriendSelectorExcludeIds == string.Empty ? null : FriendSelectorExcludeIds.Split(',');


        UnityEngine.Debug.Log("FB Fleet Before Filter");

        UnityEngine.Debug.Log("FB Fleet After Fleet");
        SA_Singleton<SPFacebook>.instance.AppRequest(FriendSelectorMessage, null, null, null, maxRecipientsValue, FriendSelectorData, FriendSelectorTitle);
        UnityEngine.Debug.Log("FB Fleet After Request");
    }


    /// <summary>
    /// Uses the game name as the request message with no recipients, limit, data or title.
    /// </summary>
    public void AppRequest()
    {
        SA_Singleton<SPFacebook>.instance.AppRequest(Const.GAME_NAME, null, null, null, null, string.Empty, string.Empty);
    }

    /// <summary>
    /// num is passed to the plugin as the number of friends to fetch. Completion is signalled by
    /// friends_data_loaded, handled by OnFriendsDataLoaded.
    /// </summary>
    public void LoadFriends(int num)
    {
        SA_Singleton<SPFacebook>.instance.LoadFrientdsInfo(num);
        SA_StatusBar.text = "Loading friends..";
    }

    /// <summary>
    /// Also completes through OnFriendsDataLoaded, which copies the invitable list whenever the
    /// plugin holds one.
    /// </summary>
    public void LoadInvitableFriends(int num)
    {
        SA_Singleton<SPFacebook>.instance.LoadInvitableFrientdsInfo(num, string.Empty);
        SA_StatusBar.text = "Loading invitable friends..";
    }

    //////////////////////////////////////

    public void AppRequest(string title)
    {
        SA_Singleton<SPFacebook>.instance.AppRequest(title, null, null, null, null, string.Empty, string.Empty);
    }

    private void LoadScore()
    {
        SA_Singleton<SPFacebook>.instance.LoadPlayerScores();
    }


    public void LoadAppScores()
    {
        SA_Singleton<SPFacebook>.instance.LoadAppScores();
    }

    /// <summary>
    /// Increments before submitting, so repeated calls post increasing scores. The response goes to
    /// OnSubmitScoreRequestComplete.
    /// </summary>
    public void SubmitScore()
    {
        startScore += 10;
        SA_Singleton<SPFacebook>.instance.SubmitScore(startScore);
    }


    public void DeletePlayerScores()
    {
        SA_Singleton<SPFacebook>.instance.DeletePlayerScores();
    }


    /// <summary>
    /// Records the like locally as soon as the page is opened, without confirming the user actually
    /// liked it. CheckFBLike will then report a like from that stored 1.
    /// </summary>
    public void LikePage()
    {
        Application.OpenURL(STARTREK_FB_APP_PAGE);
        m_userDirectedToFBLike = true;

        Utility.savePersistentData(Utility.PERSISTENT_KEY.userFBPageLike, 1);
    }

    /// <summary>
    /// A stored value other than -1 wins and is also pushed into SessionManager. Otherwise the
    /// SessionManager flag alone is used. If neither holds, isUserLikedFBPage is left unchanged
    /// rather than set to false.
    /// </summary>
    public void CheckFBLike()
    {
        if (Utility.getPersistentIntData(Utility.PERSISTENT_KEY.userFBPageLike) != -1)
        {
            Debug.Log("FB_ST CheckFBLike 1");
            SessionManager.SharedInstance().SetFacebookLikeStatus(true);
            isUserLikedFBPage = true;
        }
        else if (SessionManager.SharedInstance().GetFaceboolLikeStatus())
        {

            Debug.Log("FB_ST CheckFBLike 2");
            isUserLikedFBPage = true;
        }



    }

    public bool CheckLike()
    {
        return isUserLikedFBPage;
    }

    /// <summary>
    /// Resets the auth flag and logs the plugin out. It then drops both friend lists and removes
    /// the stored fleet count, so the next friends load starts without a baseline. Finally it
    /// deletes the FacebookData folder under Session, including its contents.
    /// </summary>
    public void logOut()
    {
        Debug.Log("FB_ST logOut");
        IsAuthenticated = false;
        SA_Singleton<SPFacebook>.instance.Logout();

        if (g_FriendsData != null)
        {
            g_FriendsData.Clear();
            g_FriendsData = null;
        }


        if (g_InvitableFriendsData != null)
        {
            g_InvitableFriendsData.Clear();
            g_InvitableFriendsData = null;
        }

        if (PlayerPrefs.HasKey("noOfFriendsInMyFleet"))
        {
            PlayerPrefs.DeleteKey("noOfFriendsInMyFleet");
        }

        // Directory.Delete with recursive true would throw if the folder were missing, which is
        // why existence is checked first.
        if (Utility.checkDirectory(Utility.getDataPath() + "/Session/FacebookData"))
        {
            Directory.Delete(Utility.getDataPath() + "/Session/FacebookData", true);
        }
    }

    /// <summary>
    /// Same argument layout as PostMessage, but routed through the plugin's PostWithAuthCheck.
    /// </summary>
    public void PostWithAuthCheck(string _link, string _linkName, string _linkCaption, string _linkDescription, string _pictureUrl)
    {
        SA_Singleton<SPFacebook>.instance.PostWithAuthCheck(string.Empty, _link, _linkName, _linkCaption, _linkDescription, _pictureUrl, string.Empty, string.Empty, string.Empty);
    }

    private void OnLikesLoaded()
    {
        Debug.Log("FB_ST calling  OnLikesLoaded: ");
        bool isLikes = SA_Singleton<SPFacebook>.instance.IsUserLikesPage(SA_Singleton<SPFacebook>.instance.UserId, STAR_TREK_PAGE_ID);
        Debug.Log("FB_ST OnLikesLoaded : " + isLikes);
        if (isLikes)
        {
            isUserLikedFBPage = true;
            SA_StatusBar.text = "Current user Likes union assets";
            Utility.savePersistentData(Utility.PERSISTENT_KEY.userFBPageLike, 1);
            SessionManager.SharedInstance().SetFacebookLikeStatus(true);
        }
        else
        {
            isUserLikedFBPage = false;
            SA_StatusBar.text = "Current user does not like union assets";
        }
    }

    /// <summary>
    /// The event data is cast directly to bool. Losing focus freezes game time by setting
    /// Time.timeScale to 0, and regaining focus restores normal speed with 1.
    /// </summary>
    private void OnFocusChanged(CEvent e)
    {
        bool focus = (bool)e.data;
        if (!focus)
        {
            //Pause game         
            Time.timeScale = 0f;

        }
        else
        {
            //Resume game
            Time.timeScale = 1f;
        }
    }


    private void OnUserDataLoadFailed()
    {
        Debug.Log("FB_ST OnUserDataLoaded");
        SA_StatusBar.text = "Opps, user data load failed, something was wrong";
        Debug.Log("Opps, user data load failed, something was wrong");
    }

    /// <summary>
    /// Stores the Facebook user ID in DownloadContentManager. The sync methods below read it back
    /// through getFBUserID, so this must run before any of them. It also requests a square profile
    /// image from the plugin.
    /// </summary>
    private void OnUserDataLoaded()
    {
        SA_StatusBar.text = "User data loaded";

        Debug.Log("FB_ST OnUserDataLoaded");
        //  Save Facebook ID
        DownloadContentManager.getInstance().setFBUserID(SA_Singleton<SPFacebook>.instance.userInfo.id);

        Debug.Log(" User Email : " + SA_Singleton<SPFacebook>.instance.userInfo.email);
        Debug.Log(" User id : " + SA_Singleton<SPFacebook>.instance.userInfo.id);
        Debug.Log(" User first name : " + SA_Singleton<SPFacebook>.instance.userInfo.first_name);
        Debug.Log(" User last name : " + SA_Singleton<SPFacebook>.instance.userInfo.last_name);
        Debug.Log(" User name : " + SA_Singleton<SPFacebook>.instance.userInfo.name);
        Debug.Log(" User Username : " + SA_Singleton<SPFacebook>.instance.userInfo.username);
        Debug.Log(" User gender : " + SA_Singleton<SPFacebook>.instance.userInfo.gender);
        Debug.Log(" User Location : " + SA_Singleton<SPFacebook>.instance.userInfo.location);
        Debug.Log(" User URL : " + SA_Singleton<SPFacebook>.instance.userInfo.profile_url);
        Debug.Log(" User JSON : " + SA_Singleton<SPFacebook>.instance.userInfo.rawJSON);

        SA_Singleton<SPFacebook>.instance.userInfo.LoadProfileImage(FacebookProfileImageSize.square);

    }


    private void OnFriendDataLoadFailed()
    {
        SA_StatusBar.text = "Opps, friends data load failed, something was wrong";
        Debug.Log("Opps, friends data load failed, something was wrong");
    }

    /// <summary>
    /// Starts a copy coroutine for each list the plugin currently holds. Both coroutines run on
    /// MainDriver, because this class is not a MonoBehaviour and cannot start coroutines itself.
    /// </summary>
    private void OnFriendsDataLoaded()
    {
        Debug.Log("FB_ST OnFriendsDataLoaded");
        SA_StatusBar.text = "Friends data loaded";
        if (SA_Singleton<SPFacebook>.instance.friendsList != null)
        {
            MainDriver.GetSharedInstance().StartExternalCoroutine(loadFriendsData());
        }

        if (SA_Singleton<SPFacebook>.instance.invitablefriendsList != null)
        {
            MainDriver.GetSharedInstance().StartExternalCoroutine(loadInvitableFriendsData());
        }

        IsFrindsInfoLoaded = true;
    }

    /// <summary>
    /// Yields once per friend, so a list of 50 is copied over 50 frames. The Contains check skips
    /// entries already present, so duplicates in the source list are added once.
    /// </summary>
    private System.Collections.IEnumerator loadFriendsData()
    {
        g_FriendsData = new System.Collections.Generic.List<FacebookUserInfo>();
        System.Collections.Generic.List<FacebookUserInfo> friendsList = SA_Singleton<SPFacebook>.instance.friendsList;
        for (int i = 0; i < friendsList.Count; ++i)
        {
            if (!g_FriendsData.Contains(friendsList[i]))
            {
                g_FriendsData.Add(friendsList[i]);

            }

            yield return null;
        }


        // Example: stored count 10 and 13 friends loaded gives newFriendsAddedInFleet 3, and 13
        // becomes the new stored count. On the first load only the count is stored.
        if (PlayerPrefs.HasKey("noOfFriendsInMyFleet"))
        {
            int noOfFriendsInMyFleet = PlayerPrefs.GetInt("noOfFriendsInMyFleet");
            newFriendsAddedInFleet = g_FriendsData.Count - noOfFriendsInMyFleet;
            PlayerPrefs.SetInt("noOfFriendsInMyFleet", g_FriendsData.Count);
        }
        else
        {
            PlayerPrefs.SetInt("noOfFriendsInMyFleet", g_FriendsData.Count);
        }
    }

    /// <summary>
    /// Unlike loadFriendsData, the whole list is copied in a single frame and the only yield comes
    /// after the loop.
    /// </summary>
    private System.Collections.IEnumerator loadInvitableFriendsData()
    {
        g_InvitableFriendsData = new System.Collections.Generic.List<FacebookUserInfo>();
        System.Collections.Generic.List<FacebookUserInfo> invitableFriendsList = SA_Singleton<SPFacebook>.instance.invitablefriendsList;
        for (int i = 0; i < invitableFriendsList.Count; ++i)
        {
            if (!g_InvitableFriendsData.Contains(invitableFriendsList[i]))
            {
                g_InvitableFriendsData.Add(invitableFriendsList[i]);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Builds a relative Graph-style picture path. "&amp;redirect=false" is always appended, so the
    /// query is never empty and is always attached after "?g". For example, GetPictureURL("123",
    /// 50) gives "/123/picture?g&amp;width=50&amp;redirect=false".
    /// </summary>
    public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        string url = string.Format("/{0}/picture", facebookID);
        string query = width != null ? "&width=" + width : string.Empty;
        query += height != null ? "&height=" + height : string.Empty;
        query += type != null ? "&type=" + type : string.Empty;
        query += "&redirect=false";
        if (query != string.Empty)
            url += "?g" + query;
        return url;
    }

    /// <summary>
    /// Central post-login step, reached from the authentication_succeeded event and from OnInit.
    /// The friend loads request up to 50 entries each. If the login came from an assignments or
    /// holodeck like prompt, EVENT_FB_LIKE is raised so that flow can continue.
    /// </summary>
    private void OnAuth()
    {
        Debug.Log("FB_ST OnAuth");
        IsAuthenticated = true;
        this.LoadUserData();
        this.CheckFBLike();
        this.LoadFriends(50);
        this.LoadInvitableFriends(50);
        SA_StatusBar.text = "user Login -> true";

        if (UIController.GetSharedInstance().m_bIsFromAssignmentsLike || UIController.GetSharedInstance().m_bIsFromHolodeckPopupLike)
        {
            EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_FB_LIKE);
        }
    }

    /// <summary>
    /// Only tells the plugin the login request is no longer pending; IsAuthenticated stays as it
    /// was.
    /// </summary>
    void OnAuthFailed()
    {
        SA_Singleton<SPFacebook>.instance.setLoginRequestStatus(false);
    }

    /// <summary>
    /// Restores an existing login at startup without prompting, by running the same OnAuth chain as
    /// a fresh login.
    /// </summary>
    private void OnInit()
    {
        if (SA_Singleton<SPFacebook>.instance.IsLoggedIn)
        {
            //user logged in
            this.OnAuth();
        }
    }

    /// <summary>
    /// Hides the processing bar first in every case. Level-up shares clear their flag and end
    /// silently. Otherwise a result popup is shown only when none is open, with wording chosen by
    /// SocialConnect.isMessageShare.
    /// </summary>
    private void OnPost()
    {
        Debug.Log("FB_ST OnPost");
        SA_StatusBar.text = "Posting complete";
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        if (SocialConnect.SharedInstance().isFromLevelUpShare)
        {
            
            SocialConnect.SharedInstance().isFromLevelUpShare = false;
            return;
        }

        if (!PopUp.g_PopupExists)
        {
            // The popup has to be bound to the UI root object and initialised before each
            // okNativePopup call.
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();

            if (SocialConnect.SharedInstance().isMessageShare)
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Success", "Message successfully transmitted to the Facebook Universe.", "Ok", string.Empty);
            }
            else
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Success", "Image shared successfully on your wall.", "Ok", string.Empty);
            }
        }
    }

    /// <summary>
    /// Mirrors OnPost with failure wording: same bar hiding, level-up short-circuit and
    /// single-popup guard.
    /// </summary>
    private void OnPostFailed()
    {
        Debug.Log("FB_ST OnPostFailed");
        SA_StatusBar.text = "Opps, post failed, something was wrong";
        Debug.Log("Opps, post failed, something was wrong");
        UIController.GetSharedInstance().g_ptrProcessingBar.SetActive(false);
        if (SocialConnect.SharedInstance().isFromLevelUpShare)
        {
            
            SocialConnect.SharedInstance().isFromLevelUpShare = false;
            return;
        }
        if (!PopUp.g_PopupExists)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();

            if (SocialConnect.SharedInstance().isMessageShare)
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Sorry!", "Message transmission failed. Please attempt dispatch again.", "Ok", string.Empty);
            }
            else
            {
                UIController.GetSharedInstance().GetPopupSharedInstance().okNativePopup("Sorry!", "Image Posting Failed.", "Ok", string.Empty);
            }
        }
    }

    /// <summary>
    /// The event payload is taken as FB_APIResult. On success the status bar shows how many apps
    /// have scores for the player and the score for this app; on failure it shows the raw response.
    /// </summary>
    private void OnPlayerScoreRequestComplete(CEvent e)
    {
        FB_APIResult result = e.data as FB_APIResult;


        if (result.IsSucceeded)
        {
            string label = "Player has scores in " + SA_Singleton<SPFacebook>.instance.userScores.Count + " apps\n";
            label += "Current Player Score = " + SA_Singleton<SPFacebook>.instance.GetCurrentPlayerIntScoreByAppId(FB.AppId);

            SA_StatusBar.text = label;
        }
        else
        {
            SA_StatusBar.text = result.responce;
        }
    }

    /// <summary>
    /// Reports the number of loaded app scores and the current user's entry in them.
    /// </summary>
    private void OnAppScoreRequestComplete(CEvent e)
    {
        Debug.Log("FB_ST OnAppScoreRequestComplete");

        FB_APIResult result = e.data as FB_APIResult;

        if (result.IsSucceeded)
        {
            string label = "Loaded " + SA_Singleton<SPFacebook>.instance.appScores.Count + " scores results\n";
            label += "Current Player Score = " + SA_Singleton<SPFacebook>.instance.GetScoreByUserId(FB.UserId);

            SA_StatusBar.text = label;
        }
        else
        {
            SA_StatusBar.text = result.responce;
        }
    }


    /// <summary>
    /// Shows the player's score as looked up after the submission completes.
    /// </summary>
    private void OnSubmitScoreRequestComplete(CEvent e)
    {
        FB_APIResult result = e.data as FB_APIResult;

        if (result.IsSucceeded)
        {
            string label = "Score successfully submited\n";
            label += "Current Player Score = " + SA_Singleton<SPFacebook>.instance.GetScoreByUserId(FB.UserId);

            SA_StatusBar.text = label;
        }
        else
        {
            SA_StatusBar.text = result.responce;
        }
    }

    /// <summary>
    /// After a successful delete, the score lookup reflects whatever the plugin now holds for the
    /// user.
    /// </summary>
    private void OnDeleteScoreRequestComplete(CEvent e)
    {
        FB_APIResult result = e.data as FB_APIResult;

        if (result.IsSucceeded)
        {
            string label = "Score successfully deleted\n";
            label += "Current Player Score = " + SA_Singleton<SPFacebook>.instance.GetScoreByUserId(FB.UserId);


            SA_StatusBar.text = label;
        }
        else
        {
            SA_StatusBar.text = result.responce;
        }
    }

    public bool IsInitilazed()
    {
        return SA_Singleton<SPFacebook>.instance.IsInited;
    }

    /// <summary>
    /// Splits on commas and drops empty pieces, so "1,,2," becomes ["1","2"]. Clears the fleet
    /// screen selection right after sending the request, without waiting for its outcome.
    /// </summary>
    public void InviteFriends(string friendIDs, string title, string message)
    {
        char[] stringSeparators = new char[] { ',' };
        string[] stringArray = friendIDs.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

        SA_Singleton<SPFacebook>.instance.AppRequest(message, stringArray, null, null, null, null, title);

        Debug.Log("Clearing the list.................");

        FleetScreenAction.getSharedInstance().unSelectAllInvitedFriends();
        FleetScreenAction.userFBIdIndexes.Clear();
    }


    /// <summary>
    /// NEW GAME path: saves the Facebook ID under fbuserIDString and sets the forceCreateUser flag.
    /// It then clears session data and settings, closes the current popup through
    /// EVENT_OKPOPUP_CLICKOK with isDirect true, and shows a popup that quits the game.
    /// </summary>
    public void FreshSession()
    {
        Utility.savePersistentData(Utility.PERSISTENT_KEY.fbuserIDString, DownloadContentManager.getInstance().getFBUserID());

        PlayerPrefs.SetInt("forceCreateUser", 1);

        SessionManager.SharedInstance().ClearAllData();

        SessionManager.SharedInstance().ResetAllSettings();

        Hashtable param = new Hashtable();
        bool isDirect = true;
        param.Add("isDirect", isDirect);

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OKPOPUP_CLICKOK, param);

        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
        UIController.GetSharedInstance().GetPopupSharedInstance().quitGameNativePopup("SYNC YOUR GAME", "The game will close and create a new session. Please relaunch to continue playing.", "OK", string.Empty, false);
    }

    /// <summary>
    /// CANCEL path: only closes the current popup through the same EVENT_OKPOPUP_CLICKOK event,
    /// leaving all session data untouched.
    /// </summary>
    public void CancelClick()
    {
        Hashtable param = new Hashtable();
        bool isDirect = true;
        param.Add("isDirect", isDirect);

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OKPOPUP_CLICKOK, param);
    }

    /// <summary>
    /// SYNC path: links the device's native UDID to the Facebook ID through SocialConnect, with
    /// ShowExitPopup as the completion callback. It also saves the ID, the user name and an
    /// IsfbSynced value of "True".
    /// </summary>
    public void SyncDeviceSession()
    {
        SocialConnect.SharedInstance().addUserToSocialKenesis(DownloadContentManager.getInstance().getNativeUDID(), DownloadContentManager.getInstance().getFBUserID(), new EventDelegate.Callback(ShowExitPopup));

        //  Save FB user ID
        Utility.savePersistentData(Utility.PERSISTENT_KEY.fbuserIDString, DownloadContentManager.getInstance().getFBUserID());
        //  Save FB user name
        Utility.savePersistentData(Utility.PERSISTENT_KEY.fbuserName, SA_Singleton<SPFacebook>.instance.userInfo.name);

        Utility.savePersistentData(Utility.PERSISTENT_KEY.IsfbSynced, "True");
    }

    /// <summary>
    /// Completion callback for SyncDeviceSession. Clears session data, closes the open popup and
    /// asks the player to relaunch so the existing session is loaded.
    /// </summary>
    public void ShowExitPopup()
    {
        SessionManager.SharedInstance().ClearAllData();

        Hashtable param = new Hashtable();
        bool isDirect = true;
        param.Add("isDirect", isDirect);

        EventHandler.SharedInstance().TriggerEvent(EventId.EVENT_OKPOPUP_CLICKOK, param);

        UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
        UIController.GetSharedInstance().GetPopupSharedInstance().Init();
        UIController.GetSharedInstance().GetPopupSharedInstance().quitGameNativePopup("SYNC YOUR GAME", "The game will close and retrieve the existing session. Please relaunch to continue playing.", "OK", string.Empty, false);
    }

    /// <summary>
    /// Callback from checkIfUserExistsSK in SyncSession. When a user exists for the device, a
    /// three-button popup maps CANCEL, NEW GAME and SYNC to CancelClick, FreshSession and
    /// SyncDeviceSession. The stored fbuserName names the previously used account in the message.
    /// Otherwise a two-button popup offers only NEW GAME or CANCEL.
    /// </summary>
    public void SyncNewFacebookUserSession(bool doesUserExist)
    {
        if (doesUserExist)
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();

            EventDelegate cancelfresh = new EventDelegate(CancelClick);
            EventDelegate Callback = new EventDelegate(FreshSession);
            EventDelegate Callback1 = new EventDelegate(SyncDeviceSession);
            UIController.GetSharedInstance().GetPopupSharedInstance().CreateThreeOptionsPopup("SYNC YOUR GAME", "You have signed in with a new Facebook account \"" + SA_Singleton<SPFacebook>.instance.userInfo.name + "\". The game you were playing before you chose to continue with the one associated with \"" + Utility.getPersistentData(Utility.PERSISTENT_KEY.fbuserName) + "\" can be synced with this new account if you choose. Would you like to sync that game with \"" + SA_Singleton<SPFacebook>.instance.userInfo.name + "\" or start a new game with \"" + SA_Singleton<SPFacebook>.instance.userInfo.name + "\"?", cancelfresh, Callback, Callback1, "CANCEL", "NEW GAME", "SYNC");
        }
        else
        {
            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();

            EventDelegate Callback = new EventDelegate(FreshSession);
            EventDelegate cancelfresh = new EventDelegate(CancelClick);
            UIController.GetSharedInstance().GetPopupSharedInstance().CreateYesNoPopUp("SYNC YOUR GAME", "You have signed in with a new Facebook account. Do you want to start a new game with this \"" + SA_Singleton<SPFacebook>.instance.userInfo.name + "\" account?", Callback, cancelfresh, "NEW GAME", "CANCEL");
        }
    }

    /// <summary>
    /// When doesUserExist is false and the SK user ID still equals the native UDID or the Game
    /// Center ID, the current session is linked to the Facebook ID in place and the SK ID switches
    /// to it. When the SK ID is something else, the device's existing user is checked first and the
    /// choice goes to SyncNewFacebookUserSession. When doesUserExist is true, the
    /// forceDownloadSession flag is set, the Facebook details are saved and the game asks to be
    /// relaunched.
    /// </summary>
    public void SyncSession(bool doesUserExist)
    {
        if (doesUserExist == false)
        {
            if (DownloadContentManager.getInstance().getSKUserID() == DownloadContentManager.getInstance().getNativeUDID() || DownloadContentManager.getInstance().getSKUserID() == DownloadContentManager.getInstance().getGameCenterUserID())
            {
                SocialConnect.SharedInstance().addUserToSocialKenesis(DownloadContentManager.getInstance().getSKUserID(), DownloadContentManager.getInstance().getFBUserID(), null);
                // The SK ID is replaced only after addUserToSocialKenesis has been given the old
                // value; swapping these two lines would register the Facebook ID against itself.
                DownloadContentManager.getInstance().setSKUserID(DownloadContentManager.getInstance().getFBUserID());

                //  Save FB user name
                Utility.savePersistentData(Utility.PERSISTENT_KEY.fbuserName, SA_Singleton<SPFacebook>.instance.userInfo.name);
                //  Save FB user ID
                Utility.savePersistentData(Utility.PERSISTENT_KEY.fbuserIDString, DownloadContentManager.getInstance().getFBUserID());

                UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
                UIController.GetSharedInstance().GetPopupSharedInstance().Init();
                // The name shown is read back from persistent data, so it relies on the save just
                // above.
                UIController.GetSharedInstance().GetPopupSharedInstance().createPopUpWithTitleAndMessage("SYNC YOUR GAME", "Your game has successfully been synced with the Facebook account \"" + Utility.getPersistentData(Utility.PERSISTENT_KEY.fbuserName) + "\".");
            }
            else
            {
                SocialConnect.SharedInstance().checkIfUserExistsSK(DownloadContentManager.getInstance().getNativeUDID(), SyncNewFacebookUserSession);
            }
        }
        else
        {
            //  Save facebook session info
            PlayerPrefs.SetString("forceDownloadSession", "Yes");

            Utility.savePersistentData(Utility.PERSISTENT_KEY.fbuserIDString, DownloadContentManager.getInstance().getFBUserID());
            Utility.savePersistentData(Utility.PERSISTENT_KEY.fbuserName, SA_Singleton<SPFacebook>.instance.userInfo.name);
            Utility.savePersistentData(Utility.PERSISTENT_KEY.IsfbSynced, "True");

            UIController.GetSharedInstance().GetPopupSharedInstance().m_ptrGameObject = UIController.GetSharedInstance().ptrUIGameObject;
            UIController.GetSharedInstance().GetPopupSharedInstance().Init();
            UIController.GetSharedInstance().GetPopupSharedInstance().quitGameNativePopup("SYNC YOUR GAME", "The game will close and retrieve the existing session. Please relaunch to continue playing.", "OK", string.Empty, false);
        }
    }
}
