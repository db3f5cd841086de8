/*
 * Holds a remote player's acceptance of a control request for one content window, as two readonly
 * strings fixed at construction, with the sender id passed to the base event.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "accept request control content window" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerAcceptRequestControlContentWindowEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string guid;
        /// <summary>
        /// The requester whose request was accepted, which need not be the sender; the sender is
        /// kept separately by the base class.
        /// </summary>
        public readonly string requesterId;

        public VRMeetingMultiplayerAcceptRequestControlContentWindowEvent(string senderPlayerId, string guid, string requesterId)
            : base(senderPlayerId)
        {
            this.guid = guid;
            this.requesterId = requesterId;
        }
    }
}
