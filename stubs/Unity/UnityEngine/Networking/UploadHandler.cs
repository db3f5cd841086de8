// Stand-in for UnityEngine.Networking.UploadHandler (Unity engine): the request body and its content type.
using System;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;

        public byte[] data { get { return m_Data; } }

        public string contentType { get; set; }

        /// <summary>
        /// This stub's Dispose does nothing, while Unity's Dispose frees the handler's native
        /// resources.
        /// </summary>
        public virtual void Dispose() { }
    }
}
