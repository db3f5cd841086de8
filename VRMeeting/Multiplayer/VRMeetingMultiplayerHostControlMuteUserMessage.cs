/*
 * Host mute order: SlaveUserId picks the user and Mute is the new state, so the same class both
 * mutes and unmutes.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: host mutes a user.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerHostControlMuteUserMessage : VRMeetingMultiplayerBaseMessage
    {
        public string SlaveUserId;
        public bool Mute;

        public VRMeetingMultiplayerHostControlMuteUserMessage(string senderPlayerId, int serialNum, string SlaveUserId, bool Mute) : base(senderPlayerId, serialNum)
        {
            this.SlaveUserId = SlaveUserId;
            this.Mute = Mute;
        }
    }
}
