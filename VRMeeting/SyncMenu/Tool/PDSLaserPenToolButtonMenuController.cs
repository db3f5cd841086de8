/*
 * Laser pen button. Taking it reports telemetry and then asks for the user's own laser pen in that
 * hand. Putting it away asks for the pen to be destroyed, naming no hand and sending no telemetry.
 */
using CommonComponent;
using VRMeeting.Events.LaserPen;
using VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.SyncMenu.Tool
{
    /// <summary>
    /// The sync menu's laser pen button: selecting it puts the laser pen in the hand, selecting it again puts it down.
    /// </summary>
    public class PDSLaserPenToolButtonMenuController : PDSIToolButtonMenuController
    {
        protected override void Take(Hand hand)
        {
            EventBus.TriggerEvent(new TelemetryOpenToolFromSyncMenuEvent(TelemetryOpenToolFromSyncMenuEvent.ToolName.LaserPen));
            EventBus.TriggerEvent(new CreateSelfLaserPenEvent(hand));
        }

        protected override void PutAway(Hand hand)
        {
            EventBus.TriggerEvent(new DestroySelfLaserPenEvent());
        }
    }
}
