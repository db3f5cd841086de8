// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum LOGIN_ERR_CODE
    {
        LOGIN_ERR_OK,
        LOGIN_ERR_UNKNOWN,
        LOGIN_ERR_REJECTED,
        LOGIN_ERR_INVALID_ARGUMENT,
        LOGIN_ERR_ALREADY_LOGIN,
    }
}
