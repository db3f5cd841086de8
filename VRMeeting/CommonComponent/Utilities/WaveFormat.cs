/*
 * Describes wave data by channel count and sample rate; the bit depth is fixed at 16 for every
 * instance and cannot be set.
 */
namespace CommonComponent.Utilities
{
    /// <summary>
    /// Format of 16-bit PCM wave data: channel count and sample rate.
    /// </summary>
    public class WaveFormat
    {
        public readonly int channels;
        public readonly int sampleRate;
        public readonly int bitsPerSample = 16;

        public WaveFormat(int channels, int sampleRate)
        {
            this.channels = channels;
            this.sampleRate = sampleRate;
        }
    }
}
