/*
 * Serializable description of the published scene bundles. The bundle manager compares the app
 * version with appMin to choose between the latest and previous version folders under root.
 */
using System;

namespace VRMeeting.sceneAssetBundle
{
    /// <summary>
    /// Where the room scenes' asset bundles are published: the root folder, the latest and the previous version
    /// folder, and the oldest app version (digits only) the latest bundles work with.
    /// </summary>
    [Serializable]
    public class SceneAssetDataInfo
    {
        public string appMin;
        public string root;
        public string LatestVersion;
        public string PrevVersion;
    }
}
