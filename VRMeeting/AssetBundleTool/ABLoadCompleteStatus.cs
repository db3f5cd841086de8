/*
 * A struct, so the callback gets a copy. Its default value (false, null, null, zero) is exactly
 * what a failed load reports.
 */
using UnityEngine;

namespace AssetBundleTool
{
    /// <summary>
    /// What AssetBundleHelper.LoadBundle hands back: whether the bundle's model was loaded, the model (the bundle's main
    /// object), its name and the polygon count of its meshes.
    /// </summary>
    public struct ABLoadCompleteStatus
    {
        public bool isSuccess;
        public GameObject assetGameObjectObject;
        public string assetBundleMainObjectName;
        public uint faceCount;
    }
}
