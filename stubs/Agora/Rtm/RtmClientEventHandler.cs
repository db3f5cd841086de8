// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
using System;

namespace agora_rtm
{
    public class RtmClientEventHandler
    {
        public Action<int> OnLoginSuccess;
        public Action<int, LOGIN_ERR_CODE> OnLoginFailure;
        public Action<int> OnLogout;
        public Action<int, string, TextMessage> OnMessageReceivedFromPeer;
        public Action<int, long, PEER_MESSAGE_ERR_CODE> OnSendMessageResult;
        public Action<int, CONNECTION_STATE, CONNECTION_CHANGE_REASON> OnConnectionStateChanged;
        public Action<int, long, PeerOnlineStatus[], int, QUERY_PEERS_ONLINE_STATUS_ERR> OnQueryPeersOnlineStatusResult;
        public Action<int, long, RtmChannelAttribute[], int, ATTRIBUTE_OPERATION_ERR> OnGetChannelAttributesResult;
        public Action<int, long, ATTRIBUTE_OPERATION_ERR> OnSetChannelAttributesResult;
    }
}
