// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): statistics of a received audio stream.
namespace agora_gaming_rtc
{
    public struct RemoteAudioStats
    {
    }
}
