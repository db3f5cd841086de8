// Stand-in for UnityEngine.AssetBundle (Unity engine): a loaded bundle file. The stand-in cannot read Unity's bundle
// format: a bundle is its name and bytes, holds no assets (GetAllAssetNames is empty, LoadAsset gives null), and
// loading a missing file gives null as Unity does.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        private byte[] m_Data;

        private AssetBundle()
        {
        }

        public bool isStreamedSceneAssetBundle { get; private set; }

        internal static AssetBundle FromBytes(string bundleName, byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            var b = new AssetBundle();
            b.name = bundleName;
            b.m_Data = data;
            // Unity reads this from the bundle's contents; the stub goes by a .scene or .unity
            // name.
            b.isStreamedSceneAssetBundle = bundleName.EndsWith(".scene") || bundleName.EndsWith(".unity");
            lock (s_Loaded) s_Loaded.Add(b);
            return b;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return FromBytes(Path.GetFileName(path), File.ReadAllBytes(path));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            // Unity loads in the background; this stub loads at once, before returning the
            // request.
            request.Finish(LoadFromFile(path));
            return request;
        }

        public static AssetBundle[] GetAllLoadedAssetBundles()
        {
            lock (s_Loaded) return s_Loaded.ToArray();
        }

        public string[] GetAllAssetNames() { return new string[0]; }

        public Object LoadAsset(string name, System.Type type) { return null; }

        public T LoadAsset<T>(string name) where T : Object { return null; }

        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, System.Type type)
        {
            var request = new AssetBundleRequest();
            request.Finish(LoadAsset(name, type));
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Data = null;
            lock (s_Loaded) s_Loaded.Remove(this);
        }
    }
}
