// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the ORIENTATION_MODE values the project uses.
namespace agora_gaming_rtc
{
    public enum ORIENTATION_MODE
    {
        ORIENTATION_MODE_ADAPTIVE = 0,
        ORIENTATION_MODE_FIXED_LANDSCAPE = 1,
        ORIENTATION_MODE_FIXED_PORTRAIT = 2,
    }
}
