// Stand-in for UnityEngine.Networking.DownloadHandlerAssetBundle (Unity engine): makes an AssetBundle of the body;
// a request naming a version (hash) puts the bundle in Caching, and a cached version is served from there.
namespace UnityEngine.Networking
{
    public class DownloadHandlerAssetBundle : DownloadHandlerBuffer
    {
        private readonly string m_Url;
        private readonly Hash128 m_Hash;
        private AssetBundle m_Bundle;
        private byte[] m_Cached;

        /// <summary>
        /// The crc argument is ignored, so no CRC check is made, whereas Unity fails the download
        /// when a nonzero crc does not match.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, Hash128 hash, uint crc)
        {
            m_Url = url;
            m_Hash = hash;
        }

        /// <summary>The cached bytes of this version, when Caching holds it (the request then needs no download).</summary>
        internal byte[] CachedBytes()
        {
            if (!m_Hash.isValid) return null;
            m_Cached = Caching.Get(m_Url, m_Hash);
            return m_Cached;
        }

        protected override byte[] GetData()
        {
            // This returns the bytes, whereas Unity throws NotSupportedException for an asset
            // bundle's raw data.
            return m_Cached ?? base.GetData();
        }

        internal override void Finish(bool success, string failure)
        {
            if (success && m_Hash.isValid && m_Cached == null) Caching.Add(m_Url, m_Hash, base.GetData());
            base.Finish(success, failure);
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null && isDone && error == null) m_Bundle = AssetBundle.FromBytes(Caching.BundleName(m_Url), GetData());
                return m_Bundle;
            }
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            var handler = www.downloadHandler as DownloadHandlerAssetBundle;
            return handler != null ? handler.assetBundle : null;
        }
    }
}
