// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum REMOTE_INVITATION_ERR_CODE
    {
        REMOTE_INVITATION_ERR_OK,
        REMOTE_INVITATION_ERR_PEER_OFFLINE,
        REMOTE_INVITATION_ERR_ACCEPT_FAILURE,
        REMOTE_INVITATION_ERR_INVITATION_EXPIRE,
    }
}
