/*
 * Carries the target user id and a lock flag beside the sender id held by the base event, all set
 * once in the constructor.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock teleport" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string SlaveUserId;
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLockTeleportEvent(string senderPlayerId, string SlaveUserId, bool Lock)
            : base(senderPlayerId)
        {
            // The parameters share the fields' names, which is why each assignment uses this.
            this.SlaveUserId = SlaveUserId;
            this.Lock = Lock;
        }
    }
}
