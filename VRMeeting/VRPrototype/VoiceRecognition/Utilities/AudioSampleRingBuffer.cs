/*
 * A ring of floats shared by the audio writer and its readers. One lock guards the array and the
 * write index together, so a read never sees only part of a Write.
 */
using System;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// Fixed-size ring of audio samples: written at WritePosition, read from any position with wrap-around.
    /// </summary>
    public class AudioSampleRingBuffer
    {
        private readonly float[] samples;
        private int writePosition = 0;
        private readonly object syncRoot = new object();

        public AudioSampleRingBuffer(int capacity)
        {
            samples = new float[capacity];
        }

        public int Capacity
        {
            get { return samples.Length; }
        }

        public int WritePosition
        {
            get { lock (syncRoot) { return writePosition; } }
        }

        public void Write(float[] data)
        {
            lock (syncRoot)
            {
                foreach (float sample in data)
                {
                    samples[writePosition] = sample;
                    // Wraps at Capacity, so a Write longer than Capacity keeps only its last
                    // Capacity samples: with capacity 4, six samples written from index 0 end at
                    // index 2.
                    writePosition = (writePosition + 1) % samples.Length;
                }
            }
        }

        public void GetData(float[] data, int offset)
        {
            lock (syncRoot)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // offset must be non-negative. To read the newest n samples, pass
                    // WritePosition - n + Capacity, e.g. 100 - 160 + 160000 = 159940.
                    data[i] = samples[(offset + i) % samples.Length];
                }
            }
        }
    }
}
