/*
 * Sends a dragged annotation's position and rotation as six loose floats, picked out by the
 * annotation's guid.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: transform of a dragged annotation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerAnnotationTransformMessage : VRMeetingMultiplayerBaseMessage
    {
        public string annotationGuid;
        public float posX;
        public float posY;
        public float posZ;
        /// <summary>
        /// Rotation travels as three components, not a quaternion's four, so both ends must read
        /// them the same way.
        /// </summary>
        public float rotX;
        public float rotY;
        public float rotZ;

        public VRMeetingMultiplayerAnnotationTransformMessage(string senderPlayerId, int serialNum, string annotationGuid, float posX, float posY, float posZ, float rotX, float rotY, float rotZ) : base(senderPlayerId, serialNum)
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
