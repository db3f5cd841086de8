/*
 * Supplies one hand tracking manager and the pinch indicator on its GameObject, creating each on
 * first use. The instance getter first reuses its cached reference, then searches the scene, and
 * only then builds a new GameObject. PinchIndicator does the same with a component on that same
 * object, so neither getter returns null.
 */
using UnityEngine;

namespace VRMeeting.HandTracking
{
    /// <summary>
    /// The hand tracking side of the app: gives the tools the pinch indicator shown on the tracked hands.
    /// </summary>
    public class VRMeetingHandTrackingManager : MonoBehaviour
    {
        private static VRMeetingHandTrackingManager _instance;

        public static VRMeetingHandTrackingManager instance
        {
            get
            {
                // Unity's overloaded == treats a destroyed object as null, so a destroyed manager
                // is found again or replaced on the next access.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingHandTrackingManager>();
                    if (_instance == null)
                    {
                        _instance = new GameObject("VRMeetingHandTrackingManager").AddComponent<VRMeetingHandTrackingManager>();
                    }
                }
                return _instance;
            }
        }

        private VRMeetingHandTrackingPinchIndicator pinchIndicator;

        public VRMeetingHandTrackingPinchIndicator PinchIndicator
        {
            get
            {
                // The component is looked up only on this manager's own GameObject, never
                // elsewhere in the scene.
                if (pinchIndicator == null)
                {
                    pinchIndicator = GetComponent<VRMeetingHandTrackingPinchIndicator>();
                    if (pinchIndicator == null)
                    {
                        pinchIndicator = gameObject.AddComponent<VRMeetingHandTrackingPinchIndicator>();
                    }
                }
                return pinchIndicator;
            }
        }
    }
}
