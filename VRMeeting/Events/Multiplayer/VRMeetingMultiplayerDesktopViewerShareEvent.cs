/*
 * Carries only the sender's player ID; the type alone signals sharing.
 */
namespace VRMeeting.Events.Multiplayer
{
    public class VRMeetingMultiplayerDesktopViewerShareEvent : VRMeetingMultiplayerBaseEvent
    {
        public VRMeetingMultiplayerDesktopViewerShareEvent(string senderPlayerId) : base(senderPlayerId)
        {
        }
    }
}
