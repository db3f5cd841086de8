// Stand-in for UnityEngine.Networking.DownloadHandlerFile (Unity engine): writes the response body to a file (the
// folder is created; an aborted or failed download's file is removed when removeFileOnAbort is set).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string m_Path;
        private readonly bool m_Append;
        private FileStream m_File;

        public DownloadHandlerFile(string path) : this(path, false)
        {
        }

        public DownloadHandlerFile(string path, bool append)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("Path cannot be null or empty", "path");
            m_Path = path;
            m_Append = append;
        }

        public bool removeFileOnAbort { get; set; }

        protected override byte[] GetData() { throw new NotSupportedException("Raw data access is not supported"); }

        protected override string GetText() { throw new NotSupportedException("String access is not supported"); }

        internal override void Begin(long? contentLength)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(m_Path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            m_File = new FileStream(m_Path, m_Append ? FileMode.Append : FileMode.Create, FileAccess.Write);
        }

        internal override void Receive(byte[] buffer, int count)
        {
            if (m_File != null) m_File.Write(buffer, 0, count);
        }

        internal override void Finish(bool success, string failure)
        {
            if (m_File != null)
            {
                m_File.Dispose();
                m_File = null;
                if (!success && removeFileOnAbort && File.Exists(m_Path)) File.Delete(m_Path);
            }
            base.Finish(success, failure);
        }

        public override void Dispose()
        {
            if (m_File != null)
            {
                m_File.Dispose();
                m_File = null;
            }
        }
    }
}
