using CommonComponent;
using VRMeeting.Events.Draw3D;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Tool
{
    /// <summary>
    /// The sync menu's drawing pen button: selecting it puts the 3D drawing pen in the hand, selecting it again puts it
    /// away.
    /// </summary>
    public class PDSDrawingPenToolButtonMenuController : PDSIToolButtonMenuController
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
                EventBus.TriggerEvent(new TelemetryOpenToolFromSyncMenuEvent(TelemetryOpenToolFromSyncMenuEvent.ToolName.DrawingPen));
                EventBus.TriggerEvent(new PDSDraw3DDeviceEnableEvent(true, hand));
            }
            else
            {
                EventBus.TriggerEvent(new PDSDraw3DDeviceEnableEvent(false, hand));
            }
        }
    }
}
