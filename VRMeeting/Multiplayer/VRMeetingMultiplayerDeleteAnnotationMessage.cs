/*
 * Names the annotation by annotationGuid and carries a 64-bit timeStamp. The stamp is stored as
 * given; its unit and clock are left to sender and receiver.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: delete an annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerDeleteAnnotationMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public long timeStamp;

        public VRMeetingMultiplayerDeleteAnnotationMessage(string senderPlayerId, int serialNum, string annotationGuid, long timeStamp) : base(senderPlayerId, serialNum)
        {
            this.annotationGuid = annotationGuid;
            this.timeStamp = timeStamp;
        }
    }
}
