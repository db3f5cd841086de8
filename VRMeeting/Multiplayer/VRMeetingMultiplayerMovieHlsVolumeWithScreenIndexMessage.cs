/*
 * Carries a volume level for the HLS movie on one numbered screen, keyed by screenIndex.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: volume of the HLS movie of a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        public int volume;

        /// <summary>
        /// Stores volume as given, with no clamping, so a negative or very large value reaches
        /// receivers unchanged.
        /// </summary>
        public VRMeetingMultiplayerMovieHlsVolumeWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex, int volume) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
            this.volume = volume;
        }
    }
}
