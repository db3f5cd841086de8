// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the CLOUD_PROXY_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum CLOUD_PROXY_TYPE
    {
        NONE_PROXY = 0,
        UDP_PROXY = 1,
        TCP_PROXY = 2,
    }
}
