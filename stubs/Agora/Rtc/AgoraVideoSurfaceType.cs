// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the AgoraVideoSurfaceType values the project uses.
namespace agora_gaming_rtc
{
    public enum AgoraVideoSurfaceType
    {
        Renderer = 0,
        RawImage = 1,
    }
}
