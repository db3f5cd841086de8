/*
 * Exercises one user's whiteboard window against the web service and a second client. Each test
 * opens a new board through OpenNewBoard, which signs in, builds the content-window and whiteboard
 * devices, raises a create event and turns the pen on, so every test starts with a board that
 * draws. The board is then driven by moving the right controller with DrawALine or
 * PressThePenButton, and by pressing the window's buttons. Results are checked through events
 * recorded by the shared CollabRoom, the app log, direct HTTP calls to the web service and the
 * board's own line list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonComponent;
using Draw3D;
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Note;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Events.Whiteboard;
using VRMeeting.Menu;
using VRMeeting.Whiteboard;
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
            // The whiteboard dashboard's create button opens her new board's window in front of her.
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-window-token");
            // It opens unblocked.
            var look = opened.whiteboardController.GetComponent<PDSContentWindowWhiteboardView>();
            // The blocker field is private and declared on PDSUiStackObjView, so it is read
            // through that type: GetField with NonPublic does not return private fields inherited
            // from a base class. An inactive blocker means the window opened uncovered.
            Assert.False(((GameObject)typeof(VRMeeting.PDS.UI.PDSUiStackObjView).GetField("blocker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(look)).activeSelf);
            room.Record<WhiteboardSyncLineDataEvent>();
            DrawALine(opened);
            // Her controller shakes as its pen touches the board.
            int shakes = room.App.Log.Count(l => l.Contains("::ControllerVibrate]"));
            Assert.True(shakes > 0);
            // Bob's client gets the line as it is drawn.
            string sent = room.WaitFor<WhiteboardSyncLineDataEvent>().lineData;
            // The synced line data is JSON naming its board, so the boardId key followed by this
            // board's number must appear in the sent text.
            Assert.Contains("\"boardId\":" + opened.boardId, sent);

            // The list is kept, so the wait below polls the same line's assignedId until the web
            // service's id arrives.
            List<WhiteboardLine> lines = opened.whiteboardController.GetAllLines();
            Assert.Single(lines);
            // The web service gave the line its id (it keeps it for whoever opens the board).
            Assert.True(UnityHost.RunUntil(() => lines[0].assignedId != WhiteboardLine.InvalidId, 600));
            // A line Bob's program draws on her board shows on it.
            room.Bob.SendWhiteboardAddLineMessage(sent.Replace(lines[0].lineId, "bob-line"));
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines().Count == 2, 100));
            // Once the headset sees her hand, the board no longer shakes her controller.
            ((VRMeeting.Start.HeadsetHand)CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager).Detected = true;
            DrawALine(opened, 0.1f);
            Assert.Equal(shakes, room.App.Log.Count(l => l.Contains("::ControllerVibrate]")));

            // The window's close button: her board's snapshot is uploaded, then the window closes.
            room.Record<WhiteboardUploadSnapshotEvent>();
            Login.SignInTests.Press(opened.whiteboardController, "StatusBar/closeBtn");
            Assert.Equal(opened.boardId, room.WaitFor<WhiteboardUploadSnapshotEvent>().boardId);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController == null, 600));
        }

        /// <summary>Ann scales her board with its scale button, then presses Publish on its status bar: the board is
        /// published, and only then does the bar show Unpublish.</summary>
        [Fact]
        public void PublishOnAnnsBoardsStatusBarPublishesIt()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-window-token");
            // Her board's scale button takes the board (opened at twice its size) to its size; pressed again, it doubles it.
            Assert.Equal(2f, opened.whiteboardController.transform.localScale.x);
            Login.SignInTests.Press(opened.whiteboardController, "scaleBoardBtn");
            Assert.Equal(1f, opened.whiteboardController.transform.localScale.x);
            Login.SignInTests.Press(opened.whiteboardController, "scaleBoardBtn");
            Assert.Equal(2f, opened.whiteboardController.transform.localScale.x);
            // The status bar view is searched including inactive children, and its publish button
            // is pressed directly through InteractButton rather than with the pointer.
            Transform publish = opened.whiteboardController.GetComponentInChildren<VRMeeting.PDS.UI.PDSStatusBarBaseView>(true).transform.Find("publishBtn");
            publish.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // Straight after the press the button is still shown: it hides only once IsPublished
            // turns true, which the wait allows up to 300 for.
            Assert.True(publish.gameObject.activeSelf);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.IsPublished, 300));
            Assert.False(publish.gameObject.activeSelf);
        }

        [Fact]
        public void AnnsBoardClosesWhenTheWebServiceRefusesItsSnapshot()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-gone-token");
            // Her board is removed at the web service (from another device) while its window is open.
            using (var http = new System.Net.Http.HttpClient())
            {
                // The board is removed with a synchronous HttpClient.Send: a POST to the service's
                // whiteboard path with the board id as JSON and, in the AuthKey header, the same
                // token OpenNewBoard gave the app, so the app's later snapshot upload finds no
                // board.
                var remove = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, VRMeeting.Start.MeetingServices.Server.BaseUrl + "whiteboard/removewhiteboarddatabyid")
                {
                    Content = new System.Net.Http.StringContent("{\"whiteboardId\":" + opened.boardId + "}")
                };
                remove.Headers.Add("AuthKey", "ann-gone-token");
                http.Send(remove);
            }
            Login.SignInTests.Press(opened.whiteboardController, "StatusBar/closeBtn");
            // The snapshot upload is refused; the window closes all the same.
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController == null, 300));
        }

        [Fact]
        public void ClearingAnnsBoardFromTheWindowsDialogTakesItsLinesAwayAtTheWebServiceAndForBob()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-clear-token");
            DrawALine(opened);
            // Clearing is tried only on a line the web service has given an id, so both the board
            // and the service hold it.
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines()[0].assignedId != WhiteboardLine.InvalidId, 600));
            WhiteboardLine line = opened.whiteboardController.GetAllLines()[0];

            // The window's clear button opens its dialog (hidden until then); cancelled, the dialog goes, the line stays.
            GameObject dialog = opened.whiteboardController.transform.Find("ClearCanvasDialog").gameObject;
            Assert.False(dialog.activeSelf);
            Login.SignInTests.Press(opened.whiteboardController, "CanvasButtons/clearCanvasBtn");
            Assert.True(dialog.activeSelf);
            Login.SignInTests.Press(opened.whiteboardController, "ClearCanvasDialog/cancelBtn");
            Assert.False(dialog.activeSelf);
            Assert.Single(opened.whiteboardController.GetAllLines());
            // Confirmed in its dialog: the lines go at the web service, then on the board.
            room.Record<WhiteboardClearCanvasEvent>();
            Login.SignInTests.Press(opened.whiteboardController, "CanvasButtons/clearCanvasBtn");
            Login.SignInTests.Press(opened.whiteboardController, "ClearCanvasDialog/confirmBtn");
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines().Count == 0, 600));
            // Nothing of the line is left drawn.
            Assert.Null(line.lineRenderer);
            // Its end (message 1132) reaches Bob's client as well as hers: each clears the board in its program.
            Assert.True(UnityHost.RunUntil(() => room.Events.Count(e => e is WhiteboardClearCanvasEvent c && !c.isStart && c.isSucc) == 2, 100));
        }

        [Fact]
        public void WithAlwaysAskWhenClearingTurnedOffOnTheGeneralSettingsPageAnnsClearButtonClearsHerBoardWithoutItsDialog()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-clear-unasked-token");
            DrawALine(opened);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines()[0].assignedId != WhiteboardLine.InvalidId, 600));
            // The settings menu is opened by code, its always-ask button pressed once, which turns
            // the prompt off from the state in which the earlier test saw the dialog, and the menu
            // closed before the clear press.
            PDSSettingsMenuHelper.OpenSettingsMenu(PDSSettingsMenuHelper.SettingsPage.General, LaunchSettingsMenuMethod.Manually);
            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSGeneralSettingsMenuController>(), "alwaysAskWhenClearWhiteboardCanvasButtonPressed");
            PDSSettingsMenuHelper.CloseSettingsMenu();

            Login.SignInTests.Press(opened.whiteboardController, "CanvasButtons/clearCanvasBtn");
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines().Count == 0, 600));
        }

        [Fact]
        public void TheWindowsOptionButtonOpensThePenMenuWhoseEraserTakesAnnsLineAwayAlsoForBob()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-eraser-token");
            DrawALine(opened);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines()[0].assignedId != WhiteboardLine.InvalidId, 600));

            // The window's option button opens the pen's menu; its eraser button, then the pen touches the line.
            opened.whiteboardController.transform.Find("optionMenuOffBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            PDSWhiteboardOptionMenuController menu = UnityEngine.Object.FindObjectOfType<PDSWhiteboardOptionMenuController>();
            room.Record<WhiteboardSyncDeleteLineEvent>();
            menu.transform.Find("eraserBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // With the eraser chosen, the same stroke that drew the line passes over it and
            // deletes it; the delete sync event must name this board.
            DrawALine(opened);
            Assert.Equal(opened.boardId, room.WaitFor<WhiteboardSyncDeleteLineEvent>().boardId);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines().Count == 0, 600));

            // The option button (shown on) again closes the menu.
            opened.whiteboardController.transform.Find("optionMenuOnBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // The menu object is hidden, not destroyed, so the kept reference still answers
            // activeSelf.
            Assert.False(menu.gameObject.activeSelf);
        }

        [Fact]
        public void ALineAnnErasesBeforeTheWebServiceKeptItIsTakenAwayThereToo()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-quick-eraser-token");
            // The first line is drawn 0.2 above the board's middle and the second at the middle,
            // so the erasing stroke at the middle crosses only the second.
            DrawALine(opened, 0.2f);
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController.GetAllLines()[0].assignedId != WhiteboardLine.InvalidId, 600));
            // A second line, erased at once: the board sends its lines every 3 s, so it is not kept yet.
            DrawALine(opened);
            // Index 1 is the second line, which has no id yet, so the erase comes before the
            // service keeps it.
            Assert.Equal(WhiteboardLine.InvalidId, opened.whiteboardController.GetAllLines()[1].assignedId);
            Login.SignInTests.Press(opened.whiteboardController, "optionMenuOffBtn");
            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSWhiteboardOptionMenuController>(), "eraserBtn");
            DrawALine(opened);
            Assert.Single(opened.whiteboardController.GetAllLines());

            // Once the web service has kept it, the board deletes it there: whoever opens the board gets the first line only.
            float until = Time.time + 7f;
            UnityHost.RunUntil(() => Time.time > until, 100000);
            using (var http = new System.Net.Http.HttpClient())
            {
                var get = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, VRMeeting.Start.MeetingServices.Server.BaseUrl + "whiteboard/getwhiteboarddatabyid")
                {
                    Content = new System.Net.Http.StringContent("{\"whiteboardId\":" + opened.boardId + "}")
                };
                get.Headers.Add("AuthKey", "ann-quick-eraser-token");
                string kept = http.Send(get).Content.ReadAsStringAsync().Result;
                // The service's reply is parsed with System.Text.Json; data.lineData must hold
                // exactly one entry, the first line.
                Assert.Single(System.Text.Json.Nodes.JsonNode.Parse(kept)["data"]["lineData"].AsArray());
            }
        }

        [Fact]
        public void ALineAnnDrawsJustBeforeClosingHerBoardIsOnItWhenSheOpensItAgain()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-quick-close-token");
            DrawALine(opened);
            // Closed before the board's 3-second upload gave the line its id: the web service keeps it all the same.
            Login.SignInTests.Press(opened.whiteboardController, "StatusBar/closeBtn");
            Assert.True(UnityHost.RunUntil(() => opened.whiteboardController == null, 600));
            float until = Time.time + 7f;
            // The same 7 s game-time wait gives the web service time to keep the line before the
            // board is opened again.
            UnityHost.RunUntil(() => Time.time > until, 100000);

            room.Record<WhiteboardWindowOpenEvent>();
            // The board is reopened by raising the window event directly with its id rather than
            // through the panel; the new window's open event is what is awaited.
            EventBus.TriggerEvent(new PDSCreateWhiteboardWindowEvent(Hand.RIGHT, null, new WhiteboardDataPackage(1, opened.boardId, 2f)));
            WhiteboardWindowOpenEvent reopened = room.WaitFor<WhiteboardWindowOpenEvent>();
            Assert.True(UnityHost.RunUntil(() => reopened.whiteboardController.GetAllLines().Count == 1, 300));
        }

        [Fact]
        public void WhenTheHostLocksAnnsTeleportHerBoardLeavesPenModeAndHerStrokeDrawsNothing()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-lock-token");
            // As VRMeetingOnlineRoomState does when the room is entered.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
            room.Record<HostControlBeRequestedToLockTeleportEvent>();

            // Bob, the host, locks Ann's teleport (her client gets his message within the send).
            room.Bob.SendHostControlLockTeleportSingleUserMessage("ann", true);
            Assert.True(room.WaitFor<HostControlBeRequestedToLockTeleportEvent>().isLock);
            // A full stroke after the lock must leave the line list empty.
            DrawALine(opened);
            Assert.Empty(opened.whiteboardController.GetAllLines());
        }

        [Fact]
        public void TheColourAnnPicksInThePenMenuIsTheColourOfHerNextLineAlsoForBob()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-colour-token");
            // The window's option button opens the pen's menu; its red button.
            Login.SignInTests.Press(opened.whiteboardController, "optionMenuOffBtn");
            Login.SignInTests.Press(UnityEngine.Object.FindObjectOfType<PDSWhiteboardOptionMenuController>(), "redBtn");
            room.Record<WhiteboardSyncLineDataEvent>();
            DrawALine(opened);

            // The local line and the synced payload, read back through WhiteboardDrawLinesHelper,
            // must both carry red, so the colour travels in the sent data.
            Assert.Equal(Color.red, opened.whiteboardController.GetAllLines()[0].color);
            string sent = room.WaitFor<WhiteboardSyncLineDataEvent>().lineData;
            WhiteboardDrawLinesHelper lines = UnityEngine.Object.FindObjectOfType<WhiteboardDrawLinesHelper>();
            Assert.Equal(Color.red, lines.DeserializeLine(sent).SerializedLine().color);
        }

        /// <summary>The window's save button keeps the board's image among Ann's pictures and shows it saved; the save
        /// event it raises is for the note side, which nothing in the tree listens to.</summary>
        [Fact]
        public void TheWindowsSaveButtonKeepsAnnsBoardAsAPictureAndShowsItSaved()
        {
            WhiteboardWindowOpenEvent opened = OpenNewBoard("ann-save-token");
            var view = opened.whiteboardController.GetComponent<PDSContentWindowWhiteboardView>();
            // savedMsg and saveFailedMsg are private fields of the view itself, read by reflection
            // to see which message the save shows.
            GameObject savedMsg = (GameObject)typeof(PDSContentWindowWhiteboardView).GetField("savedMsg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            GameObject saveFailedMsg = (GameObject)typeof(PDSContentWindowWhiteboardView).GetField("saveFailedMsg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            // The new board shows neither message.
            Assert.False(savedMsg.activeSelf || saveFailedMsg.activeSelf);
            DrawALine(opened);
            room.Record<WhiteboardSnapshotSaveEvent>();
            Login.SignInTests.Press(opened.whiteboardController, "CanvasButtons/saveBtn");
            WhiteboardSnapshotSaveEvent saved = room.WaitFor<WhiteboardSnapshotSaveEvent>();
            // The save event's uid is the board id, and its fileName is relative to the Whiteboard
            // folder under Application.persistentDataPath.
            Assert.Equal(opened.boardId, saved.uid);
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Whiteboard", saved.fileName)));
            Assert.True(savedMsg.activeSelf);
            Assert.False(saveFailedMsg.activeSelf);
        }

        /// <summary>Ann's pen goes from her first board to her second with the second's pen button; closing the first then
        /// leaves the pen on the second, which she draws on.</summary>
        [Fact]
        public void ClosingTheBoardThePenLeftKeepsThePenOnTheOther()
        {
            WhiteboardWindowOpenEvent first = OpenNewBoard("ann-two-boards-token");
            // Emptying the recorded events drops the first board's open event, so the wait below
            // returns the second board's.
            room.Events.Clear();
            EventBus.TriggerEvent(new WhiteboardCreateEvent(null, 1));
            WhiteboardWindowOpenEvent second = room.WaitFor<WhiteboardWindowOpenEvent>();
            // The second window is shifted 3 units along world right, away from where the first
            // one sits.
            second.whiteboardController.transform.position += Vector3.right * 3f;
            PressThePenButton(second);
            Login.SignInTests.Press(first.whiteboardController, "StatusBar/closeBtn");
            Assert.True(UnityHost.RunUntil(() => first.whiteboardController == null, 600));
            DrawALine(second);
            Assert.Single(second.whiteboardController.GetAllLines());
        }

        // As VRMeetingOnlineRoomState does when the room is entered, then the whiteboard dashboard's create button.
        private WhiteboardWindowOpenEvent OpenNewBoard(string token)
        {
            // Each test passes its own token; the tests that call the web service directly send
            // that same value as AuthKey.
            CollabRoom.SignIn("ann");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = token;
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.pdsStackUiDevicePrefab);
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.whiteboardDevicePrefab);
            room.Record<WhiteboardWindowOpenEvent>();
            // Recording is set up just before the create event, so the open event for this board
            // is what WaitFor returns.
            EventBus.TriggerEvent(new WhiteboardCreateEvent(null, 1));
            WhiteboardWindowOpenEvent opened = room.WaitFor<WhiteboardWindowOpenEvent>();
            PressThePenButton(opened);
            return opened;
        }

        // The right controller's pointer on the window's pen button, its trigger pulled: the button shows the pen on.
        private static void PressThePenButton(WhiteboardWindowOpenEvent opened)
        {
            // penToolOffBtn is the pen button as shown while the pen is off; the asserts at the
            // end check that it was swapped for penToolOnBtn.
            Transform pen = opened.whiteboardController.transform.Find("penToolOffBtn");
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            IInputManager.DisableInput(false);
            // The hand is turned to face along the button's forward, then moved by the gap between
            // its laser pointer and a point one unit behind the button, so the pointer, a child of
            // the hand, ends there aiming straight at the button.
            hand.rotation = Quaternion.LookRotation(pen.forward);
            hand.position += pen.position - pen.forward - hand.GetComponentInChildren<ILaserPointer>().transform.position;
            UnityHost.Run(2);
            // The button is held for two runs and released for two, so the press and the release
            // are each handled before the asserts.
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            Input.SetMouseButton(0, false);
            UnityHost.Run(2);
            Assert.True(opened.whiteboardController.transform.Find("penToolOnBtn").gameObject.activeSelf);
            Assert.False(pen.gameObject.activeSelf);
        }

        // The right controller's pen put on the board (above its middle by the given height), slid across it and lifted off.
        private static void DrawALine(WhiteboardWindowOpenEvent opened, float above = 0f)
        {
            Transform board = opened.whiteboardController.BoardObj.transform;
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            // The hand starts 0.3 behind the board plane, against board.forward, and two runs pass
            // there so the pen is off the board first.
            hand.position = board.position + board.up * above - board.forward * 0.3f;
            UnityHost.Run(2);
            hand.position = board.position + board.up * above;
            // Ten steps of 0.02 along board.right slide the pen 0.2 across the board on its plane,
            // one run per step, for example from the middle to 0.2 right of it.
            for (int i = 0; i < 10; ++i)
            {
                UnityHost.Run(1);
                hand.position += board.right * 0.02f;
            }
            // Pulling the hand 0.3 back off the plane lifts the pen and ends the stroke.
            hand.position -= board.forward * 0.3f;
            UnityHost.Run(2);
        }
    }
}
