/*
 * Carries only the index of the screen whose PDF stopped being shared, plus the sender id.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>A player stopped sharing the PDF of a screen.</summary>
    public class VRMeetingMultiplayerUnSharePdfEvent : VRMeetingMultiplayerBaseEvent
    {
        public readonly int screenIndex;

        public VRMeetingMultiplayerUnSharePdfEvent(string senderPlayerId, int screenIndex) : base(senderPlayerId)
        {
            this.screenIndex = screenIndex;
        }
    }
}
