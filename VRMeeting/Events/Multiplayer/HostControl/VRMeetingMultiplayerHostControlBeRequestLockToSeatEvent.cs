/*
 * Targets one user through SlaveUserId with a lock flag; the sender id is passed to
 * VRMeetingMultiplayerBaseEvent, whose constructor runs before these fields are set.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock to seat" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string SlaveUserId;
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLockToSeatEvent(string senderPlayerId, string SlaveUserId, bool Lock)
            : base(senderPlayerId)
        {
            this.SlaveUserId = SlaveUserId;
            this.Lock = Lock;
        }
    }
}
