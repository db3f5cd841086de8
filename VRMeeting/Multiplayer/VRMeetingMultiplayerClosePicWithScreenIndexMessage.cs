/*
 * Adds screenIndex to the fileId and underFolder pair of the plain picture close message, so the
 * close applies to the picture of one screen. All values are stored unchanged.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: close the picture of a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerClosePicWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;
        public int screenIndex;

        public VRMeetingMultiplayerClosePicWithScreenIndexMessage(string senderPlayerId, int serialNum, string fileId, string underFolder, int screenIndex) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
            this.screenIndex = screenIndex;
        }
    }
}
