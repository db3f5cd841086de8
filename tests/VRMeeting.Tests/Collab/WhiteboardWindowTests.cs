using System;
using System.Collections.Generic;
using CommonComponent;
using Draw3D;
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Events.Whiteboard;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    public class WhiteboardWindowTests : IDisposable
    {
        private readonly CollabRoom room = new CollabRoom();

        public void Dispose()
        {
            room.Dispose();
        }

        [Fact]
        public void AnnsLineOnHerNewWhiteboardWindowAndItsSnapshotOnClosingAreKeptByTheWebService()
        {
            CollabRoom.SignIn("ann");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-window-token";
            // As VRMeetingOnlineRoomState does when the room is entered: the window system and the whiteboard device.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.pdsStackUiDevicePrefab);
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.whiteboardDevicePrefab);
            room.Record<WhiteboardWindowOpenEvent>();

            // The whiteboard dashboard's create button opens her new board's window in front of her.
            EventBus.TriggerEvent(new WhiteboardCreateEvent(null, 1));
            WhiteboardWindowOpenEvent opened = room.WaitFor<WhiteboardWindowOpenEvent>();
            room.Record<WhiteboardSyncLineDataEvent>();
            DrawALine(opened);
            // Bob's client gets the line as it is drawn.
            Assert.Contains("\"boardId\":" + opened.boardId, room.WaitFor<WhiteboardSyncLineDataEvent>().lineData);

            List<WhiteboardLine> lines = opened.whiteboardController.GetAllLines();
            Assert.Single(lines);
            // The web service gave the line its id (it keeps it for whoever opens the board).
            Assert.True(UnityHost.RunUntil(() => lines[0].assignedId != WhiteboardLine.InvalidId, 600));

            // The window's close button: her board's snapshot is uploaded, then the window closes.
            room.Record<WhiteboardUploadSnapshotEvent>();
            opened.whiteboardController.OnCloseBoardBtnClick();
            Assert.Equal(opened.boardId, room.WaitFor<WhiteboardUploadSnapshotEvent>().boardId);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController == null, 100));
        }

        [Fact]
        public void ClearingAnnsBoardFromTheWindowsDialogTakesItsLinesAwayAtTheWebService()
        {
            CollabRoom.SignIn("ann");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = "ann-clear-token";
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.pdsStackUiDevicePrefab);
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.whiteboardDevicePrefab);
            room.Record<WhiteboardWindowOpenEvent>();
            EventBus.TriggerEvent(new WhiteboardCreateEvent(null, 1));
            WhiteboardWindowOpenEvent opened = room.WaitFor<WhiteboardWindowOpenEvent>();
            DrawALine(opened);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines()[0].assignedId != WhiteboardLine.InvalidId, 600));

            // The window's clear button, confirmed in its dialog: the lines go at the web service, then on the board.
            opened.whiteboardController.OnOpenClearCanvasDialogClick();
            opened.whiteboardController.GetComponentInChildren<PDSContentWindowWhiteboardDialogController>(true).OnConfirmBtnClick();
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines().Count == 0, 600));
        }

        // The window's pen button, then the right controller's pen put on the board, slid across it and lifted off.
        private static void DrawALine(WhiteboardWindowOpenEvent opened)
        {
            Transform board = opened.whiteboardController.BoardObj.transform;
            EventBus.TriggerEvent(new WhiteboardDrawingEnableEvent(opened.boardId, Hand.RIGHT, true));
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            hand.position = board.position - board.forward * 0.3f;
            UnityHost.Run(2);
            hand.position = board.position;
            for (int i = 0; i < 10; ++i)
            {
                UnityHost.Run(1);
                hand.position += board.right * 0.02f;
            }
            hand.position -= board.forward * 0.3f;
            UnityHost.Run(2);
        }
    }
}
