// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum PEER_MESSAGE_ERR_CODE
    {
        PEER_MESSAGE_ERR_OK,
        PEER_MESSAGE_ERR_FAILURE,
        PEER_MESSAGE_ERR_PEER_UNREACHABLE,
        PEER_MESSAGE_ERR_NOT_LOGGEDIN,
    }
}
