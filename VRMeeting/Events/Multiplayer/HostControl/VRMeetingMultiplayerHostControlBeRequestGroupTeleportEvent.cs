/*
 * Carries a target user id, a position and a rotation as six separate floats, and a region name,
 * after handing the sender id to the base event.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request group teleport" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestGroupTeleportEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string SlaveUserId;
        public readonly float PosX;
        public readonly float PosY;
        public readonly float PosZ;
        public readonly float RotX;
        public readonly float RotY;
        public readonly float RotZ;
        public readonly string RegionName;

        /// <summary>
        /// All six coordinates are float, so a call that swaps a Pos argument with a Rot argument
        /// still compiles; values are stored in parameter order, X then Y then Z.
        /// </summary>
        public VRMeetingMultiplayerHostControlBeRequestGroupTeleportEvent(string senderPlayerId, string SlaveUserId, float PosX, float PosY, float PosZ, float RotX, float RotY, float RotZ, string RegionName)
            : base(senderPlayerId)
        {
            this.SlaveUserId = SlaveUserId;
            this.PosX = PosX;
            this.PosY = PosY;
            this.PosZ = PosZ;
            this.RotX = RotX;
            this.RotY = RotY;
            this.RotZ = RotZ;
            this.RegionName = RegionName;
        }
    }
}
