/*
 * Serializable message with no fields of its own; only the base message's sender id and serial
 * number are carried with it.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: turn the volume up.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerVolumeUpMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerVolumeUpMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
