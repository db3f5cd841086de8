/*
 * Holds the end of a remote player's scaling of one annotation, naming it by guid and the hand
 * that released it, both readonly.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "end scale annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerEndScaleAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// The hand that ended the scale, matched with the hand given in the start scale message.
        /// </summary>
        public readonly CommonComponent.Hand handId;

        public VRMeetingMultiplayerEndScaleAnnotationEvent(string senderPlayerId, string annotationGuid, CommonComponent.Hand handId)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.handId = handId;
        }
    }
}
