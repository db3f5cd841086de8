// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the CONNECTION_STATE_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum CONNECTION_STATE_TYPE
    {
        CONNECTION_STATE_DISCONNECTED = 1,
        CONNECTION_STATE_CONNECTING = 2,
        CONNECTION_STATE_CONNECTED = 3,
        CONNECTION_STATE_RECONNECTING = 4,
        CONNECTION_STATE_FAILED = 5,
    }
}
