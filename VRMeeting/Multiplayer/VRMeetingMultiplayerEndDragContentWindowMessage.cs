/*
 * Final state of a content window drag: the window guid, the Hand that released it, and the
 * resting position and rotation as six floats. This is the same float layout the transform message
 * uses. All values are copied unchanged after the base header.
 */
using CommonComponent;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: end of dragging a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerEndDragContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public Hand handId;
        public float posX;
        public float posY;
        public float posZ;
        public float rotX;
        public float rotY;
        public float rotZ;

        public VRMeetingMultiplayerEndDragContentWindowMessage(string senderPlayerId, int serialNum, string guid, Hand handId, float posX, float posY, float posZ, float rotX, float rotY, float rotZ) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.handId = handId;
            this.posX = posX;
            this.posY = posY;
            this.posZ = posZ;
            this.rotX = rotX;
            this.rotY = rotY;
            this.rotZ = rotZ;
        }
    }
}
