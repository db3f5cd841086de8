/*
 * Transform of a content window sent as six loose floats instead of Unity vector types. A receiver
 * has to rebuild the position and rotation from posX..posZ and rotX..rotZ.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: transform of a dragged content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerContentWindowTransformMessage : VRMeetingMultiplayerBaseMessage
    {
        /// <summary>
        /// guid selects the window; the delete and end-drag content window messages use the same
        /// key.
        /// </summary>
        public string guid;
        public float posX;
        public float posY;
        public float posZ;
        public float rotX;
        public float rotY;
        public float rotZ;

        public VRMeetingMultiplayerContentWindowTransformMessage(string senderPlayerId, int serialNum, string guid, float posX, float posY, float posZ, float rotX, float rotY, float rotZ) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.posX = posX;
            this.posY = posY;
            this.posZ = posZ;
            this.rotX = rotX;
            this.rotY = rotY;
            this.rotZ = rotZ;
        }
    }
}
