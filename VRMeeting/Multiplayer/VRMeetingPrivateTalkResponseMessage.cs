/*
 * Pairs the sender id and serial number, which go to the base constructor, with one flag,
 * isAllowed, that carries the invitee's answer.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: answer to a private talk invitation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingPrivateTalkResponseMessage : VRMeetingMultiplayerBaseMessage
    {
        public bool isAllowed;

        public VRMeetingPrivateTalkResponseMessage(string senderPlayerId, int serialNum, bool isAllowed) : base(senderPlayerId, serialNum)
        {
            this.isAllowed = isAllowed;
        }
    }
}
