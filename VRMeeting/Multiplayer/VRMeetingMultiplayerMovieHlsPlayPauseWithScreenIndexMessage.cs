/*
 * Carries a play or pause command for the HLS movie on one numbered screen, with two long time
 * values. The sender id and serial number are handed to the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play or pause the HLS movie of a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerMovieHlsPlayPauseWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        public bool isPlay;
        public long movieStartTime;
        public long currentTime;

        /// <summary>
        /// Copies each argument into its field unchanged. Nothing checks the range of screenIndex
        /// or whether currentTime comes after movieStartTime.
        /// </summary>
        public VRMeetingMultiplayerMovieHlsPlayPauseWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex, bool isPlay, long movieStartTime, long currentTime) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
            this.isPlay = isPlay;
            this.movieStartTime = movieStartTime;
            this.currentTime = currentTime;
        }
    }
}
