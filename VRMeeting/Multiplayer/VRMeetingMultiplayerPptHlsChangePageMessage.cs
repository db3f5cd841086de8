/*
 * Serializable room message that carries a page index, a player seek position and a duration. The
 * constructor sets all three once and hands the sender id and serial number to the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: page of the HLS slides.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPptHlsChangePageMessage : VRMeetingMultiplayerBaseMessage
    {
        public int PageIndex;
        public float PlayerSeekPosition;
        public float CurrentAndChangePageDuration;

        public VRMeetingMultiplayerPptHlsChangePageMessage(string senderPlayerId, int serialNum, int PageIndex, float PlayerSeekPosition, float CurrentAndChangePageDuration) : base(senderPlayerId, serialNum)
        {
            this.PageIndex = PageIndex;
            this.PlayerSeekPosition = PlayerSeekPosition;
            this.CurrentAndChangePageDuration = CurrentAndChangePageDuration;
        }
    }
}
