/*
 * Exposes the microphone's recorded clip through the audio resource interface by asking the static
 * MicrophoneRecordingManager on every call. Nothing is cached, so each answer reflects the current
 * clip, and every size getter returns 0 while no clip exists.
 */
using CommonComponent.MicrophoneRecording;
using UnityEngine;
using VRPrototype.VoiceRecognition.Utilities;

namespace CommonComponent.Vad
{
    /// <summary>
    /// The looping clip the microphone records into (MicrophoneRecordingManager) seen as an audio resource.
    /// </summary>
    public class MicResource : IAudioResource
    {
        public bool IsValid()
        {
            return MicrophoneRecordingManager.GetRecordedClip() != null;
        }

        public bool IsRunning()
        {
            // Needs both a clip and active recording; a clip left over after recording stops still
            // counts as valid but not running.
            return IsValid() && MicrophoneRecordingManager.IsRecording();
        }

        public int GetWritePosition()
        {
            return MicrophoneRecordingManager.GetWritingPositionInSamples();
        }

        public int GetSampleLength()
        {
            return IsValid() ? MicrophoneRecordingManager.GetRecordedClip().samples : 0;
        }

        public int GetFrequency()
        {
            return IsValid() ? MicrophoneRecordingManager.GetRecordedClip().frequency : 0;
        }

        public int GetChannels()
        {
            return IsValid() ? MicrophoneRecordingManager.GetRecordedClip().channels : 0;
        }

        public float GetLengthInSecs()
        {
            return IsValid() ? MicrophoneRecordingManager.GetRecordedClip().length : 0f;
        }

        /// <summary>
        /// Returns false when there is no clip; otherwise AudioClip.GetData fills data starting at
        /// offsetSamples.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            AudioClip clip = MicrophoneRecordingManager.GetRecordedClip();
            if (clip == null)
            {
                return false;
            }
            return clip.GetData(data, offsetSamples);
        }
    }
}
