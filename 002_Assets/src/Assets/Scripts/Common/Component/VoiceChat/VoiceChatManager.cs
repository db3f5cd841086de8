using CommonComponent.MicrophoneRecording;
using CommonComponent.Vad;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Voice chat of the room: drives the voice chat plugin (IVoiceChat) and detects whether the local player speaks.
    /// </summary>
    public class VoiceChatManager : MonoBehaviour
    {
        private static VoiceChatManager voiceChatManager;

        public static VoiceChatManager instance
        {
            get
            {
                if (voiceChatManager == null)
                {
                    voiceChatManager = FindObjectOfType<VoiceChatManager>();
                }
                return voiceChatManager;
            }
        }

        private VadUtil localPlayerVad = null;
        private bool isDetectingLocalPlayerSpeak = false;

        /// <summary>
        /// Start to detect the local player's speaking on the microphone (voice activity detection).
        /// </summary>
        public void StartDetectLocalPlayerSpeak()
        {
            if (isDetectingLocalPlayerSpeak)
            {
                Debug.Log("[VoiceChatManager][StartDetectLocalPlayerSpeak] already detecting, skip...");
                return;
            }

            if (!MicrophoneRecordingManager.IsRecording())
            {
                MicrophoneRecordingManager.StartRecording();
            }

            if (localPlayerVad == null)
            {
                localPlayerVad = gameObject.AddComponent<VadUtil>();
            }
            localPlayerVad.StartListeningToDetectedEvent(OnLocalPlayerSpeakDetected);
            localPlayerVad.StartVAD();
            isDetectingLocalPlayerSpeak = true;
        }

        /// <summary>
        /// Stop to detect the local player's speaking.
        /// </summary>
        public void StopDetectLocalPlayerSpeak()
        {
            if (!isDetectingLocalPlayerSpeak)
            {
                return;
            }

            isDetectingLocalPlayerSpeak = false;
            localPlayerVad.StopListeningToDetectedEvent(OnLocalPlayerSpeakDetected);
            bool wasSpeaking = localPlayerVad.IsSpeaking();
            localPlayerVad.StopVAD();
            if (wasSpeaking)
            {
                OnLocalPlayerStoppedSpeaking();
            }
        }

        private void OnLocalPlayerSpeakDetected(bool isSpeaking)
        {
            if (isSpeaking)
            {
                OnLocalPlayerStartedSpeaking();
            }
            else
            {
                OnLocalPlayerStoppedSpeaking();
            }
        }

        protected virtual void OnLocalPlayerStartedSpeaking()
        {
        }

        protected virtual void OnLocalPlayerStoppedSpeaking()
        {
        }
    }
}
