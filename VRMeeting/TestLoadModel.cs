/*
 * Cycles through models from the file server as a loading test. Two seconds after Start it asks
 * the web service for the file list and keeps only Windows asset bundles and zip files. A Start
 * Test button appears once any are found. Loading publishes Open3DModelFileEvent; each
 * OpenFileCompleteEvent of a model type marks success and, two seconds later, loads the next file,
 * wrapping round. A list of one file stops after its first load. Errors only record their message
 * for the on-screen label.
 */
using CommonComponent;
using System.Collections.Generic;
using System.Runtime;
using TMPro;
using TriLib;
//using TriLib.AssimpInterop;
using UnityEngine;
using UnityEngine.Networking;
using VRMeeting;
using VRMeeting.Data;
using VRMeeting.Events;
using VRMeeting.Events.Gizmo3D;
using VRMeeting.Events.PDS;
using VRMeeting.Events.UI;
//using VRMeeting.Events.UI.FileOp;
//using VRMeeting.Logger;
using VRMeeting.Menu;
//using VRMeeting.Utility;

public class TestLoadModel : MonoBehaviour
{
    /// <summary>
    /// Starts empty rather than null so OnGUI can read Length before the list arrives.
    /// </summary>
    private FileOpUiEvents.SingleFileData[] modelFiles = new FileOpUiEvents.SingleFileData[0];

    /// <summary>
    /// Index used by LoadNextModel; the button always loads index 0 without resetting it, so the
    /// next step goes to currentModel + 1.
    /// </summary>
    private int currentModel;

    enum LoadingState
    {
        None,
        Loading,
        Success,
        Failed
    }

    private LoadingState loadingState;

    private string filename = string.Empty;

    private string errorMsg = string.Empty;

    // Start is called before the first frame update
    void Start()
    {
        // Invoke finds the method by name, so renaming RequestFileList stops the call without a
        // compile error.
        Invoke("RequestFileList", 2);
    }

    private void OnEnable()
    {
        EventBus.StartListeningEvent<OpenFileCompleteEvent>(OnOpenFileComplete);
        EventBus.StartListeningEvent<FileRequestErrorEvent>(OnFileRequestError);
    }

    private void OnDisable()
    {
        EventBus.StopListeningEvent<OpenFileCompleteEvent>(OnOpenFileComplete);
        EventBus.StopListeningEvent<FileRequestErrorEvent>(OnFileRequestError);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnGUI()
    {
        var s = "State: " + loadingState.ToString() + " " + filename;
        GUI.Label(new Rect(10, 10, 450, 30), s);
        GUI.Label(new Rect(10, 40, 450, 30), errorMsg);

        // The button appears only after the file list has delivered at least one kept file.
        if (modelFiles.Length > 0)
        {
            var offsetY = 80;
            if (GUI.Button(new Rect(10, offsetY, 150, 30), "Start Test"))
            {
                LoadModel(modelFiles[0]);
            }
        }
    }

    private void OnOpenFileComplete(OpenFileCompleteEvent theEvent)
    {

        // Any of these types counts as a finished model load; other types leave the state at
        // Loading and stop the cycle.
        if (FileType.AssetBundle == theEvent.fileType
            || FileType.Model_Fbx == theEvent.fileType
            || FileType.Model_Obj == theEvent.fileType
            || FileType.Model_glTF == theEvent.fileType
            )
        {
            loadingState = LoadingState.Success;
            Invoke("LoadNextModel", 2);
        }
    }

    private void OnFileRequestError(FileRequestErrorEvent theEvent)
    {
        loadingState = LoadingState.Failed;
        errorMsg = theEvent.msg;
        Debug.Log("FileRequestErrorEvent failed: " + theEvent.msg);
    }

    private void LoadNextModel()
    {
        // For example, with three files and currentModel 2, it becomes 3, and 3 % 3 wraps to 0.
        if (modelFiles.Length > 1)
        {
            currentModel++;
            currentModel %= modelFiles.Length;

            LoadModel(modelFiles[currentModel]);
        }
    }

    private void LoadModel(FileOpUiEvents.SingleFileData _fd)
    {
        errorMsg = string.Empty;
        loadingState = LoadingState.Loading;
        filename = _fd.name;

        // Names are compared in lower case, and both kinds publish the same event. Any other
        // extension sends nothing and leaves the state at Loading.
        if (_fd.name.ToLower().EndsWith(".ab"))
        {
            EventBus.TriggerEvent(new Open3DModelFileEvent(_fd.name, _fd.underFolder, _fd.blobData, Vector3.zero));
        }
        else if (_fd.name.ToLower().EndsWith(".zip"))
        {
            EventBus.TriggerEvent(new Open3DModelFileEvent(_fd.name, _fd.underFolder, _fd.blobData, Vector3.zero));
        }
    }

    private void RequestFileList()
    {
        Debug.Log("FileBrowserController::RequestFileList");
        FileAndTokenData data = new FileAndTokenData();
        // The token and the user's id are read from the data manager when the call runs, two
        // seconds after Start.
        data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
        data.filepath = "";
        data.viveportId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
        var webHelper = new VrMeetingWebServiceHelper();
        webHelper.GetFileListRequest(data, OnFileListComplete, OnRequestFileListError);
    }

    private void OnFileListComplete(FileOpUiEvents.ShowFileListEvent data)
    {
        //清除不是ASSETBUNDLE的檔案
        ParseAssetBundleBlobUrl(data.files);
        // The filter runs after the merge above, so a kept _windows.ab entry carries its own URLs
        // followed by its partner's. These suffix checks are case-sensitive, unlike those in
        // LoadModel.
        List<FileOpUiEvents.SingleFileData> tFileList = new List<FileOpUiEvents.SingleFileData>();
        foreach (FileOpUiEvents.SingleFileData sfd in data.files)
        {
            if (sfd.name.EndsWith("_windows.ab"))
            {
                tFileList.Add(sfd);
            }
            else if (sfd.name.EndsWith(".zip"))
            {
                tFileList.Add(sfd);
            }
        }
        modelFiles = tFileList.ToArray();
    }

    private void OnRequestFileListError(string str)
    {
        Debug.LogError("OnRequestFileListError:" + str);
    }

    /// <summary>
    /// For each .ab file with URLs, finds the entry with the other platform suffix and appends that
    /// entry's URL array to its own, in place. Any exception is logged instead of stopping the list
    /// handling.
    /// </summary>
    private void ParseAssetBundleBlobUrl(FileOpUiEvents.SingleFileData[] _allfiles)
    {
        try
        {
            for (int i = 0; i < _allfiles.Length; i++)
            {
                FileOpUiEvents.SingleFileData tSingleFileData = _allfiles[i];
                // GetExtension keeps case here, so only a lower-case .ab qualifies; null entries
                // and entries without URLs are passed over.
                if (tSingleFileData != null && System.IO.Path.GetExtension(tSingleFileData.name) == ".ab" && tSingleFileData.blobData != null && tSingleFileData.blobData.blobServiceURL != null)
                {
                    if (tSingleFileData.name.EndsWith("_windows.ab"))
                    {
                        string tGetName = tSingleFileData.name.Replace("_windows.ab", "_android.ab");
                        for (int j = 0; j < _allfiles.Length; j++)
                        {
                            FileOpUiEvents.SingleFileData jFile = _allfiles[j];
                            if (jFile.name == tGetName && jFile.blobData != null && jFile.blobData.blobServiceURL != null)
                            {
                                // For example, two own URLs and three from the partner give a
                                // length of 5. The first 2 are kept and the partner's fill slots 2
                                // to 4.
                                int tTempLength = tSingleFileData.blobData.blobServiceURL.Length;
                                System.Array.Resize(ref tSingleFileData.blobData.blobServiceURL, tTempLength + jFile.blobData.blobServiceURL.Length);
                                System.Array.Copy(jFile.blobData.blobServiceURL, 0, tSingleFileData.blobData.blobServiceURL, tTempLength, jFile.blobData.blobServiceURL.Length);
                            }
                        }
                    }
                    else if (tSingleFileData.name.EndsWith("_android.ab"))
                    {
                        string tGetName = tSingleFileData.name.Replace("_android.ab", "_windows.ab");
                        for (int j = 0; j < _allfiles.Length; j++)
                        {
                            FileOpUiEvents.SingleFileData jFile = _allfiles[j];
                            if (jFile.name == tGetName && jFile.blobData != null && jFile.blobData.blobServiceURL != null)
                            {
                                int tTempLength = tSingleFileData.blobData.blobServiceURL.Length;
                                System.Array.Resize(ref tSingleFileData.blobData.blobServiceURL, tTempLength + jFile.blobData.blobServiceURL.Length);
                                System.Array.Copy(jFile.blobData.blobServiceURL, 0, tSingleFileData.blobData.blobServiceURL, tTempLength, jFile.blobData.blobServiceURL.Length);
                            }
                        }
                    }
                }
            }
        }
        catch (System.Exception err)
        {
            Debug.LogError("[OnFileListComplete][Parse AssetBundle blob url] " + err);
        }
    }
}
