// Stand-in for UnityEngine.StackTraceLogType (Unity engine): how much stack a log message carries.
namespace UnityEngine
{
    public enum StackTraceLogType
    {
        None = 0,
        ScriptOnly = 1,
        Full = 2
    }
}
