// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the CONNECTION_CHANGED_REASON_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum CONNECTION_CHANGED_REASON_TYPE
    {
        CONNECTION_CHANGED_CONNECTING = 0,
        CONNECTION_CHANGED_JOIN_SUCCESS = 1,
        CONNECTION_CHANGED_INTERRUPTED = 2,
        CONNECTION_CHANGED_LEAVE_CHANNEL = 5,
    }
}
