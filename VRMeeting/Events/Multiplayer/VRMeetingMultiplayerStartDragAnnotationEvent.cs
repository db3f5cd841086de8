/*
 * Holds the start of a remote drag on one annotation: its guid, when the drag started, and which
 * hand holds it, all readonly.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "start drag annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerStartDragAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// Start time of the drag as sent; the matching end drag message carries only guid and
        /// hand, not a time.
        /// </summary>
        public readonly long startDragTimeStamp;
        /// <summary>
        /// The grabbing hand, needed to pair this start with the end drag message from the same
        /// hand.
        /// </summary>
        public readonly CommonComponent.Hand handId;

        public VRMeetingMultiplayerStartDragAnnotationEvent(string senderPlayerId, string annotationGuid, long startDragTimeStamp, CommonComponent.Hand handId)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.startDragTimeStamp = startDragTimeStamp;
            this.handId = handId;
        }
    }
}
