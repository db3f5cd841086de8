/*
 * Same shape as the other room lock messages: one bool, Lock, for the whole room, with no user id.
 * Both lock states use this class.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host locks emojis.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlLockEmojiRoomMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool Lock;

        public VRMeetingMultiplayerHostControlLockEmojiRoomMessage(string senderPlayerId, int serialNum, bool Lock) : base(senderPlayerId, serialNum)
        {
            this.Lock = Lock;
        }
    }
}
