/*
 * Wraps a single lock flag, plus the sender id stored by VRMeetingMultiplayerBaseEvent; both true
 * and false arrive through this one type.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock laser" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockLaserEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLockLaserEvent(string senderPlayerId, bool Lock)
            : base(senderPlayerId)
        {
            this.Lock = Lock;
        }
    }
}
