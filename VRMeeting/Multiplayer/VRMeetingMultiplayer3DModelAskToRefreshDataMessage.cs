/*
 * Carries nothing beyond the base sender id and serial number, so receiving it alone triggers the
 * refresh.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: ask the others to refresh the 3D model data.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayer3DModelAskToRefreshDataMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayer3DModelAskToRefreshDataMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
