// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): statistics of a received video stream.
namespace agora_gaming_rtc
{
    public struct RemoteVideoStats
    {
        public int delay;
        public int publishDuration;
        public int receivedBitrate;
        public int frozenRate;
        public int rendererOutputFrameRate;
    }
}
