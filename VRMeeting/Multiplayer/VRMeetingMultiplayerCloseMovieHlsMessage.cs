/*
 * Names the HLS movie to close by both fileId and filename. Neither string is checked or defaulted
 * here; both are stored exactly as the sender passed them.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: close the shared HLS movie.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerCloseMovieHlsMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;
        public string filename;

        public VRMeetingMultiplayerCloseMovieHlsMessage(string senderPlayerId, int serialNum, string fileId, string filename) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
            this.filename = filename;
        }
    }
}
