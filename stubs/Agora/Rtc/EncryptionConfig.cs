// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): channel encryption settings.
namespace agora_gaming_rtc
{
    public struct EncryptionConfig
    {
        public ENCRYPTION_MODE encryptionMode;
        public string encryptionKey;
        public byte[] encryptionKdfSalt;
    }
}
