/*
 * Carries no data of its own beyond the sender id and serial number it hands to the base. The
 * message type alone is the request.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: ask the others to refresh the published content windows.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerPDSAskToRefreshPublishedContentWindowDataMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
