/*
 * An instance facade over the static MicrophoneRecordingManager: each method forwards one call, so
 * the recording state, the write position and the clip all live in that manager.
 */
using CommonComponent.MicrophoneRecording;
using UnityEngine;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// The recording the speech services stream from: the app's microphone recording.
    /// </summary>
    public class AudioRecordingManager
    {
        private static AudioRecordingManager instance;

        public static AudioRecordingManager Instance
        {
            get
            {
                // Created on first access; the class has no fields, so every instance behaves
                // alike.
                if (instance == null)
                {
                    instance = new AudioRecordingManager();
                }
                return instance;
            }
        }

        public bool IsRecording()
        {
            // Reports the microphone manager's state directly; this wrapper adds no checks of its
            // own.
            return MicrophoneRecordingManager.IsRecording();
        }

        public int GetWritingPositionInSamples()
        {
            return MicrophoneRecordingManager.GetWritingPositionInSamples();
        }

        public AudioClip GetRecordedClip()
        {
            return MicrophoneRecordingManager.GetRecordedClip();
        }
    }
}
