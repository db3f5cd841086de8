// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public class PeerOnlineStatus
    {
        public string peerId;
        public bool isOnline;
        public PEER_ONLINE_STATE onlineState;
    }
}
