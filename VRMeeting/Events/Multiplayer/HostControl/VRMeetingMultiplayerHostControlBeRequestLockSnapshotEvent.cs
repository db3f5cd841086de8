/*
 * Like the other single-flag host messages, this passes the sender id up and stores Lock unchecked
 * as its only own field.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock snapshot" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLockSnapshotEvent(string senderPlayerId, bool Lock)
            : base(senderPlayerId)
        {
            this.Lock = Lock;
        }
    }
}
