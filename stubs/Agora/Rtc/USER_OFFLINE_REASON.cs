// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the USER_OFFLINE_REASON values the project uses.
namespace agora_gaming_rtc
{
    public enum USER_OFFLINE_REASON
    {
        QUIT = 0,
        DROPPED = 1,
        BECOME_AUDIENCE = 2,
    }
}
