// Stand-in for the Android device behind the Java bridge, for the calls the game's plugins make of it: its OS
// version (the setting GAME_ANDROID_VERSION, an API level; 0 when unset, as off Android) and its runtime
// permissions, asked through the PermissionGranter plugin (com.fenrerio.unityplugins.PermissionGranter). A
// check answers whether the permission is granted; a request shows the system's dialog, which the player
// allows. Each answer comes back, as the plugin's UnitySendMessage does, to the PermissionGranter object's
// permissionRequestCallbackInternal. Granted permissions stay granted, in the save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        const string Plugin = "com.fenrerio.unityplugins.PermissionGranter";

        static string GrantedFile { get { return Path.Combine(EngineLoop.SaveDir, "AndroidPermissions.txt"); } }

        public static int OsVersion
        {
            get { int v; return int.TryParse(Environment.GetEnvironmentVariable("GAME_ANDROID_VERSION"), out v) ? v : 0; }
        }

        /// <summary>The permissions granted (by the plugin's numbers).</summary>
        public static HashSet<string> Granted()
        {
            return File.Exists(GrantedFile) ? new HashSet<string>(File.ReadAllLines(GrantedFile).Where(l => l.Length > 0)) : new HashSet<string>();
        }

        /// <summary>The device's answer to a static call of a Java class; false when the device has none.</summary>
        internal static bool Answer(string className, string method, object[] args, out object answer)
        {
            answer = null;
            if (className != Plugin) return false;
            string permission = args.Length > 1 ? Convert.ToString(args[1]) : "";
            switch (method)
            {
                case "getAndroidVersion": answer = OsVersion; return true;
                case "checkDontAskAgain": answer = false; return true;
                case "grantPermissionCheck": Reply(Granted().Contains(permission)); return true;
                case "grantPermission":
                    Debug.Log("[Android] the player allows permission " + permission);
                    if (!Granted().Contains(permission)) File.AppendAllLines(GrantedFile, new[] { permission });
                    Reply(true);
                    return true;
            }
            return false;
        }

        static void Reply(bool granted)
        {
            GameObject receiver = GameObject.Find("PermissionGranter");
            if (receiver != null) receiver.SendMessage("permissionRequestCallbackInternal", granted ? "PERMISSION_GRANTED" : "PERMISSION_DENIED");
        }
    }
}
