/*
 * Shows one page of a PDF as an image inside a file browser panel, and lets the user open the file
 * in its own content window. Show picks the page to display. When the page count is not yet known,
 * it fetches that count first. ShowPdfPage then gets the page image in one of two ways: it
 * downloads it from a per-page blob URL, or it asks the web service to render it. Both routes end
 * in OnPdfPageIndexImageComplete, which decodes the bytes into a reused buffer texture, shrinks it
 * to the visual quality limit, fits it into the image's original rectangle and applies the stored
 * move and scale. OnDestroy cancels downloads, frees textures and flags the object so that late
 * callbacks return early.
 */
using System;
using System.IO;
using System.Linq;
using CommonComponent;
using VRMeeting.Data;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The file displayer of PDF
    /// </summary>
    public class PDSFileDisplayerForPdf : PDSFileDisplayerBase
    {
        /// <summary>
        /// The UI Image that shows the page. Awake reads its starting size, and every loaded page
        /// is fitted into that size.
        /// </summary>
        [SerializeField]
        private Image displayImg = null;

        /// <summary>
        /// A value of -1 means the page count is unknown. Show requests the count from the service
        /// whenever this is zero or less, and Hide sets it back to -1.
        /// </summary>
        private int totalPageNum = -1; // Backing store field
        public int TotalPageNum
        {
            get
            {
                return totalPageNum;
            }
            set
            {
                totalPageNum = value;
            }
        }
        /// <summary>
        /// The page index, move and scale for the page being shown. Show sets it, or builds a
        /// default for page 1 when no parameter is given, and Hide clears it.
        /// </summary>
        private PDSDisplayPdfParam displayParam = null;

        /// <summary>
        /// These defaults stand only until Awake replaces them with the image's designed size.
        /// </summary>
        private float origImgWidth = 850;
        public float OrigImgWidth
        {
            get
            {
                return origImgWidth;
            }
        }
        private float origImgHeight = 500;
        public float OrigImgHeight
        {
            get
            {
                return origImgHeight;
            }
        }

        // For PDF texture clean.
        private Texture2D currentTexture = null;
        /// <summary>
        /// Applied to every page texture so that the page stays sharp when it is viewed at an
        /// angle.
        /// </summary>
        private readonly int anisotropicLevel = 16;
        private readonly float mipmapBias;
        /// <summary>
        /// These callbacks come from Show. The complete callback fires after every page load, while
        /// the error callback is cleared after its first use.
        /// </summary>
        private CallbackDefs.ObjDelegate cbForRequestPageComplete = null;
        private CallbackDefs.StringDelegate cbForRequestPageError = null;

        /// <summary>
        /// The running blob download, if any. A new download cancels it first, so only one page
        /// download is in flight from here.
        /// </summary>
        private Coroutine downloadFromUrlCoroutine = null;
        /// <summary>
        /// Counts page loads that reused existing textures. Once it reaches the 4K or non-4K
        /// threshold, the textures are released and memory is collected.
        /// </summary>
        private int loadPageCounter = 0;
        /// <summary>
        /// Decode target for the downloaded bytes. It is reused across pages, because LoadImage
        /// replaces both its size and its pixels.
        /// </summary>
        private Texture2D tempBufferTex = null;

        /// <summary>
        /// Set in OnDestroy so that page callbacks arriving after destruction do nothing.
        /// </summary>
        private bool isDestroyed = false;

        private void Awake()
        {
            
            // Captures the designed rectangle before any page changes sizeDelta. Later pages are
            // aspect-fitted inside these bounds.
            origImgWidth = displayImg.rectTransform.sizeDelta.x;
            origImgHeight = displayImg.rectTransform.sizeDelta.y;

            Debug.Log("[PDSFileDisplayerForPdf][Awake] origImgWidth : " + origImgWidth + ", origImgHeight : " + origImgHeight);
       }

        public override void Show(Events.UI.FileOpUiEvents.SingleFileData inFileData, object inOtherParam, CallbackDefs.ObjDelegate inCb = null, CallbackDefs.StringDelegate inErrCb = null)
        {
            Debug.Log("[PDSFileDisplayerForPdf][Show]");
            
            base.Show(inFileData, inOtherParam);
            // A parameter of any other type also becomes null here and is handled as the preview
            // case.
            displayParam = inOtherParam as PDSDisplayPdfParam;
            cbForRequestPageComplete = inCb;
            cbForRequestPageError = inErrCb;

            // Only adjusts a texture that is already on the image; each newly loaded page gets the
            // same settings in OnPdfPageIndexImageComplete.
            if (null != displayImg.mainTexture)
            {
                displayImg.mainTexture.anisoLevel = anisotropicLevel;
                displayImg.mainTexture.mipMapBias = mipmapBias;
                Debug.Log("[PDSFileDisplayerForPdf][Show] displayImg.mainTexture.anisoLevel : " + displayImg.mainTexture.anisoLevel + ", mipmap : " + displayImg.mainTexture.mipmapCount );
            }

            if (null == displayParam)
            {
                Debug.Log("[PDSFileDisplayerForPdf][Show] No args, should be preview, show the first page.");

                // The arguments are page index 1, move 0 and 0, and scale 1 and 1, so the first
                // page is shown untransformed.
                displayParam = new PDSDisplayPdfParam(1, 0, 0, 1, 1); // Show the page 1 as default. (0, 0, 1, 1 is the default transform.)
                ShowPdfPage();
            }
            else if (totalPageNum <= 0)
            {
                // The page is shown only after the count arrives, so ShowPdfPage runs inside the
                // callback. If the session has no file room data, the request returns early and
                // this callback never runs.
                GetPdfTotalPageNumWebRequest((string inStr) =>
                {
                    // TryParse writes 0 when it fails. Resetting to -1 keeps the "unknown" marker,
                    // so the next Show asks again. For example, "12" gives 12, and "abc" gives -1.
                    if (!int.TryParse(inStr, out totalPageNum))
                    {
                        totalPageNum = -1;
                    }
                    Debug.Log("[PDSFileDisplayerForPdf][Show] Got total page num : " + totalPageNum);

                    ShowPdfPage();
                });
            }
            else
            {
                ShowPdfPage();
            }

            // The open button is enabled only while the private PDF window count is under its
            // limit.
            if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePdfNumberLimit())
            {
                Debug.Log("[PDSFileDisplayerForPdf][Show] Over limit, disable the open button");
                EnableOpenBtn(false);
            }
            else
            {
                Debug.Log("[PDSFileDisplayerForPdf][Show] Not over limit, enable the open button");
                EnableOpenBtn(true);
            }
        }

        public override void Hide()
        {
            Debug.Log("[PDSFileDisplayerForPdf][Hide]");

            // Forgets the page count and the parameters, so the next Show of a possibly different
            // file starts fresh.
            totalPageNum = -1;
            displayParam = null;
            if (null != currentTexture)
            {
                // DestroyImmediate frees the page texture's memory right away instead of at the
                // end of the frame.
                GameObject.DestroyImmediate(currentTexture);
                currentTexture = null;
            }
            base.Hide();
        }

        private void ShowPdfPage()
        {
            if (null == displayParam)
            {
                Debug.LogError("[PDSFileDisplayerForPdf][ShowPdfPage] displayParam is null");
                return;
            }

            Debug.Log("[PDSFileDisplayerForPdf][ShowPdfPage] x : " + displayParam.moveX + ", y : " + displayParam.moveY 
                + ", scale X : " + displayParam.scaleX + ", scale Y :" + displayParam.scaleY);

            // An empty URL selects the service rendering route below. This happens when the file
            // has no blob data, or when no blob entry matches the page index.
            string blobUrl = string.Empty;
            if (null != fileData.blobData && null != fileData.blobData.blobServiceURL)
            {
                blobUrl = GetUrlByPageIndex(displayParam.pageIndex);
                Debug.Log("[PDSFileDisplayerForPdf][ShowPdfPage] Page index : " + displayParam.pageIndex + ", blob url : " + blobUrl);
            }

            if (!string.IsNullOrEmpty(blobUrl))
            {
                Debug.Log("[PDSFileDisplayerForPdf][ShowPdfPage] Try to download url : " + blobUrl);
                // Both routes report to OnPdfPageIndexImageComplete, so loading, fitting and the
                // complete callback behave the same either way.
                DownloadPdfPageFromUrl(fileData.name, fileData.underFolder, blobUrl, OnPdfPageIndexImageComplete);
            }
            else
            {
                Debug.Log("[PDSFileDisplayerForPdf][ShowPdfPage] This PDF has NO blob URL");
                RequestPdfPageIndex(OnPdfPageIndexImageComplete, displayParam);
            }
        }

        /// <summary>
        /// Asks the service for the file's page count using the file room token, and passes the raw
        /// reply string to inCb. Failures go to OnGetPdfTotalPageRequestError instead.
        /// </summary>
        public void GetPdfTotalPageNumWebRequest(CallbackDefs.StringDelegate inCb)
        {
            Debug.Log("[PDSFileDisplayerForPdf][GetPdfTotalPageNumWebRequest][Enter]");

            // Returns without calling inCb, so the caller's follow-up step does not run.
            if (null == VRMeetingDataManager.instance.SessionData.CurrentFileRoomData) 
            {
                Debug.LogError("[PDSFileDisplayerForPdf][GetPdfTotalPageNumWebRequest] CurrentFileRoomData is null");
                return;
            }

            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            FileAndTokenData tempData = new FileAndTokenData();
            tempData.filepath = fileData.name;
            tempData.underFolder = fileData.underFolder;
            tempData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token; // This token data will expire once the people who open this file are all leave this file. If we need to get total page num for offline, need to change this to token from the data we get after login.
            helper.GetPdfTotalPagesRequest(tempData, inCb, OnGetPdfTotalPageRequestError);

            Debug.Log("[PDSFileDisplayerForPdf][GetPdfTotalPageNumWebRequest][Leave]");
        }
        private void OnGetPdfTotalPageRequestError(string str)
        {
            Debug.LogError("[PDSFileDisplayerForPdf][OnGetPdfTotalPageRequestError] Error: " + str);

            // Raises the shared file request error event with an empty message. The Show callbacks
            // are not told about this failure.
            EventBus.TriggerEvent(new Events.UI.FileRequestErrorEvent(""));
        }

        // Page index download from URL.
        private void DownloadPdfPageFromUrl(string inFilename, string inUnderFolder, string inUrl, WebRequestDownloadComplete inCb)
        {
            Debug.Log("[PDSFileDisplayerForPdf][DownloadPdfPageFromUrl] Blob url : " + inUrl);
            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();

            // A fresh helper cancels the old coroutine, which shows that the handle alone is
            // enough to stop it.
            if (null != downloadFromUrlCoroutine)
            {
                Debug.LogWarning("[PDSFileDisplayerForPdf][DownloadPdfPageFromUrl] Last download is still doing, cancel it.");
                helper.CancelDownloadImmediately(downloadFromUrlCoroutine);
                downloadFromUrlCoroutine = null;
            }

            Events.UI.FileOpUiEvents.DownloadFileBtnClickEvent e = new Events.UI.FileOpUiEvents.DownloadFileBtnClickEvent();
            string tempLandingPath = null;
            string filename = inFilename;
            // The landing path is persistentDataPath/temp/filename. A filename such as "a/b.pdf"
            // gives ".../temp/a/b.pdf" with forward slashes, and the folder ".../temp/a" is
            // created. CreateDirectory does nothing when the folder already exists.
            tempLandingPath = Path.Combine(Application.persistentDataPath, "temp");
            tempLandingPath = Path.Combine(tempLandingPath, filename);
            var newtempLandingPath = PathProcess(tempLandingPath);
            var newFolder = Path.GetDirectoryName(newtempLandingPath);
            Directory.CreateDirectory(newFolder);
            e.landingPath = newtempLandingPath;
            e.filename = filename;
            e.underFolder = inUnderFolder; // The sub folder under this session room.
            // The handle is kept so that the next page request or OnDestroy can cancel this
            // download.
            downloadFromUrlCoroutine = helper.DownloadFromUrl(inUrl, e, null, inCb, OnDownloadPdfPageFromUrlError);
        }

        private void OnDownloadPdfPageFromUrlError(string inErr)
        {
            Debug.LogError("[PDSFileDisplayerForPdf][OnDownloadPdfPageFromUrlError] Error : " + inErr);

            if (null != cbForRequestPageError)
            {
                // Calls the error callback once and then drops it, so later errors are only logged
                // until Show supplies a new callback.
                cbForRequestPageError(inErr);
                cbForRequestPageError = null;
            }
        }

        // Page index image count.
        public void RequestPdfPageIndex(WebRequestDownloadComplete inCompleteCb, PDSDisplayPdfParam inParam)
        {
            // The service receives only the horizontal scale, while scaleY is applied locally in
            // UpdateImagePosAndSize.
            Debug.Log("[PDSFileDisplayerForPdf][RequestPdfPageIndex] move x : " + inParam.moveX + ", move y : " + inParam.moveY + ", scale : " + inParam.scaleX);

            VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
            FilePdfInputData uploadDataForPdfFile = new FilePdfInputData();

            uploadDataForPdfFile.version = Version.GetFullVersion();
            uploadDataForPdfFile.filepath = fileData.name;
            uploadDataForPdfFile.underFolder = fileData.underFolder;
            // This path does not check the file room data for null, unlike the page-count request.
            uploadDataForPdfFile.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token; // This token data will expire once the people who open this file are all leave this file.
            uploadDataForPdfFile.PageIndex = inParam.pageIndex;
            uploadDataForPdfFile.moveX = inParam.moveX;
            uploadDataForPdfFile.moveY = inParam.moveY;
            uploadDataForPdfFile.scale = inParam.scaleX;
            if (null != VRMeetingDataManager.instance.UsersData.Me)
            {
                uploadDataForPdfFile.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForPdf][RequestPdfPageIndex] Unable to get user ID");
                // Sends "1" as the user ID when no current user is known, so the request still
                // goes out.
                uploadDataForPdfFile.Uid = "1";
            }

            // inCompleteCb receives the rendered image bytes. OnOpenPdfPageIndexComplete only logs
            // the string reply, and OnOpenPdfPageIndexError handles failures.
            helper.OpenPdfPageIndexRequest(uploadDataForPdfFile, inCompleteCb, OnOpenPdfPageIndexComplete, OnOpenPdfPageIndexError);
        }

        private void OnOpenPdfPageIndexComplete(string inStr)
        {
            Debug.Log("[PDSFileDisplayerForPdf][OnOpenPdfPageIndexComplete] inStr: " + inStr);
        }

        private void OnOpenPdfPageIndexError(string inStr)
        {
            Debug.LogError("[PDSFileDisplayerForPdf][OnOpenPdfPageIndexError] Err: " + inStr);

            string errMsg = inStr; //[{"result":false,"code":6102,"message":"OfficeApp: File not found"}]
            if (null != cbForRequestPageError)
            {
                // Hands the raw service error text to the caller once and then drops the callback.
                // The event below is raised for every error.
                cbForRequestPageError(errMsg);
                cbForRequestPageError = null;
            }

            EventBus.TriggerEvent(new Events.UI.FileRequestErrorEvent(""));
        }

        private void OnPdfPageIndexImageComplete(byte[] inData, string inFilename)
        {
            // Downloads and service replies can finish after this component is destroyed;
            // returning here avoids touching textures that were already freed.
            if (isDestroyed)
            {
                Debug.LogError("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] The parent gameObject was destroyed, no need to execute the callback");
                return;
            }

            Debug.Log("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] File size : " + (null != inData ? inData.Length : 0) + ", file name : " + inFilename);

            // Load to image.
            if (null != inData && inData.Length > 0)
            {
                Debug.Log("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] Try to load as texture");

                if (null != currentTexture)
                {
                    // Reaching this point means a previous page's texture exists, so this load
                    // counts as a reuse.
                    loadPageCounter++;

                    bool isOver4k = false;
                    if (null != tempBufferTex)
                    {
                        // The previous page's decoded width decides which threshold applies. For
                        // example, a 3840-wide page uses gcForEvery4kPages.
                        isOver4k = tempBufferTex.width >= 3840;
                    }

                    bool needToDestroy = false;
                    if (isOver4k)
                    {
                        needToDestroy = loadPageCounter >= gcForEvery4kPages;
                    }
                    else 
                    {
                        needToDestroy = loadPageCounter >= gcForEveryNon4kPages;
                    }

                    if (needToDestroy)
                    {
                        Debug.Log("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] Previous page existed, release it");
                        loadPageCounter = 0;
                        // Destroys the shown texture and drops the buffer reference, then unloads
                        // unused assets and collects garbage. Both textures are rebuilt below.
                        UnityEngine.Object.Destroy(currentTexture);
                        currentTexture = null;
                        tempBufferTex = null;
                        ResourceUtils.UnloadUnusedAssets("PDSFileDisplayerForPdf OnPdfPageIndexImageComplete");
                        ResourceUtils.GCCollect("PDSFileDisplayerForPdf OnPdfPageIndexImageComplete");
                    }
                }

                if (null == tempBufferTex)
                {
                    tempBufferTex = new Texture2D(2, 2, TextureFormat.RGBA32, true);
                    Debug.Log("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] Create a texture buffer");
                }

                tempBufferTex.name = "PdfTempBufferTex_" + inFilename;
                // LoadImage decodes the PNG or JPEG bytes synchronously and resizes the texture to
                // the image's dimensions.
                tempBufferTex.LoadImage(inData); // Sync.
                tempBufferTex.anisoLevel = anisotropicLevel;
                tempBufferTex.mipMapBias = mipmapBias;

                Debug.Log("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] buffer texture width : " + tempBufferTex.width + ", height : " + tempBufferTex.height);

                int newWidth = 0;
                int newHeight = 0;
                // Caps the size by visual quality. At Mid quality, 5000x2000 becomes 3840x1536.
                DetermineNewSize(tempBufferTex.width, tempBufferTex.height, out newWidth, out newHeight);

                Debug.Log("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] Will resize the texture to new width : " + newWidth + ", new height :" + newHeight);

                // Ensures that there is a named texture object before the branch below picks the
                // final one.
                if (null == currentTexture)
                {
                    currentTexture = new Texture2D(2, 2, TextureFormat.RGBA32, true);
                    currentTexture.name = "PdfTex_" + inFilename;
                }

                if (tempBufferTex.width != newWidth || tempBufferTex.height != newHeight)
                {
                    // The resized copy becomes the shown texture, and the buffer stays separate
                    // for the next page.
                    currentTexture = ResizeTexture(tempBufferTex, newWidth, newHeight, "PdfTempRenderTex");
                }
                else
                {
                    // When no resize is needed, the shown texture and the buffer are the same
                    // object, and the next LoadImage overwrites the page in place.
                    currentTexture = tempBufferTex;
                }

                currentTexture.anisoLevel = anisotropicLevel;
                currentTexture.mipMapBias = mipmapBias;

                // Fits the page inside the original rectangle while keeping its aspect ratio. With
                // an 850x500 box (ratio 0.588) and a 1000x1414 page (ratio 1.414), the page is
                // taller, so the height stays at 500 and the width becomes 1000 × 500/1414 ≈ 354.
                float currenTextureWHRatio = ((float)currentTexture.height / (float)currentTexture.width);
                float orignTextureWHRatio = (float)origImgHeight / origImgWidth;

                if (currenTextureWHRatio > orignTextureWHRatio)
                {
                    float scaleRatio = origImgHeight / currentTexture.height;
                    displayImg.rectTransform.sizeDelta = new Vector2(currentTexture.width * scaleRatio, origImgHeight);
                }
                else 
                {
                    float scaleRatio = origImgWidth / currentTexture.width;
                    displayImg.rectTransform.sizeDelta = new Vector2(origImgWidth, currentTexture.height * scaleRatio);
                }

                // The sprite covers the whole texture, with a centred pivot and 100 pixels per
                // unit. The sizeDelta set above decides its on-screen size.
                displayImg.sprite = Sprite.Create(currentTexture, 
                                                new Rect(0.0f, 0.0f, currentTexture.width, currentTexture.height),
                                                new Vector2(0.5f, 0.5f),
                                                100.0f);

                Debug.Log("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] currentTexture w : " + currentTexture.width + ", h : " + currentTexture.height
                    + ", ratio :  " + (float)((float)currentTexture.width / (float)currentTexture.height));

                if (null != displayParam)
                {
                    // The page's move and scale are applied on top of the fitted size; the scale
                    // multiplies that size through localScale.
                    UpdateImagePosAndSize(displayParam.moveX, displayParam.moveY, displayParam.scaleX, displayParam.scaleY);
                }
                else
                {
                    Debug.LogError("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] displayParam is null");
                }
            }

            if (null != cbForRequestPageComplete)
            {
                // Fires on every call, including calls with empty data, and passes null.
                cbForRequestPageComplete(null);
            }
        }

        private void OnDestroy()
        {
            // Stops any page download still running, so it cannot finish into a destroyed
            // component.
            if (null != downloadFromUrlCoroutine)
            {
                VrMeetingWebServiceHelper helper = new VrMeetingWebServiceHelper();
                helper.CancelDownloadImmediately(downloadFromUrlCoroutine);
                downloadFromUrlCoroutine = null;
            }

            if (null != tempBufferTex)
            {
                // Both textures are freed; when they are the same object, the second null check
                // skips the repeat destroy.
                UnityEngine.Object.DestroyImmediate(tempBufferTex);
                tempBufferTex = null;
            }

            if (null != currentTexture)
            {
                UnityEngine.Object.DestroyImmediate(currentTexture);
                currentTexture = null;
            }

            // Set last, so any callback that arrives afterwards returns at the guard in
            // OnPdfPageIndexImageComplete.
            isDestroyed = true;
        }
        //on btn click

        public void OnOpenBtnClick()
        {
            Debug.Log("[PDSFileDisplayerForPdf][OnOpenBtnClick]");

            // Wraps the current file data for the new content window.
            var pdsPdfDataPackage = new ContentWindow.PDSPdfDataPackage(this.fileData);

            // ======== Start drag event.
            PDSPanelFileBrowserController fileBrowserController = null;
            if (null != parentPanelGameObject)
            {
                fileBrowserController = parentPanelGameObject.GetComponent<PDSPanelFileBrowserController>();
            }
            else
            {
                Debug.LogError("[PDSFileDisplayerForPdf][OnOpenBtnClick] No parentPanelGameObject");
            }

            // If dragging!!!!  STOP!!
            if (null != fileBrowserController && fileBrowserController.StatusBar.IsDragging())
            {
                // Dragging is stopped before the window is created so the browser is placed in a
                // new stack first, as the log says.
                Debug.Log("[PDSFileDisplayerForPdf][OnOpenBtnClick] The file browser is dragging, need to stop drag to put it in a new stack then create new content window");
                fileBrowserController.StatusBar.StopDragging();
            }
            // ======== End drag event.

            EventBus.TriggerEvent(new Events.PDS.UI.ContentWindow.PDSCreatePdfFileWindowEvent(Hand.RIGHT, parentPanelGameObject, pdsPdfDataPackage));

            // The count is checked again, because the window just requested may reach the private
            // PDF limit.
            if (ManagerComponent<VRMeetingPDSContentWindowNumManager>.Instance.IsOverPrivatePdfNumberLimit())
            {
                Debug.Log("[PDSFileDisplayerForPdf][OnOpenBtnClick] Over limit, disable the open button");
                EnableOpenBtn(false);
            }
            else
            {
                Debug.Log("[PDSFileDisplayerForPdf][OnOpenBtnClick] Not over limit, enable the open button");
                EnableOpenBtn(true);
            }

            //close the file browser when open the new content window
            if (null != fileBrowserController)
            {
                Debug.Log("[PDSFileDisplayerForPdf][OnOpenBtnClick] Try to close file browser when open a content window");
                // Closing the browser follows creation, so the new window's request has already
                // been sent.
                fileBrowserController.OnCloseBtnPressUp();
            }
            else 
            {
                Debug.LogError("[PDSFileDisplayerForPdf][OnOpenBtnClick] parentPanelGameObject is not a file browser");
            }

            Debug.Log("[PDSFileDisplayerForPdf][OnOpenBtnClick] Send telemetry");
            EventBus.TriggerEvent(new Events.TelemetryEvents.TelemetryOpenFileRequestEvent(Events.UI.FileType.Pdf));
        }

        /// <summary>
        /// Get the blob url by the page index
        /// </summary>
        /// <param name="inIndex"></param>
        /// <returns></returns>
        public string GetUrlByPageIndex(int inIndex)
        {
            // Returns an empty string when there is no blob list. ShowPdfPage treats that as a
            // signal to use the service rendering route.
            if (null == fileData.blobData || null == fileData.blobData.blobServiceURL) 
            {
                return string.Empty;
            }

            // A linear search where the first entry whose idx equals the page index wins. With
            // entries idx 1, 2 and 3 and page 2, the second entry's url is returned.
            for (int i = 0; i < fileData.blobData.blobServiceURL.Length; i++)
            {
                if (fileData.blobData.blobServiceURL[i].idx == inIndex)
                {
                    return fileData.blobData.blobServiceURL[i].url;
                }
            }

            return string.Empty;
        }

        // ---------------
        // Path processing.
        private string PathProcess(string p_path)
        {
            // Translate the DataPath to OS recognizable format:
            // the path is changed from '\' to '/'.

            var tempPath = p_path.Replace('\\', '/');
            // Only backslashes change. For example, "temp\\a\\b.pdf" becomes "temp/a/b.pdf".
            return tempPath;
        }

        //-------
        // Utils.
        public Texture2D GetTexture()
        {
            // Returns the shown page texture, or null when no page has loaded or the texture has
            // been released.
            return currentTexture;
        }

        public float GetCurrentImgRectWidth()
        {
            if (null != displayImg)
            {
                return displayImg.rectTransform.sizeDelta.x;
            }

            // Returns 1 when there is no image.
            return 1;
        }

        public float GetCurrentImgRectHeight()
        {
            if (null != displayImg)
            {
                return displayImg.rectTransform.sizeDelta.y;
            }

            return 1;
        }

        private RectTransform imgRectTrans;
        public void UpdateImagePosAndSize(float inX, float inY, float inScaleX, float inScaleY)
        {
            if (null == displayImg)
            {
                Debug.LogError("[PDSFileDisplayerForPdf][UpdateImagePosAndSize] displayImg is null");
                return;
            }

            if (null == imgRectTrans)
            {
                // Caches the RectTransform after the first lookup, so later calls skip
                // GetComponent.
                imgRectTrans = displayImg.GetComponent<RectTransform>();
            }

            if (null == imgRectTrans)
            {
                Debug.LogError("[PDSFileDisplayerForPdf][UpdateImagePosAndSize] imgRectTrans is null");
                return;
            }

            if (null != imgRectTrans)
            {
                // Keeps the existing z of both position and scale, and changes only x and y.
                imgRectTrans.localPosition = new Vector3(inX, inY, imgRectTrans.localPosition.z);
                imgRectTrans.localScale = new Vector3(inScaleX, inScaleY, imgRectTrans.localScale.z);
            }
        }

        public void ReEnableImg()
        {
            if (null != displayImg)
            {
                // Do nothing.
            }
            else
            {
                return;
            }

            // Turning the Image off and on runs its OnDisable and OnEnable, which makes the
            // graphic rebuild with its current sprite.
            displayImg.enabled = false;
            displayImg.enabled = true;
        }

        private void DetermineNewSize(int inWidth, int inHeight, out int newWidth, out int newHeight)
        {
            // The 2048 by 2048 limits also apply when the quality is none of High, Mid or Low. The
            // checks below then replace the values set in the final else.
            float maxWidth = 2048;
            float maxHeight = 2048;

            if (PDSSettingsUtils.GetVisualQuality() == VisualQuality.High)
            {
                maxWidth = 7680;
                maxHeight = 4320;
            }
            else if (PDSSettingsUtils.GetVisualQuality() == VisualQuality.Mid)
            {
                maxWidth = 3840;
                maxHeight = 2160;
            }
            else if (PDSSettingsUtils.GetVisualQuality() == VisualQuality.Low)
            {
                maxWidth = 2048;
                maxHeight = 2048;
            }
            else
            {
                newWidth = inWidth;
                newHeight = inHeight;
            }

            // When a dimension is over its limit, the side with the larger overflow ratio is
            // capped and the other side scales with it. With High quality and 10000x5000,
            // 10000/7680 ≈ 1.30 is more than 5000/4320 ≈ 1.16, so the result is 7680 by (int)(5000
            // × 0.768) = 3840.
            if (inWidth > maxWidth) // if the image is too big to resize.
            {
                if (inHeight > maxHeight)
                {
                    if ((inWidth / maxWidth) > (inHeight / maxHeight))
                    {
                        newWidth = (int)maxWidth;
                        newHeight = (int)(inHeight * (maxWidth / inWidth));
                    }
                    else 
                    {
                        newWidth = (int)(inWidth * (maxHeight / inHeight));
                        newHeight = (int)maxHeight;
                    }
                }
                else
                {
                    newWidth = (int)maxWidth;
                    newHeight = (int)(inHeight * (maxWidth / inWidth));
                }
            }
            else
            {
                // Only the height is over its limit. For example, at Low quality 1000x4096 becomes
                // (int)(1000 × 0.5) = 500 by 2048.
                if (inHeight > maxHeight)
                {
                    newWidth = (int)(inWidth * (maxHeight / inHeight));
                    newHeight = (int)maxHeight;
                }
                else
                {
                    newWidth = inWidth;
                    newHeight = inHeight;
                }
            }
        }
    }

    /// <summary>
    /// Param for screen-share
    /// </summary>
    public class PDSDisplayPicParam
    {
        /// <summary>
        /// Plain holder for a position and a per-axis scale. This class only stores the four values
        /// given to its constructor.
        /// </summary>
        public float x = 0;
        public float y = 0;
        public float scaleX;
        public float scaleY;

        public PDSDisplayPicParam(float inX, float inY, float inScaleX, float inScaleY)
        {
            x = inX;
            y = inY;
            scaleX = inScaleX;
            scaleY = inScaleY;
        }
    }
}
