// Stand-in for the NativeX ads SDK (NativeXCore, NativeXHandler's events, NativeXAndroid, NativeXiOS): initialisation succeeds, a fetched placement loads an ad, and a shown ad is watched to the end (e_actionCompleted a few seconds of game time later).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>The Android app's settings for NativeX.</summary>
public class NativeXAndroid
{
    public string appId;
    public string marketUrl;

    public NativeXAndroid(string appId, string marketUrl)
    {
        this.appId = appId;
        this.marketUrl = marketUrl;
    }
}

/// <summary>The iOS app's settings for NativeX.</summary>
public class NativeXiOS
{
    public string appId;
    public string marketUrl;

    public NativeXiOS(string appId, string marketUrl)
    {
        this.appId = appId;
        this.marketUrl = marketUrl;
    }
}

/// <summary>The SDK's calls; their answers come back as NativeXHandler's events on later frames.</summary>
public static class NativeXCore
{
    /// <summary>How long an ad plays, in seconds of game time.</summary>
    public const float AdSeconds = 3f;

    static NativeXAndroid s_android;
    static readonly List<string> s_loaded = new List<string>();
    static bool s_showing;

    public static bool isInitialized { get { return s_android != null; } }

    /// <summary>Starts the SDK with the Android app's id (the game runs as the Android build).</summary>
    public static void initialization(NativeXAndroid android, NativeXiOS ios)
    {
        s_android = android;
        s_loaded.Clear();
        Debug.Log("NativeX: initialised app " + (android != null ? android.appId : "(none)"));
        bool success = android != null;
        NativeXHandler.Post(0f, delegate { NativeXHandler.RaiseDidSDKinitialize(success); });
    }

    /// <summary>Loads an ad for that placement.</summary>
    public static void fetchAd(string placement)
    {
        if (!isInitialized)
        {
            NativeXHandler.Post(0f, delegate { NativeXHandler.RaiseActionFailed(placement); });
            return;
        }
        if (!s_loaded.Contains(placement)) s_loaded.Add(placement);
        NativeXHandler.Post(0f, delegate { NativeXHandler.RaiseDidAdLoad(placement); });
    }

    public static bool isAdReady(string placement) { return s_loaded.Contains(placement) && !s_showing; }

    /// <summary>Shows the loaded ad of that placement; it is watched to the end and the placement must be fetched again.</summary>
    public static void showAd(string placement)
    {
        if (!isAdReady(placement))
        {
            Debug.Log("NativeX: no ad loaded for " + placement);
            NativeXHandler.Post(0f, delegate { NativeXHandler.RaiseActionFailed(placement); });
            return;
        }
        s_loaded.Remove(placement);
        s_showing = true;
        Debug.Log("NativeX: showing the ad of " + placement);
        NativeXHandler.Post(AdSeconds, delegate
        {
            s_showing = false;
            Debug.Log("NativeX: ad of " + placement + " watched to the end");
            NativeXHandler.RaiseActionCompleted(placement);
        });
    }
}

/// <summary>The SDK's events, raised from its handler object on the frames after the calls.</summary>
public class NativeXHandler : MonoBehaviour
{
    public static event Action<bool> e_didSDKinitialize;
    public static event Action<string> e_didAdLoad;
    public static event Action<string> e_actionCompleted;
    public static event Action<string> e_actionFailed;
#pragma warning disable CS0067 // loaded ads do not expire in the stand-in
    public static event Action<string> e_adDidExpire;
#pragma warning restore CS0067

    static NativeXHandler s_instance;

    internal static void RaiseDidSDKinitialize(bool success) { if (e_didSDKinitialize != null) e_didSDKinitialize(success); }
    internal static void RaiseDidAdLoad(string placement) { if (e_didAdLoad != null) e_didAdLoad(placement); }
    internal static void RaiseActionCompleted(string placement) { if (e_actionCompleted != null) e_actionCompleted(placement); }
    internal static void RaiseActionFailed(string placement) { if (e_actionFailed != null) e_actionFailed(placement); }

    internal static void Post(float seconds, Action answer)
    {
        if (s_instance == null)
        {
            GameObject go = new GameObject("NativeXHandler");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<NativeXHandler>();
        }
        s_instance.StartCoroutine(s_instance.Later(seconds, answer));
    }

    IEnumerator Later(float seconds, Action answer)
    {
        float end = Time.realtimeSinceStartup + seconds;
        do yield return null;
        while (Time.realtimeSinceStartup < end);
        answer();
    }
}
