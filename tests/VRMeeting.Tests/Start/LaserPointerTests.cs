/*
 * Checks the "LaserPointer" child each controller object gets: it appears once a menu takes focus,
 * hides while the teleporter searches for a point, follows a count of focused menus, and drives
 * HoverInteractable's single-hand and both-hand stay events. Pointer looks that child up by name
 * and returns null until it exists.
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
            return controller.ControllerObj.transform.Find("LaserPointer");
        }

        [Fact]
        public void LaserPointersShowWhileAMenuHasFocus_AndHideWhileTheTeleporterSearches()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                IControllerManager left = VRSystem.instance.LeftControllerManager;
                // Right after the boot starts, no pointer has been created yet.
                Assert.Null(Pointer(left));

                // The boot settles in the Viveport sign-in, whose menu takes the focus once the sign-in check is back.
                Assert.True(UnityHost.RunUntil(() => Pointer(left) != null && Pointer(left).gameObject.activeSelf, 2000), "no pointer");
                Assert.Equal(VRMeetingStateEnum.CheckAndWaitViveportState, app.State);
                Assert.True(Pointer(VRSystem.instance.RightControllerManager).gameObject.activeSelf);
                // The run was started with "Vive", so the left pointer sits at the Vive offset.
                Assert.Equal(VRMeetingControllerModelManager.ViveLeftControllerLaserPointerOffset, Pointer(left).localPosition);

                // Searching hides the pointer within one step, and stopping shows it again.
                EventBus.TriggerEvent(new StartSearchingTeleportingPointEvent());
                UnityHost.Run(1);
                Assert.False(Pointer(left).gameObject.activeSelf);
                EventBus.TriggerEvent(new StopSearchingTeleportingPointEvent());
                UnityHost.Run(1);
                Assert.True(Pointer(left).gameObject.activeSelf);

                // Menus are counted: one leaving the focus keeps the pointers while the sign-in menu still has it.
                EventBus.TriggerEvent(new MenuFocusEvent("SettingsMenu"));
                // Focus and leave arrive in the same step; the sign-in menu's focus is still
                // counted, so the pointers stay.
                EventBus.TriggerEvent(new MenuLeaveFocusEvent("SettingsMenu"));
                UnityHost.Run(1);
                Assert.True(Pointer(left).gameObject.activeSelf);
            }
        }

        [Fact]
        public void AnObjectOnePointerStaysOnHasItsSingleHandStayAndOneBothPointersStayOnItsBothHandsStay()
        {
            using (var app = new AppRun(new string[0], "Vive"))
            {
                IControllerManager left = VRSystem.instance.LeftControllerManager, right = VRSystem.instance.RightControllerManager;
                Assert.True(UnityHost.RunUntil(() => Pointer(left) != null && Pointer(left).gameObject.activeSelf, 2000), "no pointer");
                // A board on the UI layer behind the user; the right controller points at it, the left one up.
                GameObject board = new GameObject("Board");
                board.layer = LayerMask.NameToLayer("UI");
                board.AddComponent<BoxCollider>();
                board.transform.position = new Vector3(0f, 1.1f, -3f);
                // The box collider, scaled to 2 by 2 by 0.1 around (0, 1.1, -3), spans x from -1
                // to 1 and y from 0.1 to 2.1 near z = -3.
                board.transform.localScale = new Vector3(2f, 2f, 0.1f);
                HoverInteractable hover = board.AddComponent<HoverInteractable>();
                int single = 0, both = 0;
                hover.singleHandHoverStayEvents.AddListener((hand, info) => single++);
                hover.bothHandHoverStayEvents.AddListener(info => both++);
                // LookRotation(Vector3.back) turns the right controller's forward toward -z and
                // the board; the left one is turned up, away from it.
                right.ControllerObj.transform.rotation = Quaternion.LookRotation(Vector3.back);
                left.ControllerObj.transform.rotation = Quaternion.LookRotation(Vector3.up);
                UnityHost.Run(5);
                Assert.True(single > 0);
                // With one pointer on the board only single-hand stays are counted.
                Assert.Equal(0, both);

                // With both controllers aimed at the board, both-hand stays begin to count.
                left.ControllerObj.transform.rotation = Quaternion.LookRotation(Vector3.back);
                UnityHost.Run(5);
                Assert.True(both > 0);
            }
        }
    }
}
