/*
 * Carries one bool, Lock, for snapshots in the whole room. There is no user field, unlike the
 * per-user lock messages.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks snapshots.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockSnapshotRoomMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool Lock;

        public VRMeetingMultiplayerHostControlLockSnapshotRoomMessage(string senderPlayerId, int serialNum, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.Lock = Lock;
        }
    }
}
