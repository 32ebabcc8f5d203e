// Stand-in for Unity's device facts and services: SystemInfo (fixed facts of this machine), Handheld
// (vibration recorded, not performed), TouchScreenKeyboard, and the immediate-mode GUI (nothing drawn,
// nothing clicked).
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>A stable id for this machine and user, from the machine and user names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = System.Security.Cryptography.SHA1.Create())
                {
                    byte[] hash = sha.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "PC (" + System.Runtime.InteropServices.RuntimeInformation.OSArchitecture + ")"; } }
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
    }

    public static class Handheld
    {
        /// <summary>How many times the game asked the device to vibrate.</summary>
        public static int VibrationCount { get; private set; }
        public static void Vibrate() { VibrationCount++; Debug.Log("Handheld.Vibrate"); }
    }

    public sealed class TouchScreenKeyboard
    {
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
        public static string TextArea(Rect position, string text, int maxLength)
        {
            return text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }
    }
}
