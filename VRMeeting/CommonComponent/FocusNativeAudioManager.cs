/*
 * Holds audio routing state in plain fields. The getters return the last value stored, and the
 * setters only log the new value and store it.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The Android phone's (and Vive Focus's) audio manager: audio mode (normal or voice communication), speaker
    /// phone, wired/bluetooth headset. It keeps what it is set to; the headset state comes from the phone's headset
    /// plug messages.
    /// </summary>
    public class FocusNativeAudioManager : MonoBehaviour
    {
        /// <summary>Android's AudioManager modes.</summary>
        public enum AudioMode
        {
            /// <summary>
            /// Matches Android's AudioManager MODE_NORMAL (0) and MODE_IN_COMMUNICATION (3), so the
            /// values can be passed through as ints.
            /// </summary>
            ModeNormal = 0,
            ModeInCommunication = 3,
        }

        private AudioMode mode = AudioMode.ModeNormal;
        /// <summary>
        /// Starts with the speaker on and no headset connected.
        /// </summary>
        private bool isSpeakerOn = true;
        /// <summary>
        /// isHeadsetOn and isHeadsetHasMic have no public setter and both start false.
        /// </summary>
        private bool isHeadsetOn;
        private bool isHeadsetHasMic;

        public AudioMode GetMode()
        {
            return mode;
        }

        public void SetMode(AudioMode value)
        {
            Debug.Log("[FocusNativeAudioManager::SetMode] " + value);
            mode = value;
        }

        public bool IsSpeakerOn()
        {
            return isSpeakerOn;
        }

        public void SetSpeakerOn(bool value)
        {
            Debug.Log("[FocusNativeAudioManager::SetSpeakerOn] " + value);
            isSpeakerOn = value;
        }

        public bool IsHeadsetOn()
        {
            return isHeadsetOn;
        }

        public bool IsHeadsetHasMic()
        {
            return isHeadsetHasMic;
        }
    }
}
