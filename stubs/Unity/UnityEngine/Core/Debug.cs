// Stand-in for UnityEngine.Debug (Unity engine): log messages go to the console with a level prefix and are raised
// as Application.logMessageReceived; the drawing helpers draw nothing (no renderer).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);

        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));

        public static void LogWarning(object message) => Write(LogType.Warning, message);

        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));

        public static void LogError(object message) => Write(LogType.Error, message);

        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        public static void LogException(Exception exception) => LogException(exception, null);

        /// <summary>
        /// The context argument is not used here. In Unity it names the object the message belongs
        /// to, and the editor highlights that object when the message is selected.
        /// </summary>
        public static void LogException(Exception exception, Object context)
            => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        private static void Write(LogType type, object message) => Write(type, message?.ToString() ?? "Null", null);

        private static void Write(LogType type, string text, string stackTrace)
        {
            string prefix = type switch
            {
                LogType.Log => "[Log] ",
                LogType.Warning => "[Warning] ",
                LogType.Error => "[Error] ",
                LogType.Assert => "[Assert] ",
                _ => "[Exception] "
            };
            Console.WriteLine(prefix + text + (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace) ? Environment.NewLine + stackTrace : ""));
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }
}
