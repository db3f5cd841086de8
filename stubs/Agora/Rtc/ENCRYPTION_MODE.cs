// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the ENCRYPTION_MODE values the project uses.
namespace agora_gaming_rtc
{
    public enum ENCRYPTION_MODE
    {
        AES_128_XTS = 1,
        AES_256_GCM2 = 8,
    }
}
