// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer (Unity engine): keeps the response body in memory.
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream m_Buffer = new MemoryStream();

        public DownloadHandlerBuffer()
        {
        }

        protected override byte[] GetData()
        {
            lock (m_Buffer) return m_Buffer.ToArray();
        }

        internal override void Receive(byte[] buffer, int count)
        {
            lock (m_Buffer) m_Buffer.Write(buffer, 0, count);
        }
    }
}
