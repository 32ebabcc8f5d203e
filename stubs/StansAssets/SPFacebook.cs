// Stand-in for Stan's Assets' SPFacebook: a local player signs in with no friends, and stays signed in from one run
// to the next (as the SDK keeps its token; a mark in the save folder) until signed out; posts and requests are
// printed; scores are kept in memory. Each call answers at once through the event the game listens to.
using System.Collections.Generic;
using UnityEngine;

public class SPFacebook : SA_Singleton<SPFacebook>
{
    public const string LOCAL_USER_ID = "local-player";

    readonly Dictionary<string, int> m_userScores = new Dictionary<string, int>();
    readonly Dictionary<string, int> m_appScores = new Dictionary<string, int>();
    bool m_loginRequested;

    public bool IsInited { get; private set; }
    public bool IsLoggedIn { get; private set; }
    public string UserId { get; private set; } = "";
    public FacebookUserInfo userInfo { get; private set; }
    public List<FacebookUserInfo> friendsList { get; private set; }
    public List<FacebookUserInfo> invitablefriendsList { get; private set; }

    /// <summary>The player's score in each app (by app id).</summary>
    public Dictionary<string, int> userScores
    {
        get { return m_userScores; }
    }

    /// <summary>The scores of the players of this app (by user id).</summary>
    public Dictionary<string, int> appScores
    {
        get { return m_appScores; }
    }

    static string SignedInMark { get { return System.IO.Path.Combine(EngineLoop.SaveDir, "FacebookSignedIn.txt"); } }

    public void Init()
    {
        IsInited = true;
        if (System.IO.File.Exists(SignedInMark))
        {
            IsLoggedIn = true;
            UserId = LOCAL_USER_ID;
        }
        dispatch("facebook_inited");
    }

    /// <summary>
    /// The scopes are only printed. No permission dialog appears, so sign-in can't be refused or
    /// cancelled here, unlike with the Facebook SDK.
    /// </summary>
    public void Login(string scopes)
    {
        m_loginRequested = true;
        IsLoggedIn = true;
        UserId = LOCAL_USER_ID;
        System.IO.File.WriteAllText(SignedInMark, UserId);
        Debug.Log("[Facebook] local player signed in (" + scopes + ")");
        dispatch("authentication_succeeded");
    }

    public void setLoginRequestStatus(bool requested)
    {
        m_loginRequested = requested;
    }

    public void Logout()
    {
        IsLoggedIn = false;
        m_loginRequested = false;
        UserId = "";
        userInfo = null;
        friendsList = null;
        invitablefriendsList = null;
        System.IO.File.Delete(SignedInMark);
        Debug.Log("[Facebook] signed out");
    }

    public void LoadUserData()
    {
        if (!IsLoggedIn)
        {
            dispatch("user_data_failed_to_load");
            return;
        }
        userInfo = new FacebookUserInfo
        {
            id = LOCAL_USER_ID,
            name = "Local Player",
            first_name = "Local",
            last_name = "Player",
            username = "local.player",
            rawJSON = "{\"id\":\"" + LOCAL_USER_ID + "\",\"name\":\"Local Player\"}"
        };
        dispatch("user_data_loaded");
    }

    /// <summary>
    /// The limit is ignored in this stub.
    /// </summary>
    public void LoadFrientdsInfo(int limit)
    {
        if (!IsLoggedIn)
        {
            dispatch("friends_failed_to_load");
            return;
        }
        friendsList = new List<FacebookUserInfo>();
        dispatch("friends_data_loaded");
    }

    /// <summary>
    /// The limit and cursor are ignored here, so no paging takes place.
    /// </summary>
    public void LoadInvitableFrientdsInfo(int limit, string cursor)
    {
        if (!IsLoggedIn)
        {
            dispatch("invitable_friends_failed_to_load");
            return;
        }
        invitablefriendsList = new List<FacebookUserInfo>();
        dispatch("invitable_friends_data_loaded");
    }

    /// <summary>
    /// No share dialog appears, so a post always succeeds here, whereas with the SDK the player can
    /// cancel it.
    /// </summary>
    public void Post(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference)
    {
        Debug.Log("[Facebook post] " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link + " | " + picture);
        dispatch("post_succeeded");
    }

    public void PostWithAuthCheck(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture, string actionName, string actionLink, string reference)
    {
        if (!IsLoggedIn)
        {
            Login("publish_actions");
        }
        Post(toId, link, linkName, linkCaption, linkDescription, picture, actionName, actionLink, reference);
    }

    public void PostImage(string message, Texture2D image)
    {
        Debug.Log("[Facebook post] image " + (image != null ? image.width + "x" + image.height : "none") + ": " + message);
        dispatch("post_succeeded");
    }

    /// <summary>
    /// No result event is dispatched here, while the SDK reports the outcome of the request dialog
    /// to its callback.
    /// </summary>
    public void AppRequest(string message, string[] to, object filters, string[] excludeIds, int? maxRecipients, string data, string title)
    {
        Debug.Log("[Facebook request] " + title + ": " + message + (to != null ? " to " + string.Join(",", to) : ""));
    }

    /// <summary>Likes are read from Facebook's pages, which are not reached offline: the local player likes none.</summary>
    public bool IsUserLikesPage(string userId, string pageId)
    {
        Debug.Log("[Facebook] likes of " + userId + " for page " + pageId + ": none (offline)");
        return false;
    }

    public void LoadPlayerScores()
    {
        dispatch("player_scores_request_complete", Answer());
    }

    public void LoadAppScores()
    {
        dispatch("app_scores_request_complete", Answer());
    }

    public void SubmitScore(int score)
    {
        if (IsLoggedIn)
        {
            m_appScores[UserId] = score;
        }
        dispatch("submit_score_request_complete", Answer());
    }

    public void DeletePlayerScores()
    {
        if (IsLoggedIn)
        {
            m_appScores.Remove(UserId);
            m_userScores.Clear();
        }
        dispatch("delete_scores_request_complete", Answer());
    }

    /// <summary>The player's score in that app; this game is the only app the local player plays.</summary>
    public int GetCurrentPlayerIntScoreByAppId(string appId)
    {
        int score;
        if (appId != null && m_userScores.TryGetValue(appId, out score))
        {
            return score;
        }
        return GetScoreByUserId(UserId);
    }

    public int GetScoreByUserId(string userId)
    {
        int score;
        return userId != null && m_appScores.TryGetValue(userId, out score) ? score : 0;
    }

    FB_APIResult Answer()
    {
        return IsLoggedIn ? new FB_APIResult(true, "{}") : new FB_APIResult(false, "not signed in");
    }
}
