// Stand-in for Unity's Application: scenes are asked of the host, Quit ends its loop, OpenURL prints,
// and the data paths are the save folder.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        /// <summary>
        /// Always Android in this stub, and isEditor always false, unlike Unity, which reports the
        /// real platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isMobilePlatform { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = 30;
        public static string version { get { return "1.0"; } }
        public static string bundleIdentifier { get { return "com.game.startrek"; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static string persistentDataPath { get { return EngineLoop.SaveDir; } }
        public static string temporaryCachePath { get { return EngineLoop.SaveDir; } }
        public static string dataPath { get { return EngineLoop.DataRoot; } }
        public static string streamingAssetsPath { get { return EngineLoop.DataRoot; } }
        public static int levelCount { get { return EngineLoop.SceneNames.Length; } }
        public static int loadedLevel { get { return Array.IndexOf(EngineLoop.SceneNames, EngineLoop.LoadedScene); } }
        public static string loadedLevelName { get { return EngineLoop.LoadedScene; } }
        /// <summary>
        /// Always false in this stub, whereas Unity gives true while a level is loading.
        /// </summary>
        public static bool isLoadingLevel { get { return false; } }

        public static void LoadLevel(string name) { EngineLoop.RequestScene(name); }
        public static void LoadLevel(int index) { EngineLoop.RequestScene(EngineLoop.SceneNames[index]); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.RequestSceneAsync(name); }
        public static AsyncOperation LoadLevelAsync(int index) { return EngineLoop.RequestSceneAsync(EngineLoop.SceneNames[index]); }
        /// <summary>
        /// Only logs and sets EngineLoop.QuitRequested in this stub, whereas Unity quits the
        /// player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); EngineLoop.QuitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        static LogCallback s_logCallback;
        public static void RegisterLogCallback(LogCallback handler)
        {
            s_logCallback = handler;
            Action<LogType, string> print = Debug.Output;
            Debug.Output = (type, text) => { print(type, text); s_logCallback?.Invoke(text, "", type); };
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// A fixed 320 here, whereas Unity reports the device's own dpi.
        /// </summary>
        public static float dpi { get { return 320f; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }
    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
}
