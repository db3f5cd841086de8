/*
 * Marks the end of editing the annotation named by annotationGuid, with endEditingTimeStamp as a
 * long. The field name differs from the plain timeStamp of the delete and upload annotation
 * messages, so code reading it must use this name.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: end of editing an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerEndEditingAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public long endEditingTimeStamp;

        public VRMeetingMultiplayerEndEditingAnnotationMessage(string senderPlayerId, int serialNum, string annotationGuid, long endEditingTimeStamp) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.endEditingTimeStamp = endEditingTimeStamp;
        }
    }
}
