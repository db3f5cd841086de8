/*
 * Carries the ForceLeaveRoomReason given to the constructor, fixed for every listener.
 */
using CommonComponent.Multiplayer;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player being made to leave the room.</summary>
    public class PlayerBeForcedLeaveRoomEvent
    {
        public readonly ForceLeaveRoomReason reason;

        public PlayerBeForcedLeaveRoomEvent(ForceLeaveRoomReason reason)
        {
            this.reason = reason;
        }
    }
}
