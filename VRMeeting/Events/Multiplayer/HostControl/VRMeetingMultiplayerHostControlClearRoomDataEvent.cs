/*
 * Holds no field of its own; only the sender id reaches the base event, and the type itself is the
 * signal.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "clear room data" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlClearRoomDataEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerHostControlClearRoomDataEvent(string senderPlayerId)
            : base(senderPlayerId)
        {
        }
    }
}
