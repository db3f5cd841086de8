// Stand-in for UnityEngine.Networking.UnityWebRequestAssetBundle (Unity engine): a GET whose body becomes an
// AssetBundle (kept in Caching when a version is named).
namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, hash, crc), null);
        }
    }
}
