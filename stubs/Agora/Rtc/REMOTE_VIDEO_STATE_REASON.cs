// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the REMOTE_VIDEO_STATE_REASON values the project uses.
namespace agora_gaming_rtc
{
    public enum REMOTE_VIDEO_STATE_REASON
    {
        REMOTE_VIDEO_STATE_REASON_INTERNAL = 0,
    }
}
