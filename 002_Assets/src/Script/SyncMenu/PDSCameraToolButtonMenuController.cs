using CommonComponent;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Tool
{
    /// <summary>
    /// The sync menu's camera button: selecting it puts the snapshot camera in the hand, selecting it again puts it away.
    /// </summary>
    public class PDSCameraToolButtonMenuController : PDSIToolButtonMenuController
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
                EventBus.TriggerEvent(new TelemetryOpenToolFromSyncMenuEvent(TelemetryOpenToolFromSyncMenuEvent.ToolName.Camera));
                EventBus.TriggerEvent(new CreateScreenCaptureToolEvent(hand));
            }
            else
            {
                EventBus.TriggerEvent(new DestroyScreenCaptureToolEvent());
            }
        }
    }
}
