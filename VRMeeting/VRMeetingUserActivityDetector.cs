/*
 * Measures how long the headset has stayed near a reference pose, reading the head transform from
 * VRSystem every frame. It reports idle once that still time reaches 30 s.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Tells whether the local user is idle: the headset has not moved nor turned noticeably for a while.
    /// </summary>
    public class VRMeetingUserActivityDetector : MonoBehaviour
    {
        private static readonly float IdleTime = 30.0f;
        private static readonly float MoveThreshold = 0.05f;
        private static readonly float TurnThreshold = 10.0f;

        private static VRMeetingUserActivityDetector detector;
        public static VRMeetingUserActivityDetector instance
        {
            get {
                if (!detector) {
                    detector = FindObjectOfType(typeof(VRMeetingUserActivityDetector)) as VRMeetingUserActivityDetector;
                }
                return detector;
            }
        }

        private Vector3 lastPosition;
        private Quaternion lastRotation = Quaternion.identity;
        private float stillTime;

        public bool IsUserIdle { get { return stillTime >= IdleTime; } }

        public string DebugInfoString { get { return string.Format("Still for {0:0.0}s (idle after {1}s)", stillTime, IdleTime); } }

        private void Update()
        {
            // A frame with no head object neither adds still time nor resets it.
            if (VRSystem.instance == null || VRSystem.instance.HmdManager.CameraHeadObj == null) {
                return;
            }
            Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            // The check is against the pose saved at the last reset, not the previous frame, so
            // slow drift adds up. At 0.01 units per frame, the sixth frame reaches 0.06, passes
            // 0.05 and resets the timer.
            if (Vector3.Distance(head.position, lastPosition) > MoveThreshold || Quaternion.Angle(head.rotation, lastRotation) > TurnThreshold) {
                lastPosition = head.position;
                lastRotation = head.rotation;
                stillTime = 0f;
            } else {
                stillTime += Time.deltaTime;
            }
        }
    }
}
