/*
 * Serializable message naming an annotation by guid, with a long time stamp for when editing
 * started. Unlike the drag-start and scale-start messages, it carries no Hand.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: start of editing an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartEditingAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public long startEditingTimeStamp;

        public VRMeetingMultiplayerStartEditingAnnotationMessage(string senderPlayerId, int serialNum, string annotationGuid, long startEditingTimeStamp) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.startEditingTimeStamp = startEditingTimeStamp;
        }
    }
}
