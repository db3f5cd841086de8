/*
 * Holds developer switches as serialized fields that can be set in the inspector, or from code
 * through instance. Awake registers the newest manager as instance, and OnDestroy lets go of it
 * only if it is still the one registered.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Developer switches of the running app. UseRtspStreaming: movies and slides are streamed over RTSP (the old
    /// way) instead of HLS; off unless a developer (or the personal space) turns it on.
    /// </summary>
    public class VRMeetingDebugManager : MonoBehaviour
    {
        private static VRMeetingDebugManager _instance;

        public static VRMeetingDebugManager instance
        {
            get
            {
                if (_instance == null)
                {
                    // Falls back to a scene search when asked before Awake has run.
                    _instance = FindObjectOfType<VRMeetingDebugManager>();
                }
                return _instance;
            }
        }

        public bool UseRtspStreaming = false;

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
    }
}
