/*
 * Ends a drag on the annotation named by annotationGuid. handId records which CommonComponent Hand
 * held it, so two hands of one sender can be told apart.
 */
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: end of dragging an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerEndDragAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public Hand handId;

        public VRMeetingMultiplayerEndDragAnnotationMessage(string senderPlayerId, int serialNum, string annotationGuid, Hand handId) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.handId = handId;
        }
    }
}
