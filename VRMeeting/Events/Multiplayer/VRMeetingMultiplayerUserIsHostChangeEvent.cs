/*
 * Holds a remote user's host flag after it changed, with the user's id passed to the base event.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another user in the room became the host (isHost) or a normal user again, read from the player's properties.
    /// </summary>
    public class VRMeetingMultiplayerUserIsHostChangeEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// True when the user became host, false when the user is a normal user again.
        /// </summary>
        public readonly bool isHost;

        public VRMeetingMultiplayerUserIsHostChangeEvent(string senderPlayerId, bool isHost) : base(senderPlayerId)
        {
            this.isHost = isHost;
        }
    }
}
