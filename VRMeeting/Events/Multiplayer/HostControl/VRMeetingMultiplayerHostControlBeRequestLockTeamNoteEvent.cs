/*
 * Holds the team note lock flag beside the sender id kept by the base event; nothing here names a
 * target user.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock team note" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLockTeamNoteEvent(string senderPlayerId, bool Lock)
            : base(senderPlayerId)
        {
            this.Lock = Lock;
        }
    }
}
