// Stand-in for UnityEngine.LogType (Unity engine): the kind of a log message.
namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }
}
