// Stand-in for Photon Voice's Unity microphone input (the recorder's "Microphone / Unity" source): reads the Unity
// microphone's looping clip (the engine stand-in's device, fed from UNITY_MIC_WAV) frame by frame.
using UnityEngine;

namespace Photon.Voice.Unity
{
    internal class MicWrapper : IAudioReader<float>
    {
        private readonly string device;
        private readonly AudioClip clip;
        private int readPosition;

        public MicWrapper(string device, int frequency)
        {
            this.device = device;
            clip = Microphone.Start(device, true, 1, frequency);
            if (clip == null)
            {
                Error = "[MicWrapper] microphone can not start: " + device;
            }
        }

        public int SamplingRate
        {
            get { return clip != null ? clip.frequency : 0; }
        }

        public int Channels
        {
            get { return clip != null ? clip.channels : 0; }
        }

        public string Error { get; private set; }

        public bool Read(float[] buffer)
        {
            if (clip == null)
            {
                return false;
            }
            int available = Microphone.GetPosition(device) - readPosition;
            if (available < 0)
            {
                available += clip.samples;
            }
            if (available < buffer.Length / clip.channels)
            {
                return false;
            }
            clip.GetData(buffer, readPosition);
            readPosition = (readPosition + buffer.Length / clip.channels) % clip.samples;
            return true;
        }

        public void Dispose()
        {
            Microphone.End(device);
        }
    }
}
