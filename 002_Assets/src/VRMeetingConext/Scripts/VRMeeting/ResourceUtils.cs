using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Frees the assets no object uses any more, logging who asked for it.
    /// </summary>
    public static class ResourceUtils
    {
        public static AsyncOperation UnloadUnusedAssets(string caller)
        {
            Debug.Log("[ResourceUtils::UnloadUnusedAssets] " + caller);
            return Resources.UnloadUnusedAssets();
        }
    }
}
