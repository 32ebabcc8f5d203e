// Stand-in for the Facebook SDK's FB class: no network; signing in gives a local player (id FB.LocalUserId) who has no friends.
using System;
using UnityEngine;

public sealed class FB
{
    /// <summary>The local player's id, given on sign-in.</summary>
    public const string LocalUserId = "local-player";

    static string s_appId = string.Empty;
    static string s_userId = string.Empty;

    /// <summary>The app id given to Init; empty before.</summary>
    public static string AppId { get { return s_appId; } }
    /// <summary>The signed-in player's id; empty when nobody is signed in.</summary>
    public static string UserId { get { return s_userId; } }
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get { return s_userId.Length > 0; } }

    public static void Init(string appId, Action onInitComplete)
    {
        s_appId = appId ?? string.Empty;
        IsInitialized = true;
        Debug.Log("FB: initialised app " + s_appId);
        if (onInitComplete != null) onInitComplete();
    }

    /// <summary>Signs in the local player with the asked permissions; the callback hears whether it worked.</summary>
    public static void Login(string scope, Action<bool> callback)
    {
        if (!IsInitialized)
        {
            Debug.Log("FB: Login before Init");
            if (callback != null) callback(false);
            return;
        }
        s_userId = LocalUserId;
        Debug.Log("FB: signed in the local player " + s_userId + " (" + scope + ")");
        if (callback != null) callback(true);
    }

    public static void Logout()
    {
        Debug.Log("FB: signed out");
        s_userId = string.Empty;
    }
}
