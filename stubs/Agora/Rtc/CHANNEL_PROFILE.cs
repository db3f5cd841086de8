// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the CHANNEL_PROFILE values the project uses.
namespace agora_gaming_rtc
{
    public enum CHANNEL_PROFILE
    {
        CHANNEL_PROFILE_COMMUNICATION = 0,
        CHANNEL_PROFILE_LIVE_BROADCASTING = 1,
        CHANNEL_PROFILE_GAME = 2,
    }
}
