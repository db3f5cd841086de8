/*
 * Wraps one line as a single string, lineData, whose format is decided outside this class. The
 * constructor stores it without parsing it or checking its length.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: one 3D drawing line.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerDraw3DLineDataMessage : VRMeetingMultiplayerBaseMessage
    {
        public string lineData;

        public VRMeetingMultiplayerDraw3DLineDataMessage(string senderPlayerId, int serialNum, string lineData) : base(senderPlayerId, serialNum)
        {
            this.lineData = lineData;
        }
    }
}
