/*
 * An abstract contract only: subclasses start and stop streaming, hand out audio chunks one at a
 * time or all at once through out clips, and judge speech over a sample window against a
 * threshold.
 */
using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// Base of the services that cut a running audio source into chunks and tell whether someone is speaking.
    /// </summary>
    public abstract class AudioStreamingService : MonoBehaviour
    {
        public abstract bool StartStreaming();

        public abstract bool StopStreaming();

        public abstract bool IsStreaming();

        public abstract bool IsChunkAvailable();

        public abstract bool GetNextChunk(out AudioClip audioClip);

        public abstract bool IsSpeaking(int sampleWindow, float threshold);

        public abstract bool ForceDumpAll(out AudioClip audioClip);
    }
}
