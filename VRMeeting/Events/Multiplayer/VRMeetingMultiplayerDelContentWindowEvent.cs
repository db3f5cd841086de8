/*
 * Holds a remote deletion of one content window, identified by guid, together with the sender's
 * time stamp, both readonly after construction.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "del content window" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerDelContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        /// <summary>
        /// A long time stamp taken as given; no unit or range is enforced here.
        /// </summary>
        public readonly long timeStamp;

        public VRMeetingMultiplayerDelContentWindowEvent(string senderPlayerId, string guid, long timeStamp)
            : base(senderPlayerId)
        {
            this.guid = guid;
            this.timeStamp = timeStamp;
        }
    }
}
