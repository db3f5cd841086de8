/*
 * The detector contract: Initialize with the audio resource and its input queue, feed blocks of
 * GetInputDataLength samples, poll IsSpeaking, then Dispose.
 */
namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// Voice activity detector fed with fixed-length sample blocks of an audio resource through a thread queue.
    /// </summary>
    public interface IVad
    {
        void Initialize(IAudioResource audioResource, MultiThreadQueue<float[]> inputQueue);

        int GetInputDataLength();

        bool IsSpeaking();

        void Dispose();
    }
}
