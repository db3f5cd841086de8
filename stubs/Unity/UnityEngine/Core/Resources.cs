// Stand-in for UnityEngine.Resources (Unity engine): assets by path. Looks first in a registry the start or a test
// fills (Register(path, asset); a GameObject registered becomes a prefab asset: never active, copied by Instantiate),
// then in the folder Application.dataPath/Resources: text files (.txt .json .bytes .xml .csv ...) load as TextAsset,
// .png/.jpg as Texture2D. The same path gives the same object until UnloadAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        private static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg" };

        private static string Key(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        /// <summary>Puts an asset at a Resources path (a GameObject becomes a prefab asset).</summary>
        public static void Register(string path, Object asset)
        {
            if (asset is GameObject go && go.transform.parent == null && !go.isAsset)
            {
                if (go.activeInHierarchy) UnityHost.OnActiveInHierarchyChanged(go, false);
                go.isAsset = true;
            }
            registry[Key(path)] = asset;
        }

        internal static void ClearRegistry()
        {
            registry.Clear();
            loaded.Clear();
        }

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            if (registry.TryGetValue(key, out Object r) && r && systemTypeInstance.IsInstanceOfType(r)) return r;
            // Files are cached per path and per type, so loading one file as TextAsset and again
            // as Object gives two separate objects, where Unity returns the one asset.
            if (loaded.TryGetValue(key + "|" + systemTypeInstance.FullName, out Object c) && c) return c;
            Object asset = LoadFile(key, systemTypeInstance);
            if (asset != null) loaded[key + "|" + systemTypeInstance.FullName] = asset;
            return asset;
        }

        private static Object LoadFile(string key, Type type)
        {
            // This reads raw files from disk, while Unity loads only assets imported into a
            // Resources folder.
            string folder = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(key) ?? "");
            if (!Directory.Exists(folder)) return null;
            string baseName = Path.GetFileName(key);
            foreach (string file in Directory.GetFiles(folder).Where(f => Path.GetFileNameWithoutExtension(f) == baseName && !f.EndsWith(".meta")))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ImageExtensions.Contains(ext))
                {
                    if (!type.IsAssignableFrom(typeof(Texture2D))) continue;
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    tex.name = baseName;
                    return tex;
                }
                if (type.IsAssignableFrom(typeof(TextAsset)))
                {
                    return new TextAsset(File.ReadAllBytes(file)) { name = baseName };
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest();
            UnityHost.When(() => true, () =>
            {
                request.loaded = Load(path, type);
                request.Complete();
            });
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string k in loaded.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) loaded.Remove(k);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // This frees nothing and is already done when returned, while Unity's unload runs
            // asynchronously and completes on a later frame.
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
