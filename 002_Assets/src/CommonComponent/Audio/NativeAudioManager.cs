using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The mobile platforms' native audio session (Focus, iOS): the app's one, when the platform has it (a PC has
    /// none, so instance stays null there); it tells whether the session is in voice-call (VoIP) mode.
    /// </summary>
    public class NativeAudioManager : MonoBehaviour
    {
        public static NativeAudioManager instance { get; private set; }

        [SerializeField]
        private bool voipMode;

        private void Awake()
        {
            instance = this;
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public bool IsVoipMode()
        {
            return voipMode;
        }
    }
}
