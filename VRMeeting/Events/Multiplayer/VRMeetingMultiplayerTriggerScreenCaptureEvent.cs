/*
 * Carries a remote screen capture trigger as one status value of the screen capture network view
 * type, stored readonly.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>
    /// Another player's "trigger screen capture" message, received from the room.
    /// </summary>
    public class VRMeetingMultiplayerTriggerScreenCaptureEvent : VRMeetingMultiplayerBaseEvent
    {
        /// <summary>
        /// The full capture state is in this one value; the event holds nothing else besides the
        /// sender id.
        /// </summary>
        public readonly VRMeeting.ScreenCapture.NetworkView.ScreenCaptureStatus status;

        public VRMeetingMultiplayerTriggerScreenCaptureEvent(string senderPlayerId, VRMeeting.ScreenCapture.NetworkView.ScreenCaptureStatus status)
            : base(senderPlayerId)
        {
            this.status = status;
        }
    }
}
