// Stand-in for Unity 4's WWW: a URL of the game's own servers is answered in-process by the game-server
// stand-in (stubs/GameServer), file:// reads the file, and any other address fails as if the device were
// offline (error set, text empty); no socket is opened. A request is done as soon as it is made, so a
// coroutine that yields it resumes on the next frame. A URL ending in .unity3d gives the asset bundle of
// that name (its content from the data folder's Bundles/<name>/).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly byte[] s_empty = new byte[0];

        readonly string m_url;
        byte[] m_bytes = s_empty;
        string m_error;
        Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
        string m_bundleName;
        AssetBundle m_bundle;
        Texture2D m_texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form == null ? null : form.data, form == null ? null : form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url ?? "";
            Fetch(postData == null ? "GET" : "POST", postData, headers ?? new Dictionary<string, string>());
        }

        WWW(string url, string bundleName)
        {
            m_url = url;
            m_bundleName = bundleName;
            m_responseHeaders["STATUS"] = "HTTP/1.1 200 OK";
        }

        public string url { get { return m_url; } }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return m_error; } }
        public byte[] bytes { get { return m_bytes; } }
        public string text { get { return m_error != null ? "" : Encoding.UTF8.GetString(m_bytes).TrimStart('\uFEFF'); } }
        public Dictionary<string, string> responseHeaders { get { return m_responseHeaders; } }

        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>The image received, as a texture (blank: no image is decoded); null if the request failed.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_error != null) return null;
                if (ReferenceEquals(m_texture, null))
                {
                    m_texture = new Texture2D(2, 2);
                    m_texture.LoadImage(m_bytes);
                    m_texture.name = Path.GetFileNameWithoutExtension(UrlPath(m_url));
                }
                return m_texture;
            }
        }

        /// <summary>The asset bundle received, or null if the request failed or fetched no bundle.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (m_error != null || m_bundleName == null) return null;
                if (ReferenceEquals(m_bundle, null)) m_bundle = AssetBundle.Open(m_bundleName);
                return m_bundle;
            }
        }

        /// <summary>Lets go of the texture made from the answer; a bundle already taken stays loaded, as in Unity.</summary>
        public void Dispose()
        {
            m_texture = null;
        }

        /// <summary>A bundle from the cache if that version is there, else fetched and then cached.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            string bundleName = BundleName(url);
            if (bundleName != null && Caching.IsVersionCached(url, version)) return new WWW(url, bundleName);
            var www = new WWW(url);
            if (www.m_error == null && www.m_bundleName == null) www.m_error = "The file at " + url + " is not an asset bundle";
            if (www.m_error == null) Caching.Add(url, version);
            return www;
        }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return "";
            byte[] raw = e.GetBytes(s);
            return Encoding.ASCII.GetString(WebUtility.UrlEncodeToBytes(raw, 0, raw.Length));
        }

        void Fetch(string method, byte[] body, Dictionary<string, string> headers)
        {
            if (m_url.Length == 0) { Fail("No URL given"); return; }
            if (m_url.StartsWith("file:", StringComparison.OrdinalIgnoreCase)) { ReadFile(); return; }
            string full = m_url.Contains("://") ? m_url : "http://" + m_url;
            if (!Uri.TryCreate(full, UriKind.Absolute, out Uri uri)) { Fail("Malformed URL: " + m_url); return; }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { Fail("Unsupported protocol: " + uri.Scheme); return; }
            if (!GameServer.Backend.Serves(uri.Host)) { Fail("Could not resolve host: " + uri.Host + " (the device is offline)"); return; }
            if (GameServer.Backend.Offline) { Fail("Could not connect to " + uri.Host + " (the game's server is offline)"); return; }

            GameServer.ServerResponse response = GameServer.Backend.Handle(method, uri, body ?? s_empty, headers);
            m_bytes = response.Body ?? s_empty;
            m_responseHeaders["STATUS"] = "HTTP/1.1 " + response.Status + " " + response.Reason;
            m_responseHeaders["CONTENT-TYPE"] = response.ContentType;
            m_responseHeaders["CONTENT-LENGTH"] = m_bytes.Length.ToString();
            if (response.Status >= 400) m_error = response.Status + " " + response.Reason;
            else m_bundleName = BundleName(m_url);
        }

        // file:// reads the file; a bundle (.unity3d) shipped with the game stands for its data folder.
        void ReadFile()
        {
            string path;
            try { path = new Uri(m_url).LocalPath; }
            catch (UriFormatException) { Fail("Malformed URL: " + m_url); return; }
            string bundleName = BundleName(m_url);
            if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
            else if (bundleName == null) { Fail("Couldn't open file " + path); return; }
            m_bundleName = bundleName;
            m_responseHeaders["STATUS"] = "HTTP/1.1 200 OK";
        }

        void Fail(string message)
        {
            m_error = message;
            m_bytes = s_empty;
        }

        static string UrlPath(string url)
        {
            string path = url ?? "";
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0) path = path.Substring(0, cut);
            return path;
        }

        static string BundleName(string url)
        {
            string path = UrlPath(url);
            if (!path.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase)) return null;
            return Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(path.Replace('\\', '/').Substring(path.Replace('\\', '/').LastIndexOf('/') + 1)));
        }
    }
}
