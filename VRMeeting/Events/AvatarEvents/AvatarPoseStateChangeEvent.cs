/*
 * Event carrying the new LanneVo avatar pose state, fixed at construction, for listeners that
 * follow the local avatar.
 */
namespace VRMeeting.Events.AvatarEvents
{
    /// <summary>The local avatar's pose state changed.</summary>
    public class AvatarPoseStateChangeEvent
    {
        public readonly LanneVo.AvatarPoseState avatarPoseState;

        public AvatarPoseStateChangeEvent(LanneVo.AvatarPoseState avatarPoseState)
        {
            this.avatarPoseState = avatarPoseState;
        }
    }
}
