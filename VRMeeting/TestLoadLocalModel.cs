/*
 * Loads a model file from a local folder at start as a loader test. Start copies the model to a
 * temp file with the same extension and hands that copy to the load routine. The routine
 * configures a TriLib AssetLoaderAsync and starts a loader thread, using the textured loader for
 * zip files. The completion callback checks the result, removes the thread from runThreads,
 * disposes the loader and forces a collection that also compacts the large object heap.
 */
using CommonComponent;
using System.Collections.Generic;
using System.Runtime;
using System.Threading;
using TMPro;
using TriLib;
// using TriLib.AssimpInterop;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VRMeeting;
using VRMeeting.Data;
using VRMeeting.Events;
using VRMeeting.Events.Gizmo3D;
using VRMeeting.Events.PDS;
using VRMeeting.Events.UI;
// using VRMeeting.Events.UI.FileOp;
// using VRMeeting.Events.UI.Keyboard;
// using VRMeeting.Logger;
using VRMeeting.Menu;
// using VRMeeting.Utility;

public partial class TestLoadLocalModel : MonoBehaviour
{
    string path = "D:/Assets/3DModel/";
    string modelname = "Monika.glb";

    private string tempname = "temp";

    private List<System.Threading.Thread> runThreads = new List<System.Threading.Thread>();

    // Start is called before the first frame update
    void Start()
    {
        // The extension is the text after the last dot; a model ending in .glb gives temp.glb in
        // the same folder. A name without a dot gives one element, so the whole name becomes the
        // extension.
        string[] tArray = modelname.Split('.');
        string tempfilename = path + tempname + "." + tArray[tArray.Length - 1];
        string modelfilename = path + modelname;
        if (System.IO.File.Exists(tempfilename))
        {
            System.IO.File.Delete(tempfilename);
        }
        // The earlier delete is needed because File.Copy without overwrite throws when the
        // destination already exists.
        System.IO.File.Copy(modelfilename, tempfilename);
        OnOriginalWrDownloadComplete(null, tempfilename);
    }


    // Update is called once per frame
    void Update()
    {


    }

    private void GCwithLOH()
    {
        // CompactOnce makes the next full collection also compact the large object heap, where
        // arrays of 85,000 bytes or more are kept. After that the setting returns to its default.
        GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
        System.GC.Collect();
    }

    private string PathProcess(string p_path)
    {
        // Normalises backslashes so the path and the file name taken from it use forward slashes
        // only.
        return p_path.Replace('\\', '/');
    }

    private void OnOriginalWrDownloadComplete(byte[] inData, string inLandingPath)
    {
        var workingPath = PathProcess(inLandingPath);
        var fileName = System.IO.Path.GetFileName(workingPath);
        Debug.Log("OnDownloadOriginalFileLadingComplete filepath: " + workingPath);
        // The callbacks capture this variable itself, so they see the thread assigned by the load
        // call rather than a copy of null.
        System.Threading.Thread runThread = null;
        using (var assetLoader = new AssetLoaderAsync())
        {
            var assetLoaderOptions = AssetLoaderOptions.CreateInstance();
            assetLoaderOptions.CombineMeshes = false;
            assetLoaderOptions.DontLoadCameras = true;
            assetLoaderOptions.DontLoadLights = true;
            assetLoaderOptions.AddAssetUnloader = true;
            assetLoaderOptions.DisableAlphaMaterials = true;
            assetLoaderOptions.ApplyDisplacementTexture = false;
            assetLoaderOptions.ApplyEmissionTexture = false;
            assetLoaderOptions.ApplyMetallicTexture = false;
            assetLoaderOptions.ApplySpecularTexture = false;
            assetLoaderOptions.ApplyOcclusionTexture = false;
            if (inData != null)
            {
                Debug.Log("TODO");
            }
            else if (TriLib.FileUtils.GetFileExtension(workingPath).ToLowerInvariant() == ".zip")
            {
                runThread = assetLoader.LoadFromFileWithTextures(workingPath, assetLoaderOptions, null,
                  (gameObject) =>
                  {
                      OnObjectLoadedHandle(gameObject, assetLoader, workingPath, fileName);
                      if (runThread != null)
                      {
                          runThreads.Remove(runThread);
                      }
                      assetLoader.Dispose();

                      GCwithLOH();
                  }, null, null, ErrorHandle);
            }
            else
            {
                runThread = assetLoader.LoadFromFile(workingPath, assetLoaderOptions, null,
                  (gameObject) =>
                  {
                      OnObjectLoadedHandle(gameObject, assetLoader, workingPath, fileName);
                      if (runThread != null)
                      {
                          runThreads.Remove(runThread);
                      }
                      assetLoader.Dispose();
                      GCwithLOH();
                  }, null, null, ErrorHandle);
            }
            // Only a started thread is tracked; the completion callback removes it again.
            if (runThread != null)
            {
                runThreads.Add(runThread);
            }
        }
    }

    private void OnObjectLoadedHandle(GameObject loadedGameObject, AssetLoaderAsync assetLoader, string workingPath, string fileName)
    {
        // The loader's shared error object stands for a failed load and is treated as no object at
        // all.
        if (loadedGameObject == AssetLoaderBase.errorObject)
        {
            loadedGameObject = null;
        }

        if (loadedGameObject != null)
        {
            // A loaded object without mesh data is destroyed and its loader released, followed by
            // the same heap compaction as a normal finish.
            if (assetLoader.MeshData == null || assetLoader.MeshData.Length == 0)
            {
                Debug.Log("[ModelViewingDevice][OnDownloadOriginalFileLadingComplete][NoMeshData]");
                Destroy(loadedGameObject);
                loadedGameObject = null;
                assetLoader.Dispose();
                GCwithLOH();
                return;
            }
        }
    }
}
