// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): encoder video size.
namespace agora_gaming_rtc
{
    public struct VideoDimensions
    {
        public int width;
        public int height;
    }
}
