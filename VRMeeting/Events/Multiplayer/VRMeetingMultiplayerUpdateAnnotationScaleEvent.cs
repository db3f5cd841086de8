/*
 * Carries a new size for one annotation as two corner points, upper left and bottom right, each
 * split into x and y floats.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "update annotation scale" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerUpdateAnnotationScaleEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// The rectangle is given by opposite corners rather than by a scale factor; with upper
        /// left (0, 2) and bottom right (3, 0), width is 3 and height is 2.
        /// </summary>
        public readonly float upperLeftCornerX;
        public readonly float upperLeftCornerY;
        public readonly float bottomRightCornerX;
        public readonly float bottomRightCornerY;

        /// <summary>
        /// The four corner values are copied as given with no check that upper left actually lies
        /// above and left of bottom right.
        /// </summary>
        public VRMeetingMultiplayerUpdateAnnotationScaleEvent(string senderPlayerId, string annotationGuid, float upperLeftCornerX, float upperLeftCornerY, float bottomRightCornerX, float bottomRightCornerY)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.upperLeftCornerX = upperLeftCornerX;
            this.upperLeftCornerY = upperLeftCornerY;
            this.bottomRightCornerX = bottomRightCornerX;
            this.bottomRightCornerY = bottomRightCornerY;
        }
    }
}
