/*
 * Keeps one palm pose per hand and, when device reading is on, turns the hand tracking system's
 * hand transforms into fresh AvatarHandPoseData on each update. Initialize builds the two per-hand
 * trackers and clears the data. UpdatePalmOrientation then reads both hands through ReadHand,
 * which writes into the tracker and copies that into a new data object. For avatars fed from
 * elsewhere, the data properties are set directly and nothing here overwrites them, because
 * reading stops at the IsGetDataFromDevice check.
 */
using CommonComponent.HandTracking;
using UnityEngine;
using VRMeeting.Data;

namespace VRMeeting.HandTracking
{
    /// <summary>
    /// The hand poses of an avatar: read from the hand tracking system for the local user (null while a hand is not
    /// seen), set from the network for the others.
    /// </summary>
    public class AvatarHandPoseTracker : MonoBehaviour
    {
        /// <summary>
        /// One hand's palm as last tracked.
        /// </summary>
        public class HandPoseTracker
        {
            public Vector3 PalmPosition { get; set; }
            public Quaternion PalmRotation { get; set; } = Quaternion.identity;
        }

        /// <summary>
        /// Only when this is true does UpdatePalmOrientation replace the pose data.
        /// </summary>
        public bool IsGetDataFromDevice { get; set; }
        public HandPoseTracker LeftPoseTracker { get; private set; }
        public HandPoseTracker RightPoseTracker { get; private set; }
        public AvatarHandPoseData LeftHandPoseData { get; set; }
        public AvatarHandPoseData RightHandPoseData { get; set; }

        /// <summary>
        /// Must run before UpdatePalmOrientation: ReadHand writes into the trackers and would fail
        /// on null ones once a hand is detected.
        /// </summary>
        public void Initialize()
        {
            LeftPoseTracker = new HandPoseTracker();
            RightPoseTracker = new HandPoseTracker();
            LeftHandPoseData = null;
            RightHandPoseData = null;
        }

        public void UpdatePalmOrientation()
        {
            // No tracking system leaves the last data untouched rather than clearing it.
            if (!IsGetDataFromDevice || HandTrackingSystem.instance == null) {
                return;
            }
            LeftHandPoseData = ReadHand(HandTrackingSystem.instance.LeftHandManager, LeftPoseTracker);
            RightHandPoseData = ReadHand(HandTrackingSystem.instance.RightHandManager, RightPoseTracker);
        }

        private static AvatarHandPoseData ReadHand(IHandTrackingHandManager hand, HandPoseTracker tracker)
        {
            // A hand that is not detected gives null data. Its tracker still keeps the last seen
            // pose.
            if (hand == null || !hand.IsHandDetected) {
                return null;
            }
            tracker.PalmPosition = hand.transform.position;
            tracker.PalmRotation = hand.transform.rotation;
            AvatarHandPoseData data = new AvatarHandPoseData();
            data.palmPosition = tracker.PalmPosition;
            data.palmRotation = tracker.PalmRotation;
            // The hand ray copies the palm pose as is.
            data.handRayPosition = tracker.PalmPosition;
            data.handRayRotation = tracker.PalmRotation;
            return data;
        }
    }
}
