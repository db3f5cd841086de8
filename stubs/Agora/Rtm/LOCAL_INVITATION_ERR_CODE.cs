// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum LOCAL_INVITATION_ERR_CODE
    {
        LOCAL_INVITATION_ERR_OK,
        LOCAL_INVITATION_ERR_PEER_OFFLINE,
        LOCAL_INVITATION_ERR_PEER_NO_RESPONSE,
        LOCAL_INVITATION_ERR_INVITATION_EXPIRE,
        LOCAL_INVITATION_ERR_NOT_LOGGEDIN,
    }
}
