// Stand-in for UnityEngine.Caching (Unity engine): the asset bundle cache, as a table of bundle name -> cached
// versions and their bytes (filled by UnityWebRequestAssetBundle downloads that name a version), kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        private static readonly Dictionary<string, List<Hash128>> s_Versions = new Dictionary<string, List<Hash128>>();
        private static readonly Dictionary<string, byte[]> s_Bytes = new Dictionary<string, byte[]>();

        public static bool ready { get { return true; } }

        internal static void Add(string url, Hash128 hash, byte[] bytes)
        {
            string bundleName = BundleName(url);
            lock (s_Versions)
            {
                List<Hash128> list;
                if (!s_Versions.TryGetValue(bundleName, out list)) s_Versions[bundleName] = list = new List<Hash128>();
                if (!list.Contains(hash)) list.Add(hash);
                s_Bytes[bundleName + "/" + hash] = bytes;
            }
        }

        /// <summary>The cached bytes of a bundle version, or null.</summary>
        internal static byte[] Get(string url, Hash128 hash)
        {
            string bundleName = BundleName(url);
            lock (s_Versions)
            {
                List<Hash128> list;
                byte[] bytes;
                if (s_Versions.TryGetValue(bundleName, out list) && list.Contains(hash) && s_Bytes.TryGetValue(bundleName + "/" + hash, out bytes)) return bytes;
            }
            return null;
        }

        /// <summary>The bundle name of a URL, path or name (its last part, without a query or extension).</summary>
        internal static string BundleName(string urlOrName)
        {
            string s = urlOrName ?? "";
            int q = s.IndexOf('?');
            if (q >= 0) s = s.Substring(0, q);
            int slash = s.LastIndexOfAny(new[] { '/', '\\' });
            if (slash >= 0) s = s.Substring(slash + 1);
            int dot = s.LastIndexOf('.');
            return dot > 0 ? s.Substring(0, dot) : s;
        }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            lock (s_Versions)
            {
                List<Hash128> list;
                return s_Versions.TryGetValue(BundleName(url), out list) && list.Contains(hash);
            }
        }

        public static void GetCachedVersions(string assetBundleName, List<Hash128> outCachedVersions)
        {
            outCachedVersions.Clear();
            lock (s_Versions)
            {
                List<Hash128> list;
                if (s_Versions.TryGetValue(BundleName(assetBundleName), out list)) outCachedVersions.AddRange(list);
            }
        }

        public static bool ClearAllCachedVersions(string assetBundleName)
        {
            // Unity deletes the cached bundle data. This stub drops only the version list and
            // leaves the bytes in s_Bytes, but Get checks the list first, so it no longer returns
            // them.
            lock (s_Versions) return s_Versions.Remove(BundleName(assetBundleName));
        }

        public static bool ClearOtherCachedVersions(string assetBundleName, Hash128 hash)
        {
            lock (s_Versions)
            {
                List<Hash128> list;
                if (!s_Versions.TryGetValue(BundleName(assetBundleName), out list)) return false;
                list.RemoveAll(h => h != hash);
                return true;
            }
        }
    }
}
