/*
 * Sends a player's PrivateTalkStatus to the room, along with the sender id and serial number that
 * the base constructor receives; the status type comes from the PrivateTalk namespace imported
 * here.
 */
using VRMeeting.PrivateTalk;

namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: private talk status.
    /// </summary>
    [System.Serializable]
    public class VRMeetingPrivateTalkStatusMessage : VRMeetingMultiplayerBaseMessage
    {
        public PrivateTalkStatus talkingStatus;

        public VRMeetingPrivateTalkStatusMessage(string senderPlayerId, int serialNum, PrivateTalkStatus talkingStatus) : base(senderPlayerId, serialNum)
        {
            this.talkingStatus = talkingStatus;
        }
    }
}
