// Stand-in for UnityEngine.WWW (Unity engine, the old web API): a GET, or a POST when data or a form is given,
// sent at construction through the stand-in UnityWebRequest. isDone turns true when the response has arrived;
// error is null on success, "<code> <reason>" for an HTTP error, or the connection error.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;
        private Texture2D m_Texture;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public WWW(string url, WWWForm form)
        {
            m_Request = form == null ? UnityWebRequest.Get(url) : UnityWebRequest.Post(url, form);
            m_Request.SendWebRequest();
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = postData == null
                ? new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null)
                : new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData));
            if (postData != null) m_Request.uploadHandler.contentType = "application/x-www-form-urlencoded";
            if (headers != null)
            {
                foreach (var h in headers) m_Request.SetRequestHeader(h.Key, h.Value);
            }
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting { get { return !isDone; } }

        public bool isDone { get { return m_Request.isDone; } }

        public string error
        {
            get
            {
                if (!m_Request.isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                long code = m_Request.responseCode;
                if (code >= 400)
                {
                    string reason = m_Request.error ?? "";
                    string prefix = "HTTP/1.1 ";
                    return reason.StartsWith(prefix) ? reason.Substring(prefix.Length) : code.ToString();
                }
                return null;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!m_Request.isDone) return new byte[0];
                return m_Request.downloadHandler.data ?? new byte[0];
            }
        }

        public string text
        {
            get
            {
                if (!m_Request.isDone) return "";
                return Encoding.UTF8.GetString(bytes);
            }
        }

        public Texture2D texture
        {
            get
            {
                // The first read's texture is kept and returned on every later read, and it is
                // filled only if the download had finished at that first read; Unity makes a new
                // Texture2D on each read of texture.
                if (m_Texture == null)
                {
                    m_Texture = new Texture2D(2, 2);
                    if (isDone) m_Texture.LoadImage(bytes);
                }
                return m_Texture;
            }
        }

        public void Dispose() { m_Request.Dispose(); }
    }
}
