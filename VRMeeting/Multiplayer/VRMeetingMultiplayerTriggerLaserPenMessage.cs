/*
 * Serializable message with a bool for whether the laser pen is open and the CommonComponent Hand
 * it belongs to. Both are set once by the constructor.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: laser pen opened or closed.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerTriggerLaserPenMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool open;
        public CommonComponent.Hand handId;

        public VRMeetingMultiplayerTriggerLaserPenMessage(string senderPlayerId, int serialNum, bool open, CommonComponent.Hand handId) : base(senderPlayerId, serialNum)
        {
            this.open = open;
            this.handId = handId;
        }
    }
}
