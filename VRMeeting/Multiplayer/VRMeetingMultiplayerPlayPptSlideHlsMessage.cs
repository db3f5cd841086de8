/*
 * Asks room members to play HLS slides from one file name. The field is spelled Filename with a
 * capital F, so code that reads it by name must match.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: play HLS slides.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPlayPptSlideHlsMessage : VRMeetingMultiplayerBaseMessage
    {
        public string Filename;

        public VRMeetingMultiplayerPlayPptSlideHlsMessage(string senderPlayerId, int serialNum, string Filename) : base(senderPlayerId, serialNum)
        {
            this.Filename = Filename;
        }
    }
}
