/*
 * Room-wide team note lock state held in one bool, Lock. The constructor copies it after the
 * shared header and adds nothing else.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks team notes.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockTeamNoteRoomMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool Lock;

        public VRMeetingMultiplayerHostControlLockTeamNoteRoomMessage(string senderPlayerId, int serialNum, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.Lock = Lock;
        }
    }
}
