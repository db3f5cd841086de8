/*
 * Carries a remote grab on an annotation as one status value of the annotation network view type,
 * stored readonly.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "trigger grab annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerTriggerGrabAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// The whole grab state travels in this one status object; the event adds nothing beyond it
        /// and the sender id.
        /// </summary>
        public readonly VRMeeting.Annotation.NetworkView.AnnotationNetworkViewStatus status;

        public VRMeetingMultiplayerTriggerGrabAnnotationEvent(string senderPlayerId, VRMeeting.Annotation.NetworkView.AnnotationNetworkViewStatus status)
            : base(senderPlayerId)
        {
            this.status = status;
        }
    }
}
