// Stand-in for Unity's Caching: the versions of the bundles that WWW.LoadFromCacheOrDownload has fetched,
// kept as an index file in the save folder so that they stay cached from one run to the next.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Caching
    {
        static string IndexFile { get { return Path.Combine(EngineLoop.SaveDir, "UnityCache", "index.txt"); } }

        public static bool ready { get { return true; } }

        public static bool IsVersionCached(string url, int version)
        {
            return Entries().Contains(Key(url, version));
        }

        /// <summary>Empties the cache; false if it could not be done.</summary>
        public static bool CleanCache()
        {
            try
            {
                if (File.Exists(IndexFile)) File.Delete(IndexFile);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }

        internal static void Add(string url, int version)
        {
            if (IsVersionCached(url, version)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(IndexFile));
            File.AppendAllLines(IndexFile, new[] { Key(url, version) });
        }

        static string Key(string url, int version) { return version + " " + url; }

        static HashSet<string> Entries()
        {
            return File.Exists(IndexFile) ? new HashSet<string>(File.ReadAllLines(IndexFile).Where(l => l.Length > 0)) : new HashSet<string>();
        }
    }
}
