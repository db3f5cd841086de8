/*
 * Carries only the index of the big screen whose cast a remote player stopped, plus the sender id.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Another player stopped casting to the big screen of the index.</summary>
    public class VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIndex;

        public VRMeetingMultiplayerUnCastPDSScreenWithScreenIndexEvent(string senderPlayerId, int screenIndex)
            : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
        }
    }
}
