/*
 * Serializable message with no fields of its own; only the base message's sender id and serial
 * number are carried with it.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: start playing the echo test music.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStartPlayEchoTestingMusicMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerStartPlayEchoTestingMusicMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
