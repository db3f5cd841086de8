/*
 * Unlike the assign message, it carries no HostCode; the type and the base header are the whole
 * payload.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host removes the co-host.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlUnAssignCoHostMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerHostControlUnAssignCoHostMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
