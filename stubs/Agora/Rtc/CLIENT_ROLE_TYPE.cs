// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the CLIENT_ROLE_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum CLIENT_ROLE_TYPE
    {
        CLIENT_ROLE_BROADCASTER = 1,
        CLIENT_ROLE_AUDIENCE = 2,
    }
}
