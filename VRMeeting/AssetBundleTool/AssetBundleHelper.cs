/*
 * Loads synchronously and calls back before returning. It opens the file, takes the named
 * GameObject or else the bundle's first asset, counts the triangles of that asset's meshes, and
 * unloads the bundle while keeping the objects loaded from it. underFolder appears only in the
 * error log.
 */
using System;
using UnityEngine;

namespace AssetBundleTool
{
    /// <summary>
    /// Loads the model an asset bundle file holds (the object named objectName) and calls back with it and its
    /// polygon count. The bundle is unloaded again (the model keeps its assets).
    /// </summary>
    public class AssetBundleHelper : MonoBehaviour
    {
        public void LoadBundle(string bundlePath, string underFolder, string objectName, Action<ABLoadCompleteStatus> onComplete)
        {
            ABLoadCompleteStatus status = new ABLoadCompleteStatus();
            AssetBundle bundle = AssetBundle.LoadFromFile(bundlePath);
            if (null != bundle)
            {
                GameObject model = bundle.LoadAsset<GameObject>(objectName);
                if (null == model)
                {
                    // Used when objectName is not found: the bundle's first asset name. If that
                    // asset is not a GameObject, model stays null and the load fails.
                    string[] names = bundle.GetAllAssetNames();
                    if (names.Length > 0)
                    {
                        model = bundle.LoadAsset<GameObject>(names[0]);
                    }
                }
                if (null != model)
                {
                    status.isSuccess = true;
                    status.assetGameObjectObject = model;
                    status.assetBundleMainObjectName = model.name;
                    foreach (MeshFilter filter in model.GetComponentsInChildren<MeshFilter>(true))
                    {
                        if (null != filter.sharedMesh)
                        {
                            // Triangle indices divided by three, counting inactive children too.
                            // For example, meshes with 36 and 12 indices give 12 + 4 = 16 faces.
                            status.faceCount += (uint)(filter.sharedMesh.triangles.Length / 3);
                        }
                    }
                }
                else
                {
                    Debug.LogError("[AssetBundleHelper][LoadBundle] no model " + objectName + " in " + bundlePath + " (" + underFolder + ")");
                }
                // false keeps the loaded model with its meshes and materials; only the bundle
                // itself is released.
                bundle.Unload(false);
            }
            // Runs in every case, even when the file did not open, so check isSuccess before using
            // the model.
            onComplete(status);
        }
    }
}
