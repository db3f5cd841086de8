/*
 * Holds a remote deletion of one annotation, identified by guid, together with the time stamp the
 * sender attached, both readonly after construction.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "del annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerDelAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// A long time stamp supplied by the sender; this class neither checks nor converts it.
        /// </summary>
        public readonly long timeStamp;

        public VRMeetingMultiplayerDelAnnotationEvent(string senderPlayerId, string annotationGuid, long timeStamp)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.timeStamp = timeStamp;
        }
    }
}
