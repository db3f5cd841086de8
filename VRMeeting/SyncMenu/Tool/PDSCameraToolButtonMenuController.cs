/*
 * Camera button. Taking it reports the telemetry opening and then asks for the screen capture tool
 * in that hand. Putting it away only asks for the tool to be destroyed, without naming the hand or
 * sending telemetry.
 */
using CommonComponent;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.SyncMenu.Tool
{
    /// <summary>
    /// The sync menu's camera button: selecting it puts the snapshot camera in the hand, selecting it again puts it away.
    /// </summary>
    public class PDSCameraToolButtonMenuController : PDSIToolButtonMenuController
    {
        protected override void Take(Hand hand)
        {
            EventBus.TriggerEvent(new TelemetryOpenToolFromSyncMenuEvent(TelemetryOpenToolFromSyncMenuEvent.ToolName.Camera));
            EventBus.TriggerEvent(new CreateScreenCaptureToolEvent(hand));
        }

        protected override void PutAway(Hand hand)
        {
            EventBus.TriggerEvent(new DestroyScreenCaptureToolEvent());
        }
    }
}
