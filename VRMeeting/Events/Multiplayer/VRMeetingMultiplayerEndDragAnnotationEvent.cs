/*
 * Holds the end of a remote player's drag on one annotation, naming the annotation by guid and the
 * hand that released it.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "end drag annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerEndDragAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// The hand that ended the drag, matched with the hand sent in the start drag message.
        /// </summary>
        public readonly CommonComponent.Hand handId;

        public VRMeetingMultiplayerEndDragAnnotationEvent(string senderPlayerId, string annotationGuid, CommonComponent.Hand handId)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.handId = handId;
        }
    }
}
