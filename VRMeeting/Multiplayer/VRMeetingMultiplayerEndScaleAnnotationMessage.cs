/*
 * Same shape as the end-drag annotation message: annotationGuid plus the Hand that held it, but
 * for the end of scaling. Only the class tells the two apart.
 */
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: end of scaling an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerEndScaleAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public Hand handId;

        public VRMeetingMultiplayerEndScaleAnnotationMessage(string senderPlayerId, int serialNum, string annotationGuid, Hand handId) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.handId = handId;
        }
    }
}
