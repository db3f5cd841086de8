/*
 * Carries the sender id, through the base constructor, and one readonly lock flag; no user id is
 * included.
 */
namespace VRMeeting.Events.Multiplayer.HostControl
{
    /// <summary>
    /// Host control: the host's "be request lock emoji" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly bool Lock;

        public VRMeetingMultiplayerHostControlBeRequestLockEmojiEvent(string senderPlayerId, bool Lock)
            : base(senderPlayerId)
        {
            // Without this., the parameter would be assigned to itself.
            this.Lock = Lock;
        }
    }
}
