/*
 * Serializable message whose only payload is a screen index. The constructor stores the index as
 * given, with no range check.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: stop sharing the HLS slides of a screen.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerUnSharePptHlsWithScreenIndexMessage : VRMeetingMultiplayerBaseMessage
    {
        public int screenIndex;

        public VRMeetingMultiplayerUnSharePptHlsWithScreenIndexMessage(string senderPlayerId, int serialNum, int screenIndex) : base(senderPlayerId, serialNum)
        {
            this.screenIndex = screenIndex;
        }
    }
}
