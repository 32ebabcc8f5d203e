// Stand-in for Unity's PlayerPrefs: kept in PlayerPrefs.json in the save folder, written at the end of
// each frame that changed them and on Save().
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_values;
        static bool s_dirty;

        static string FilePath { get { return Path.Combine(EngineLoop.SaveDir, "PlayerPrefs.json"); } }
        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return s_values;
            }
        }
        /// <summary>
        /// Drops the cached values and any changes not yet saved, so the next access reads the file
        /// again; Unity's PlayerPrefs has no such call.
        /// </summary>
        internal static void Reload() { s_values = null; s_dirty = false; }
        internal static void Flush() { if (s_dirty) Save(); }

        static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); s_dirty = true; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) s_dirty = true; }
        public static void DeleteAll() { Values.Clear(); s_dirty = true; }
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
            s_dirty = false;
        }
    }
}
