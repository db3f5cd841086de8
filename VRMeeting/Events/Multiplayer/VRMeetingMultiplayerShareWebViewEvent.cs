/*
 * Carries a remote share of a web view: its id, address, content provider, whether it is live, and
 * the play time to start from.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "share web view" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerShareWebViewEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// Fields are PascalCase and share names with the constructor parameters, so the
        /// constructor must use this. to assign them.
        /// </summary>
        public readonly string WebviewId;
        public readonly string Url;
        public readonly string ContentProvider;
        /// <summary>
        /// IsLive and PlayTime together tell a receiver whether to seek to PlayTime or follow a
        /// live stream.
        /// </summary>
        public readonly bool IsLive;
        public readonly float PlayTime;

        public VRMeetingMultiplayerShareWebViewEvent(string senderPlayerId, string WebviewId, string Url, string ContentProvider, bool IsLive, float PlayTime)
            : base(senderPlayerId)
        {
            this.WebviewId = WebviewId;
            this.Url = Url;
            this.ContentProvider = ContentProvider;
            this.IsLive = IsLive;
            this.PlayTime = PlayTime;
        }
    }
}
