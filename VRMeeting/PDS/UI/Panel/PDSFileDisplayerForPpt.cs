/*
 * Shows a one-page preview of a PowerPoint file inside the file browser panel and lets the user
 * open it in a full content window. Show stores the caller's callback and may first fetch the
 * total page count. ShowPptSinglePage then asks the server for the HLS page table.
 * OnGetPptHlsDataComplete either downloads the page image from its URL or falls back to the
 * per-page request, and both routes end in OnPptPageIndexImageComplete, which turns the bytes into
 * a texture and sprite. The browser's blocker is raised for the HLS request and lowered in both of
 * its handlers, and isDestroyed stops late network callbacks from touching a destroyed object.
 */
using System.IO;
using CommonComponent;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using VRMeeting.Data;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSFileDisplayerForPpt : PDSFileDisplayerBase
    {
        /// <summary>
        /// Receives the sprite built from each loaded page texture.
        /// </summary>
        [SerializeField]
        Image displayImg = null;

        /// <summary>
        /// Page to preview. Show fills it from inOtherParam or defaults it to page 1, Hide clears
        /// it, and both the HLS lookup and the per-page request read its pageIndex.
        /// </summary>
        PDSDisplayPptParam displayParam = null;
        /// <summary>
        /// Texture behind displayImg's sprite; Hide destroys it, and OnPptPageIndexImageComplete
        /// releases it once a page-count threshold is reached.
        /// </summary>
        Texture2D currentTexture = null;

        /// <summary>
        /// Page table parsed from the HLS reply, looked up by page index after PostProcess.
        /// </summary>
        PptHlsData pptHlsDetailData = null;

        /// <summary>
        /// -1 means unknown. Hide resets it, so the next Show that has a display param fetches the
        /// count again.
        /// </summary>
        int totalPageNum = -1;

        /// <summary>
        /// Cached from the parent panel on the first Show; used only to toggle its input blocker.
        /// </summary>
        PDSPanelFileBrowserController fileBrowser = null;

        /// <summary>
        /// Applied to every loaded page texture, together with the mipmap bias below.
        /// </summary>
        readonly int anisotropicLevel = 16;
        readonly float mipmapBias = 0.0f;

        /// <summary>
        /// Called with null after each page load finishes, whether or not any image bytes arrived.
        /// </summary>
        CallbackDefs.ObjDelegate cbForRequestPageComplete;


        public int TotalPageNum {
            get { return totalPageNum; }
            set { totalPageNum = value; } 
        }
        /// <summary>
        /// Counts loads that replaced an existing texture; compared with gcForEvery4kPages or
        /// gcForEveryNon4kPages and reset to 0 after a release.
        /// </summary>
        int loadPageCounter = 0;

        /// <summary>
        /// Handle of the last URL download, kept so that a newer request can cancel it.
        /// </summary>
        Coroutine downloadFromUrlCoroutine;
        /// <summary>
        /// Set in OnDestroy and checked before a page image callback touches any Unity objects.
        /// </summary>
        bool isDestroyed = false;

        public override void Show(VRMeeting.Events.UI.FileOpUiEvents.SingleFileData inFileData, object inOtherParam, CallbackDefs.ObjDelegate inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSFileDisplayerForPpt][Show]");
            // The base gets null callbacks because this class keeps inCb itself and calls it when
            // the page image is done.
            base.Show(inFileData, inOtherParam, null, null);
            if (null == fileBrowser)
            {
                if (null != parentPanelGameObject)
                {
                    fileBrowser = parentPanelGameObject.GetComponent<PDSPanelFileBrowserController>();
                }
                else
                {
                    Debug.LogError("[PDSFileDisplayerForPpt][Show] No parentPanelGameObject");
                }
            }

            // displayParam would be null when the file explorer first opened
            displayParam = inOtherParam as PDSDisplayPptParam;

            // Stored before any request is sent, because OnPptPageIndexImageComplete reads it when
            // the reply arrives.
            cbForRequestPageComplete = inCb;
            // Without a param the preview starts at page 1 and skips the page-count request; with
            // one, the count is fetched first only when it isn't already known.
            if (null == displayParam) 
            {
                displayParam = new PDSDisplayPptParam(1, "");
                ShowPptSinglePage(inFileData.name, inFileData.underFolder);
            }
            else
            {
                if (totalPageNum <= 0)
                {
                    GetPptTotalPageNumWebRequest((string inStr) => {
                        // int.TryParse writes 0 on failure, so -1 is put back to keep the unknown
                        // marker. The page is requested after the count reply either way.
                        if (!int.TryParse(inStr, out totalPageNum))
                        {
                            totalPageNum = -1;
                        }
                        Debug.Log("[PDSFileDisplayerForPpt][Show] Got total page num : " + totalPageNum);
                        ShowPptSinglePage(inFileData.name, inFileData.underFolder);
                    });
                }
                else
                {
                    ShowPptSinglePage(inFileData.name, inFileData.underFolder);
                }
            }

            // Check window number limit
            if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPrivatePptNumberLimit())
            {
                Debug.Log("[PDSFileDisplayerForPpt][Show] Over limit, disable the open button");
                EnableOpenBtn(false);
            }
            else
            {
                Debug.Log("[PDSFileDisplayerForPpt][Show] Not over limit, enable the open button");
                EnableOpenBtn(true);
            }
        }

        /// <summary>
        /// Resets the preview state so the next Show starts fresh, and frees the page texture at
        /// once rather than at the end of the frame.
        /// </summary>
        public override void Hide()
        {
            Debug.Log("[PDSFileDisplayerForPpt][Hide]");

            totalPageNum = -1;
            displayParam = null; 
            if (null != currentTexture)
            {
                GameObject.DestroyImmediate(currentTexture);
                currentTexture = null;
            }

            base.Hide();
        }

        /// <summary>
        /// Uses the current fileData and session token. inCb gets the raw reply string, and errors
        /// raise FileRequestErrorEvent instead.
        /// </summary>
        public void GetPptTotalPageNumWebRequest(CallbackDefs.StringDelegate inCb)
        {
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            FileAndTokenData requestData = new FileAndTokenData();
            requestData.filepath = fileData.name;
            requestData.underFolder = fileData.underFolder;
            requestData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

            helper.GetPptTotalPagesNumRequest(requestData, inCb,
                OnGetPptTotalPageNumRequestError);

        }

        /// <summary>
        /// Reports a failed page-count request to listeners with an empty message.
        /// </summary>
        void OnGetPptTotalPageNumRequestError(string inStr)
        {
            Debug.LogError("[PDSFileDisplayerForPpt][OnGetPptTotalPageNumRequestError] inStr: " + inStr);
            EventBus.TriggerEvent(new FileRequestErrorEvent(string.Empty));
        }


        /// <summary>
        /// Per-page request used when the HLS table gives no URL or the HLS request fails. inCb
        /// receives the page image bytes.
        /// </summary>
        void RequestPptPageIndex(WebRequestDownloadComplete inCb, PDSDisplayPptParam inParam)
        {
            FileNameTokenUid requestData = new FileNameTokenUid();
            requestData.filepath = fileData.name;
            requestData.underFolder = fileData.underFolder;
            requestData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // The user id comes from the signed-in profile when one exists.
            if (null != VRMeetingDataManager.instance.UsersData.Me)
            {
                requestData.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForPpt][RequestPptPageIndex] Unable to get user ID");
                requestData.Uid = "1";
            }
            requestData.PageIndex = inParam.pageIndex;
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.OpenPptFileWithTokenRequest(requestData, inCb,
                OnOpenPptRequestComplete, OnOpenPptRequestError, 
                20);
        }

        /// <summary>
        /// Shared end point of both the URL download and the per-page request.
        /// </summary>
        void OnPptPageIndexImageComplete(byte[] inData, string inFilename)
        {
            // Network replies can arrive after the object is destroyed, so such replies are
            // dropped here.
            if (isDestroyed)
            {
                Debug.LogError("[PDSFileDisplayerForPpt][OnPptPageIndexImageComplete] The parent gameObject was destroyed, no need to execute the callback");
                return;
            }

            Debug.Log("[PDSFileDisplayerForPpt][OnPptPageIndexImageComplete] File size : " + (null != inData ? inData.Length : 0) + ", file name : " + inFilename);
            // Null or empty data leaves the current sprite as it is, but the completion callback
            // below still runs.
            if (null != inData && 0 != inData.Length)
            {
                Debug.Log("[PDSFileDisplayerForPpt][OnPptPageIndexImageComplete] Try to load as texture");
                // Create buffer texture
                Texture2D bufferTex = new Texture2D(2, 2, TextureFormat.RGBA32, true);
                bufferTex.name = "PptTempBufferTex_" + inFilename;
                // LoadImage resizes the 2x2 placeholder to the decoded size, and passing false
                // keeps the texture readable.
                bufferTex.LoadImage(inData, false);
                bufferTex.anisoLevel = anisotropicLevel;
                bufferTex.mipMapBias = mipmapBias;
                Debug.Log("[PDSFileDisplayerForPpt][OnPdfPageIndexImageComplete] buffer texture width : " + bufferTex.width + ", height : " + bufferTex.height);

                // Release previous texture
                if (null != currentTexture)
                {
                    // Only loads that replace an existing texture are counted.
                    loadPageCounter++;
                    // For example, a 3840x2160 page is judged against gcForEvery4kPages, while a
                    // 1920x1080 page uses gcForEveryNon4kPages.
                    bool is4KImage = bufferTex.width >= 3840;
                    bool doGC = false;

                    if (is4KImage)
                    {
                        doGC = loadPageCounter >= gcForEvery4kPages;
                    }
                    else
                    {
                        doGC = loadPageCounter >= gcForEveryNon4kPages;
                    }

                    // When the threshold is reached, the previous texture is destroyed, unused
                    // assets are unloaded, a GC runs, and the count starts again from 0.
                    if (doGC)
                    {
                        Debug.Log("[PDSFileDisplayerForPpt][OnPdfPageIndexImageComplete] Previous page existed, release it");
                        loadPageCounter = 0;
                        Object.Destroy(currentTexture);
                        currentTexture = null;
                        ResourceUtils.UnloadUnusedAssets("PDSFileDisplayerForPpt OnPptPageIndexImageComplete");
                        ResourceUtils.GCCollect("PDSFileDisplayerForPpt OnPptPageIndexImageComplete");
                    }
                }

                if (null == currentTexture)
                {
                    currentTexture = new Texture2D(2, 2, TextureFormat.RGBA32, true);
                    currentTexture.name = "PptTex_" + inFilename;
                }

                currentTexture = bufferTex;
                // The sprite covers the whole texture, with its pivot at the center.
                displayImg.sprite = Sprite.Create(currentTexture, new Rect(0f, 0f,
                    currentTexture.width, currentTexture.height), new Vector2(0.5f, 0.5f));
            }

            // Runs on every path past the destroyed check, so callers learn that the request has
            // ended.
            if (null != cbForRequestPageComplete)
            {
                cbForRequestPageComplete(null);
            }
        }


        /// <summary>
        /// Passed to the helper as the completion handler; it does nothing.
        /// </summary>
        void OnOpenPptRequestComplete(string inStr)
        {
        }

        /// <summary>
        /// Reports a failed per-page request to listeners with an empty message.
        /// </summary>
        void OnOpenPptRequestError(string inStr)
        {
            Debug.LogError("[PDSFileDisplayerForPpt][OnOpenPptRequestError] inStr: " + inStr);
            EventBus.TriggerEvent(new FileRequestErrorEvent(string.Empty));
        }


        /// <summary>
        /// Opens the file in a new content window, refreshes the open button for the window limit,
        /// closes the browser, and sends telemetry.
        /// </summary>
        public void OnOpenBtnClick()
        {
            Debug.Log("[PDSFileDisplayerForPpt][OnOpenBtnClick]");
            PDSPptDataPackage dataPackage = new PDSPptDataPackage(fileData);

            PDSPanelFileBrowserController fileController = null;
            if (null != parentPanelGameObject)
            {
                fileController = parentPanelGameObject.GetComponent<PDSPanelFileBrowserController>();
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForPpt][OnOpenBtnClick] No parentPanelGameObject");
            }

            // Dragging is stopped before the window event fires, so the browser is placed into a
            // new stack first.
            if (null != fileController && fileController.StatusBar.IsDragging())
            {
                Debug.Log("[PDSFileDisplayerForPpt][OnOpenBtnClick] The file browser is dragging, need to stop drag to put it in a new stack then create new content window");
                fileController.StatusBar.StopDragging();
            }

            // Trigger window create event
            EventBus.TriggerEvent(new PDSCreatePptFileWindowEvent(Hand.RIGHT, parentPanelGameObject, dataPackage));

            // Check window number limit
            if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPrivatePptNumberLimit())
            {
                // Checked after the create event, because the new window may bring the count up to
                // the limit.
                Debug.Log("[PDSFileDisplayerForPpt][OnOpenBtnClick] Over limit, disable the open button");
                EnableOpenBtn(false);
            }
            else
            {
                Debug.Log("[PDSFileDisplayerForPpt][OnOpenBtnClick] Not over limit, enable the open button");
                EnableOpenBtn(true);
            }

            // Close the panel
            if (null != fileController)
            {
                Debug.Log("[PDSFileDisplayerForPpt][OnOpenBtnClick] Try to close file browser when open a content window");
                // Closes the browser panel once the content window has been requested.
                fileController.OnCloseBtnPressUp();
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForPpt][OnOpenBtnClick] parentPanelGameObject is not a file browser");
            }

            // Send telemetry
            Debug.Log("[PDSFileDisplayerForPpt][OnOpenBtnClick] Send telemetry");
            // Telemetry records only that a PowerPoint open was requested.
            EventBus.TriggerEvent(new TelemetryOpenFileRequestEvent(FileType.PowerPoint));
        }


        /// <summary>
        /// Only sets the file; later requests read fileData, and nothing is fetched here.
        /// </summary>
        public void SetFileData(FileOpUiEvents.SingleFileData inData)
        {
            fileData = inData;
        }


        /// <summary>
        /// Builds the HLS request for the current page, or page 1 when there is no param, and
        /// raises the browser's blocker until the reply or error handler lowers it.
        /// </summary>
        void ShowPptSinglePage(string inFilename, string inUnderFolder)
        {
            Debug.Log("[PDSFileDisplayerForPpt][ShowPptSinglePage][Enter]");

            FileNameTokenUid requestData = new FileNameTokenUid();
            requestData.filepath = inFilename;
            requestData.underFolder = inUnderFolder;
            requestData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            if (null != VRMeetingDataManager.instance.UsersData.Me)
            {
                requestData.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForPpt][ShowPptSinglePage] No user profile and id");
                requestData.Uid = "1";
            }
            if (null != displayParam)
            {
                requestData.PageIndex = displayParam.pageIndex;
            }
            else
            {
                requestData.PageIndex = 1;
            }
            if (null != fileBrowser)
            {
                fileBrowser.SetBlockerActive(true);
            }
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            helper.GetPptHlsData(requestData, OnGetPptHlsDataComplete, OnGetPptHlsDataError);

            Debug.Log("[PDSFileDisplayerForPpt][ShowPptSinglePage][Leave]");
        }


        /// <summary>
        /// The reply is parsed in two steps: the container's data field holds a second JSON string.
        /// </summary>
        void OnGetPptHlsDataComplete(string inStr)
        {
            Debug.Log("[PDSFileDisplayerForPpt][OnGetPptHlsDataComplete][Enter]");

            if (null != fileBrowser)
            {
                fileBrowser.SetBlockerActive(false);
            }

            PptHlsContainer hlsContainer = JsonUtility.FromJson<PptHlsContainer>(inStr);
            if (null != hlsContainer)
            {
                // A null result stops here, so neither load route runs.
                pptHlsDetailData = JsonUtility.FromJson<PptHlsData>(hlsContainer.data);
                if (null == pptHlsDetailData)
                {
                    Debug.LogError("[PDSContentWindowPptMenuController][OnGetPptHlsComplete][Leave] Error when parsing data from server");
                    return;
                }
                // Hls has been generated on server
                pptHlsDetailData.PostProcess();
            }
            else
            {
                Debug.LogError("[PDSContentWindowPptMenuController][OnGetPptHlsComplete] Parse PPT HLS data failed, raw string : " + inStr);
                return;
            }

            // A missing page is only logged, so cbForRequestPageComplete is not called in that
            // case.
            if (pptHlsDetailData.Pages.ContainsKey(displayParam.pageIndex))
            {
                string tempUrl = pptHlsDetailData.Pages[displayParam.pageIndex].url;
                // An empty URL sends the page to the per-page request instead.
                if (string.IsNullOrEmpty(tempUrl))
                {
                    // The PPT file is under generation, use legacy page API
                    Debug.Log("[PDSContentWindowPptMenuController][OnGetPptHlsComplete] url of the page is null or empty");
                    RequestPptPageIndex(OnPptPageIndexImageComplete, displayParam);
                }
                else
                {
                    DownloadPageFromUrl(fileData.name, fileData.underFolder, tempUrl, OnPptPageIndexImageComplete);
                }
            }
            else
            {
                Debug.LogError("[PDSContentWindowPptMenuController][OnGetPptHlsComplete] pptHlsDetailData has no this page : " + displayParam.pageIndex);
            }

            Debug.Log("[PDSFileDisplayerForPpt][OnGetPptHlsDataComplete][Leave]");
        }

        /// <summary>
        /// Lowers the blocker and falls back to the per-page request.
        /// </summary>
        void OnGetPptHlsDataError(string inErr)
        {
            Debug.Log("[PDSFileDisplayerForPpt][OnGetPptHlsDataError] inErr : " + inErr);

            if (null != fileBrowser)
            {
                fileBrowser.SetBlockerActive(false);
            }

            // Use legacy way to request page
            RequestPptPageIndex(OnPptPageIndexImageComplete, displayParam);
        }

        /// <summary>
        /// Keeps one download at a time: any earlier handle is cancelled, and the file lands under
        /// persistentDataPath/temp with forward slashes.
        /// </summary>
        private void DownloadPageFromUrl(string inFilename, string inUnderFolder, string inUrl, WebRequestDownloadComplete inCb)
        {
            Debug.Log("[PDSFileDisplayerForPpt][DownloadPageFromUrl] Blob url : " + inUrl);
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            if (null != downloadFromUrlCoroutine)
            {
                Debug.LogWarning("[PDSFileDisplayerForPpt][DownloadPageFromUrl] Last download is still doing, cancel it.");
                helper.CancelDownloadImmediately(downloadFromUrlCoroutine);
                downloadFromUrlCoroutine = null;
            }
            FileOpUiEvents.DownloadFileBtnClickEvent eventData = new FileOpUiEvents.DownloadFileBtnClickEvent();
            string filename = inFilename;
            // For example, a persistentDataPath of C:\data and a name of deck.pptx give
            // C:\data\temp\deck.pptx, which PathProcess turns into C:/data/temp/deck.pptx.
            string tempPath = Path.Combine(Path.Combine(Application.persistentDataPath, "temp"), filename);
            string landingPath = PathProcess(tempPath);
            // Creates any missing parent folders, and does nothing if they already exist.
            Directory.CreateDirectory(Path.GetDirectoryName(landingPath));
            eventData.landingPath = landingPath;
            eventData.filename = filename;
            eventData.underFolder = inUnderFolder;
            downloadFromUrlCoroutine = helper.DownloadFromUrl(inUrl, eventData, null, inCb, null, 20, false, null);
        }

        /// <summary>
        /// Replaces every backslash with a forward slash.
        /// </summary>
        private string PathProcess(string p_path)
        {
            return p_path.Replace('\\', '/');
        }

        /// <summary>
        /// Sets the flag that OnPptPageIndexImageComplete checks before touching the texture or the
        /// image.
        /// </summary>
        private void OnDestroy()
        {
            isDestroyed = true;
        }
    }
}
