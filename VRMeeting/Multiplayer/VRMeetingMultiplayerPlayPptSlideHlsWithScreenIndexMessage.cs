/*
 * Plays HLS slides on one numbered screen, carrying screenIndex and the same capitalised Filename
 * field as the slide message without an index.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play HLS slides on a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayPptSlideHlsWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        public string Filename;

        /// <summary>
        /// The constructor takes screenIndex before Filename, the reverse of the order most other
        /// screen messages use.
        /// </summary>
        public VRMeetingMultiplayerPlayPptSlideHlsWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex, string Filename) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
            this.Filename = Filename;
        }
    }
}
