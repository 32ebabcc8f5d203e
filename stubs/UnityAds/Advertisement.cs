// Stand-in for Unity Ads (UnityEngine.Advertisements): once initialised an ad is ready in every zone, and a shown ad is watched to the end (the result callback gets ShowResult.Finished a few seconds of game time later).
using System;
using System.Collections;
using UnityEngine;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        /// <summary>Whether the game is paused (Time.timeScale 0) while the ad shows.</summary>
        public bool pause { get; set; }
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        /// <summary>How long an ad plays, in seconds of game time.</summary>
        public const float AdSeconds = 3f;

        static string s_appId;
        static bool s_showing;
        static AdvertisementPlayer s_player;

        public static bool isInitialized { get { return s_appId != null; } }
        public static bool isShowing { get { return s_showing; } }

        public static void Initialize(string appId) { Initialize(appId, false); }

        public static void Initialize(string appId, bool testMode)
        {
            s_appId = appId;
            Debug.Log("UnityAds: initialised game " + appId);
        }

        public static bool isReady() { return isReady(null); }

        public static bool isReady(string zoneId)
        {
            return isInitialized && !s_showing;
        }

        public static void Show() { Show(null, null); }
        public static void Show(string zoneId) { Show(zoneId, null); }

        /// <summary>Shows an ad of that zone; it plays to the end and the result callback hears Finished.</summary>
        public static void Show(string zoneId, ShowOptions options)
        {
            Action<ShowResult> callback = options != null ? options.resultCallback : null;
            if (!isReady(zoneId))
            {
                Debug.Log("UnityAds: no ad ready" + (zoneId != null ? " in zone " + zoneId : string.Empty));
                if (callback != null) callback(ShowResult.Failed);
                return;
            }
            s_showing = true;
            bool pause = options != null && options.pause;
            float timeScale = Time.timeScale;
            if (pause) Time.timeScale = 0f;
            Debug.Log("UnityAds: showing an ad" + (zoneId != null ? " of zone " + zoneId : string.Empty));
            if (s_player == null)
            {
                GameObject go = new GameObject("UnityAdsPlayer");
                Object.DontDestroyOnLoad(go);
                s_player = go.AddComponent<AdvertisementPlayer>();
            }
            s_player.StartCoroutine(s_player.Play(AdSeconds, delegate
            {
                s_showing = false;
                if (pause) Time.timeScale = timeScale;
                Debug.Log("UnityAds: ad watched to the end");
                if (callback != null) callback(ShowResult.Finished);
            }));
        }
    }

    /// <summary>The object that plays the ads over the frames.</summary>
    internal class AdvertisementPlayer : MonoBehaviour
    {
        internal IEnumerator Play(float seconds, Action finished)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end) yield return null;
            finished();
        }
    }
}
