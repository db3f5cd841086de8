/*
 * Carries no fields of its own. The message type plus the inherited sender id and serial number
 * are the whole payload.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: desktop viewer shared.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerDesktopViewerShareMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerDesktopViewerShareMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
