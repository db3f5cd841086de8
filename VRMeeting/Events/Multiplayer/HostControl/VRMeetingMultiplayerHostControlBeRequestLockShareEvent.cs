/*
 * Names a target user through SlaveUserId and carries a lock flag; the sender id goes to the base
 * constructor.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock share" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockShareEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string SlaveUserId;
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLockShareEvent(string senderPlayerId, string SlaveUserId, bool Lock)
            : base(senderPlayerId)
        {
            // Neither string is checked, so a null SlaveUserId is stored as given.
            this.SlaveUserId = SlaveUserId;
            this.Lock = Lock;
        }
    }
}
