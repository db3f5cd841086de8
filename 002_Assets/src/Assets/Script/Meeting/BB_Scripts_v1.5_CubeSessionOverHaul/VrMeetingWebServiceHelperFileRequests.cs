using System;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.UI;

namespace VRMeeting
{
    /// <summary>
    /// File downloads: a room file from the meeting web service (with the room token) or a file at a URL (a CDN or
    /// blob copy), saved at the landing path of the request; and the 3D model a user adds to the room.
    /// </summary>
    public partial class VrMeetingWebServiceHelper
    {
        public Coroutine DownloadFileWithTokenRequestEx(FileAndTokenData p_data, FileOpUiEvents.DownloadFileBtnClickEvent p_landing,
            CallbackDefs.StringDelegate p_cb = null, WebRequestDownloadComplete inCb = null, CallbackDefs.StringDelegate inErrCb = null,
            int inTimeout = 20, bool inSaveToFile = false, Action<float> inProgressCb = null)
        {
            var data = new WebRequestData();
            data.m_Url = WebRequestManager.Instance.LoginServerUrl;
            data.m_Api = DOWNLOAD_FILE_WEB_API;
            data.m_Method = WEB_REQUEST_METHOD.Post;
            data.m_UseJson = true;
            data.m_Data = p_data;
            data.m_AuthToken = GetMyViveportToken();
            return StartDownload(data, p_landing, p_cb, inCb, inErrCb, inTimeout, inSaveToFile, inProgressCb);
        }

        public Coroutine DownloadFromUrl(string inUrl, FileOpUiEvents.DownloadFileBtnClickEvent p_landing,
            CallbackDefs.StringDelegate p_cb, WebRequestDownloadComplete inCb, CallbackDefs.StringDelegate inErrCb = null,
            int inTimeout = 20, bool inSaveToFile = false, Action<float> inProgressCb = null)
        {
            var data = new WebRequestData();
            data.m_Url = inUrl;
            data.m_Api = string.Empty;
            data.m_Method = WEB_REQUEST_METHOD.Get;
            return StartDownload(data, p_landing, p_cb, inCb, inErrCb, inTimeout, inSaveToFile, inProgressCb);
        }

        public void CancelDownloadImmediately(Coroutine inCoroutine)
        {
            WebRequestManager.Instance.CancelDownloadFileCoroutine(inCoroutine);
        }

        public void AddContentRoomMultipleModelDataRequest(object p_data, CallbackDefs.StringDelegate p_cb, CallbackDefs.StringDelegate p_errorCb)
        {
            PostContentRoomRequest(ADD_CONTENT_ROOM_MULTIPLE_MODEL_DATA_WEB_API, p_data, p_cb, p_errorCb, false);
        }

        private Coroutine StartDownload(WebRequestData data, FileOpUiEvents.DownloadFileBtnClickEvent p_landing,
            CallbackDefs.StringDelegate p_cb, WebRequestDownloadComplete inCb, CallbackDefs.StringDelegate inErrCb,
            int inTimeout, bool inSaveToFile, Action<float> inProgressCb)
        {
            data.m_DownloadFilePath = null != p_landing ? p_landing.landingPath : null;
            data.m_Cb = p_cb;
            data.m_ErrorCb = inErrCb;
            data.m_TimeOut = inTimeout;
            data.m_Retry = 0;
            data.m_ProgressCb = inProgressCb;
            data.m_WebRequestDownloadComplete = null != inCb ? new Action<byte[], string>(inCb) : null;
            return WebRequestManager.Instance.DownloadFileImmediately(data, inSaveToFile);
        }

        private static string GetMyViveportToken()
        {
            if (null != VRMeetingDataManager.instance &&
                null != VRMeetingDataManager.instance.UsersData &&
                null != VRMeetingDataManager.instance.UsersData.Me &&
                null != VRMeetingDataManager.instance.UsersData.Me.Profile)
            {
                return VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
            }
            return null;
        }
    }
}
