// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): a raw video frame pushed by the app.
namespace agora_gaming_rtc
{
    public class ExternalVideoFrame
    {
        public enum VIDEO_BUFFER_TYPE
        {
            VIDEO_BUFFER_RAW_DATA = 1,
        }
        public enum VIDEO_PIXEL_FORMAT
        {
            VIDEO_PIXEL_RGBA = 4,
        }
        public VIDEO_BUFFER_TYPE type;
        public VIDEO_PIXEL_FORMAT format;
        public byte[] buffer;
        public int stride;
        public int height;
        public long timestamp;
    }
}
