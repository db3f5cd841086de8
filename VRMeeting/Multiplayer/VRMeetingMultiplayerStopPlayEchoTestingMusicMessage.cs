/*
 * Serializable message with no fields of its own; only the base message's sender id and serial
 * number are carried with it.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: stop playing the echo test music.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerStopPlayEchoTestingMusicMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerStopPlayEchoTestingMusicMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
