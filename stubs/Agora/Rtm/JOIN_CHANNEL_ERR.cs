// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum JOIN_CHANNEL_ERR
    {
        JOIN_CHANNEL_ERR_OK,
        JOIN_CHANNEL_ERR_FAILURE,
        JOIN_CHANNEL_ERR_NOT_LOGGEDIN,
        JOIN_CHANNEL_ERR_ALREADY_JOINED,
    }
}
