/*
 * Sends the sender id to the base event and keeps the host code itself.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be assigned co host" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeAssignedCoHostEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string HostCode;

        public VRMeetingMultiplayerHostControlBeAssignedCoHostEvent(string senderPlayerId, string HostCode)
            : base(senderPlayerId)
        {
            // The parameter and the field share a name; dropping this. would leave the field null.
            this.HostCode = HostCode;
        }
    }
}
