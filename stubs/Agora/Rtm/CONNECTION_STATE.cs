// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum CONNECTION_STATE
    {
        CONNECTION_STATE_DISCONNECTED=1,
        CONNECTION_STATE_CONNECTING,
        CONNECTION_STATE_CONNECTED,
        CONNECTION_STATE_RECONNECTING,
        CONNECTION_STATE_ABORTED,
    }
}
