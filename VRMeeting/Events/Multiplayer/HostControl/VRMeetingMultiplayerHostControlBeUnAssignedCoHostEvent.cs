/*
 * Carries nothing beyond the sender id, which the constructor hands to
 * VRMeetingMultiplayerBaseEvent; the type alone is the message.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be un assigned co host" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerHostControlBeUnAssignedCoHostEvent(string senderPlayerId)
            : base(senderPlayerId)
        {
        }
    }
}
