// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum PEER_ONLINE_STATE
    {
        PEER_ONLINE_STATE_ONLINE,
        PEER_ONLINE_STATE_UNREACHABLE,
        PEER_ONLINE_STATE_OFFLINE,
    }
}
