/*
 * A looping audio buffer that is being written, described by its sample length, frequency,
 * channels and write position; GetData reads from a sample offset and reports success.
 */
namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// A looping audio buffer that is being written (e.g. the microphone clip).
    /// </summary>
    public interface IAudioResource
    {
        bool IsValid();

        bool IsRunning();

        int GetWritePosition();

        int GetSampleLength();

        int GetFrequency();

        int GetChannels();

        float GetLengthInSecs();

        bool GetData(float[] data, int offsetSamples);
    }
}
