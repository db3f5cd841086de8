/*
 * Holds the start of a remote player's editing of one annotation, naming it by guid and giving the
 * time stamp editing began.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "start editing annotation" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerStartEditingAnnotationEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// The sender's start time, paired with the end time in the end editing message for the
        /// same guid.
        /// </summary>
        public readonly long startEditingTimeStamp;

        public VRMeetingMultiplayerStartEditingAnnotationEvent(string senderPlayerId, string annotationGuid, long startEditingTimeStamp)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.startEditingTimeStamp = startEditingTimeStamp;
        }
    }
}
