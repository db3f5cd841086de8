/*
 * Drawing pen button. Taking it reports telemetry and enables the 3D drawing device for that hand,
 * and putting it away disables the device for the same hand without telemetry. Both use one enable
 * event carrying a flag.
 */
using CommonComponent;
using VRMeeting.Events.Draw3D;
using VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.SyncMenu.Tool
{
    /// <summary>
    /// The sync menu's drawing pen button: selecting it puts the 3D drawing pen in the hand, selecting it again puts it
    /// away.
    /// </summary>
    public class PDSDrawingPenToolButtonMenuController : PDSIToolButtonMenuController
    {
        protected override void Take(Hand hand)
        {
            EventBus.TriggerEvent(new TelemetryOpenToolFromSyncMenuEvent(TelemetryOpenToolFromSyncMenuEvent.ToolName.DrawingPen));
            EventBus.TriggerEvent(new PDSDraw3DDeviceEnableEvent(true, hand));
        }

        protected override void PutAway(Hand hand)
        {
            EventBus.TriggerEvent(new PDSDraw3DDeviceEnableEvent(false, hand));
        }
    }
}
