// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the DEGRADATION_PREFERENCE values the project uses.
namespace agora_gaming_rtc
{
    public enum DEGRADATION_PREFERENCE
    {
        MAINTAIN_QUALITY = 0,
        MAINTAIN_FRAMERATE = 1,
        MAINTAIN_BALANCED = 2,
    }
}
