// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the LOG_FILTER values the project uses.
namespace agora_gaming_rtc
{
    public enum LOG_FILTER
    {
        OFF = 0,
        DEBUG = 0x080f,
        INFO = 0x000f,
        WARNING = 0x000e,
        ERROR = 0x000c,
        CRITICAL = 0x0008,
    }
}
