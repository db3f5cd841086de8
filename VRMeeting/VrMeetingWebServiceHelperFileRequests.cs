/*
 * Builds the content-window file requests on top of PostContentRoomRequest and WebRequestManager.
 * Plain requests (lists, page counts, movie stream info, share state) go through
 * PostContentRoomRequest and answer with text. Byte downloads go through DownloadPost, which
 * builds a login-server JSON post, or through DownloadFromUrl, which builds a bare GET; both end
 * in StartDownload. StartDownload sets the callbacks, timeout and landing path and hands the
 * request to WebRequestManager, whose returned Coroutine is the only handle
 * CancelDownloadImmediately accepts.
 */
using System;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.UI;

namespace VRMeeting
{
    /// <summary>
    /// File requests of the content-window part: the user's cloud file list, downloading a file (from the web service
    /// with the room token, or from a blob/CDN url), the pages of a PDF or a presentation (total count and one page
    /// as an image), opening a movie's stream and the PDF share state. Lists and counts come back in the answer's data; files and pages come
    /// back as raw bytes to the caller's WebRequestDownloadComplete.
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        /// <summary>
        /// Used by PDF page downloads and as the default for file and url downloads; the PPT
        /// download takes its timeout from the caller instead.
        /// </summary>
        private const int DEFAULT_DOWNLOAD_TIMEOUT = 60;

        public void GetFileListRequest(FileAndTokenData p_data, GetFileListRequestCb p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // Kept in a field and read only when the answer arrives, so a second call before the
            // first answers replaces it, and both answers go to the latest callback.
            m_getFileListRequestCb = p_cb;
            PostFileRequest(GET_FILE_LIST_WEB_API, p_data, delegate (string inData)
            {
                // The answer text is parsed into the list event here, so the callback gets an
                // object rather than JSON.
                FileOpUiEvents.ShowFileListEvent tempList = FromJsonOrNull<FileOpUiEvents.ShowFileListEvent>(inData);
                if (m_getFileListRequestCb != null)
                {
                    m_getFileListRequestCb(tempList);
                }
            }, p_errorCb);
        }

        public void GetPdfTotalPagesRequest(FileAndTokenData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostFileRequest(GET_PDF_TOTAL_PAGES_WEB_API, p_data, p_cb, p_errorCb);
        }

        public void GetPptTotalPagesNumRequest(FileAndTokenData p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostFileRequest(OP_PPT_FILE_TOTAL_PAGE_WEB_API, p_data, p_cb, p_errorCb);
        }

        public void GetPptHlsData(FileNameTokenUid p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostFileRequest(GET_PPT_FILE_HLS_DATA_WEB_API, p_data, p_cb, p_errorCb);
        }

        // The answer's data tells where the movie is streamed from (RTSP, or HLS for the second).
        public void OpenMovieFileRequest(FileNameTokenUid p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostFileRequest(OPEN_MOVIE_FILE_WEB_API, p_data, p_cb, p_errorCb);
        }

        public void OpenHlsMovieFileRequest(FileNameTokenUid p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostFileRequest(OPEN_HLS_MOVIE_FILE_WEB_API, p_data, p_cb, p_errorCb);
        }

        public void SetPdfShareStatusRequest(FilePdfInputData p_data, bool p_immediately, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(SET_SHARE_PDF_WEB_API, p_data, p_cb, p_errorCb, p_immediately);
        }

        // The page image comes to p_downloadCb; p_cb / p_errorCb say the request ended.
        public Coroutine OpenPdfPageIndexRequest(FilePdfInputData p_data, WebRequestDownloadComplete p_downloadCb, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            // There is no file event, so no landing path is set, and there is no progress callback
            // and no saving to a file.
            return DownloadPost(SHOW_PDF_PAGE_WEB_API, p_data, null, p_cb, p_downloadCb, p_errorCb, DEFAULT_DOWNLOAD_TIMEOUT, false, null);
        }

        public Coroutine OpenPptFileWithTokenRequest(FileNameTokenUid p_data, WebRequestDownloadComplete p_downloadCb, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb, int p_timeout)
        {
            return DownloadPost(OPEN_PPT_FILE_WEB_API, p_data, null, p_cb, p_downloadCb, p_errorCb, p_timeout, false, null);
        }

        public Coroutine DownloadFileWithTokenRequestEx(FileAndTokenData p_data, FileOpUiEvents.DownloadFileBtnClickEvent p_fileEvent,
            CallbackDefs.StringDelegate inCompleteCb = null, WebRequestDownloadComplete inCb = null, CallbackDefs.StringDelegate inErrCb = null,
            int inTimeout = DEFAULT_DOWNLOAD_TIMEOUT, bool inSaveToFile = false, Action<float> inProgressCb = null)
        {
            // Only this path and DownloadFromUrl can save to a file or report progress; the
            // landing path comes from p_fileEvent.
            return DownloadPost(DOWNLOAD_FILE_WEB_API, p_data, p_fileEvent, inCompleteCb, inCb, inErrCb, inTimeout, inSaveToFile, inProgressCb);
        }

        public Coroutine DownloadFromUrl(string inUrl, FileOpUiEvents.DownloadFileBtnClickEvent inFileEvent,
            CallbackDefs.StringDelegate inCompleteCb, WebRequestDownloadComplete inCb, CallbackDefs.StringDelegate inErrCb,
            int inTimeout = DEFAULT_DOWNLOAD_TIMEOUT, bool inSaveToFile = false, Action<float> inProgressCb = null)
        {
            // The whole address is the url itself with an empty API part, and no auth token or
            // body is set, unlike the posts built by LoginServerJsonPost.
            var data = new WebRequestData();
            data.m_Url = inUrl;
            data.m_Api = string.Empty;
            data.m_Method = WEB_REQUEST_METHOD.Get;
            return StartDownload(data, inFileEvent, inCompleteCb, inCb, inErrCb, inTimeout, inSaveToFile, inProgressCb);
        }

        public void CancelDownloadImmediately(Coroutine inCoroutine)
        {
            // A null handle is ignored, so callers can pass their stored coroutine field without
            // checking it first.
            if (null != inCoroutine)
            {
                WebRequestManager.Instance.CancelDownloadFileCoroutine(inCoroutine);
            }
        }

        public void AddContentRoomMultipleModelDataRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(ADD_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        /// <summary>
        /// Every file request routed through here is sent with immediately false; only
        /// SetPdfShareStatusRequest passes the caller's choice.
        /// </summary>
        private void PostFileRequest(string p_api, object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(p_api, p_data, p_cb, p_errorCb, false);
        }

        private Coroutine DownloadPost(string p_api, object p_data, FileOpUiEvents.DownloadFileBtnClickEvent p_fileEvent,
            CallbackDefs.StringDelegate p_completeCb, WebRequestDownloadComplete p_downloadCb, CallbackDefs.StringDelegate p_errorCb,
            int p_timeout, bool p_saveToFile, Action<float> p_progressCb)
        {
            // LoginServerJsonPost turns the API path and body into the request data; StartDownload
            // then adds everything specific to downloads.
            return StartDownload(LoginServerJsonPost(p_api, p_data), p_fileEvent, p_completeCb, p_downloadCb, p_errorCb, p_timeout, p_saveToFile, p_progressCb);
        }

        private Coroutine StartDownload(WebRequestData data, FileOpUiEvents.DownloadFileBtnClickEvent p_fileEvent,
            CallbackDefs.StringDelegate p_completeCb, WebRequestDownloadComplete p_downloadCb, CallbackDefs.StringDelegate p_errorCb,
            int p_timeout, bool p_saveToFile, Action<float> p_progressCb)
        {
            // The landing path comes only from the file event; without one it is null, even when
            // p_saveToFile is true.
            data.m_DownloadFilePath = null != p_fileEvent ? p_fileEvent.landingPath : null;
            data.m_Cb = p_completeCb;
            data.m_ErrorCb = p_errorCb;
            data.m_ProgressCb = p_progressCb;
            data.m_TimeOut = p_timeout;
            // The bytes callback is wrapped only when one is given; otherwise
            // m_WebRequestDownloadComplete is left unset here.
            if (null != p_downloadCb)
            {
                data.m_WebRequestDownloadComplete = (inBytes, inPath) => p_downloadCb(inBytes, inPath);
            }
            // The returned coroutine is what a caller keeps in order to cancel this download
            // through CancelDownloadImmediately.
            return WebRequestManager.Instance.DownloadFileImmediately(data, p_saveToFile);
        }
    }
}
