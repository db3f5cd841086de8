// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum QUERY_PEERS_ONLINE_STATUS_ERR
    {
        QUERY_PEERS_ONLINE_STATUS_ERR_OK,
        QUERY_PEERS_ONLINE_STATUS_ERR_FAILURE,
        QUERY_PEERS_ONLINE_STATUS_ERR_NOT_LOGGEDIN,
    }
}
