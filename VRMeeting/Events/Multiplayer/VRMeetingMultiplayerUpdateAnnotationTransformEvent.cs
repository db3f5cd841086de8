/*
 * Carries a new pose for one annotation: its guid plus position and rotation split into six
 * readonly floats.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "update annotation transform" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerUpdateAnnotationTransformEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly string annotationGuid;
        /// <summary>
        /// Position and rotation travel as separate floats, not Unity vectors, so receivers rebuild
        /// them themselves.
        /// </summary>
        public readonly float posX;
        public readonly float posY;
        public readonly float posZ;
        public readonly float rotX;
        public readonly float rotY;
        public readonly float rotZ;

        public VRMeetingMultiplayerUpdateAnnotationTransformEvent(string senderPlayerId, string annotationGuid, float posX, float posY, float posZ, float rotX, float rotY, float rotZ)
            : base(senderPlayerId)
        {
            this.annotationGuid = annotationGuid;
            this.posX = posX;
            this.posY = posY;
            this.posZ = posZ;
            this.rotX = rotX;
            this.rotY = rotY;
            this.rotZ = rotZ;
        }
    }
}
