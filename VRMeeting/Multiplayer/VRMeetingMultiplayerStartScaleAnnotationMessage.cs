/*
 * Serializable message naming an annotation by guid, with a long time stamp for when scaling
 * started and the Hand doing it. Its fields mirror those of the annotation drag-start message.
 */
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: start of scaling an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartScaleAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public long startScaleTimeStamp;
        public Hand handId;

        public VRMeetingMultiplayerStartScaleAnnotationMessage(string senderPlayerId, int serialNum, string annotationGuid, long startScaleTimeStamp, Hand handId) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.startScaleTimeStamp = startScaleTimeStamp;
            this.handId = handId;
        }
    }
}
