/*
 * Tests the Vive controllers' laser pointers. The pointers are created and shown once a menu takes
 * the focus, hidden while the teleporter searches for a point, and kept while any menu still has
 * the focus.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.UI;
using Xunit;

namespace VRMeeting.Tests.Start
{
    public class LaserPointerTests
    {
        private static Transform Pointer(IControllerManager controller)
        {
            // Returns null until a pointer has been created under the controller.
            return controller.ControllerObj.transform.Find("LaserPointer");
        }

        [Fact]
        public void LaserPointersShowWhileAMenuHasFocus_AndHideWhileTheTeleporterSearches()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                IControllerManager left = VRSystem.instance.LeftControllerManager;
                // Right after the constructor's boot frames, no pointer exists yet.
                Assert.Null(Pointer(left));

                // The boot settles in the Viveport sign-in, whose menu takes the focus once the sign-in check is back.
                Assert.True(UnityHost.RunUntil(() => Pointer(left) != null && Pointer(left).gameObject.activeSelf, 2000), "no pointer");
                Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, app.State);
                Assert.True(Pointer(VRSystem.instance.RightControllerManager).gameObject.activeSelf);
                // The left pointer sits at the Vive left controller's offset.
                Assert.Equal(VRMeetingControllerModelManager.ViveLeftControllerLaserPointerOffset, Pointer(left).localPosition);

                EventBus.TriggerEvent(new StartSearchingTeleportingPointEvent());
                // One frame lets the event's handlers run.
                UnityHost.Run(1);
                Assert.False(Pointer(left).gameObject.activeSelf);
                EventBus.TriggerEvent(new StopSearchingTeleportingPointEvent());
                UnityHost.Run(1);
                Assert.True(Pointer(left).gameObject.activeSelf);

                // Menus are counted: one leaving the focus keeps the pointers while the sign-in menu still has it.
                EventBus.TriggerEvent(new MenuFocusEvent("SettingsMenu"));
                // Focus and leave arrive in the same frame, which leaves the sign-in menu's focus
                // as the one still counted.
                EventBus.TriggerEvent(new MenuLeaveFocusEvent("SettingsMenu"));
                UnityHost.Run(1);
                Assert.True(Pointer(left).gameObject.activeSelf);
            }
        }
    }
}
