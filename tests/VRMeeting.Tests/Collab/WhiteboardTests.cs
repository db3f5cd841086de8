/*
 * Drives the sync menu's whiteboard panel end to end for one signed-in user. The test builds the
 * room's content-window, whiteboard and sync menu devices from their prefabs and reaches the panel
 * through the menu's whiteboard button. It then takes one board through creation, reopening while
 * its window is open, reopening after close, and deletion. A shared CollabRoom records the open
 * and delete events the test waits for. OpenPanel is the only way the panel is reached, so after
 * each close the panel object is looked up again.
 */
using System;
using System.Linq;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Whiteboard;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.SyncMenu;
using VRMeeting.Whiteboard;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class WhiteboardTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own room
        /// and Dispose tears it down after that test.
        /// </summary>
        private readonly CollabRoom room = new CollabRoom();

        public void Dispose()
        {
            room.Dispose();
        }

        [Fact]
        public void AnnsWhiteboardPanelCreatesABoardInItsFirstSlotKeepsItAndDeletesIt()
        {
            CollabRoom.SignIn("ann");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-token";
            // Both event kinds are recorded before any device exists, so the open and delete
            // results raised later by the presses can be waited for.
            room.Record<WhiteboardWindowOpenEvent>();
            room.Record<WhiteboardDeleteResultEvent>();
            // As VRMeetingOnlineRoomState does when the room is entered: the content-window, whiteboard and sync menu devices.
            var devices = VRMeetingPrefabManager.instance.DevicePrefabsCategory;
            UnityEngine.Object.Instantiate(devices.pdsStackUiDevicePrefab);
            UnityEngine.Object.Instantiate(devices.whiteboardDevicePrefab);
            UnityEngine.Object.Instantiate(devices.syncMenuDevicePrefab);
            UnityHost.Run(1);
            // With her headset she opens the sync menu, its right wedge and its whiteboard button: the whiteboard panel.
            IInputManager.DisableInput(false);
            Shell.SyncMenuTests.ClickAppMenuButton();
            // Passing true includes inactive objects, so the menu is found while it is still
            // hidden; the wait that follows allows up to 120 for it to show.
            PDSSyncMenuController menu = UnityEngine.Object.FindObjectsOfType<PDSSyncMenuController>(true)[0];
            Assert.True(UnityHost.RunUntil(() => menu.gameObject.activeSelf, 120));
            Transform whiteboardButton = menu.transform.Find("PDSSyncMenuView/rightWedge/WhiteboardPanelButton");
            PDSPanelWhiteboardController panel = OpenPanel(whiteboardButton);

            // The first slot's create button: her new board's window opens.
            Assert.True(panel.transform.Find("Slot1/createBtn").gameObject.activeSelf);
            Login.SignInTests.Press(panel, "Slot1/createBtn");
            WhiteboardWindowOpenEvent opened = room.WaitFor<WhiteboardWindowOpenEvent>();
            // The id is kept to check that reopening and deleting act on this same board.
            long boardId = opened.boardId;
            // The panel, opened again once the web service keeps the board's slot, shows the board there.
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Count(l => l.Contains("OnGetSelfWhiteboardListSucc")) >= 2, 600));
            Shell.SyncMenuTests.PointAndPress(whiteboardButton);
            // Pressing the menu's button while the panel is up closes it; Unity's overloaded ==
            // reports a destroyed object as null, which is what this wait sees.
            Assert.True(UnityHost.RunUntil(() => panel == null, 60));
            panel = OpenPanel(whiteboardButton);
            Assert.True(panel.transform.Find("Slot1/openBtn").gameObject.activeSelf);
            Assert.False(panel.transform.Find("Slot1/createBtn").gameObject.activeSelf);
            // Its open button while the board's window is open opens no second window of it; once closed, it opens it again.
            Login.SignInTests.Press(panel, "Slot1/openBtn");
            UnityHost.Run(10);
            // Exactly one whiteboard window must exist after pressing open on a board whose window
            // is already up.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PDSContentWindowWhiteboardController>());
            Login.SignInTests.Press(opened.whiteboardController, "StatusBar/closeBtn");
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController == null, 600));
            Login.SignInTests.Press(panel, "Slot1/openBtn");
            Assert.Equal(boardId, room.WaitFor<WhiteboardWindowOpenEvent>().boardId);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<PDSContentWindowWhiteboardController>());

            // Its delete button: the board is gone, its slot free again.
            Login.SignInTests.Press(panel, "Slot1/deleteBtn");
            WhiteboardDeleteResultEvent deleted = room.WaitFor<WhiteboardDeleteResultEvent>();
            Assert.True(deleted.isSucc);
            Assert.Equal(boardId, deleted.boardId);
            Assert.True(panel.transform.Find("Slot1/createBtn").gameObject.activeSelf);
            Assert.False(panel.transform.Find("Slot1/openBtn").gameObject.activeSelf);
        }

        /// <summary>
        /// Presses the menu's whiteboard button and waits up to 60 for an active panel;
        /// FindObjectOfType skips inactive objects, so a hidden panel does not end the wait, and
        /// the assignment inside the lambda hands the found panel out.
        /// </summary>
        private static PDSPanelWhiteboardController OpenPanel(Transform whiteboardButton)
        {
            Shell.SyncMenuTests.PointAndPress(whiteboardButton);
            PDSPanelWhiteboardController panel = null;
            Assert.True(UnityHost.RunUntil(() => (panel = UnityEngine.Object.FindObjectOfType<PDSPanelWhiteboardController>()) != null, 60));
            return panel;
        }
    }
}
