/*
 * Carries only the id of the web view a remote player stopped sharing, plus the sender id.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "un share web view" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerUnShareWebViewEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// Same id as in the share web view message, so a receiver can find the view to remove.
        /// </summary>
        public readonly string WebviewId;

        public VRMeetingMultiplayerUnShareWebViewEvent(string senderPlayerId, string WebviewId)
            : base(senderPlayerId)
        {
            this.WebviewId = WebviewId;
        }
    }
}
