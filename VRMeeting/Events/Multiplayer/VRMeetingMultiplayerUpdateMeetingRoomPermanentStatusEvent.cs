/*
 * Carries no payload beyond the sender id; it only signals that the room's permanent setting
 * changed.
 */
namespace VRMeeting.Events.Multiplayer
{
    // The room's "permanent public windows" setting changed (read it from the session's current room data)
    public class VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// Empty beyond the base call; receivers must read the current value elsewhere.
        /// </summary>
        public VRMeetingMultiplayerUpdateMeetingRoomPermanentStatusEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
