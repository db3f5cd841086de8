// Stand-in for UnityEngine.AudioSettings (Unity engine): the output device settings; the stand-in's device never
// changes by itself, a start or test can raise the change with RaiseConfigurationChanged.
namespace UnityEngine
{
    public sealed class AudioSettings
    {
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);

        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;

        public static int outputSampleRate { get; set; } = 48000;
        public static double dspTime { get { return Time.unscaledTime; } }
        public static AudioSpeakerMode speakerMode { get; set; } = AudioSpeakerMode.Stereo;
        public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }

        /// <summary>Tells the listeners the audio configuration changed (as Unity does when a device comes or goes).</summary>
        public static void RaiseConfigurationChanged(bool deviceWasChanged)
        {
            AudioConfigurationChangeHandler handler = OnAudioConfigurationChanged;
            if (handler != null) handler(deviceWasChanged);
        }

        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
        {
            bufferLength = 1024;
            numBuffers = 4;
        }
    }
}
