/*
 * Carries one request's target, body, header inputs and callbacks to WebRequestManager, which
 * reads and sometimes writes these fields while sending it, and turns the body into JSON text.
 */
using System;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// One request for WebRequestManager: where it goes (m_Url + m_Api), how (method, JSON body or form), and the
    /// callbacks for its answer, errors, retries, progress and downloads.
    /// </summary>
    public class WebRequestData
    {
        public string m_Url;
        public string m_Api;
        public WEB_REQUEST_METHOD m_Method = WEB_REQUEST_METHOD.Get;
        public bool m_UseJson;
        public string m_AuthToken;
        public object m_Data;
        public CallbackDefs.StringDelegate m_Cb;
        public CallbackDefs.StringDelegate m_ErrorCb;
        public CallbackDefs.StringDelegate m_RetryCb;
        public Action<float> m_ProgressCb;
        public Action<WWW, string> m_DownloadFileCb;
        public Action<byte[], string> m_WebRequestDownloadComplete;
        public string m_DownloadFilePath;
        /// <summary>
        /// Seconds: zero or less becomes 15 in the WWW request paths, while the download paths pass
        /// it to UnityWebRequest, where 0 means no limit.
        /// </summary>
        public int m_TimeOut;
        /// <summary>
        /// The default of -1 means 10 retries for queued requests and 3 for queued downloads, and a
        /// single attempt for DownloadFileImmediately.
        /// </summary>
        public int m_Retry = -1;
        public bool m_IgnoreVersion;
        public bool m_withResponseTime;

        public WebRequestData()
        {
        }

        /// <summary>
        /// A shallow copy, so a retry shares m_Data and the callbacks with the failed request.
        /// </summary>
        public WebRequestData(WebRequestData other)
        {
            m_Url = other.m_Url;
            m_Api = other.m_Api;
            m_Method = other.m_Method;
            m_UseJson = other.m_UseJson;
            m_AuthToken = other.m_AuthToken;
            m_Data = other.m_Data;
            m_Cb = other.m_Cb;
            m_ErrorCb = other.m_ErrorCb;
            m_RetryCb = other.m_RetryCb;
            m_ProgressCb = other.m_ProgressCb;
            m_DownloadFileCb = other.m_DownloadFileCb;
            m_WebRequestDownloadComplete = other.m_WebRequestDownloadComplete;
            m_DownloadFilePath = other.m_DownloadFilePath;
            m_TimeOut = other.m_TimeOut;
            m_Retry = other.m_Retry;
            m_IgnoreVersion = other.m_IgnoreVersion;
            m_withResponseTime = other.m_withResponseTime;
        }

        /// <summary>
        /// A string body goes out verbatim, no body gives "{}", and any other object goes through
        /// JsonUtility.
        /// </summary>
        public string GetJsonStr()
        {
            if (m_Data == null)
            {
                return "{}";
            }
            if (m_Data is string)
            {
                return (string)m_Data;
            }
            return JsonUtility.ToJson(m_Data);
        }
    }
}
