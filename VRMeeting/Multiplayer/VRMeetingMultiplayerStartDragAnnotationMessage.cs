/*
 * Serializable message that names an annotation by guid, stamps when dragging started as a long,
 * and records which Hand did it. All three are set by the constructor alongside the base sender id
 * and serial number.
 */
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: start of dragging an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartDragAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public long startDragTimeStamp;
        public Hand handId;

        public VRMeetingMultiplayerStartDragAnnotationMessage(string senderPlayerId, int serialNum, string annotationGuid, long startDragTimeStamp, Hand handId) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.startDragTimeStamp = startDragTimeStamp;
            this.handId = handId;
        }
    }
}
