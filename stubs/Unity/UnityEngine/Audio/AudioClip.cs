// Stand-in for UnityEngine.AudioClip (Unity engine): sample data held as interleaved floats (-1..1).
// SetData/GetData wrap around the end of the clip, as they do on Unity's streaming/microphone clips.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);

        public delegate void PCMSetPositionCallback(int position);

        private float[] m_Data = new float[0];
        private int m_Samples;
        private int m_Channels = 1;
        private int m_Frequency = 44100;

        private AudioClip()
        {
        }

        public int samples { get { return m_Samples; } }
        public int channels { get { return m_Channels; } }
        public int frequency { get { return m_Frequency; } }
        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream, null, null);
        }

        /// <summary>
        /// Unity may call pcmreadercallback several times to fill the clip in chunks, and calls
        /// pcmsetpositioncallback when the position changes. Here the reader is called once for the
        /// whole clip, and the position callback and the stream flag are ignored.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream,
            PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (name == null) throw new NullReferenceException();
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
            var clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            clip.m_Data = new float[lengthSamples * channels];
            if (pcmreadercallback != null)
            {
                var data = new float[clip.m_Data.Length];
                pcmreadercallback(data);
                clip.m_Data = data;
            }
            return clip;
        }


        /// <summary>Called before the samples are read (a recording microphone writes what it heard so far).</summary>
        internal Action beforeRead;

        /// <summary>Copies the clip's samples from offsetSamples into data (wrapping around the clip's end).</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (beforeRead != null) beforeRead();
            if (data == null || m_Data.Length == 0) return false;
            int total = m_Data.Length;
            int start = (((offsetSamples * m_Channels) % total) + total) % total;
            for (int i = 0; i < data.Length; i++) data[i] = m_Data[(start + i) % total];
            return true;
        }

        /// <summary>Writes data into the clip from offsetSamples (wrapping around the clip's end).</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            if (offsetSamples < 0 || offsetSamples >= m_Samples) throw new ArgumentException("AudioClip.SetData failed; invalid offsetSamples");
            float[] copy = (float[])m_Data.Clone();
            int total = copy.Length;
            int start = offsetSamples * m_Channels;
            int n = Math.Min(data.Length, total);
            for (int i = 0; i < n; i++) copy[(start + i) % total] = data[i];
            m_Data = copy;
            return true;
        }

        /// <summary>Writes samples in place, wrapping (the microphone's writer; no copy of the array).</summary>
        internal void SetDataFromDevice(float[] data, int offsetSamples)
        {
            int total = m_Data.Length;
            int start = offsetSamples * m_Channels;
            for (int i = 0; i < data.Length && i < total; i++) m_Data[(start + i) % total] = data[i];
        }

        /// <summary>The sample (mixed to one channel) at a position, for playback readers.</summary>
        internal float MonoSampleAt(int sample, int channel)
        {
            if (beforeRead != null) beforeRead();
            if (m_Data.Length == 0) return 0f;
            int s = ((sample % m_Samples) + m_Samples) % m_Samples;
            return m_Data[s * m_Channels + Math.Min(Math.Max(channel, 0), m_Channels - 1)];
        }
    }
}
