// Stand-in for Unity 4's AssetBundle and AssetBundleRequest: a bundle's content is the data shipped in the
// game's data folder under Bundles/<bundle name>/ (data files as TextAssets, views as prefabs, <name>.asset
// as a serialized object given in JSON), and any other asset it is asked for is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly string[] s_textExtensions = { ".txt", ".plist", ".xml", ".json", ".bytes", ".csv" };
        static readonly string[] s_audioExtensions = { ".wav", ".ogg", ".mp3" };
        static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg" };

        readonly string m_bundleName;
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        AssetBundle(string bundleName)
        {
            m_bundleName = bundleName;
            name = bundleName;
        }

        /// <summary>The bundle of that name, as the data folder holds it (blank where it holds nothing).</summary>
        internal static AssetBundle Open(string bundleName) { return new AssetBundle(bundleName); }

        string Folder { get { return "Bundles/" + m_bundleName; } }
        string FolderPath { get { return Path.Combine(EngineLoop.DataRoot, "Bundles", m_bundleName); } }

        /// <summary>The main asset: the one named after the bundle.</summary>
        public Object mainAsset { get { return Load(m_bundleName); } }

        /// <summary>Whether the bundle's data holds an asset of that name.</summary>
        public bool Contains(string name) { return FilesFor(name).Any(); }

        /// <summary>The asset of that name, of the kind its data file gives (a blank one where there is none).</summary>
        public Object Load(string name) { return Load(name, null); }

        public Object Load(string name, Type type)
        {
            if (!IsAlive(this) || string.IsNullOrEmpty(name)) return null;
            string key = (type == null ? "" : type.FullName) + ":" + name;
            if (m_loaded.TryGetValue(key, out Object cached) && cached) return cached;
            Object asset = Make(name, type);
            if (asset != null) m_loaded[key] = asset;
            return asset;
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest(Load(name, type));
        }

        public Object[] LoadAll() { return LoadAll(null); }
        public Object[] LoadAll(Type type)
        {
            if (!Directory.Exists(FolderPath)) return new Object[0];
            return Directory.GetFiles(FolderPath, "*", SearchOption.AllDirectories)
                .Select(f => Path.ChangeExtension(Path.GetRelativePath(FolderPath, f), null).Replace('\\', '/'))
                .Distinct()
                .Select(n => Load(n, type))
                .Where(a => a != null && (type == null || type.IsInstanceOfType(a)))
                .ToArray();
        }

        /// <summary>Frees the bundle; with true, the assets loaded from it go too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in m_loaded.Values.ToList()) DestroyImmediate(asset);
            m_loaded.Clear();
            DestroyImmediate(this);
        }

        IEnumerable<string> FilesFor(string name)
        {
            string path = Path.Combine(FolderPath, name.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir)) return new string[0];
            string file = Path.GetFileName(path);
            return Directory.GetFiles(dir, file + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == file);
        }

        Object Make(string name, Type type)
        {
            string serialized = FilesFor(name).FirstOrDefault(f => f.EndsWith(".asset", StringComparison.Ordinal));
            if (serialized != null)
            {
                Object asset = ReadSerialized(serialized, name);
                if (asset != null && (type == null || type.IsInstanceOfType(asset))) return asset;
            }
            if (type == null) type = KindOf(name);
            return Placeholder.Make(Folder, name, type);
        }

        // The kind of an asset asked for by name alone: what its data file is, else what the bundle holds.
        Type KindOf(string name)
        {
            foreach (string file in FilesFor(name))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (s_textExtensions.Contains(ext)) return typeof(TextAsset);
                if (ext == ".view") return typeof(GameObject);
                if (s_audioExtensions.Contains(ext)) return typeof(AudioClip);
                if (s_imageExtensions.Contains(ext)) return typeof(Texture2D);
            }
            return m_bundleName.IndexOf("sound", StringComparison.OrdinalIgnoreCase) >= 0 ? typeof(AudioClip) : typeof(GameObject);
        }

        // A serialized asset: {"type": "<class name>", "<field>": value, ...}, its fields filled from the JSON.
        internal static Object ReadSerialized(string file, string name)
        {
            try
            {
                JsonObject json = JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
                Type type = json == null ? null : EngineLoop.FindType((string)json["type"]);
                if (type == null || !typeof(Object).IsAssignableFrom(type) || type.IsAbstract)
                {
                    Debug.LogError("Asset " + file + " names no asset class");
                    return null;
                }
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(name);
                var options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
                foreach (KeyValuePair<string, JsonNode> pair in json)
                {
                    if (pair.Key == "type") continue;
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    FieldInfo field = type.GetField(pair.Key, flags);
                    if (field != null) { field.SetValue(asset, pair.Value?.Deserialize(field.FieldType, options)); continue; }
                    PropertyInfo prop = type.GetProperty(pair.Key, flags);
                    if (prop != null && prop.CanWrite) prop.SetValue(asset, pair.Value?.Deserialize(prop.PropertyType, options));
                }
                return asset;
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is NotSupportedException || e is ArgumentException)
            {
                Debug.LogError("Asset " + file + " could not be read: " + e.Message);
                return null;
            }
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            isDone = true;
        }

        public Object asset { get; private set; }
    }
}
