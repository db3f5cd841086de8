/*
 * Serializable message whose single payload is a file name string. The constructor stores the name
 * as given, without checking it for null or empty.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Speech-to-text test room message: the file name the receivers save their dictation recording under.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileName;

        public VRMeetingMultiplayerSetSpeechToTextSaveFileNameMessage(string senderPlayerId, int serialNum, string fileName) : base(senderPlayerId, serialNum)
        {
            this.fileName = fileName;
        }
    }
}
