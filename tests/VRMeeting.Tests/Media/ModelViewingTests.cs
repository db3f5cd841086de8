/*
 * Starts the program for each test with a model viewing device and a loopback server that serves
 * the file field. Share raises the multiplayer play event, so the device downloads and loads the
 * model from that server. HEAD requests can report a made-up size through headLength, so the phone
 * size rules run without a large body. Obj builds grids of any polygon count for the polygon
 * rules. Dispose restores the platform, stops the server, and lets the device leave as a room exit
 * would.
 */
using System;
using System.Net;
using System.Text;
using System.Threading;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.UI;
using VRMeeting.Gizmo3D;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.Tests.Start;
using VRMeeting.Users;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// The started program's model viewing device (instantiated from its device prefab, as the online room state does)
    /// gets a shared model from the room, downloads the file from a loopback server and loads it with TriLib.
    /// </summary>
    public class ModelViewingTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own program run, server
        /// and field values.
        /// </summary>
        private readonly AppRun app = new AppRun(new string[0]);
        private readonly HttpListener server = new HttpListener();
        private readonly string url;
        /// <summary>
        /// This holds the bytes every request is answered with. Each test sets it before Share,
        /// since the server reads it on each request.
        /// </summary>
        private byte[] file;
        /// <summary>
        /// At 0, HEAD reports the real file length. A positive value is the size HEAD reports
        /// instead, while GET still sends file.
        /// </summary>
        private long headLength;

        public ModelViewingTests()
        {
            int port = MeetingWebService.MeetingWebServer.FreePort();
            url = "http://127.0.0.1:" + port + "/models/";
            server.Prefixes.Add(url);
            server.Start();
            new Thread(() =>
            {
                // The try sits inside the loop, so one failed request does not stop serving. After
                // Stop, IsListening turns false and the loop ends.
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext c = server.GetContext();
                        // HEAD reports headLength only when it is set. GET always reports and
                        // sends the real file.
                        c.Response.ContentLength64 = c.Request.HttpMethod == "HEAD" && headLength > 0 ? headLength : file.Length;
                        if (c.Request.HttpMethod != "HEAD") c.Response.OutputStream.Write(file, 0, file.Length);
                        c.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            // Ann is added as the signed-in user before the device is created.
            VRMeetingDataManager.instance.UsersData.AddUser("ann", "Ann", UserStatus.Available, UserRelationship.Myself);
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.modelViewingDevicePrefab);
        }

        public void Dispose()
        {
            // Tests that switch to Android are put back on the Windows player, so the next test
            // starts on the default platform.
            UnityHost.Platform = RuntimePlatform.WindowsPlayer;
            server.Stop();
            // The device goes as leaving a room takes it, reading the room's data (without it, it throws and its
            // listeners outlive it into the next test's room).
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(new FileRoomData { area = "us01", token = "" });
            RoomModel.LeaveDevice();
            app.Dispose();
        }

        private static byte[] Obj(int quads)
        {
            var obj = new StringBuilder("o Grid\n");
            // The loop writes quads + 1 columns of two vertices each, at heights 0 and 1.
            for (int i = 0; i <= quads; i++) obj.Append("v " + i + " 0 0\nv " + i + " 1 0\n");
            // Face i joins 1-based vertices 2i+1, 2i+3, 2i+4 and 2i+2. For quads = 3 that gives 8
            // vertices and faces "1 3 4 2", "3 5 6 4" and "5 7 8 6".
            for (int i = 0; i < quads; i++) obj.Append("f " + (2 * i + 1) + " " + (2 * i + 3) + " " + (2 * i + 4) + " " + (2 * i + 2) + "\n");
            return Encoding.ASCII.GetBytes(obj.ToString());
        }

        private void Share(string fileId, long id)
        {
            // Ann is the sender, and the download URL is the server prefix plus the file id. The
            // empty string sits in the co-owner position, which the co-owner test fills with
            // "bob". The id is the model's id.
            EventBus.TriggerEvent(new VRMeetingMultiplayerPlay3DModelEvent("ann", fileId, "models", fileId, true, false,
                new Vector3(0, 1, 2), Quaternion.identity, Vector3.one, null, null, url + fileId, "", false, id));
        }

        // Clicking a gizmo handle of a shared model opens its context menu: scale 2x, auto-rotate, snap to the grid, then reset.
        [Fact]
        public void TheModelsContextMenuScalesAutoRotatesSnapsAndResetsIt()
        {
            file = Obj(3);
            Share("grid.obj", 43);
            Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600));
            ModelControl control = ModelControl.modelControls[0];
            // The starting ratio is kept so the reset can be checked against it.
            float scale = control.CurrentRatio;

            // Ann points her right controller at the model: its gizmo shows.
            IInputManager.DisableInput(false);
            // The hand is placed one metre before the model on -z, facing +z, so the pointer
            // hovers it and the gizmo shows.
            VRSystem.instance.RightControllerManager.ControllerObj.transform.SetPositionAndRotation(control.transform.position - Vector3.forward, Quaternion.identity);
            UnityHost.Run(3);
            Assert.True(control.GizmoObject.activeSelf);
            // The click is raised directly on the gizmo's context-menu component, found even if
            // inactive, with no pointer data.
            control.gizmoManager.GetComponentInChildren<ModelContextMenuAvailable>(true).OnPointerClick(null);
            UnityHost.Run(2);
            var menu = UnityEngine.Object.FindObjectOfType<VRMeeting.Menu.ContextMenu.ModelContextMenuView>();
            menu.Scale_2_Btn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // Scale 2x sets the ratio to 2, compared to three decimals.
            Assert.Equal(2f, control.CurrentRatio, 3);
            menu.AutoRotateBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            Assert.True(control.IsAutoRotating);
            // It turns once Ann's hands leave it (its gizmo hides).
            VRSystem.instance.RightControllerManager.ControllerObj.transform.SetPositionAndRotation(new Vector3(0, 1, -10), Quaternion.Euler(0, 180, 0));
            VRSystem.instance.LeftControllerManager.ControllerObj.transform.SetPositionAndRotation(new Vector3(0, 1, -10), Quaternion.Euler(0, 180, 0));
            UnityHost.Run(2);
            Quaternion before = control.transform.rotation;
            UnityHost.Run(10);
            // Over ten more runs, the model must turn by more than one degree.
            Assert.True(Quaternion.Angle(before, control.transform.rotation) > 1f);
            menu.SnapGridBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            Assert.True(control.gizmoManager.isSpanToGrid);
            menu.ResetBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
            // Reset brings the ratio back to the value read after loading.
            Assert.Equal(scale, control.CurrentRatio, 3);
        }

        [Fact]
        public void OnAPhoneAModelPastThePolygonLimitIsRefused()
        {
            // The Android platform makes the device apply the phone's model limits.
            UnityHost.Platform = RuntimePlatform.Android;
            // In the room, as VRMeetingRoomConnectionState starts it: the room's errors are shown as dialogs.
            VRMeeting.VRMeetingErrorHandlingManager.instance.StartInRoomErrorHandling();
            string error = null;
            // The listener is registered before sharing, so the first error raised is caught.
            EventBus.StartListeningEvent<FileRequestErrorEvent>(e => error = e.msg);
            // 100000 quads make 200002 vertices and 100000 faces, which this test expects to
            // exceed the phone's polygon limit.
            file = Obj(100000);
            Share("big.obj", 42);

            Assert.True(UnityHost.RunUntil(() => error != null, 600));
            // The event carries the localisation key, and the dialog shows that key's text.
            Assert.Equal("STRING_TooManyPolygons", error);
            // A refused model leaves no model control behind.
            Assert.Empty(ModelControl.modelControls);
            // Ann is told why.
            Assert.True(UnityHost.RunUntil(() => app.OpenDialog != null, 60), "no dialog");
            Assert.Equal(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_TooManyPolygons"), app.OpenDialog.transform.Find("messageText").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        // The file's size is asked first (a HEAD request); past the size limit the phone refuses it without downloading it.
        [Fact]
        public void OnAPhoneAModelFilePastTheSizeLimitIsRefused()
        {
            UnityHost.Platform = RuntimePlatform.Android;
            string error = null;
            EventBus.StartListeningEvent<FileRequestErrorEvent>(e => error = e.msg);
            file = Obj(3);
            // HEAD reports 300 × 1,048,576 = 314,572,800 bytes while the real body is the small
            // grid. The refusal can therefore only come from the HEAD size.
            headLength = 300L * 1048576;
            Share("huge.obj", 43);

            Assert.True(UnityHost.RunUntil(() => error != null, 600));
            Assert.Equal("STRING_MemoryLimit", error);
            // Extra runs show that no model turns up after the refusal.
            UnityHost.Run(10);
            Assert.Empty(ModelControl.modelControls);
        }

        // Past the file-size warning (not yet the limit) the phone asks before downloading; once Ann confirms, it loads.
        [Fact]
        public void OnAPhoneAModelFilePastTheSizeWarningIsDownloadedOnceConfirmed()
        {
            UnityHost.Platform = RuntimePlatform.Android;
            file = Obj(3);
            // HEAD reports 104,857,600 bytes, which this test expects to be past the warning but
            // under the limit.
            headLength = 100L * 1048576;
            Share("large.obj", 45);

            CommonConfirmMessageMenuController dialog = null;
            Assert.True(UnityHost.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<CommonConfirmMessageMenuController>()) != null, 600));
            // The warning names the file on its first line.
            Assert.Contains(dialog.GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text.StartsWith("large.obj\n"));
            UnityHost.Run(10);
            // Nothing loads while the question waits.
            Assert.Empty(ModelControl.modelControls);
            // Confirming starts the download, and the model then loads.
            Login.SignInTests.Press(dialog, "confirmButton");
            Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600));
        }

        // Bob, a co-owner of a model the phone still asks about downloading, leaves the room: the device lets him go.
        [Fact]
        public void ACoOwnerLeavesWhileTheModelWaitsToDownload()
        {
            UnityHost.Platform = RuntimePlatform.Android;
            file = Obj(3);
            headLength = 100L * 1048576;
            // This is the same play event as Share, but with "bob" in the co-owner position. The
            // model waits behind the size question with Bob already a co-owner.
            EventBus.TriggerEvent(new VRMeetingMultiplayerPlay3DModelEvent("ann", "large.obj", "models", "large.obj", true, false,
                new Vector3(0, 1, 2), Quaternion.identity, Vector3.one, null, null, url + "large.obj", "bob", false, 46));
            CommonConfirmMessageMenuController dialog = null;
            Assert.True(UnityHost.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<CommonConfirmMessageMenuController>()) != null, 600));

            // Bob is added as a known user before his leave is reported.
            VRMeetingDataManager.instance.UsersData.AddUser("bob", "Bob", UserStatus.Available, UserRelationship.Unknown);
            // Bob leaves while the question is still open. The confirm below must still load the
            // model.
            VRMeetingMultiplayerManager.instance.OnOtherPlayerLeftRoom(new PlayerInfo { playerId = "bob" });
            Login.SignInTests.Press(dialog, "confirmButton");
            Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600));
        }

        // Past the polygon warning (not yet the limit) the phone asks first; the model loads once Ann confirms.
        [Fact]
        public void OnAPhoneAModelPastThePolygonWarningLoadsOnceConfirmed()
        {
            UnityHost.Platform = RuntimePlatform.Android;
            // 60000 quads make 120002 vertices and 60000 faces, which this test expects to be past
            // the warning but under the limit.
            file = Obj(60000);
            Share("dense.obj", 44);

            CommonConfirmMessageMenuController dialog = null;
            Assert.True(UnityHost.RunUntil(() => (dialog = UnityEngine.Object.FindObjectOfType<CommonConfirmMessageMenuController>()) != null, 600));
            // No model exists until Ann confirms.
            Assert.Empty(ModelControl.modelControls);
            Login.SignInTests.Press(dialog, "confirmButton");
            Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600));
        }
    }
}
