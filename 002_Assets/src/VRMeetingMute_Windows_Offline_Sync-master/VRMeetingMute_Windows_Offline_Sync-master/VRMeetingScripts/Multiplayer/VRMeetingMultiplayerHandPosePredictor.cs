using VRMeeting.Data;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Another player's tracked hand poses as last received (null when the hand is not tracked).
    /// </summary>
    public class VRMeetingMultiplayerHandPosePredictor
    {
        private AvatarHandPoseData leftHandPoseData;
        private AvatarHandPoseData rightHandPoseData;

        public AvatarHandPoseData GetLeftHandPoseData() { return leftHandPoseData; }
        public AvatarHandPoseData GetRightHandPoseData() { return rightHandPoseData; }
        public void SetLeftHandPoseData(AvatarHandPoseData data) { leftHandPoseData = data; }
        public void SetRightHandPoseData(AvatarHandPoseData data) { rightHandPoseData = data; }
    }
}
