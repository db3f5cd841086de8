// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the VIDEO_MIRROR_MODE_TYPE values the project uses.
namespace agora_gaming_rtc
{
    public enum VIDEO_MIRROR_MODE_TYPE
    {
        VIDEO_MIRROR_MODE_AUTO = 0,
        VIDEO_MIRROR_MODE_ENABLED = 1,
        VIDEO_MIRROR_MODE_DISABLED = 2,
    }
}
