/*
 * Carries a single int, colorIndex, on top of the common header. The constructor passes sender id
 * and serial number on to the base class.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: laser pen colour.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerChangeLaserPenColorMessage : VRMeetingMultiplayerBaseMessage
    {
        public int colorIndex;

        public VRMeetingMultiplayerChangeLaserPenColorMessage(string senderPlayerId, int serialNum, int colorIndex) : base(senderPlayerId, serialNum)
        {
            this.colorIndex = colorIndex;
        }
    }
}
