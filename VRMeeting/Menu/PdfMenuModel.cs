/*
 * Tracks which PDF is open, its current page and view transform, and fetches page images.
 * OpenPdfFile starts at page 1 and stores the file's blob info. ShowPdf sets page, offsets, scale
 * and an optional shared blob URL, then fetches through RequestPdfPageIndex. A page is downloaded
 * directly when a URL is found, either the one-time shared URL or the blob entry for that page;
 * otherwise the web service is asked for it. GetPdfTotalPageNum and ParseTotalPageNum fill the
 * page count that UpdatePageInfo clamps against. ClosePdf raises a close event, then sends the
 * share status with the current page.
 */
using CommonComponent;
using System;
using System.IO;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.UI;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Data and process for pdf menu/panel.
    /// </summary>
    public class PdfMenuModel : MonoBehaviour
    {
        public enum PageAct
        {
            PagePrev,
            PageNext,
        }

        private string filename;
        private string underFolder;

        /// <summary>
        /// Stays 0 until ParseTotalPageNum or the setter runs. With 0 pages, PageNext moves a page
        /// index of 1 down to 0, so load the count first.
        /// </summary>
        private int totalPageNum = 0;
        /// <summary>
        /// A 1-based page number, sent as PageIndex and matched against blob entry idx values.
        /// </summary>
        private int currentPageIndex = 1;

        private float moveX = 0.0f;
        private float moveY = 0.0f;
        private float scale = 1.0f;

        /// <summary>
        /// Set by ShowPdf and used once: RequestPdfPageIndex clears it as soon as it starts the
        /// download.
        /// </summary>
        private string otherShareBlobUrl = string.Empty;

        /// <summary>
        /// Per-page blob URLs. Only OpenPdfFile sets this, so on an instance where it never ran,
        /// ShowPdf always falls back to the shared URL or the web service.
        /// </summary>
        private FileOpUiEvents.FileBlobInfoData blobInfoData;

        public string Filename
        {
            get { return filename; }
        }

        public string UnderFolder
        {
            get { return underFolder; }
        }

        public int CurrentPageIndex
        {
            get { return currentPageIndex; }
        }

        public int TotalPageNum
        {
            get { return totalPageNum; }
            set { totalPageNum = value; }
        }

        public float MoveX
        {
            get { return moveX; }
            set { moveX = value; }
        }

        public float MoveY
        {
            get { return moveY; }
            set { moveY = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }




        /// <summary>
        /// The request data is used only when no blob URL exists for page 1; otherwise the page is
        /// downloaded directly. The moveX, moveY and scale fields are not reset here; only the
        /// request carries the default view.
        /// </summary>
        public void OpenPdfFile(string inFilename, string inUnderFolder, FileOpUiEvents.FileBlobInfoData inBlobData, WebRequestDownloadComplete inCompleteCb)
        {
            Debug.Log("[PdfMenuModel::OpenPdfFile]");
            filename = inFilename;
            underFolder = inUnderFolder;
            string getUrlStr = string.Empty;
            blobInfoData = inBlobData;

            FilePdfInputData filePdfInputData = new FilePdfInputData();

            filePdfInputData.version = Version.GetFullVersion();

            filePdfInputData.filepath = inFilename;
            filePdfInputData.underFolder = inUnderFolder;
            filePdfInputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // Opens unshared, on page 1, with no offset and a scale of 1.
            filePdfInputData.IsShare = false;
            filePdfInputData.moveX = 0.0f;
            filePdfInputData.moveY = 0.0f;
            filePdfInputData.scale = 1.0f;

            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                filePdfInputData.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("Unable to get user ID");
                filePdfInputData.Uid = "1";
            }

        
            filePdfInputData.PageIndex = 1;

            // Blob info with no entry for page 1 yields an empty string, which sends the request
            // to the web service below.
            if (blobInfoData != null && blobInfoData.blobServiceURL != null)
            { 
                getUrlStr = GetUrlByPageIndex(1);
                Debug.Log("[PdfMenuModel::OpenPdfFile] Has blob, got url : " + getUrlStr);
            }

            if (!string.IsNullOrEmpty(getUrlStr))
            {
                DownloadPdfPageFromUrl(inFilename, inUnderFolder, getUrlStr, inCompleteCb);
                
            }
            else
            {
                Debug.Log("[PdfMenuModel::OpenPdfFile] Has no blob URL");
                VrMeetingWebServiceHelper webserviceHelper = new VrMeetingWebServiceHelper();
                webserviceHelper.OpenPdfPageIndexRequest(filePdfInputData, inCompleteCb, OnOpenPdfRequestComplete, OnOpenPdfRequestError);
            }
          
            // Set after the request is sent, so it is always 1 whichever path ran.
            currentPageIndex = filePdfInputData.PageIndex;
        }

        private void OnOpenPdfRequestComplete(string str)
        {
        }

        private void OnOpenPdfRequestError(string str)
        {
            Debug.LogError("[PdfMenuModel::OnOpenPdfRequestError] Error:" + str);

            // Raised with an empty string. The completion callback given to the request is not
            // told of the failure by this handler.
            EventBus.TriggerEvent<FileRequestErrorEvent>(new FileRequestErrorEvent(""));
        }

        /// <summary>
        /// Overwrites the whole view state first, because RequestPdfPageIndex reads everything from
        /// the fields.
        /// </summary>
        public void ShowPdf(string inFilename, string inUnderFolder, int inPageIndex, float inMoveX, float inMoveY, float inScale, WebRequestDownloadComplete inCb, string inOtherShareBlobUrl)
        {
            Debug.Log("[PdfMenuModel::ShowPdf] Filename : " + inFilename + ", under folder :" + inUnderFolder + ", page index : " + inPageIndex);

            filename = inFilename;
            currentPageIndex = inPageIndex;
            underFolder = inUnderFolder;
            moveX = inMoveX;
            moveY = inMoveY;
            scale = inScale;
            otherShareBlobUrl = inOtherShareBlobUrl;

            RequestPdfPageIndex(inCb);
        }

        /// <summary>
        /// Builds the request from the current fields. A non-empty shared URL overrides the blob
        /// lookup. Example: blob entry for page 3 is A and the shared URL is B, so B is downloaded
        /// and cleared, and the next call for page 3 uses A.
        /// </summary>
        public void RequestPdfPageIndex(WebRequestDownloadComplete inCompleteCb)
        {
            Debug.Log("[PdfMenuModel::RequestPdfPageIndex] move x : " + moveX + ", move y : " + moveY + ", scale : " + scale);
            FilePdfInputData filePdfInputData = new FilePdfInputData();

            filePdfInputData.version = Version.GetFullVersion();

            filePdfInputData.filepath = filename;
            filePdfInputData.underFolder = underFolder;
            filePdfInputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

            // Not checked against totalPageNum; the caller's index is sent as given.
            filePdfInputData.PageIndex = currentPageIndex;

            filePdfInputData.moveX = moveX;
            filePdfInputData.moveY = moveY;
            filePdfInputData.scale = scale;

            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                filePdfInputData.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("Unable to get user ID");
                filePdfInputData.Uid = "1";
            }

            string getUrlStr = string.Empty;

            if (blobInfoData != null && blobInfoData.blobServiceURL != null)
            {
                getUrlStr = GetUrlByPageIndex(currentPageIndex);
                Debug.Log("[PdfMenuModel::RequestPdfPageIndex] Has blob, got url : " + getUrlStr);
            }

            // Checked after the blob lookup so that it wins over it.
            if (!string.IsNullOrEmpty(otherShareBlobUrl))
            {
                getUrlStr = otherShareBlobUrl;
            }
           
            if (!string.IsNullOrEmpty(getUrlStr))
            {
                DownloadPdfPageFromUrl(filePdfInputData.filepath, filePdfInputData.underFolder, getUrlStr, inCompleteCb);
                // A non-empty shared URL always leads to this branch, so it is cleared whenever it
                // was set.
                otherShareBlobUrl = string.Empty;
            }
            else
            {
                Debug.Log("[PdfMenuModel::RequestPdfPageIndex] Has no blob URL");
                VrMeetingWebServiceHelper webserviceHelper = new VrMeetingWebServiceHelper();
                webserviceHelper.OpenPdfPageIndexRequest(filePdfInputData, inCompleteCb, OnOpenPdfPageIndexComplete, OnOpenPdfPageIndexError);
            }
        }

        private void OnOpenPdfPageIndexComplete(string str)
        {
        }

        private void OnOpenPdfPageIndexError(string str)
        {
            Debug.LogError("[PdfMenuModel::OnOpenPdfPageIndexError] Err: " + str);
               EventBus.TriggerEvent<FileRequestErrorEvent>(new FileRequestErrorEvent(""));
        }

        /// <summary>
        /// Returns false and sends nothing when no file room is current. True means only that the
        /// request was sent. The count comes back as a string to completeCb, which is meant to be
        /// passed to ParseTotalPageNum.
        /// </summary>
        public bool GetPdfTotalPageNum(CallbackDefs.StringDelegate completeCb)
        {
            if(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData == null)
            {
                Debug.Log("[PdfMenuModel][GetPdfTotalPageNum] CurrentFileRoomData is null");
                return false;
            }

            VrMeetingWebServiceHelper webserviceHelper = new VrMeetingWebServiceHelper();

            FileAndTokenData data = new FileAndTokenData();
            data.filepath = filename;
            data.underFolder = underFolder;
            data.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            webserviceHelper.GetPdfTotalPagesRequest(data, completeCb, OnGetPdfTotalPageRequestError);

            return true;
        }

        private void OnGetPdfTotalPageRequestError(string str)
        {
            Debug.LogError("[PdfMenuModel::OnGetPdfTotalPageRequestError] Error: " + str);

            EventBus.TriggerEvent<FileRequestErrorEvent>(new FileRequestErrorEvent(""));
        }

        /// <summary>
        /// Text that does not parse falls back to 1: "12" gives 12, while "abc" or "" gives 1.
        /// Numbers that parse are kept as they are, so "0" gives 0.
        /// </summary>
        public void ParseTotalPageNum(string str)
        {
            int temp;
            if (int.TryParse(str, out temp) == false)
            {
                totalPageNum = 1;
            }
            else
            {
                totalPageNum = temp;
            }
        }

        /// <summary>
        /// Only moves the index and never fetches; call RequestPdfPageIndex afterwards. With 5
        /// pages, PageNext on page 5 stays at 5 and PagePrev on page 1 stays at 1. An index above
        /// the total, set through ShowPdf, snaps to the total on PageNext.
        /// </summary>
        public void UpdatePageInfo(PageAct pageAct)
        {
            switch (pageAct)
            {
                case PageAct.PagePrev:
                    if (currentPageIndex > 1)
                    {
                        currentPageIndex--;
                    }
                    else
                    {
                        currentPageIndex = 1;
                    }
                    break;
                case PageAct.PageNext:
                    if (currentPageIndex < totalPageNum)
                    {
                        currentPageIndex++;
                    }
                    else
                    {
                        currentPageIndex = totalPageNum;
                    }
                    break;
            }
        }


        /// <summary>
        /// Request web service to close pdf.
        /// </summary>
        /// <param name="isShared">The pdf is shared or not.</param>
        /// <param name="immediatelyRequest">Passed on to the web service request.</param>
        public void ClosePdf(bool isShared, bool immediatelyRequest, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrorCb)
        {
            Debug.Log("[PdfMenuModel::ClosePdf]");

            // Raised before the request is even built, so listeners react whether or not the close
            // request succeeds.
            EventBus.TriggerEvent<CloseFileRequestEvent>(new CloseFileRequestEvent(null));

            FilePdfInputData filePdfInputData = new FilePdfInputData();

            filePdfInputData.version = Version.GetFullVersion();

            filePdfInputData.filepath = filename;
            filePdfInputData.underFolder = underFolder;
            // Unlike GetPdfTotalPageNum, this does not check for a current file room before
            // reading its token.
            filePdfInputData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            filePdfInputData.IsShare = isShared;

            filePdfInputData.moveX = 0.0f;
            filePdfInputData.moveY = 0.0f;
            filePdfInputData.scale = 1.0f;

            if (VRMeetingDataManager.instance.UsersData.Me != null)
            {
                filePdfInputData.Uid = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            }
            else
            {
                Debug.LogError("Unable to get user ID");
                filePdfInputData.Uid = "1";
            }

            // Sends the current page but a reset view of no offset and scale 1, and the fields are
            // left as they were.
            filePdfInputData.PageIndex = currentPageIndex;

            VrMeetingWebServiceHelper webserviceHelper = new VrMeetingWebServiceHelper();
            // OnClosePdfComplete and OnClosePdfError are public so that callers can pass them in
            // as inCb and inErrorCb.
            webserviceHelper.SetPdfShareStatusRequest(filePdfInputData, immediatelyRequest, inCb, inErrorCb);
        }

        /// <summary>
        /// The service's string is ignored; only the completion event is raised.
        /// </summary>
        public void OnClosePdfComplete(string str)
        {
            EventBus.TriggerEvent<CloseFileCompleteEvent>(new CloseFileCompleteEvent(null));
        }


        public void OnClosePdfError(string str)
        {
            Debug.LogError("OnClosePdfError: " + str);

            EventBus.TriggerEvent<CloseFileRequestErrorEvent>(new CloseFileRequestErrorEvent(null));
        }


        /// <summary>
        /// The landing path is persistentDataPath/temp/&lt;filename&gt; with backslashes turned
        /// into slashes. It depends only on the file name and not on the page. Example:
        /// "docs/a.pdf" lands at …/temp/docs/a.pdf, and …/temp/docs is created first.
        /// </summary>
        private void DownloadPdfPageFromUrl(string inFilename, string inUnderFolder, string inUrl, WebRequestDownloadComplete inCb)
        {
            Debug.Log("[PdfMenuModel][DownloadPdfPageFromUrl] Blob url : " + inUrl);
            VrMeetingWebServiceHelper webserviceHelper = new VrMeetingWebServiceHelper();

            FileOpUiEvents.DownloadFileBtnClickEvent downEvent = new FileOpUiEvents.DownloadFileBtnClickEvent();
            string downloadFileName = inFilename;
            string landingPath = Path.Combine(Path.Combine(Application.persistentDataPath, "temp"), downloadFileName);
            string tempWithSlashes = PathProcess(landingPath);
            // Creates any missing folders along the path and does nothing when they already exist.
            // The download would need them to exist.
            Directory.CreateDirectory(Path.GetDirectoryName(tempWithSlashes));
            downEvent.landingPath = tempWithSlashes;
            downEvent.filename = downloadFileName;
            downEvent.underFolder = inUnderFolder;

            // Completion goes straight to the caller's callback. Failure only reaches the local
            // logger below.
            webserviceHelper.DownloadFromUrl(inUrl, downEvent, null, inCb, OnDownloadPdfPageFromUrlError);
        }

        /// <summary>
        /// Only logs; unlike the other error handlers here, no FileRequestErrorEvent is raised.
        /// </summary>
        private void OnDownloadPdfPageFromUrlError(string inErr)
        {
            Debug.LogError("[PdfMenuModel][OnDownloadPdfPageFromUrlError] Error : " + inErr);
        }

        private string PathProcess(string p_path)
        {
            return p_path.Replace('\\', '/');
        }


        /// <summary>
        /// A linear search in which the first entry whose idx equals the page wins. Without blob
        /// info, or with no match, it returns an empty string; for example, entries 1–3 and page 4
        /// give "".
        /// </summary>
        public string GetUrlByPageIndex(int inIndex)
        {
            if(blobInfoData == null || blobInfoData.blobServiceURL == null)
            {
                return string.Empty;
            }

            for (int i=0; i< blobInfoData.blobServiceURL.Length; ++i)
            {
                if(blobInfoData.blobServiceURL[i].idx == inIndex)
                {
                    return blobInfoData.blobServiceURL[i].url;
                }
            }

            return string.Empty;
        }
    }
}
