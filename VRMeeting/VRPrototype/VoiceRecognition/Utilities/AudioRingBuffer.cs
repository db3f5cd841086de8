/*
 * Copies every block that reaches this object's audio filter into an AudioSampleRingBuffer, which
 * is sized on first use from the serialized length and frequency.
 */
using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// Keeps the last seconds of the audio that passes through this object's audio filter in a ring buffer.
    /// </summary>
    public class AudioRingBuffer : MonoBehaviour
    {
        [SerializeField]
        private int bufferLengthInSecs = 10;
        [SerializeField]
        private int frequency = 16000;
        private int channel = 1;
        private AudioSampleRingBuffer buffer;

        public AudioSampleRingBuffer Buffer
        {
            get
            {
                if (buffer == null)
                {
                    // Capacity is fixed at first creation: 10 s × 16000 Hz × 1 channel gives
                    // 160000 samples, and a later channel count from the filter does not resize
                    // it.
                    buffer = new AudioSampleRingBuffer(bufferLengthInSecs * frequency * channel);
                }
                return buffer;
            }
        }

        public int Channel
        {
            get { return channel; }
        }

        public int Frequency
        {
            get { return frequency; }
        }

        private void OnAudioFilterRead(float[] data, int channels)
        {
            // Unity passes the interleaved channel count with each block.
            channel = channels;
            Buffer.Write(data);
        }
    }
}
