/*
 * Downloads and loads room scenes packed as Unity asset bundles, driven by event-bus messages. The
 * first agenda event starts a chain of callbacks. The bundle list is read from a local JSON file
 * or, if none, from a web-service descriptor that picks a version folder. The common resource
 * bundle is then sized and downloaded, and every scene bundle not in the cache is sized with a
 * HEAD request. Missing scenes download one at a time in agenda priority order, with progress and
 * error events for the UI. Callers later query the cache, wait for a scene, and load bundles
 * through LoadScene.
 */
using CommonComponent;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using VRMeeting.Events;
using VRMeeting.Events.UI;

namespace VRMeeting.sceneAssetBundle
{
    public class VRMeetingScenesAssetBundleManager : MonoBehaviour
    {
        /// <summary>
        /// Base name of the bundle-list JSON, used for both the local streaming-assets file and the
        /// per-version server file.
        /// </summary>
        private string infoTitleName = "SceneAssetBundleInfo";
        
        private static VRMeetingScenesAssetBundleManager sceneAssetBundleManager;
        /// <summary>
        /// Parallel per-bundle arrays of name, URL, hash, CRC and size, built by SetBundleData;
        /// null until a list has been parsed.
        /// </summary>
        private SceneAssetBundleInfo assetBundleInfo;
        /// <summary>
        /// Set on the first agenda event so the bundle list is fetched once. Later agenda events
        /// only re-sort priorities and refresh the UI.
        /// </summary>
        private bool startDownloadInfo = false;
        private bool isDownloadingRes = false;
        private bool isDownloadingScene = false;
        private bool isChangingAgenda = false;
        /// <summary>
        /// Set by DownloadFinish. Afterwards agenda events go straight to telling the UI there is
        /// nothing pending.
        /// </summary>
        private bool isDownloadDone = false;
        private bool isDownloadError = false;
        /// <summary>
        /// Byte size of the common resource bundle from its size lookup; the divisor for its
        /// progress and stall checks.
        /// </summary>
        private float bundleResSize;
        /// <summary>
        /// Index of the bundle being checked by AddReadyDownloadScene. It is incremented before
        /// use, so the scene scan begins at assetName[1].
        /// </summary>
        private int nBundleSceneCount = 0;
        /// <summary>
        /// Lower-case scene names in download order: rooms with a non-Normal agenda status first,
        /// then Normal ones.
        /// </summary>
        private List<string> listPriorityScene = new List<string>();
        /// <summary>
        /// Scenes still to download, with their byte size. The head entry is the one in progress.
        /// Each starts at 1,000,000 until its HEAD answer arrives.
        /// </summary>
        private List<KeyValuePair<string, float>> listReadyDownloadScene = new List<KeyValuePair<string, float>>();
        /// <summary>
        /// Scenes whose size lookup or download failed; they are reported together as one error
        /// when the run finishes.
        /// </summary>
        private List<string> listDownloadFailScene = new List<string>();

        /// <summary>
        /// Handle of the running DownloadAssetBundle coroutine, so StopDownload and cancel can stop
        /// it.
        /// </summary>
        private Coroutine downloadCoroutine;
        /// <summary>
        /// The bundle request in flight, shared with Update's stall check and
        /// ResDownloadingProgress; null between downloads.
        /// </summary>
        private UnityWebRequest downloadRequest;

        /// <summary>
        /// Seconds between stall checks: if the resource download's whole-percent progress has not
        /// changed over 15 s, it is treated as a network error.
        /// </summary>
        private readonly float fTimeout = 15f;
        /// <summary>
        /// Set by LoadScene. The next load event consumes it to fix shaders; an event without it
        /// unloads the held bundles.
        /// </summary>
        private bool goIntoScene;
        private bool isLoadSceneDone = false;
        private bool isLoadSceneFail = false;
        /// <summary>
        /// Turns on the stall timer in Update. It is set by the resource download loop and cleared
        /// when any download ends or stalls.
        /// </summary>
        private bool checkingDownload = false;
        private bool checkDownloadProgress = false;
        private int tempDownloadProgress = 0;
        private float countTimeput = 0;
        /// <summary>
        /// Bundles kept loaded after LoadScene so the scene can use them. They are released by the
        /// next load event that is not a go-into-scene one, or by a LoadScene that reloads the same
        /// kind.
        /// </summary>
        private AssetBundle tempAssetRes;
        private AssetBundle tempAssetScene;
        /// <summary>
        /// Whether the current LoadAsset is for the common resources or the scene. LoadAsset reads
        /// this field rather than a parameter.
        /// </summary>
        private bool bLoadCommonRes;
        /// <summary>
        /// Consecutive LoadAsset failures; past 5, isLoadSceneFail is set instead of retrying.
        /// </summary>
        private int loadSceneFailCount = 0;

        /// <summary>
        /// DownloadError maps these to three UI strings: decompression, network, and everything
        /// else.
        /// </summary>
        private enum DownloadErrorType
        {
            None,
            DidntDownloadCompleted,
            GetDownloadInfoFail,
            GetCommonAssetFail,
            GetSceneAssetFail,
            CrcDismatch,
            DecompressionError,
            NetworkError
        }

        public static VRMeetingScenesAssetBundleManager instance
        {
            get
            {
                // Returns the stored reference when set, otherwise searches the scene with
                // FindObjectOfType on every access.
                return sceneAssetBundleManager ?? FindObjectOfType(typeof(VRMeetingScenesAssetBundleManager)) as VRMeetingScenesAssetBundleManager;
            }
        }

        public bool IsDownloadingRes
        {
            get { return isDownloadingRes; }
        }

        public float ResDownloadingProgress
        {
            get
            {
                // Defined only for the common resource download with a known size. Scene downloads
                // report 0 here and send their progress through events.
                if (isDownloadingRes && downloadRequest != null && !downloadRequest.isDone && bundleResSize != 0)
                {
                    return (float)downloadRequest.downloadedBytes / bundleResSize;
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool IsGoIntoScene
        {
            get { return goIntoScene; }
        }
        
        /// <summary>
        /// Set true by LoadAsset once the scene bundle is loaded; LoadScene clears it, so callers
        /// poll it after each LoadScene.
        /// </summary>
        public  bool  IsLoadSceneDone
        {
            get { return isLoadSceneDone; }
        }

        public bool IsLoadSceneFail
        {
            get { return isLoadSceneFail; }
        }

        /// <summary>
        /// Set only in OnEnable. While false, agenda events answer with an empty list and the
        /// Check* methods report everything as downloaded.
        /// </summary>
        private bool FunctionOn = false;
        private string localAssetInfoURL = "";
        private string serverAssetInfoURL = "";
        /// <summary>
        /// True when the bundle list came from the local file. Then bundle URLs point into
        /// streaming assets and sizes come from the list instead of HEAD requests.
        /// </summary>
        private bool LocalTest = false;

        private void OnEnable()
        {
            Debug.Log("[VRMeetingScenesAssetBundleManager]:[OnEnable]:[Function On]");
            FunctionOn = true;
            
            // A local bundle list, when present, takes precedence over the server (see
            // LoadLocalAssetInfoCallback).
            localAssetInfoURL = Application.streamingAssetsPath + "/Scenes/" + infoTitleName + ".json";

            EventBus.StartListeningEvent<SceneAssetBundleDownloadEvent>(OnUpdateAgendaList);
            EventBus.StartListeningEvent<AssetBundleCancelDownloadEvent>(OnCancelDownload);
            EventBus.StartListeningEvent<AssetBundleConfirmDownloadEvent>(OnDownloadAgain);
            EventBus.StartListeningEvent<SceneAssetBundleLoadEvent>(OnAssetbundleSceneLoad);
        }

        private void OnDisable()
        {
            // Unsubscribes the same handlers, so a disabled manager receives no events; FunctionOn
            // stays true.
            EventBus.StopListeningEvent<SceneAssetBundleDownloadEvent>(OnUpdateAgendaList);
            EventBus.StopListeningEvent<AssetBundleCancelDownloadEvent>(OnCancelDownload);
            EventBus.StopListeningEvent<AssetBundleConfirmDownloadEvent>(OnDownloadAgain);
            EventBus.StopListeningEvent<SceneAssetBundleLoadEvent>(OnAssetbundleSceneLoad);
        }

        void Update()
        {
            if (checkingDownload)
            {
                // Stall check: every fTimeout seconds the whole-percent progress is compared with
                // the last sample. Example: 42% at two checks in a row means no progress in 15 s
                // and ends in NetworkError.
                countTimeput += Time.deltaTime;
                if (countTimeput >= fTimeout)
                {
                    countTimeput = 0;
                    // Dividing by bundleResSize is right here because checkingDownload is only set
                    // while the resource bundle downloads.
                    int temp = (int)(((float)downloadRequest.downloadedBytes / bundleResSize) * 100);

                    if (tempDownloadProgress == temp)
                    {
                        checkingDownload = false;
                        tempDownloadProgress = 0;

                        DownloadError(DownloadErrorType.NetworkError);
                    }
                    else
                    {
                        tempDownloadProgress = temp;
                        Debug.Log("[VRMeetingScenesAssetBundleManager]: checking download timeout : temp progress : " + tempDownloadProgress.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Always tries the local list first; its callback falls back to the web service.
        /// </summary>
        private void DownloadAssetBundleInfo()
        {
            StartCoroutine(DownloadAssetInfo(localAssetInfoURL, LoadLocalAssetInfoCallback));
        }

        private IEnumerator DownloadAssetInfo(string sURL, Action<string> callback)
        {
            // The local path is read synchronously from disk, and any other URL is fetched with a
            // GET. Both report failure as an empty string.
            if (sURL == localAssetInfoURL)
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadAssetInfo]:[Standalone]:[From Local]");
                if (System.IO.File.Exists(sURL))
                {
                    string sJson = System.IO.File.ReadAllText(sURL);
                    callback(sJson);
                }
                else
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadAssetInfo]:[Standalone]:[File not in Local]");
                    callback("");
                }
            }
            else
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadAssetInfo]: " + sURL);
                using (UnityWebRequest uwr = UnityWebRequest.Get(sURL))
                {
                    yield return uwr.SendWebRequest();
                    // Either error flag yields an empty string, which the callbacks treat as no
                    // data.
                    if (uwr.isNetworkError || uwr.isHttpError)
                    {
                        callback("");
                        yield break;
                    }
                    else
                    {
                        string sJson = uwr.downloadHandler.text;
                        callback(sJson);
                    }
                }
            }
        }

        const string serverAssetPath = "https://assets.example/static-misc/vsync/";
        private void LoadLocalAssetInfoCallback(string sJson)
        {
            // No local list: the descriptor is requested from the web service, and the chain
            // continues in RequestAssetBundleInfoCallback.
            if (sJson == null || sJson == "")
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[Download Local Asset Info Callback]:[No Local Data]:[Request From Server]");

                var assetbundleHelper = new WebServiceSceneAssetBundleHelper();
                assetbundleHelper.GetAssetBundleInfo(RequestAssetBundleInfoCallback);
            }
            else
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadLocalAssetInfoCallback]:[Have Local Data]");
                // Set before SetBundleData so bundle URLs are built as local file paths.
                LocalTest = true;
                SetBundleData(sJson);
                GetResourceSize();
            }
        }
        SceneAssetDataInfo tempAssetInfo;
        private void RequestAssetBundleInfoCallback(SceneAssetDataInfo sceneAssetDataInfo)
        {
            // All four descriptor fields are required; any empty one ends the run with
            // GetDownloadInfoFail.
            if (string.IsNullOrEmpty(sceneAssetDataInfo.appMin) || string.IsNullOrEmpty(sceneAssetDataInfo.root)
               || string.IsNullOrEmpty(sceneAssetDataInfo.LatestVersion) || string.IsNullOrEmpty(sceneAssetDataInfo.PrevVersion))
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[RequestAssetBundleInfoCallback]:[Error]");
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[RequestAssetBundleInfoCallback]:[appMin]: " + sceneAssetDataInfo.appMin);
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[RequestAssetBundleInfoCallback]:[rootFolder]: " + sceneAssetDataInfo.root);
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[RequestAssetBundleInfoCallback]:[LatestVersion]: " + sceneAssetDataInfo.LatestVersion);
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[RequestAssetBundleInfoCallback]:[PrevVersion]: " + sceneAssetDataInfo.PrevVersion);

                DownloadError(DownloadErrorType.GetDownloadInfoFail);
            }
            else
            {
                // Kept so SetAssetInfoFullURL and the retry in DownloadAssetInfoCallback can reach
                // root and both versions.
                tempAssetInfo = sceneAssetDataInfo;
                string fVersion = "";
                string appVersion = Version.GetFullVersion();
                // A full version that contains the build number always takes the latest folder.
                // Otherwise the dots are stripped and the digits compared numerically with appMin.
                // Example: "1.2.3" becomes 123, which picks LatestVersion for appMin 120 and
                // PrevVersion for 130.
                if (appVersion.Contains(BuildNumber.BUILD_NUMBER))
                {
                    fVersion = sceneAssetDataInfo.LatestVersion;
                }
                else
                {
                    appVersion = appVersion.Replace(".", "");
                    if (uint.Parse(appVersion) >= uint.Parse(sceneAssetDataInfo.appMin))
                    {
                        fVersion = sceneAssetDataInfo.LatestVersion;
                    }
                    else
                    {
                        fVersion = sceneAssetDataInfo.PrevVersion;
                    }
                }
                SetAssetInfoFullURL(fVersion);
                // The per-version bundle list sits in the version folder under the same base name.
                string sURL = serverAssetInfoURL + infoTitleName + ".json";
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[RequestAssetBundleInfoCallback]:[Info URL]: " + sURL);

                StartCoroutine(DownloadAssetInfo(sURL, DownloadAssetInfoCallback));
            }
        }

        private void SetAssetInfoFullURL(string verPath)
        {
            if (tempAssetInfo == null)
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[GetAssetInfoFullURL]:[Error]");
                return;
            }
            // Shape: server path + root + "/" + version + "/windows64/". SetBundleData later
            // appends bundle file names to it.
            serverAssetInfoURL = serverAssetPath + tempAssetInfo.root + "/" + verPath;
            serverAssetInfoURL += "/windows64/";
        }

        private void DownloadAssetInfoCallback(string sJson)
        {
            // A server result always means server URLs, even after the local attempt.
            LocalTest = false;
            if (sJson == null || sJson == "")
            {
                // If the latest version's list is missing, the request is repeated once with the
                // previous version. A failure there ends the run with GetDownloadInfoFail.
                if (serverAssetInfoURL.Contains(tempAssetInfo.LatestVersion))
                {
                    SetAssetInfoFullURL(tempAssetInfo.PrevVersion);
                    string sURL = serverAssetInfoURL + infoTitleName + ".json";
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadAssetInfoCallback]:[Replace Info URL]: " + sURL);
                    StartCoroutine(DownloadAssetInfo(sURL, DownloadAssetInfoCallback));
                }
                else {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadAssetInfoCallback]:[Error]");
                    DownloadError(DownloadErrorType.GetDownloadInfoFail);
                }
            }
            else
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadAssetInfoCallback]:[Success]:[SetBundleData]");
                SetBundleData(sJson);
                GetResourceSize();
            }
        }

        private void SetBundleData(string sJson)
        {
            // Each entry's fields are copied to the same index in every array, so lookups by name,
            // URL, hash, CRC and size share one position.
            BundleData[] assetBundleDatas = JsonHelper.FromJson<BundleData>(sJson);
            if (assetBundleDatas == null || assetBundleDatas.Length == 0)
            {
                DownloadError(DownloadErrorType.GetDownloadInfoFail);
            }
            else
            {
                assetBundleInfo = new SceneAssetBundleInfo();
                assetBundleInfo.url = new string[assetBundleDatas.Length];
                assetBundleInfo.assetName = new string[assetBundleDatas.Length];
                assetBundleInfo.assetHash = new string[assetBundleDatas.Length];
                assetBundleInfo.assetCrc = new string[assetBundleDatas.Length];
                assetBundleInfo.assetSize = new string[assetBundleDatas.Length];

                for (int i = 0; i < assetBundleDatas.Length; i++)
                {
                    assetBundleInfo.assetName[i] = assetBundleDatas[i].AssetBundleName;
                    assetBundleInfo.assetHash[i] = assetBundleDatas[i].Hash;
                    assetBundleInfo.assetCrc[i] = assetBundleDatas[i].Crc;
                    assetBundleInfo.assetSize[i] = assetBundleDatas[i].Size;

                    if (!LocalTest)
                    {
                        assetBundleInfo.url[i] = serverAssetInfoURL + assetBundleInfo.assetName[i] + ".scene";
                    }
                    else
                    {
                        assetBundleInfo.url[i] = Application.streamingAssetsPath + "/Scenes/" + assetBundleInfo.assetName[i] + ".scene";
                        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
                        {
                            assetBundleInfo.url[i] = "file://" + assetBundleInfo.url[i];
                        }
                    }
                }
            }
        }

        private void OnUpdateAgendaList(SceneAssetBundleDownloadEvent eventArg)
        {
            // With the feature off or the run already done, the UI is told nothing is pending and
            // resume is enabled.
            if (!FunctionOn || isDownloadDone)
            {
                EventBus.TriggerEvent<AssetBundleAgendaProcessEvent>(new AssetBundleAgendaProcessEvent(null));
                EventBus.TriggerEvent<AssetBundleResumeBtnEvent>(new AssetBundleResumeBtnEvent());
                return;
            }

            Debug.Log("[VRMeetingScenesAssetBundleManager]:[OnUpdateAgendaList]");
            if (eventArg != null && eventArg.roomInfoList != null)
            {
                if (VRMeetingSceneManager.instance != null)
                {
                    /// update priority - download scene sorting
                    Debug.Log("[VRMeetingScenesAssetBundleManager]: Update priority");
                    // Rebuilds the priority list: non-Normal rooms first, then Normal ones, each
                    // scene once and lower-cased. Example: rooms [A Normal, B non-Normal, A
                    // non-Normal] give [b, a].
                    listPriorityScene.Clear();
                    List<string> ListNormalScenes = new List<string>();
                    for (int i = 0; i < eventArg.roomInfoList.Count; i++)
                    {
                        String sSceneName = VRMeetingSceneManager.instance.GetNameOfScene(VRMeetingScene.RoomScene, eventArg.roomInfoList[i].customScene);
                        if (eventArg.roomInfoList[i].agendaRoomStatus != VRMeetingAgendaSummary.RoomStatus.Normal)
                        {
                            if (!listPriorityScene.Contains(sSceneName.ToLower()))
                            {
                                listPriorityScene.Add(sSceneName.ToLower());
                            }
                        }
                        else
                        {
                            if (!ListNormalScenes.Contains(sSceneName.ToLower()))
                            {
                                ListNormalScenes.Add(sSceneName.ToLower());
                            }
                        }
                    }
                    for (int j = 0; j < ListNormalScenes.Count; j++)
                    {
                        if (!listPriorityScene.Contains(ListNormalScenes[j]))
                        {
                            listPriorityScene.Add(ListNormalScenes[j]);
                        }
                    }
                    // Flags the change so the next finished scene download re-sorts the queue.
                    isChangingAgenda = true;
                }
            }

            // The first agenda event starts the whole chain. Later ones only refresh the UI for
            // whichever phase is running.
            if (!startDownloadInfo)
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]: Start download assetbundle info");
                startDownloadInfo = true;
                DownloadAssetBundleInfo();
            }
            else
            {
                if (isDownloadingRes)
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]: Downloading resources");
                    EventBus.TriggerEvent<AssetBundleShowResDownloadEvent>(new AssetBundleShowResDownloadEvent(true));
                }
                else if (isDownloadingScene && !isDownloadDone)
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]: Downloading asset scenes");
                    EventBus.TriggerEvent<AssetBundleResumeBtnEvent>(new AssetBundleResumeBtnEvent());

                    // Sends the remaining queue as scene keys so the UI can list the pending
                    // rooms.
                    string[] ReadyDownloadArray = new string[listReadyDownloadScene.Count];
                    for (int i = 0; i < listReadyDownloadScene.Count; i++)
                    {
                        ReadyDownloadArray[i] = VRMeetingSceneManager.instance.GetKeyOfScene(listReadyDownloadScene[i].Key);
                    }
                    EventBus.TriggerEvent<AssetBundleAgendaProcessEvent>(new AssetBundleAgendaProcessEvent(ReadyDownloadArray));
                }
            }
        }

        private void GetResourceSize()
        {
            if (assetBundleInfo == null)
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[GetResourceSize]:[Error]:[AssetBundle Info == Null]");
                DownloadError(DownloadErrorType.GetDownloadInfoFail);
            }
            else
            {
                // The common resource bundle is checked first. Its size callback decides whether
                // to download it or go straight to the scene scan.
                string resUrl = assetBundleInfo.GetURL(assetBundleInfo.commonResName);
                string resHash = assetBundleInfo.GetHash(assetBundleInfo.commonResName);
                if (resHash == null || resHash.ToString() == "")
                {
                    Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[GetResourceSize]:[Error Hash]: " + resUrl);
                    DownloadError(DownloadErrorType.GetDownloadInfoFail);
                }
                else
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAssetBundleSize]: " + resUrl);
                    // Hash128.Parse turns the listed hash string into the cache version key.
                    StartCoroutine(GetBundleSize(resUrl, Hash128.Parse(resHash), GetResSizeCallBack));
                }
            }
        }

        private void GetResSizeCallBack(string res, float fSize)
        {
            // Size -1 means the HEAD request failed, 0 means the wanted version is already cached,
            // and a positive size means a download is needed.
            if (fSize < 0)
            {
                Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[OnGetResBundleSizeCallBack]:[Error]:[Size < 0]");
                DownloadError(DownloadErrorType.GetCommonAssetFail);
            }
            else
            {
                if (fSize > 0)
                {
                    bundleResSize = fSize;
                    EventBus.TriggerEvent<AssetBundleShowResDownloadEvent>(new AssetBundleShowResDownloadEvent(true));
                    listReadyDownloadScene.Clear();
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[OnGetResBundleSizeCallBack]:[Download Common Resource]");
                    DownloadResource();
                }
                else if (fSize == 0)
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[OnGetResBundleSizeCallBack]:[No Common Resource Update]");
                    EventBus.TriggerEvent<AssetBundleResumeBtnEvent>(new AssetBundleResumeBtnEvent());
                    // With the resources already cached, the scene scan starts at once.
                    listReadyDownloadScene.Clear();
                    AddReadyDownloadScene();
                }
            }
        }

        private void DownloadResource()
        {
            // Set first so progress, stall checks and agenda events treat this as the resource
            // phase.
            isDownloadingRes = true;

            string resUrl = assetBundleInfo.GetURL(assetBundleInfo.commonResName);
            string resHash = assetBundleInfo.GetHash(assetBundleInfo.commonResName);
            string resCrc = assetBundleInfo.GetCrc(assetBundleInfo.commonResName);
            if (resHash == null || resHash == "")
            {
                Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[DownloadResource]:[Error Hash]: " + resUrl);
                DownloadError(DownloadErrorType.GetDownloadInfoFail);
            }
            else
            {
                // The CRC is parsed as an unsigned integer and passed to the bundle request, which
                // checks the content against it.
                downloadCoroutine = StartCoroutine(DownloadAssetBundle(resUrl, Hash128.Parse(resHash), uint.Parse(resCrc), DownloadResourceCallBack));
            }
        }

        private void DownloadResourceCallBack(AssetBundle bundle, DownloadErrorType errorType)
        {
            if (bundle == null)
            {
                Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[DownloadResourceCallBack]:[Error]:[Bundle Is Null]");
                DownloadError(errorType);
            }
            else
            {
                // Only the cache entry is wanted now. The loaded bundle is released at once and
                // loaded again from the cache by LoadScene.
                bundle.Unload(true);

                isDownloadingRes = false;
                EventBus.TriggerEvent<AssetBundleShowResDownloadEvent>(new AssetBundleShowResDownloadEvent(false));
                EventBus.TriggerEvent<AssetBundleResumeBtnEvent>(new AssetBundleResumeBtnEvent());
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadResourceCallBack]:[Common Resource Downloaded]");
                // Continues with the scene scan, the same as when no resource update was needed.
                AddReadyDownloadScene();
            }
        }

        /// <summary>
        /// Walks the bundle list one entry per call. It recurses directly for cached scenes and
        /// through GetSceneSizeCallBack for the others, so the scan ends only after every entry is
        /// handled. It then sorts and starts the queue or finishes.
        /// </summary>
        private void AddReadyDownloadScene()
        {
            nBundleSceneCount++;
            // Past the last entry: download any queued scenes in priority order, or finish when
            // none are queued.
            if (nBundleSceneCount >= assetBundleInfo.assetName.Length)
            {
                if (listReadyDownloadScene.Count > 0)
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]:[DownloadScene]");
                    UpdateDownloadPriority();
                    DownloadScene();
                }
                else
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]:[No Scene Update]:[Finished]");
                    DownloadFinish();
                }
                return;
            }

            string sceneUrl = assetBundleInfo.GetURL(assetBundleInfo.assetName[nBundleSceneCount]);
            string sceneHash = assetBundleInfo.GetHash(assetBundleInfo.assetName[nBundleSceneCount]);
            if (sceneHash == null || sceneHash.ToString() == "")
            {
                Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]:[Error Hash]: " + sceneUrl);
                DownloadError(DownloadErrorType.GetDownloadInfoFail);
            }
            else
            {
                /// No cache: ready for download
                if (!IsCached(sceneUrl, Hash128.Parse(sceneHash)))
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]:[No Cache]: " + sceneUrl);
                    string tempSceneName = assetBundleInfo.GetAssetName(sceneUrl);
                    // Queued with size 1,000,000 until GetSceneSizeCallBack stores the real one.
                    listReadyDownloadScene.Add(new KeyValuePair<string, float>(tempSceneName, 1000000));
                    StartCoroutine(GetBundleSize(sceneUrl, Hash128.Parse(sceneHash), GetSceneSizeCallBack));
                }
                else
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]:[Have Cache]: " + sceneUrl);
                    string tempSceneName = assetBundleInfo.GetAssetName(sceneUrl);
                    EventBus.TriggerEvent<AssetBundleAgendaProgressEvent>(new AssetBundleAgendaProgressEvent(VRMeetingSceneManager.instance.GetKeyOfScene(tempSceneName), 1f));
                    AddReadyDownloadScene();
                }
            }
        }

        private void GetSceneSizeCallBack(string assetName, float fSize)
        {
            // A failed or zero-size lookup drops the scene from the queue and records it as
            // failed. In every case the scan continues with the next entry.
            if (fSize < 0)
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[GetSceneSizeCallBack]:[Error]: " + assetName + " [Size < 0]");
                listReadyDownloadScene.RemoveAll(x => x.Key == assetName);
                listDownloadFailScene.Add(assetName);
            }
            else if (fSize == 0)
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[GetSceneSizeCallBack]:[Error]: " + assetName + " [Size == 0]");
                listReadyDownloadScene.RemoveAll(x => x.Key == assetName);
                listDownloadFailScene.Add(assetName);
            }
            else if (fSize > 0)
            {
                bool bHave = false;
                for (int i = 0; i < listReadyDownloadScene.Count; i++)
                {
                    if (listReadyDownloadScene[i].Key == assetName)
                    {
                        bHave = true;
                        // KeyValuePair is immutable, so the entry is replaced to change its size.
                        listReadyDownloadScene[i] = new KeyValuePair<string, float>(assetName, fSize);
                        Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetSceneSizeCallBack]:[Ready Download] : " + assetName);
                        break;
                    }
                }
                if (!bHave)
                {
                    listReadyDownloadScene.Add(new KeyValuePair<string, float>(assetName, fSize));
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetSceneSizeCallBack]:[Ready Download] : " + assetName);
                }
            }

            AddReadyDownloadScene();
        }

        private void DownloadScene()
        {
            if (assetBundleInfo == null)
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[DownloadScene]:[Error]:[AssetBundle Info == Null]");
                DownloadError(DownloadErrorType.GetDownloadInfoFail);
            }
            else
            {
                // Set even for an empty queue, so agenda events report the scene phase.
                isDownloadingScene = true;

                if (listReadyDownloadScene.Count == 0)
                {
                    Debug.LogError("[VRMeetingScenesAssetBundleManager]:[DownloadScene]:[Nowork]:[listSceneReady.Count == 0]");
                    return;
                }

                // Always downloads the head of the queue; the callback removes it and starts the
                // next.
                string sceneUrl = listReadyDownloadScene[0].Key;

                string url = assetBundleInfo.GetURL(sceneUrl);
                string hash = assetBundleInfo.GetHash(sceneUrl);
                string crc = assetBundleInfo.GetCrc(sceneUrl);
                if (hash == null || hash == "")
                {
                    Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[DownloadScene]:[Error Hash]: " + url);
                    DownloadError(DownloadErrorType.GetDownloadInfoFail);
                }
                else
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadScene]: " + url);

                    if (VRMeetingSceneManager.instance != null)
                    {
                        // Before each scene, the UI gets the full remaining queue as scene keys.
                        string[] ReadyDownloadArray = new string[listReadyDownloadScene.Count];
                        for (int i = 0; i < listReadyDownloadScene.Count; i++)
                        {
                            ReadyDownloadArray[i] = VRMeetingSceneManager.instance.GetKeyOfScene(listReadyDownloadScene[i].Key);
                        }
                        EventBus.TriggerEvent<AssetBundleAgendaProcessEvent>(new AssetBundleAgendaProcessEvent(ReadyDownloadArray));
                    }

                    downloadCoroutine = StartCoroutine(DownloadAssetBundle(url, Hash128.Parse(hash), uint.Parse(crc), DownloadSceneCallBack));
                }
            }
        }

        private void DownloadSceneCallBack(AssetBundle bundle, DownloadErrorType errorType)
        {
            // A failed scene is recorded and the run goes on. DownloadFinish reports all failures
            // together.
            if (bundle == null)
            {
                Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[DownloadSceneCallBack]:[Error]: " + listReadyDownloadScene[0].Key + "[Bundle Is Null]");
                listDownloadFailScene.Add(listReadyDownloadScene[0].Key);
            }
            else
            {
                bundle.Unload(true);
            }

            if (listReadyDownloadScene.Count > 0)
            {
                // The head is reported complete to the UI even when it failed, then removed from
                // the queue.
                EventBus.TriggerEvent<AssetBundleAgendaProgressEvent>(new AssetBundleAgendaProgressEvent(VRMeetingSceneManager.instance.GetKeyOfScene(listReadyDownloadScene[0].Key), 1f));
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadSceneCallBack]: " + listReadyDownloadScene[0].Key);
                listReadyDownloadScene.RemoveAt(0);

                if (listReadyDownloadScene.Count > 0)
                {
                    // Agenda changes made during a download are applied only between downloads, so
                    // the running one is never reordered away.
                    if (isChangingAgenda)
                    {
                        isChangingAgenda = false;
                        UpdateDownloadPriority();
                    }

                    DownloadScene();
                }
                else
                {
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[DownloadSceneCallBack]:[Finished]");
                    DownloadFinish();
                }
            }
        }

        /// <summary>
        /// Drops every other cached version of the bundle, then reports whether the wanted hash is
        /// cached. Checking therefore also frees stale versions.
        /// </summary>
        private bool IsCached(string url, Hash128 hash)
        {
            string assetName = assetBundleInfo.GetAssetName(url);
            // Cache entries are looked up by bundle name, not by URL.
            Caching.ClearOtherCachedVersions(assetName, hash);
            List<Hash128> cachedVersionsNrew = new List<Hash128>();
            Caching.GetCachedVersions(assetName, cachedVersionsNrew);
            bool bSame = false;
            for (int i = 0; i < cachedVersionsNrew.Count; i++)
            {
                if (cachedVersionsNrew[i] == hash)
                {
                    bSame = true;
                    break;
                }
            }
            return bSame;
        }

        /// <summary>
        /// Reports 0 for a version already cached, the list's size for local bundles, and
        /// Content-Length from a HEAD request for server bundles. It reports -1 when the request
        /// fails.
        /// </summary>
        private IEnumerator GetBundleSize(string url, Hash128 hash, Action<string, float> callback)
        {
            // Waits a frame at a time until the cache is ready for version queries.
            while (!Caching.ready)
                yield return null;

            string assetName = assetBundleInfo.GetAssetName(url);
            Caching.ClearOtherCachedVersions(assetName, hash);
            List<Hash128> cachedVersionsNrew = new List<Hash128>();
            Caching.GetCachedVersions(assetName, cachedVersionsNrew);
            bool bSame = false;
            for (int i = 0; i < cachedVersionsNrew.Count; i++)
            {
                if (cachedVersionsNrew[i] == hash)
                {
                    bSame = true;
                    break;
                }
            }

            if (!bSame)
            {
                if (LocalTest)
                {
                    float theSize = assetBundleInfo.GetSize(assetName);
                    Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]: " + url + " : " + theSize.ToString());
                    callback(assetName, theSize);
                }
                else
                {
                    using (UnityWebRequest request = UnityWebRequest.Head(url))
                    {
                        float fSize = 0;
                        yield return request.SendWebRequest();

                        if (request.isNetworkError || request.isHttpError)
                        {
                            Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[GetBundleSize]:[Error]: " + url);
                            callback(assetName, -1);
                            yield break;
                        }
                        else
                        {
                            // A missing or unparsable Content-Length leaves fSize at 0, which
                            // GetSceneSizeCallBack treats as a failure.
                            float.TryParse(request.GetResponseHeader("Content-Length"), out fSize);
                            Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]: " + url + " : " + fSize.ToString());
                            callback(assetName, fSize);
                        }
                    }
                }

            }
            else
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[GetAllSceneSize]: " + url + " : 0");
                callback(assetName, 0);
            }
        }

        /// <summary>
        /// Downloads one bundle into the cache, reporting progress every frame. It calls back with
        /// the bundle, or with null and an error kind.
        /// </summary>
        private IEnumerator DownloadAssetBundle(string url, Hash128 hash, uint crc, Action<AssetBundle, DownloadErrorType> callback)
        {
            while (!Caching.ready)
                yield return null;

            string assetName = assetBundleInfo.GetAssetName(url);

            // Clears every cached version of this bundle and waits one second before requesting
            // it.
            Caching.ClearAllCachedVersions(assetName);
            yield return new UnityEngine.WaitForSeconds(1f);

            // Stored in the shared field so Update and StopDownload can reach it; it is set to
            // null before each callback.
            using (downloadRequest = UnityWebRequestAssetBundle.GetAssetBundle(url, hash, crc))
            {
                // Not yielded on: the loop below polls isDone each frame to send progress.
                downloadRequest.SendWebRequest();

                while (!downloadRequest.isDone)
                {
                    if (isDownloadingRes)
                    {
                        // Resource phase: progress as a fraction of bundleResSize. The stall timer
                        // starts on the first polled frame.
                        EventBus.TriggerEvent<AssetBundleResDownloadProgressEvent>(new AssetBundleResDownloadProgressEvent((float)downloadRequest.downloadedBytes / bundleResSize));
                        if (!checkingDownload)
                        {
                            checkingDownload = true;
                            tempDownloadProgress = (int)(((float)downloadRequest.downloadedBytes / bundleResSize) * 100);
                            Debug.Log("[VRMeetingScenesAssetBundleManager]: checking download timeout : temp progress : " + tempDownloadProgress.ToString());
                        }
                    }
                    else
                    {
                        if (VRMeetingSceneManager.instance != null)
                        {
                            float theSceneDownloadedProgress = 0;
                            for (int i = 0; i < listReadyDownloadScene.Count; i++)
                            {
                                if (assetName == listReadyDownloadScene[i].Key)
                                {
                                    // Scene phase: the fraction of the queued size. Until the real
                                    // size arrives, the 1,000,000 figure is used.
                                    theSceneDownloadedProgress = (float)downloadRequest.downloadedBytes / listReadyDownloadScene[i].Value;
                                    break;
                                }
                            }
                            EventBus.TriggerEvent<AssetBundleAgendaProgressEvent>(new AssetBundleAgendaProgressEvent(VRMeetingSceneManager.instance.GetKeyOfScene(assetName), theSceneDownloadedProgress));
                        }
                    }
                    yield return null;
                }

                Debug.Log("[VRMeetingScenesAssetBundleManager]: download asset : " + url);

                // Stall tracking ends with every download, whatever the result.
                checkingDownload = false;
                checkDownloadProgress = false;
                tempDownloadProgress = 0;
                countTimeput = 0;
                if (downloadRequest.isNetworkError || downloadRequest.isHttpError)
                {
                    Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[DownloadAssetBundle]:[Error]: " + downloadRequest.error);
                    Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[DownloadAssetBundle]:[Error]:[url]: " + url);
                    // An aborted request is reported as a decompression error; other request
                    // errors are reported as network errors.
                    if (downloadRequest.error == "Request aborted")
                    {
                        downloadRequest = null;
                        callback(null, DownloadErrorType.DecompressionError);
                        yield break;
                    }
                    else
                    {
                        downloadRequest = null;
                        callback(null, DownloadErrorType.NetworkError);
                        yield break;
                    }
                }
                else
                {
                    AssetBundle theBundle = DownloadHandlerAssetBundle.GetContent(downloadRequest);
                    downloadRequest = null;
                    if (theBundle != null)
                    {
                        callback(theBundle, DownloadErrorType.None);
                    }
                    else
                    {
                        // A successful request that yields no bundle is reported as a CRC
                        // mismatch.
                        callback(null, DownloadErrorType.CrcDismatch);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the run as failed, stops any download and hides the resource progress UI. Unless
        /// told not to, it shows a localized error key.
        /// </summary>
        private void DownloadError(DownloadErrorType theType, bool bShowErrorDialogue = true)
        {
            isDownloadError = true;
            StopDownload();
            EventBus.TriggerEvent<AssetBundleShowResDownloadEvent>(new AssetBundleShowResDownloadEvent(false));
            string sError = "";
            switch (theType)
            {
                case DownloadErrorType.DecompressionError:
                    sError = "STRING_DownloadAssets_UnzipFailed";
                    break;
                case DownloadErrorType.NetworkError:
                    sError = "STRING_DownloadAssets_ConnectError";
                    break;
                default:
                    sError = "STRING_DownloadAssets_Failed";
                    break;
            }

            if (bShowErrorDialogue)
            {
                EventBus.TriggerEvent<AssetBundleShowDownloadErrorEvent>(new AssetBundleShowDownloadErrorEvent(true, sError));
            }
            Debug.LogError("[VRMeetingScenesAssetBundleManager]:[Download Error]:[" + sError + "]");
        }

        private void StopDownload()
        {
            Debug.Log("[VRMeetingScenesAssetBundleManager]:[StopDownload]");
            // Stopping the coroutine skips its own cleanup, so the request is aborted and disposed
            // here.
            if (downloadCoroutine != null)
            {
                StopCoroutine(downloadCoroutine);
                downloadCoroutine = null;
            }
            if (downloadRequest != null)
            {
                if (!downloadRequest.isDone)
                {
                    downloadRequest.Abort();
                }

                downloadRequest.Dispose();
                downloadRequest = null;
            }
        }

        private void DownloadFinish()
        {
            isDownloadDone = true;
            EventBus.TriggerEvent<AssetBundleAgendaProcessEvent>(new AssetBundleAgendaProcessEvent(null));
            EventBus.TriggerEvent<AssetBundleResumeBtnEvent>(new AssetBundleResumeBtnEvent());
            // Scene failures become one GetSceneAssetFail error after the UI has been told the
            // queue is done.
            if (listDownloadFailScene.Count > 0)
            {
                DownloadError(DownloadErrorType.GetSceneAssetFail);
                for (int i = 0; i < listDownloadFailScene.Count; i++)
                {
                    Debug.LogError("[VRMeetingScenesAssetBundleManager]:[DownloadFinish]:[Download Fail]:" + listDownloadFailScene[i]);
                }
            }
            // ResetDownload clears isDownloadError, so the failure is captured first and restored
            // after, for CheckForAssetReady to see.
            bool bSceneFail = listDownloadFailScene.Count > 0;
            ResetDownload();
            isDownloadError = bSceneFail;
        }

        /// <summary>
        /// Returns all per-run state to its start. The priority list survives unless the run
        /// finished, so a retry keeps the agenda order.
        /// </summary>
        private void ResetDownload()
        {
            isDownloadingScene = false;
            isDownloadingRes = false;
            isDownloadError = false;
            bundleResSize = 0;

            nBundleSceneCount = 0;
            bLoadCommonRes = false;
            loadSceneFailCount = 0;
            checkingDownload = false;
            checkDownloadProgress = false;
            tempDownloadProgress = 0;
            countTimeput = 0;

            listReadyDownloadScene.Clear();
            listDownloadFailScene.Clear();
            if (isDownloadDone)
            {
                listPriorityScene.Clear();
            }
            EventBus.TriggerEvent<AssetBundleShowResDownloadEvent>(new AssetBundleShowResDownloadEvent(false));
        }

        /// <summary>
        /// Puts scenes named in listPriorityScene first, in that order, then the rest in their
        /// current order. Example: queue [c, a, b] with priority [b, a] becomes [b, a, c].
        /// </summary>
        private void UpdateDownloadPriority()
        {
            if (listReadyDownloadScene.Count > 0 && listPriorityScene.Count > 0)
            {
                List<KeyValuePair<string, float>> tempSceneInfo = new List<KeyValuePair<string, float>>();

                for (int i = 0; i < listPriorityScene.Count; i++)
                {
                    for (int j = 0; j < listReadyDownloadScene.Count; j++)
                    {
                        if (listPriorityScene[i] == listReadyDownloadScene[j].Key)
                        {
                            tempSceneInfo.Add(new KeyValuePair<string, float>(listReadyDownloadScene[j].Key, listReadyDownloadScene[j].Value));
                            break;
                        }
                    }
                }

                // If no queued scene is in the priority list, the queue is left unchanged.
                if (tempSceneInfo.Count > 0)
                {
                    for (int i = 0; i < listReadyDownloadScene.Count; i++)
                    {
                        for (int j = 0; j < tempSceneInfo.Count; j++)
                        {
                            if (listReadyDownloadScene[i].Key == tempSceneInfo[j].Key)
                            {
                                break;
                            }
                            else
                            {
                                if (j == tempSceneInfo.Count - 1)
                                {
                                    tempSceneInfo.Add(new KeyValuePair<string, float>(listReadyDownloadScene[i].Key, listReadyDownloadScene[i].Value));
                                }
                            }
                        }
                    }

                    listReadyDownloadScene.Clear();
                    listReadyDownloadScene = tempSceneInfo;
                }
            }
        }

        /// <summary>
        /// Cancel postpones the current scene rather than stopping the run. It is stopped,
        /// reinserted just after the priority block, and the new head starts. Example: 2 priority
        /// entries and queue [x, y, z, w] give [y, z, x, w].
        /// </summary>
        private void OnCancelDownload(AssetBundleCancelDownloadEvent eventArg)
        {
            Debug.Log("[VRMeetingScenesAssetBundleManager]:[OnCancelDownload]");
            if (downloadCoroutine != null)
            {
                // Needs another queued scene to switch to and more than one priority entry;
                // otherwise the cancel does nothing.
                if (listReadyDownloadScene.Count > 1 && listPriorityScene.Count > 1)
                {
                    StopDownload();
                    /// move to 1 place behide priority scene 
                    string sName = listReadyDownloadScene[0].Key;
                    float fValue = listReadyDownloadScene[0].Value;
                    listReadyDownloadScene.RemoveAt(0);
                    listReadyDownloadScene.Insert(Math.Min(listPriorityScene.Count, listReadyDownloadScene.Count), new KeyValuePair<string, float>(sName, fValue));
                    DownloadScene();
                }
            }
        }

        private void OnDownloadAgain(AssetBundleConfirmDownloadEvent eventArg)
        {
            Debug.Log("[VRMeetingScenesAssetBundleManager][OnDownloadAgain]");
            // Retry restarts from the bundle list directly, since startDownloadInfo is already set
            // and an agenda event would not refetch it.
            ResetDownload();
            DownloadAssetBundleInfo();
            EventBus.TriggerEvent<AssetBundleShowDownloadErrorEvent>(new AssetBundleShowDownloadErrorEvent(false, ""));
        }

        private void OnAssetbundleSceneLoad(SceneAssetBundleLoadEvent eventArg)
        {
            if (!FunctionOn)
            {
                return;
            }

            // After LoadScene, the first load event reassigns each MeshRenderer material's shader
            // to the shader of the same name that Shader.Find returns, skipping names it cannot
            // find. Any later load event unloads the held bundles instead.
            if (goIntoScene)
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[OnAssetbundleSceneLoad]");
                goIntoScene = false;

                GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();
                foreach (GameObject obj in objects)
                {
                    if (obj.GetComponent<MeshRenderer>())
                    {
                        // MeshRenderer.materials hands out this renderer's own material instances,
                        // so only this object's materials change.
                        foreach (Material shader in obj.GetComponent<MeshRenderer>().materials)
                        {
                            Shader replaceShader = Shader.Find(shader.shader.name);
                            if (replaceShader != null)
                            {
                                shader.shader = replaceShader;
                            }
                        }
                    }
                }
            }
            else
            {
                if (tempAssetScene != null)
                {
                    // Unloads each held bundle together with the objects loaded from it.
                    tempAssetScene.Unload(true);
                    Destroy(tempAssetScene);
                    tempAssetScene = null;
                }
                if (tempAssetRes != null)
                {
                    tempAssetRes.Unload(true);
                    Destroy(tempAssetRes);
                    tempAssetRes = null;
                }
            }
        }

        /// <summary>
        /// Case-insensitive test whether a name, with a trailing "low" removed, is one of the
        /// listed bundles; e.g. "RoomALow" matches "rooma". False before any list is loaded.
        /// </summary>
        public bool IsAssetBundleScene(string sceneAssetName)
        {
            if (assetBundleInfo == null)
            {
                return false;
            }

            sceneAssetName = sceneAssetName.ToLower();
            if (sceneAssetName.Substring(sceneAssetName.Length - 3) == "low")
            {
                sceneAssetName = sceneAssetName.Remove(sceneAssetName.Length - 3);
            }

            for (int i = 0; i < assetBundleInfo.assetName.Length; i++)
            {
                if (assetBundleInfo.assetName[i].ToLower() == sceneAssetName.ToLower())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads bundles from the cache in two steps. With bRes true the common resources load
        /// first, and their success calls LoadScene again for the scene. Callers poll
        /// IsLoadSceneDone and IsLoadSceneFail.
        /// </summary>
        public void LoadScene(string sceneAssetBundleName, bool bRes)
        {
            sceneAssetBundleName = sceneAssetBundleName.ToLower();
            if (sceneAssetBundleName.Substring(sceneAssetBundleName.Length - 3) == "low")
            {
                sceneAssetBundleName = sceneAssetBundleName.Remove(sceneAssetBundleName.Length - 3);
            }

            isLoadSceneDone = false;
            isLoadSceneFail = false;
            goIntoScene = true;
            bLoadCommonRes = bRes;

            // Only the kind about to be reloaded is released, so the resources stay loaded through
            // the scene step.
            if (bLoadCommonRes && tempAssetRes != null)
            {
                tempAssetRes.Unload(true);
                Destroy(tempAssetRes);
                tempAssetRes = null;
            }
            if (!bLoadCommonRes && tempAssetScene != null)
            {
                tempAssetScene.Unload(true);
                Destroy(tempAssetScene);
                tempAssetScene = null;
            }

            if (bLoadCommonRes)
            {
                string resUrl = assetBundleInfo.GetURL(assetBundleInfo.commonResName);
                string resHash = assetBundleInfo.GetHash(assetBundleInfo.commonResName);
                string resCrc = assetBundleInfo.GetCrc(assetBundleInfo.commonResName);
                StartCoroutine(LoadAsset(resUrl, Hash128.Parse(resHash), uint.Parse(resCrc), sceneAssetBundleName));
            }
            else
            {
                string sceneUrl = assetBundleInfo.GetURL(sceneAssetBundleName);
                string sceneHash = assetBundleInfo.GetHash(sceneAssetBundleName);
                string sceneCrc = assetBundleInfo.GetCrc(sceneAssetBundleName);
                StartCoroutine(LoadAsset(sceneUrl, Hash128.Parse(sceneHash), uint.Parse(sceneCrc), sceneAssetBundleName));
            }
        }

        private IEnumerator LoadAsset(string url, Hash128 hash, uint crc, string sceneAssetBundleName)
        {
            while (!Caching.ready)
                yield return null;

            if (bLoadCommonRes)
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[Load CommonRes]");
            }
            else
            {
                Debug.Log("[VRMeetingScenesAssetBundleManager]:[Load Scene]");
            }

            using (UnityWebRequest uwr = UnityWebRequestAssetBundle.GetAssetBundle(url, hash, crc))
            {
                yield return uwr.SendWebRequest();
                if (uwr.isNetworkError || uwr.isHttpError)
                {
                    if (bLoadCommonRes)
                    {
                        Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[Load CommonRes]:[Error]: " + uwr.error);
                        Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[RetryDownloadAssetBundle]:[CommonRes]");
                        // On failure the cached copy is cleared and the step retried after a
                        // second; the sixth consecutive failure sets isLoadSceneFail.
                        Caching.ClearAllCachedVersions(assetBundleInfo.commonResName);

                        loadSceneFailCount++;
                        if (loadSceneFailCount > 5)
                        {
                            isLoadSceneFail = true;
                        }
                        else
                        {
                            yield return new WaitForSeconds(1);
                            LoadScene(sceneAssetBundleName, true);
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[Load Scene]:[Error]: " + uwr.error);
                        Debug.LogErrorFormat("[VRMeetingScenesAssetBundleManager]:[RetryDownloadAssetBundle]:[Scene]: " + sceneAssetBundleName);
                        Caching.ClearAllCachedVersions(sceneAssetBundleName);

                        loadSceneFailCount++;
                        if (loadSceneFailCount > 5)
                        {
                            isLoadSceneFail = true;
                        }
                        else
                        {
                            yield return new WaitForSeconds(1);
                            LoadScene(sceneAssetBundleName, false);
                        }
                    }
                }
                else
                {
                    AssetBundle bundle = DownloadHandlerAssetBundle.GetContent(uwr);
                    if (bLoadCommonRes)
                    {
                        loadSceneFailCount = 0;
                        tempAssetRes = bundle;
                        // Cleared before the scene step so its LoadAsset takes the scene branch.
                        bLoadCommonRes = false;
                        Debug.Log("[VRMeetingScenesAssetBundleManager]:[LoadScene]:[bLoadCommonRes]");
                        LoadScene(sceneAssetBundleName, false);
                    }
                    else
                    {
                        loadSceneFailCount = 0;
                        tempAssetScene = bundle;
                        isLoadSceneDone = true;
                        Debug.Log("[VRMeetingScenesAssetBundleManager]:[LoadScene]:[bLoadScene]: " + sceneAssetBundleName);
                    }
                }
            }
        }

        public bool CheckLofiRoomDownloaded(int nL)
        {
            if (!FunctionOn)
            {
                return true;
            }

            if (assetBundleInfo == null)
            {
                return false;
            }

            if (isDownloadingRes)
            {
                return false;
            }
            // Lofi room names are numbered from 1, so nL 0 checks "pctestlofi1". The room counts
            // as downloaded once it is no longer queued.
            string sceneName = string.Format("{0}{1}", "pctestlofi", (nL + 1));
            for (int i = 0; i < listReadyDownloadScene.Count; i++)
            {
                if (listReadyDownloadScene[i].Key == sceneName)
                {
                    return false;
                }
            }
            return true;
        }

        public bool CheckSceneAssetbundleDownloaded(string sceneKey)
        {
            if (!FunctionOn)
            {
                return true;
            }

            if (isDownloadDone)
            {
                return true;
            }

            if (assetBundleInfo == null || assetBundleInfo.url == null || assetBundleInfo.assetName == null)
            {
                return false;
            }

            // The key is mapped to a room scene name, then lower-cased and stripped of "low" the
            // same way IsAssetBundleScene does.
            string sceneName = VRMeetingSceneManager.instance.GetNameOfScene(VRMeetingScene.RoomScene, sceneKey);
            sceneName = sceneName.ToLower();
            if (sceneName.Substring(sceneName.Length - 3) == "low")
            {
                sceneName = sceneName.Remove(sceneName.Length - 3);
            }

            if (IsAssetBundleScene(sceneName))
            {
                string sUrlScene = assetBundleInfo.GetURL(sceneName);
                string sHashScene = assetBundleInfo.GetHash(sceneName);

                // Asks the cache for the exact URL and hash from the current list, so an older
                // cached version counts as missing.
                if (!Caching.IsVersionCached(sUrlScene, Hash128.Parse(sHashScene)))
                {
                    return false;
                }
                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Moves the scene to the front of the priority list and flags the agenda change, so the
        /// queue is re-sorted after the current download. It then polls for the scene in
        /// CheckForAssetReady.
        /// </summary>
        public void WaitingForAssetReady(string sceneName, Action<bool> callBack)
        {
            sceneName = sceneName.ToLower();
            if (listPriorityScene.Contains(sceneName))
            {
                listPriorityScene.Remove(sceneName);
                listPriorityScene.Insert(0, sceneName);
            }
            else
            {
                listPriorityScene.Insert(0, sceneName);
            }
            isChangingAgenda = true;

            StartCoroutine(CheckForAssetReady(sceneName, callBack));
        }

        private IEnumerator CheckForAssetReady(string sceneName, Action<bool> callBack)
        {
            sceneName = sceneName.ToLower();
            if (sceneName.Substring(sceneName.Length - 3) == "low")
            {
                sceneName = sceneName.Remove(sceneName.Length - 3);
            }

            if (!IsAssetBundleScene(sceneName))
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[CheckForAssetReady]: It's not asset bundle scene");
                if (callBack != null)
                {
                    callBack(false);
                }
                yield break;
            }

            if (assetBundleInfo == null)
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[CheckForAssetReady]:[CheckCacheScene]: Assetbundle Info == null");
                if (callBack != null)
                {
                    callBack(false);
                }
                yield break;
            }

            bool bCheckCacheRes = false;
            string sUrlRes = assetBundleInfo.GetURL(assetBundleInfo.commonResName);
            string sHashRes = assetBundleInfo.GetHash(assetBundleInfo.commonResName);
            // A missing resource bundle brings up the resource progress UI while waiting.
            bCheckCacheRes = Caching.IsVersionCached(sUrlRes, Hash128.Parse(sHashRes));

            if (!bCheckCacheRes)
            {
                EventBus.TriggerEvent<AssetBundleShowResDownloadEvent>(new AssetBundleShowResDownloadEvent(true));
            }

            bool bCheckCacheScene = false;
            string sUrlScene = assetBundleInfo.GetURL(sceneName);
            string sHashScene = assetBundleInfo.GetHash(sceneName);
            bCheckCacheScene = Caching.IsVersionCached(sUrlScene, Hash128.Parse(sHashScene));

            // Both bundles already cached: calls back true at once without polling.
            if (bCheckCacheRes && bCheckCacheScene)
            {
                Debug.LogError("[VRMeetingScenesAssetBundleManager]:[CheckForAssetReady]:[CheckCacheScene]: Already");
                if (callBack != null)
                {
                    callBack(true);
                }
                yield break;
            }
            else
            {
                // Polls the cache every 2.5 s. It calls back true once both bundles are cached, or
                // false once the download run has failed. A null callBack is allowed.
                while (bCheckCacheRes == false || bCheckCacheScene == false)
                {
                    if (!bCheckCacheRes)
                    {
                        bCheckCacheRes = Caching.IsVersionCached(sUrlRes, Hash128.Parse(sHashRes));
                    }
                    if (!bCheckCacheScene)
                    {
                        bCheckCacheScene = Caching.IsVersionCached(sUrlScene, Hash128.Parse(sHashScene));
                    }
                    if (bCheckCacheRes && bCheckCacheScene)
                    {
                        Debug.LogError("[VRMeetingScenesAssetBundleManager]:[CheckForAssetReady]:[CheckCacheScene]: Ready");
                        if (callBack != null)
                        {
                            callBack(true);
                        }
                        yield break;
                    }
                    else if (isDownloadError)
                    {
                        Debug.LogError("[VRMeetingScenesAssetBundleManager]:[CheckForAssetReady]:[CheckCacheScene]: Fail");
                        if (callBack != null)
                        {
                            callBack(false);
                        }
                        yield break;
                    }
                    else
                    {
                        yield return new WaitForSeconds(2.5f);
                    }
                }
            }
        }
    }
}
