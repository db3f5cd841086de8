// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the AUDIO_SCENARIO_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum AUDIO_SCENARIO_TYPE
    {
        AUDIO_SCENARIO_DEFAULT = 0,
        AUDIO_SCENARIO_CHATROOM_ENTERTAINMENT = 1,
        AUDIO_SCENARIO_MEETING = 8,
    }
}
