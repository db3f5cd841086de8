// Stand-in for Photon Voice's Photon.Voice.Unity.WebRtcAudioDsp (echo cancellation, gain control and noise
// suppression of the recorder's audio): keeps the switches and the audio listener echo is cancelled against.
using UnityEngine;

namespace Photon.Voice.Unity
{
    public class WebRtcAudioDsp : MonoBehaviour
    {
        private AudioListener audioListener;

        /// <summary>
        /// These switches are only stored in this stub, while Photon Voice applies them to the
        /// recorder's audio processing.
        /// </summary>
        public bool AEC { get; set; } = true;
        public bool AGC { get; set; } = true;
        public bool NoiseSuppression { get; set; }
        public bool Bypass { get; set; }

        public bool SetOrSwitchAudioListener(AudioListener listener)
        {
            if (listener == null)
            {
                return false;
            }
            audioListener = listener;
            return true;
        }
    }
}
