/*
 * Serializable message with no payload of its own; only the sender id and serial number handed to
 * the base message travel with it.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: turn the volume down.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerVolumeDownMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerVolumeDownMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
