/*
 * Presentation close message holding only fileId. Unlike the slide change message, it has no
 * folder, url or slide number.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: close the shared presentation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerClosePptMessage : VRMeetingMultiplayerBaseMessage
    {
        public string fileId;

        public VRMeetingMultiplayerClosePptMessage(string senderPlayerId, int serialNum, string fileId) : base(senderPlayerId, serialNum)
        {
            this.fileId = fileId;
        }
    }
}
