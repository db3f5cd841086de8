/*
 * Serializable message that names a content window by guid and carries its scale as three separate
 * float fields, one per axis. The constructor sets all of them, and the sender id and serial
 * number go to the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: scale of a content window.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerScaleContentWindowMessage : VRMeetingMultiplayerBaseMessage
    {
        public string guid;
        public float scaleX;
        public float scaleY;
        public float scaleZ;

        public VRMeetingMultiplayerScaleContentWindowMessage(string senderPlayerId, int serialNum, string guid, float scaleX, float scaleY, float scaleZ) : base(senderPlayerId, serialNum)
        {
            this.guid = guid;
            this.scaleX = scaleX;
            this.scaleY = scaleY;
            this.scaleZ = scaleZ;
        }
    }
}
