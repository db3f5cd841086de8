/*
 * Serializable message with no payload of its own; only the sender id and serial number handed to
 * the base message travel with it.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: public note changed.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerPublicNoteMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeetingMultiplayerPublicNoteMessage(string senderPlayerId, int serialNum) : base(senderPlayerId, serialNum)
        {
        }
    }
}
