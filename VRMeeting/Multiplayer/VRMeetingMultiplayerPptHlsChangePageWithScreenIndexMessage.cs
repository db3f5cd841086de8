/*
 * Serializable message with the same payload as the page-change message, plus a screen index that
 * picks which screen it applies to. Every field is public and is set once by the constructor, and
 * the sender id and serial number go to the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: page of the HLS slides of a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPptHlsChangePageWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;
        public int PageIndex;
        public float PlayerSeekPosition;
        public float CurrentAndChangePageDuration;

        public VRMeetingMultiplayerPptHlsChangePageWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex, int PageIndex, float PlayerSeekPosition, float CurrentAndChangePageDuration) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
            this.PageIndex = PageIndex;
            this.PlayerSeekPosition = PlayerSeekPosition;
            this.CurrentAndChangePageDuration = CurrentAndChangePageDuration;
        }
    }
}
