/*
 * Hands the sender id to the base event and keeps one lock flag, with no target user id.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock3d draw" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLock3dDrawEvent(string senderPlayerId, bool Lock)
            : base(senderPlayerId)
        {
            // this. is needed here because the parameter is also named Lock.
            this.Lock = Lock;
        }
    }
}
