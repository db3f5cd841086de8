// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum CONNECTION_CHANGE_REASON
    {
        CONNECTION_CHANGE_REASON_LOGIN=1,
        CONNECTION_CHANGE_REASON_LOGIN_SUCCESS,
        CONNECTION_CHANGE_REASON_LOGIN_FAILURE,
        CONNECTION_CHANGE_REASON_LOGOUT=6,
    }
}
