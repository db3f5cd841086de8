// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the AUDIENCE_LATENCY_LEVEL_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum AUDIENCE_LATENCY_LEVEL_TYPE
    {
        AUDIENCE_LATENCY_LEVEL_LOW_LATENCY = 1,
        AUDIENCE_LATENCY_LEVEL_ULTRA_LOW_LATENCY = 2,
    }
}
