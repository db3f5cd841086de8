// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): encoder settings.
namespace agora_gaming_rtc
{
    public struct VideoEncoderConfiguration
    {
        public VideoDimensions dimensions;
        public FRAME_RATE frameRate;
        public int minFrameRate;
        public int bitrate;
        public int minBitrate;
        public ORIENTATION_MODE orientationMode;
        public DEGRADATION_PREFERENCE degradationPreference;
        public VIDEO_MIRROR_MODE_TYPE mirrorMode;
    }
}
