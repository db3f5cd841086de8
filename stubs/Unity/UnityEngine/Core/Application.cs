// Stand-in for UnityEngine.Application (Unity engine): paths to folders the start sets (UnityHost.SetPaths, or the
// variables UNITY_DATA_PATH, UNITY_PERSISTENT_DATA_PATH, UNITY_STREAMING_ASSETS_PATH),
// the platform (WindowsPlayer unless UnityHost.Platform says otherwise), version and product, the log event, and
// Quit (asks wantsToQuit, raises quitting, calls OnApplicationQuit, and the player loop stops). OpenURL records the URL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public delegate void LowMemoryCallback();

        private static string data, persistent, streaming;
        private static RuntimePlatform runtimePlatform = RuntimePlatform.WindowsPlayer;
        /// <summary>
        /// This setting is only stored here. Unlike Unity, it does not change the stack traces that
        /// log messages carry.
        /// </summary>
        private static readonly Dictionary<LogType, StackTraceLogType> stackTraceTypes = new Dictionary<LogType, StackTraceLogType>();
        private static readonly List<string> openedUrls = new List<string>();

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// This event is never raised in this class, whereas Unity raises it when the device runs
        /// low on memory.
        /// </summary>
        public static event LowMemoryCallback lowMemory;

        public static event Func<bool> wantsToQuit;

        public static event Action quitting;

        // ---- paths ----

        public static string dataPath => Folder(ref data, "UNITY_DATA_PATH", () => Path.Combine(AppContext.BaseDirectory, "Data"));

        public static string streamingAssetsPath => Folder(ref streaming, "UNITY_STREAMING_ASSETS_PATH", () => Path.Combine(dataPath, "StreamingAssets"));

        /// <summary>
        /// Unity on Windows uses the user's AppData/LocalLow/company/product folder. This fallback
        /// is under the temp folder instead.
        /// </summary>
        public static string persistentDataPath => Folder(ref persistent, "UNITY_PERSISTENT_DATA_PATH",
            () => Path.Combine(Path.GetTempPath(), "unity3d", companyName, productName));

        public static string absoluteURL => "";

        private static string Folder(ref string field, string variable, Func<string> fallback)
        {
            if (field == null)
            {
                string v = Environment.GetEnvironmentVariable(variable);
                field = Path.GetFullPath(string.IsNullOrEmpty(v) ? fallback() : v).Replace('\\', '/');
            }
            Directory.CreateDirectory(field);
            return field;
        }

        internal static void SetPaths(string dataPath, string persistentDataPath, string streamingAssetsPath)
        {
            if (dataPath != null) data = Path.GetFullPath(dataPath).Replace('\\', '/');
            if (persistentDataPath != null) persistent = Path.GetFullPath(persistentDataPath).Replace('\\', '/');
            if (streamingAssetsPath != null) streaming = Path.GetFullPath(streamingAssetsPath).Replace('\\', '/');
            else if (dataPath != null) streaming = null;
            PlayerPrefs.Forget();
        }

        // ---- the program ----

        public static RuntimePlatform platform => runtimePlatform;

        internal static void SetPlatform(RuntimePlatform value) => runtimePlatform = value;

        public static bool isMobilePlatform => runtimePlatform == RuntimePlatform.Android || runtimePlatform == RuntimePlatform.IPhonePlayer;

        public static bool isPlaying => true;

        /// <summary>
        /// Unity reports whether the player window has focus. Here it is always true.
        /// </summary>
        public static bool isFocused => true;

        public static int targetFrameRate { get; set; } = -1;

        public static string productName { get; internal set; } = Environment.GetEnvironmentVariable("UNITY_PRODUCT_NAME") ?? "VRMeeting";

        public static string companyName { get; internal set; } = Environment.GetEnvironmentVariable("UNITY_COMPANY_NAME") ?? "DefaultCompany";

        public static string version { get; internal set; } = Environment.GetEnvironmentVariable("UNITY_APP_VERSION") ?? "1.0.0";

        /// <summary>
        /// Unity has a value for many more languages. Here any language not listed below, such as
        /// Portuguese or Dutch, gives English.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "es": return SystemLanguage.Spanish;
                    case "ru": return SystemLanguage.Russian;
                    case "pl": return SystemLanguage.Polish;
                    default: return SystemLanguage.English;
                }
            }
        }

        // ---- URLs ----

        /// <summary>URLs given to OpenURL (nothing is opened here).</summary>
        public static IReadOnlyList<string> OpenedURLs => openedUrls;

        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        // ---- logs ----

        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) => stackTraceTypes[logType] = stackTraceType;

        /// <summary>
        /// Unity raises logMessageReceived only for main-thread messages but offers
        /// logMessageReceivedThreaded for the rest. Here messages from other threads are dropped
        /// once MainThreadId is set, and there is no threaded event.
        /// </summary>
        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (UnityHost.MainThreadId == 0 || UnityHost.MainThreadId == Environment.CurrentManagedThreadId)
                logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // ---- quit ----

        public static void Quit()
        {
            if (UnityHost.QuitRequested) return;
            if (wantsToQuit != null)
                foreach (Func<bool> ask in wantsToQuit.GetInvocationList())
                    if (!ask()) return;
            UnityHost.QuitRequested = true;
            UnityHost.Broadcast("OnApplicationQuit");
            quitting?.Invoke();
            PlayerPrefs.Save();
        }

        internal static void ResetState()
        {
            openedUrls.Clear();
        }
    }
}
