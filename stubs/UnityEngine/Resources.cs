// Stand-in for Unity's Resources: data files shipped in the game's data folder load as TextAssets,
// views as prefabs; any other asset is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static readonly string[] s_textExtensions = { ".txt", ".plist", ".xml", ".json", ".bytes", ".csv" };

        /// <summary>The file under the data root's Resources folder for that asset path, or null.</summary>
        internal static string FindDataFile(string folder, string path, string[] extensions)
        {
            string baseName = Path.Combine(EngineLoop.DataRoot, folder, path.Replace('\\', '/'));
            return extensions.Select(e => baseName + e).FirstOrDefault(File.Exists);
        }

        public static Object Load(string path)
        {
            if (FindDataFile("Resources", path, s_textExtensions) != null) return Load(path, typeof(TextAsset));
            // an asset of a Fonts folder is a font; other art with no file stands as a prefab
            return Load(path, path.Contains("/Fonts/") ? typeof(Font) : typeof(GameObject));
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (s_loaded.TryGetValue(key, out Object cached) && cached) return cached;
            Object asset = Placeholder.Make("Resources", path, type);
            if (asset != null) s_loaded[key] = asset;
            return asset;
        }
        public static T[] LoadAll<T>(string path) where T : Object { T one = Load<T>(path); return one == null ? new T[0] : new[] { one }; }
        public static void UnloadAsset(Object asset) { }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>Makes the asset that an asset path stands for: a data file as a TextAsset, a view as a
    /// prefab, and a blank placeholder otherwise.</summary>
    public static class Placeholder
    {
        static readonly string[] s_textExtensions = { ".txt", ".plist", ".xml", ".json", ".bytes", ".csv" };
        /// <summary>Builds a prefab from a view file; set by whatever reads views.</summary>
        public static Func<string, GameObject> ViewReader = Views.Read;

        public static Object Make(string folder, string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset))
            {
                string file = Resources.FindDataFile(folder, path, s_textExtensions);
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = name };
            }
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                string view = Resources.FindDataFile(folder, path, new[] { ".view" });
                if (view != null && ViewReader != null) return ViewReader(view);
                return new GameObject(name, true) { m_blank = true };
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = (GameObject)Make(folder, path, typeof(GameObject));
                return prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
    }
}
