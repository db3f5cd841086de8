/*
 * Room-wide laser lock flag; Lock set to false releases it. No target user is named, unlike the
 * per-user lock messages.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks laser pointers.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockLaserRoomMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool Lock;

        public VRMeetingMultiplayerHostControlLockLaserRoomMessage(string senderPlayerId, int serialNum, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.Lock = Lock;
        }
    }
}
