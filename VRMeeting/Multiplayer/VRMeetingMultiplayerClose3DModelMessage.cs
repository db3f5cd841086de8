/*
 * Identifies the 3D model to close by a 64-bit id, not by the string fileId that the file-closing
 * messages use.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: close a 3D model.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerClose3DModelMessage : VRMeetingMultiplayerBaseMessage
    {
        public long id;

        public VRMeetingMultiplayerClose3DModelMessage(string senderPlayerId, int serialNum, long id) : base(senderPlayerId, serialNum)
        {
            this.id = id;
        }
    }
}
