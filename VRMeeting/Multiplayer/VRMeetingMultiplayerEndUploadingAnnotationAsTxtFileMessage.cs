/*
 * Announces that the annotation named by annotationGuid finished uploading as a text file.
 * timeStamp is a long copied as given, in the same two-field layout as the delete annotation
 * message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: end of uploading an annotation as a text file.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerEndUploadingAnnotationAsTxtFileMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public long timeStamp;

        public VRMeetingMultiplayerEndUploadingAnnotationAsTxtFileMessage(string senderPlayerId, int serialNum, string annotationGuid, long timeStamp) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.timeStamp = timeStamp;
        }
    }
}
