/*
 * Serializable message naming an annotation by guid and carrying a long time stamp for when the
 * upload as a text file started. Both fields are set once by the constructor.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: start of uploading an annotation as a text file.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartUploadingAnnotationAsTxtFileMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public long timeStamp;

        public VRMeetingMultiplayerStartUploadingAnnotationAsTxtFileMessage(string senderPlayerId, int serialNum, string annotationGuid, long timeStamp) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.timeStamp = timeStamp;
        }
    }
}
