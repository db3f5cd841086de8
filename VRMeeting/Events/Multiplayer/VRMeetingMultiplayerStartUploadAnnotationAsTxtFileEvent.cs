/*
 * Holds the start of a remote upload of one annotation as a text file, naming the annotation by
 * guid and the sender's time stamp.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "start upload annotation as txt file" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerStartUploadAnnotationAsTxtFileEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// Sender's time stamp for the start of the upload, paired with the end upload message for
        /// the same guid.
        /// </summary>
        public readonly long timeStamp;

        public VRMeetingMultiplayerStartUploadAnnotationAsTxtFileEvent(string senderPlayerId, string annotationGuid, long timeStamp)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.timeStamp = timeStamp;
        }
    }
}
