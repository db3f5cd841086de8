/*
 * Picture close message keyed by fileId together with underFolder, the same pair the RTSP slide
 * message uses. Both strings are stored as passed.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: close the shared picture.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerClosePicMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string underFolder;

        public VRMeetingMultiplayerClosePicMessage(string senderPlayerId, int serialNum, string fileId, string underFolder) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.underFolder = underFolder;
        }
    }
}
