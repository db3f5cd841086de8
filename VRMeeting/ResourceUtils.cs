/*
 * Thin wrappers that log the caller's reason first. One starts the engine's unload of unreferenced
 * assets and returns its operation for waiting; the other forces a full garbage collection.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Frees memory after big assets (models, pictures, avatars) are dropped: unloads the engine's unused assets or
    /// runs the garbage collector, logging who asked.
    /// </summary>
    public static class ResourceUtils
    {
        public static AsyncOperation UnloadUnusedAssets(string reason)
        {
            Debug.Log("[ResourceUtils][UnloadUnusedAssets] " + reason);
            return Resources.UnloadUnusedAssets();
        }

        public static void GCCollect(string reason)
        {
            Debug.Log("[ResourceUtils][GCCollect] " + reason);
            System.GC.Collect();
        }
    }
}
