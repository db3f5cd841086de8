/*
 * Same payload as the plain HLS close message plus screenIndex, which picks the screen whose movie
 * closes. The constructor stores all three values unchanged after the shared header.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: close the HLS movie of a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerCloseMovieHlsWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string filename;
        public int screenIndex;

        public VRMeetingMultiplayerCloseMovieHlsWithScreenIndexMessage(string senderPlayerId, int serialNum, string fileId, string filename, int screenIndex) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.filename = filename;
            this.screenIndex = screenIndex;
        }
    }
}
