/*
 * Field-less counterpart of the share message. Only its type and the inherited sender id and
 * serial number travel.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: desktop viewer unshared.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerDesktopViewerUnShareMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerDesktopViewerUnShareMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
