using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Frees memory after big assets (pictures, pages, models) are dropped; the reason is logged with the call.
    /// </summary>
    public static class ResourceUtils
    {
        public static void GCCollect(string inReason)
        {
            Debug.Log("[ResourceUtils][GCCollect] " + inReason);
            System.GC.Collect();
        }

        public static void UnloadUnusedAssets(string inReason)
        {
            Debug.Log("[ResourceUtils][UnloadUnusedAssets] " + inReason);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
    }
}
