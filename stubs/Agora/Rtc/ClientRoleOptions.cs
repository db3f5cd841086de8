// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): audience options.
namespace agora_gaming_rtc
{
    public struct ClientRoleOptions
    {
        public AUDIENCE_LATENCY_LEVEL_TYPE audienceLatencyLevel;
    }
}
