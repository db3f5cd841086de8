// Stand-in for AiUnity.NLog.Core.NLogger (AiUnity NLog for Unity, Asset Store): appends one line per message, with time,
// level and logger name, to its log file (UTF-8; a character it cannot encode is written as U+FFFD).
using System;
using System.IO;

namespace AiUnity.NLog.Core
{
    public class NLogger
    {
        static readonly object fileLock = new object();

        readonly string name;
        readonly string filePath;

        public NLogger(string name, string filePath)
        {
            this.name = name;
            this.filePath = filePath;
        }

        public void Trace(string message)
        {
            Write("Trace", message);
        }

        public void Warn(string message)
        {
            Write("Warn", message);
        }

        public void Error(string message)
        {
            Write("Error", message);
        }

        public void Assert(bool condition, string message)
        {
            if (!condition)
            {
                Write("Assert", message);
            }
        }

        /// <summary>
        /// This stub writes every level, since no configured minimum level filters anything, and it
        /// opens and appends to the file on each call.
        /// </summary>
        void Write(string level, string message)
        {
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.AppendAllText(filePath, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + " [" + level + "] " + name + ": " + message + Environment.NewLine, new System.Text.UTF8Encoding(false));
            }
        }
    }
}
