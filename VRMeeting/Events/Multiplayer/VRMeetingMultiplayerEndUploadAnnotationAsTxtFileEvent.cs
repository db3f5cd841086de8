/*
 * Holds the end of a remote upload of one annotation as a text file, naming the annotation by guid
 * and the sender's time stamp.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "end upload annotation as txt file" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerEndUploadAnnotationAsTxtFileEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// A long time stamp taken as given, paired with the start upload message for the same
        /// guid.
        /// </summary>
        public readonly long timeStamp;

        public VRMeetingMultiplayerEndUploadAnnotationAsTxtFileEvent(string senderPlayerId, string annotationGuid, long timeStamp)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.timeStamp = timeStamp;
        }
    }
}
