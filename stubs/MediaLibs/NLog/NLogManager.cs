// Stand-in for AiUnity.NLog.Unity.NLogManager (AiUnity NLog for Unity, Asset Store): hands out loggers that write to the
// app's log file, as the file target of the NLog configuration shipped with the app does ("Logs/sync_unity_log.txt" under
// the app's persistent data folder).
using System.IO;
using AiUnity.Common.Patterns;
using AiUnity.NLog.Core;

namespace AiUnity.NLog.Unity
{
    public class NLogManager : Singleton<NLogManager>
    {
        const string logFileName = "sync_unity_log.txt";

        /// <summary>
        /// This stub reads no NLog configuration; the path is fixed here.
        /// </summary>
        public NLogger GetLogger(object context)
        {
            string folder = Path.Combine(UnityEngine.Application.persistentDataPath, "Logs");
            return new NLogger(context == null ? "" : context.GetType().Name, Path.Combine(folder, logFileName));
        }
    }
}
