// Stand-in for UnityEngine.AudioSettings (Unity engine): the output device settings; the stand-in's device never
// changes, so OnAudioConfigurationChanged is never raised.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's AudioSettings, this has no dspTime, outputSampleRate or GetConfiguration.
    /// </summary>
    public sealed class AudioSettings
    {
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);

        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;
    }
}
