using CommonComponent;
using VRMeeting.Events.LaserPen;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Tool
{
    /// <summary>
    /// The sync menu's laser pen button: selecting it puts the laser pen in the hand, selecting it again puts it down.
    /// </summary>
    public class PDSLaserPenToolButtonMenuController : PDSIToolButtonMenuController
    {
        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public override void SelectOnTool(Hand hand, InputInfo info)
        {
            base.SelectOnTool(hand, info);
            PDSIToolButtonMenuController selected = hand == Hand.LEFT ? leftSelectedToolMenuController : rightSelectedToolMenuController;
            if (selected == this)
            {
                EventBus.TriggerEvent(new TelemetryOpenToolFromSyncMenuEvent(TelemetryOpenToolFromSyncMenuEvent.ToolName.LaserPen));
                EventBus.TriggerEvent(new CreateSelfLaserPenEvent(hand));
            }
            else
            {
                EventBus.TriggerEvent(new DestroySelfLaserPenEvent());
            }
        }
    }
}
