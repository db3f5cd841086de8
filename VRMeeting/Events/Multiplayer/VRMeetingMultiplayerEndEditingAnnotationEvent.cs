/*
 * Holds the end of a remote player's editing of one annotation, naming it by guid and adding the
 * time stamp at which editing ended.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "end editing annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerEndEditingAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// The sender's end time, paired with the start time in the start editing message for the
        /// same guid.
        /// </summary>
        public readonly long endEditingTimeStamp;

        public VRMeetingMultiplayerEndEditingAnnotationEvent(string senderPlayerId, string annotationGuid, long endEditingTimeStamp)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.endEditingTimeStamp = endEditingTimeStamp;
        }
    }
}
