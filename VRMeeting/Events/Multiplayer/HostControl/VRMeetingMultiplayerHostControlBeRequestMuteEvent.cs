/*
 * Names a target user and a mute flag, true to mute and false to unmute, with the sender id kept
 * by the base event.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request mute" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestMuteEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string SlaveUserId;
        public readonly bool Mute;

        public VRMeetingMultiplayerHostControlBeRequestMuteEvent(string senderPlayerId, string SlaveUserId, bool Mute)
            : base(senderPlayerId)
        {
            // A null or empty SlaveUserId is stored as given.
            this.SlaveUserId = SlaveUserId;
            this.Mute = Mute;
        }
    }
}
