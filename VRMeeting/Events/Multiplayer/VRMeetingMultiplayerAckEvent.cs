/*
 * Records an acknowledgement: the acknowledging player's ID goes to the base, and the original
 * sender's ID and serial number are stored together so a reply can be matched to the message it
 * answers.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for acknowledged messages.</summary>
    public class VRMeetingMultiplayerAckEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>ID of the original sender</summary>
        public readonly string originalSenderId;
        /// <summary>Serial number stored in the original message, received by the sender and returned</summary>
        public readonly int originalSerialNum;

        public VRMeetingMultiplayerAckEvent(string senderPlayerId, string originalSenderId, int originalSerialNum) : base(senderPlayerId)
        {
            this.originalSenderId = originalSenderId;
            this.originalSerialNum = originalSerialNum;
        }
    }
}
