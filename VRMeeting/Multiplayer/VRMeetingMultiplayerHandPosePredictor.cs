/*
 * Stores the latest pose for each hand with the unscaled time it arrived. The getters return null
 * once that pose is older than MaxAge, so a stale hand reads as untracked without any explicit
 * clear.
 */
using UnityEngine;
using VRMeeting.Data;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Another player's tracked hand poses as last received (null when the hand is not tracked: his messages leave
    /// out a hand no longer tracked, so a pose not received again within MaxAge is of a lowered hand).
    /// </summary>
    public class VRMeetingMultiplayerHandPosePredictor
    {
        // Seconds: several of the sender's sync intervals (0.05 s), so a lost message or two keep the hand.
        private const float MaxAge = 0.5f;

        private AvatarHandPoseData leftHandPoseData;
        private AvatarHandPoseData rightHandPoseData;
        /// <summary>
        /// Zero until the first Set, and the pose fields are null then too, so both getters return
        /// null before any data arrives.
        /// </summary>
        private float leftReceivedTime;
        private float rightReceivedTime;

        /// <summary>
        /// Example: a pose set at unscaledTime 10.0 and read at 10.4 is returned (0.4 &lt;= 0.5);
        /// read at 10.6 it gives null. Unscaled time keeps running while Time.timeScale is zero, so
        /// a pause by time scale still ages the pose.
        /// </summary>
        public AvatarHandPoseData GetLeftHandPoseData() { return Time.unscaledTime - leftReceivedTime <= MaxAge ? leftHandPoseData : null; }
        public AvatarHandPoseData GetRightHandPoseData() { return Time.unscaledTime - rightReceivedTime <= MaxAge ? rightHandPoseData : null; }
        public void SetLeftHandPoseData(AvatarHandPoseData data) { leftHandPoseData = data; leftReceivedTime = Time.unscaledTime; }
        public void SetRightHandPoseData(AvatarHandPoseData data) { rightHandPoseData = data; rightReceivedTime = Time.unscaledTime; }
    }
}
