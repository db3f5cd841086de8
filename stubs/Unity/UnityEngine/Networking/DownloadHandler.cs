// Stand-in for UnityEngine.Networking.DownloadHandler (Unity engine): receives a response body. The base keeps no
// data; subclasses keep it in memory, write it to a file, or make a texture/bundle of it. Bytes arrive on the
// request's background thread.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        private volatile bool m_Done;

        public bool isDone { get { return m_Done; } }

        public string error { get; internal set; }

        public byte[] data { get { return GetData(); } }

        public string text { get { return GetText(); } }

        protected virtual byte[] GetData() { return null; }

        /// <summary>The body as text (UTF-8, as Unity decodes when the server names no other charset).</summary>
        protected virtual string GetText()
        {
            byte[] d = GetData();
            return d != null ? Encoding.UTF8.GetString(d) : null;
        }

        /// <summary>Called before the body, with its length when the server gave one.</summary>
        internal virtual void Begin(long? contentLength) { }

        internal virtual void Receive(byte[] buffer, int count) { }

        /// <summary>Called once the body has ended (success) or the request failed/was aborted.</summary>
        internal virtual void Finish(bool success, string failure)
        {
            if (!success) error = failure;
            m_Done = true;
        }

        public virtual void Dispose() { }
    }
}
