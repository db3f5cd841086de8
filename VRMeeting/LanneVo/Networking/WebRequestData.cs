/*
 * Mutable record for one HTTP request of the request manager. It holds the base url and api path,
 * method, body, auth token, timeout and retry count, and the callbacks for success, error, retry,
 * progress and downloads. The copy constructor lets a failed request go back into the queue as a
 * separate object.
 */
using System;
using Newtonsoft.Json;

namespace LanneVo.Networking
{
    /// <summary>
    /// One queued HTTP request of WebRequestManager: where it goes, what it sends and which callbacks get the answer.
    /// </summary>
    public class WebRequestData
    {
        public string m_Url;
        public string m_Api;
        public WEB_REQUEST_METHOD m_Method = WEB_REQUEST_METHOD.Get;
        public bool m_UseJson;
        public string m_AuthToken;
        public object m_Data;
        public StringDelegate m_Cb;
        public StringDelegate m_ErrorCb;
        public StringDelegate m_RetryCb;
        public WebRequestDownloadCompleteDelegate m_WebRequestDownloadComplete;
        public WebRequestDownloadFileDelegate m_DownloadFileCb;
        public string m_DownloadFilePath;
        public Action<float> m_ProgressCb;
        /// <summary>
        /// Seconds; zero or less makes the API queue write its 30-second default back into this
        /// field.
        /// </summary>
        public int m_TimeOut;
        // A negative count means the manager's own retry count.
        public int m_Retry = -1;
        public bool m_IgnoreVersion;
        public bool m_withResponseTime;

        public WebRequestData()
        {
        }

        /// <summary>
        /// Shallow copy: the body object and every delegate are shared with the source, so both
        /// copies call the same callbacks.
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
            m_WebRequestDownloadComplete = other.m_WebRequestDownloadComplete;
            m_DownloadFileCb = other.m_DownloadFileCb;
            m_DownloadFilePath = other.m_DownloadFilePath;
            m_ProgressCb = other.m_ProgressCb;
            m_TimeOut = other.m_TimeOut;
            m_Retry = other.m_Retry;
            m_IgnoreVersion = other.m_IgnoreVersion;
            m_withResponseTime = other.m_withResponseTime;
        }

        /// <summary>The request body: the data object as JSON (empty object when there is none).</summary>
        public string GetJsonStr()
        {
            // A null body becomes "{}"; otherwise the object is serialized with Json.NET.
            return m_Data == null ? "{}" : JsonConvert.SerializeObject(m_Data);
        }
    }
}
