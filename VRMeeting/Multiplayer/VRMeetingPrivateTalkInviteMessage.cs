/*
 * Adds no data of its own: only the sender's player id and serial number, which it passes to the
 * base constructor.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: private talk invitation.
    /// </summary>
    [System.Serializable]
    public class VRMeetingPrivateTalkInviteMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingPrivateTalkInviteMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
