/*
 * Room-wide switch with one bool, Lock. Both true and false travel in this type, so a single
 * message kind both sets and clears the 3D drawing lock.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks 3D drawing.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLock3dDrawRoomMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool Lock;

        public VRMeetingMultiplayerHostControlLock3dDrawRoomMessage(string senderPlayerId, int serialNum, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.Lock = Lock;
        }
    }
}
