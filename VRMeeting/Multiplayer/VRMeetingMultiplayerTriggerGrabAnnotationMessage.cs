/*
 * Serializable message carrying a single status value from the annotation network view's status
 * enum. The constructor stores it alongside the base sender id and serial number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: grab state of an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerTriggerGrabAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeeting.Annotation.NetworkView.AnnotationNetworkViewStatus status;

        public VRMeetingMultiplayerTriggerGrabAnnotationMessage(string senderPlayerId, int serialNum, VRMeeting.Annotation.NetworkView.AnnotationNetworkViewStatus status) : base(senderPlayerId, serialNum)
        {
            this.status = status;
        }
    }
}
