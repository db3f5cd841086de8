// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the AUDIO_PROFILE_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum AUDIO_PROFILE_TYPE
    {
        AUDIO_PROFILE_DEFAULT = 0,
    }
}
