// Stand-in for the AdColony video ads plugin: the configured zones have a video available, and a shown video plays to the end (OnVideoStarted, then OnVideoFinished(true) a few seconds of game time later).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdColony : MonoBehaviour
{
    public delegate void VideoStartedDelegate();
    public delegate void VideoFinishedDelegate(bool ad_shown);
    public delegate void AdAvailabilityChangeDelegate(bool available, string zone_id);

    public static VideoStartedDelegate OnVideoStarted;
    public static VideoFinishedDelegate OnVideoFinished;
    public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

    /// <summary>How long a video plays, in seconds of game time.</summary>
    public const float VideoSeconds = 3f;

    static readonly List<string> s_zones = new List<string>();
    static string s_appId;
    static bool s_playing;
    static AdColony s_instance;

    /// <summary>Starts the SDK with the app's zones; each zone then reports a video available.</summary>
    public static void Configure(string app_version, string app_id, params string[] zone_ids)
    {
        s_appId = app_id;
        s_zones.Clear();
        if (zone_ids != null) s_zones.AddRange(zone_ids);
        Debug.Log("AdColony: configured app " + app_id + " (version " + app_version + "), zones " + string.Join(", ", s_zones.ToArray()));
        List<string> zones = new List<string>(s_zones);
        Instance.StartCoroutine(Instance.Later(0f, delegate
        {
            foreach (string zone in zones)
                if (OnAdAvailabilityChange != null) OnAdAvailabilityChange(true, zone);
        }));
    }

    public static bool IsVideoAvailable(string zone_id)
    {
        return s_appId != null && s_zones.Contains(zone_id) && !s_playing;
    }

    /// <summary>Plays a video of that zone to the end; false if the zone has none.</summary>
    public static bool ShowVideoAd(string zone_id)
    {
        if (!IsVideoAvailable(zone_id))
        {
            Debug.Log("AdColony: no video in zone " + zone_id);
            Instance.StartCoroutine(Instance.Later(0f, delegate { if (OnVideoFinished != null) OnVideoFinished(false); }));
            return false;
        }
        s_playing = true;
        Debug.Log("AdColony: playing a video of zone " + zone_id);
        if (OnVideoStarted != null) OnVideoStarted();
        Instance.StartCoroutine(Instance.Later(VideoSeconds, delegate
        {
            s_playing = false;
            Debug.Log("AdColony: video of zone " + zone_id + " watched to the end");
            if (OnVideoFinished != null) OnVideoFinished(true);
        }));
        return true;
    }

    static AdColony Instance
    {
        get
        {
            if (s_instance == null)
            {
                GameObject go = new GameObject("AdColony");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<AdColony>();
            }
            return s_instance;
        }
    }

    IEnumerator Later(float seconds, Action answer)
    {
        float end = Time.realtimeSinceStartup + seconds;
        do yield return null;
        while (Time.realtimeSinceStartup < end);
        answer();
    }
}
