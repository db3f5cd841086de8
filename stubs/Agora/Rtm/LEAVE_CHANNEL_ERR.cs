// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum LEAVE_CHANNEL_ERR
    {
        LEAVE_CHANNEL_ERR_OK,
        LEAVE_CHANNEL_ERR_FAILURE,
        LEAVE_CHANNEL_ERR_NOT_IN_CHANNEL,
    }
}
