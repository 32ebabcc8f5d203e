// Stand-in for Unity's device facts and services: SystemInfo (fixed facts of this machine), Handheld
// (vibration recorded, not performed), TouchScreenKeyboard, and the immediate-mode GUI (nothing drawn;
// its controls kept for the host, which types into its text area and presses its buttons).
using System;
using System.Collections.Generic;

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

    /// <summary>The immediate-mode GUI: nothing is drawn; the controls of the last OnGUI pass are kept for the
    /// host's show, and the host types into the text area and presses a button by its label, taken by the
    /// next pass.</summary>
    public static class GUI
    {
        /// <summary>The controls drawn in the last pass, as "Label", "TextArea" or "Button" and their text.</summary>
        public static readonly List<KeyValuePair<string, string>> Drawn = new List<KeyValuePair<string, string>>();
        static string s_typed;
        static string s_pressed;

        /// <summary>The text that the next pass's text area holds.</summary>
        public static void Type(string text) { s_typed = text; }
        /// <summary>The button that the next pass finds pressed, by its label.</summary>
        public static void Press(string label) { s_pressed = label; }

        internal static void BeginPass() { Drawn.Clear(); }
        internal static void EndPass() { s_typed = null; s_pressed = null; }

        public static void Label(Rect position, string text) { Drawn.Add(new KeyValuePair<string, string>("Label", text)); }
        public static bool Button(Rect position, string text)
        {
            Drawn.Add(new KeyValuePair<string, string>("Button", text));
            if (s_pressed != text) return false;
            s_pressed = null;
            return true;
        }
        public static string TextArea(Rect position, string text, int maxLength)
        {
            if (s_typed != null) { text = s_typed; s_typed = null; }
            text = text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text;
            Drawn.Add(new KeyValuePair<string, string>("TextArea", text));
            return text;
        }
    }
}
