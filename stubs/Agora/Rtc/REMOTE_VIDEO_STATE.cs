// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the REMOTE_VIDEO_STATE values the project uses.
namespace agora_gaming_rtc
{
    public enum REMOTE_VIDEO_STATE
    {
        REMOTE_VIDEO_STATE_STOPPED = 0,
        REMOTE_VIDEO_STATE_STARTING = 1,
        REMOTE_VIDEO_STATE_DECODING = 2,
        REMOTE_VIDEO_STATE_FROZEN = 3,
        REMOTE_VIDEO_STATE_FAILED = 4,
    }
}
