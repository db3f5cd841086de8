/*
 * Tests how the sync menu opens, closes and hands out tools, using the test input to stand in for
 * the controllers' buttons. ClickAppMenuButton presses and releases mouse button 1, the PC's app
 * menu button, one run apart. PointAndPress aims the right controller's laser at a button and
 * pulls its trigger as mouse button 0, opening a closed wedge first. OpenTheSyncMenuBesideThe3DPen
 * creates the 3D pen and sync menu devices, signs in and opens the menu, returning the drawing pen
 * button that the pen tests select from either hand. Input is switched back on before pointing, as
 * the switch is process-wide.
 */
using System.Linq;
using UnityEngine;
using VRMeeting.SyncMenu;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class SyncMenuTests
    {
        // The PC's app menu button is the right mouse button.
        internal static void ClickAppMenuButton()
        {
            // Down and up each get their own run, so the press and the release land in separate
            // frames; one click takes two runs.
            Input.SetMouseButton(1, true);
            UnityHost.Run(1);
            Input.SetMouseButton(1, false);
            UnityHost.Run(1);
        }

        [Fact]
        public void TheAppMenuButtonOpensTheSyncMenuBeforeTheUserAndClosesIt()
        {
            // With a headset: the controllers' app menu button (on a plain PC screen the 2D sign-in menu takes the input).
            using (new AppRun(new string[0], "Vive"))
            {
                // In a meeting room; the device is created as VRMeetingOnlineRoomState creates it when the room is entered.
                // The input switch is process-wide: an earlier run's 2D menu may have left it off.
                CommonComponent.IInputManager.DisableInput(false);
                // Meeting room data first, so the device starts as it would in a room.
                VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData("meeting", "", VRMeeting.Multiplayer.MultiplayerServer.OfficialServer);
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
                UnityHost.Run(1);
                // Passing true includes inactive objects, which the menu is while closed; the
                // first one found is taken.
                PDSSyncMenuController menu = Object.FindObjectsOfType<PDSSyncMenuController>(true)[0];
                Assert.False(menu.gameObject.activeSelf);

                ClickAppMenuButton();
                // A single click acts once the double click period (0.4 s) has passed.
                Assert.False(menu.gameObject.activeSelf);
                // 30 more runs pass the waiting period, after which the single click opens the
                // menu.
                UnityHost.Run(30);
                Assert.True(menu.gameObject.activeSelf);
                Transform head = CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform;
                Vector3 offset = menu.transform.position - head.position;
                // In front of the head by more than 0.5 along z and below it.
                Assert.True(offset.z > 0.5f && offset.y < 0, "menu at " + menu.transform.position);

                ClickAppMenuButton();
                UnityHost.Run(60);
                Assert.False(menu.gameObject.activeSelf);
                // A closed menu is also parked far below the scene, at y -10000, not only
                // deactivated.
                Assert.Equal(-10000f, menu.transform.position.y);
            }
        }

        [Fact]
        public void TheSyncMenusDrawingPenButtonPutsThe3DPenInTheHandAndSelectingItAgainPutsItAway()
        {
            using (new Collab.CollabRoom())
            {
                VRMeeting.SyncMenu.Tool.PDSIToolButtonMenuController pen = OpenTheSyncMenuBesideThe3DPen(out Draw3D.PDSDraw3DDevice drawing);

                // The first press puts the pen in the pointing hand, the right one.
                PointAndPress(pen);
                Assert.True(drawing.IsDrawModeOn);
                Assert.Equal(CommonComponent.Hand.RIGHT, drawing.myDrawTool.activeHand);
                // The press on the button draws no line.
                Assert.Empty(drawing.GetComponentsInChildren<LineRenderer>());

                // A second press on the same button turns draw mode off.
                PointAndPress(pen);
                Assert.False(drawing.IsDrawModeOn);
            }
        }

        [Fact]
        public void TheDrawingPenTakenIntoTheLeftHandGoesBackIntoTheRightHandWhenSelectedThere()
        {
            using (new Collab.CollabRoom())
            {
                VRMeeting.SyncMenu.Tool.PDSIToolButtonMenuController pen = OpenTheSyncMenuBesideThe3DPen(out Draw3D.PDSDraw3DDevice drawing);
                // Right hand first, then the same pen selected with the left moves it there rather
                // than turning it off.
                pen.SelectOnTool(CommonComponent.Hand.RIGHT);
                UnityHost.Run(1);
                pen.SelectOnTool(CommonComponent.Hand.LEFT);
                Assert.Equal(CommonComponent.Hand.LEFT, drawing.myDrawTool.activeHand);
                UnityHost.Run(1);
                // One run after the move, the model GetUserControllerModel(false) returns is back
                // in Default mode.
                Assert.Equal(ControllerModel.Mode.Default, VRMeetingControllerModelManager.instance.GetUserControllerModel(false).CurrentMode);

                // Selecting on the right again moves the pen back and keeps draw mode on, not
                // toggling it off.
                pen.SelectOnTool(CommonComponent.Hand.RIGHT);
                Assert.True(drawing.IsDrawModeOn);
                Assert.Equal(CommonComponent.Hand.RIGHT, drawing.myDrawTool.activeHand);
            }
        }

        [Fact]
        public void TheDrawingPenTakenIntoTheHandHoldingTheLaserPenPutsTheLaserPenAway()
        {
            using (new Collab.CollabRoom())
            {
                // The laser pen device is created before the menu, beside the 3D pen.
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.laserPenPrefab);
                VRMeeting.SyncMenu.Tool.PDSIToolButtonMenuController pen = OpenTheSyncMenuBesideThe3DPen(out Draw3D.PDSDraw3DDevice drawing);
                Object.FindObjectOfType<PDSSyncMenuView>().LaserPenToolButtonMenuController.SelectOnTool(CommonComponent.Hand.RIGHT);
                UnityHost.Run(1);
                // The laser pen object is named after the signed-in user id given by
                // OpenTheSyncMenuBesideThe3DPen.
                GameObject laser = GameObject.Find("LaserPen_ann");
                Assert.True(laser.activeSelf);

                // Taking the drawing pen into the hand holding the laser deactivates the laser's
                // object.
                pen.SelectOnTool(CommonComponent.Hand.RIGHT);
                UnityHost.Run(1);
                Assert.True(drawing.IsDrawModeOn);
                Assert.False(laser.activeSelf);
            }
        }

        [Fact]
        public void TheSyncMenusRightWedgeOpensWithItsButtonAndItsPanelButtonsOpenTheirPanels()
        {
            // With a headset, in a room with the content-window device.
            using (new Windows.WindowsRoom())
            {
                // Switched back on, since the switch may be left off by an earlier test.
                CommonComponent.IInputManager.DisableInput(false);
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.syncMenuDevicePrefab);
                UnityHost.Run(1);
                PDSSyncMenuController menu = Object.FindObjectsOfType<PDSSyncMenuController>(true)[0];
                ClickAppMenuButton();
                // Up to 120 runs, which covers the wait before a single click acts.
                Assert.True(UnityHost.RunUntil(() => menu.gameObject.activeSelf, 120));

                // The wedge and its toggle button are siblings under PDSSyncMenuView, so the
                // button is found through the wedge's parent.
                Transform wedge = menu.transform.Find("PDSSyncMenuView/rightWedge");
                PointAndPress(wedge.parent.Find("rightWedgeButton"));
                Assert.True(wedge.gameObject.activeSelf);
                // The telemetry count before the panel presses; Skip(before) later keeps only
                // records from these presses.
                int before = TelemetryCollector.Collector.Received().Count;
                PointAndPress(wedge.Find("FileBrowserPanelButton"));
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting.PDS.UI.Panel.PDSPanelFileBrowserController>() != null, 60));
                // The opening is reported (the BI "Enable file panel" data point); the press closing the panel is not.
                PointAndPress(wedge.Find("FileBrowserPanelButton"));
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting.PDS.UI.Panel.PDSPanelFileBrowserController>() == null, 60));
                // Among the new records exactly one bi record has ev Enable file panel, so the
                // closing press added none.
                Assert.Single(TelemetryCollector.Collector.Received().Skip(before), r => r.Kind == "bi" && r.Fields["ev"] == "Enable file panel");
                // Its virtual desktop and host control buttons open their panels, each opening reported.
                PointAndPress(wedge.Find("VirtualDesktopPanelButton"));
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting.PDS.UI.Panel.PDSPanelVirtualDesktopController>() != null, 60));
                PointAndPress(wedge.Find("HostControlPanelButton"));
                Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<VRMeeting.PDS.UI.Panel.PDSPanelHostControlController>() != null, 60));
                // The Enable records follow the order of the presses, one for each panel.
                Assert.Equal(new[] { "Enable file panel", "Enable virtual desktop", "Enable host control" },
                    TelemetryCollector.Collector.Received().Skip(before).Where(r => r.Kind == "bi" && r.Fields["ev"].StartsWith("Enable ")).Select(r => r.Fields["ev"]));
            }
        }

        // The right controller's pointer on a button of the sync menu, its trigger pulled (a button of a closed wedge
        // after the wedge's button beside it).
        internal static void PointAndPress(Component button)
        {
            // A button in a closed wedge is inactive, so the wedge's own button is pressed first.
            if (!button.gameObject.activeInHierarchy)
            {
                // The wedge's button is a sibling of the wedge named wedge name plus Button: a
                // button under rightWedge presses rightWedgeButton. The recursion opens nested
                // closed wedges in turn.
                PointAndPress(button.transform.parent.parent.Find(button.transform.parent.name + "Button"));
            }
            CommonComponent.IInputManager.DisableInput(false);
            Transform hand = CommonComponent.VRSystem.instance.RightControllerManager.ControllerObj.transform;
            // The hand faces along the button's forward direction.
            hand.rotation = Quaternion.LookRotation(button.transform.forward);
            // Moving the hand by the gap between the laser pointer and a point 0.5 before the
            // button on that axis puts the pointer there while keeping its offset in the hand.
            hand.position += button.transform.position - button.transform.forward * 0.5f - hand.GetComponentInChildren<CommonComponent.ILaserPointer>().transform.position;
            // Two runs each for aiming, trigger down and trigger up, so the pointer's hit is
            // updated before the press and the release.
            UnityHost.Run(2);
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            Input.SetMouseButton(0, false);
            UnityHost.Run(2);
        }

        // In the room, as VRMeetingOnlineRoomState does when the room is entered: the 3D pen and the sync menu devices;
        // Ann opens the sync menu. Gives its drawing pen button.
        private static VRMeeting.SyncMenu.Tool.PDSIToolButtonMenuController OpenTheSyncMenuBesideThe3DPen(out Draw3D.PDSDraw3DDevice drawing)
        {
            var devices = VRMeetingPrefabManager.instance.DevicePrefabsCategory;
            // The 3D pen device is handed back through drawing so tests can check draw mode and
            // the active hand.
            drawing = Object.Instantiate(devices.draw3DDevicePrefab).GetComponent<Draw3D.PDSDraw3DDevice>();
            Object.Instantiate(devices.syncMenuDevicePrefab);
            // Signs in as user id ann, the id per-user objects are named after, as in
            // LaserPen_ann.
            Collab.CollabRoom.SignIn("ann");
            // Opens the menu for the right hand; 30 runs let it appear before its view is looked
            // up.
            CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.SyncMenu.PDSOpenSyncMenuEvent(CommonComponent.Hand.RIGHT));
            UnityHost.Run(30);
            return Object.FindObjectOfType<PDSSyncMenuView>().DrawingPenToolButtonMenuController;
        }

        [Fact]
        public void ADoubleClickOfTheAppMenuButtonPutsTheToolInHandAwayAndTheNextOneBringsItBack()
        {
            using (new Collab.CollabRoom())
            {
                CommonComponent.IInputManager.DisableInput(false);
                // The pen is in the right hand before the double clicks.
                OpenTheSyncMenuBesideThe3DPen(out Draw3D.PDSDraw3DDevice drawing).SelectOnTool(CommonComponent.Hand.RIGHT);
                Assert.True(drawing.IsDrawModeOn);

                // Two clicks right after each other fall within the double click period: the tool
                // in hand is put away.
                ClickAppMenuButton();
                ClickAppMenuButton();
                Assert.False(drawing.IsDrawModeOn);

                // The next double click brings back the same tool, draw mode on again.
                ClickAppMenuButton();
                ClickAppMenuButton();
                Assert.True(drawing.IsDrawModeOn);
            }
        }
    }
}
