/*
 * Serializable message without any payload; it relies only on the sender id and serial number
 * stored by the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: meeting minutes recording started.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartRecordingMeetingMinutesMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerStartRecordingMeetingMinutesMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
