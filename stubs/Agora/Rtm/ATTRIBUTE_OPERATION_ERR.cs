// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
namespace agora_rtm
{
    public enum ATTRIBUTE_OPERATION_ERR
    {
        ATTRIBUTE_OPERATION_ERR_OK,
        ATTRIBUTE_OPERATION_ERR_NOT_READY,
        ATTRIBUTE_OPERATION_ERR_NOT_LOGGEDIN,
    }
}
