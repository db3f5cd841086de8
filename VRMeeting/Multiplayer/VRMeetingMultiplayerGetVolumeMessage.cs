/*
 * Request with no payload beyond the base header. The current volume comes back in a message
 * carrying currentVolume and maxVolume.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: tell the current volume.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerGetVolumeMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerGetVolumeMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
