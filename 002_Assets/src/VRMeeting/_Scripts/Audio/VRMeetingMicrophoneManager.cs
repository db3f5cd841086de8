using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Whether the app may use the microphone: switched on at start (settings state).
    /// </summary>
    public class VRMeetingMicrophoneManager : MonoBehaviour
    {
        private static VRMeetingMicrophoneManager _instance;

        public static VRMeetingMicrophoneManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingMicrophoneManager>();
                }
                return _instance;
            }
        }

        private bool isMicrophoneEnabledInApplication;

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void EnableMicrophoneInApplication()
        {
            isMicrophoneEnabledInApplication = true;
            Debug.Log("[VRMeetingMicrophoneManager] Microphone enabled in the application: " + string.Join(", ", Microphone.devices));
        }
    }
}
