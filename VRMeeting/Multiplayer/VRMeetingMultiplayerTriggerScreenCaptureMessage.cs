/*
 * Serializable message carrying one status value from the screen capture network view's status
 * enum. The constructor stores it, and the sender id and serial number go to the base message.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Room message: screen capture state.
    /// </summary>
    [System.Serializable]
    public class VRMeetingMultiplayerTriggerScreenCaptureMessage : VRMeetingMultiplayerBaseMessage
    {
        public VRMeeting.ScreenCapture.NetworkView.ScreenCaptureStatus status;

        public VRMeetingMultiplayerTriggerScreenCaptureMessage(string senderPlayerId, int serialNum, VRMeeting.ScreenCapture.NetworkView.ScreenCaptureStatus status) : base(senderPlayerId, serialNum)
        {
            this.status = status;
        }
    }
}
