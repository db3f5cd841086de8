/*
 * Holds the start of a remote scale on one annotation: its guid, when scaling began and which hand
 * holds it, all readonly.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "start scale annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerStartScaleAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// Start time as sent; the end scale message carries only guid and hand, no time.
        /// </summary>
        public readonly long startScaleTimeStamp;
        /// <summary>
        /// The hand scaling the annotation, matched with the end scale message's hand.
        /// </summary>
        public readonly CommonComponent.Hand handId;

        public VRMeetingMultiplayerStartScaleAnnotationEvent(string senderPlayerId, string annotationGuid, long startScaleTimeStamp, CommonComponent.Hand handId)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.startScaleTimeStamp = startScaleTimeStamp;
            this.handId = handId;
        }
    }
}
