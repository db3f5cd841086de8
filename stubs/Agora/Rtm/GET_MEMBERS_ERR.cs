// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum GET_MEMBERS_ERR
    {
        GET_MEMBERS_ERR_OK,
        GET_MEMBERS_ERR_FAILURE,
        GET_MEMBERS_ERR_NOT_LOGGEDIN,
    }
}
