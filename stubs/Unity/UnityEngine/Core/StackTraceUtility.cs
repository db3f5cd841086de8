// Stand-in for UnityEngine.StackTraceUtility (Unity engine): the current managed stack as text.
using System.Diagnostics;

namespace UnityEngine
{
    public static class StackTraceUtility
    {
        /// <summary>
        /// Gives the .NET stack text format, not Unity's.
        /// </summary>
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
    }
}
