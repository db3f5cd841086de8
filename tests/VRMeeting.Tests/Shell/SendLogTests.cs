using System.IO;
using System.Linq;
using System.Threading;
using CommonComponent;
using CommonComponent.LogManager;
using UnityEngine;
using VRMeeting.Events.Log;
using VRMeeting.Tests.Media;
using VRMeeting.Tests.Start;
using Xunit;
#if AVATAR_ROOM
using Photon.Realtime;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Tests.Viewer;
#endif

namespace VRMeeting.Tests.Shell
{
    public class SendLogTests
    {
        [Fact]
        public void SendLogHandsACopyOfTheLogToTheLogShipper()
        {
            using (new AppRun(new string[0]))
            {
                // LogShipper.exe beside the app's data folder; this one writes down the command line it is given.
                string shipper = Path.GetFullPath(Path.Combine(Application.dataPath, "..", "LogShipper.exe"));
                File.WriteAllText(shipper, "#!/bin/sh\nprintf '%s\\n' \"$@\" > \"$0.args\"\n");
                File.SetUnixFileMode(shipper, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);

                int ticket = LogManager.instance.UploadCurrentLog();

                string argsFile = shipper + ".args";
                Assert.True(SpinWait.SpinUntil(() => File.Exists(argsFile) && File.ReadAllLines(argsFile).Length == 5, 10000));
                string[] args = File.ReadAllLines(argsFile);
                Assert.Equal("Sync", args[0]);
                Assert.Equal("Sign in_" + ticket, args[1]);
                Assert.StartsWith("Anonymous_", args[3]);
                Assert.EndsWith("/Common", args[3]);
                Assert.Contains("[BootUpScreenMenuController]", File.ReadAllText(args[4]));
            }
        }

        [Fact]
        public void ALogTheServerTookLeavesTheLogFolderAndIsNotSentAgain()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            string before = System.Environment.GetEnvironmentVariable("VRMEETING_LOG_SERVER_URL");
            byte[] posted = null;
            using (var server = LoopbackServer.Start(url, path => new byte[0], body => posted = body))
            using (new AppRun(new string[0]))
            {
                System.Environment.SetEnvironmentVariable("VRMEETING_LOG_SERVER_URL", url);
                try
                {
                    LogUploadedStatusEvent status = null;
                    EventBus.StartListeningEvent<LogUploadedStatusEvent>(e => status = e);
                    LogManager.instance.UploadCurrentLog(true);
                    Assert.True(UnityHost.RunUntil(() => status != null, 600), "no upload status");
                    Assert.Equal(LogManager.UploadLogErrorCode.Success, status.errorCode);
                    // Only the running log stays: the next start finds no older log to send again.
                    Assert.Equal(new[] { "sync_unity_log.txt" }, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Logs")).Select(Path.GetFileName));
                    // The log's zip is encrypted (with the dest path's password), as LogShipper.exe's are.
                    int zip = System.Text.Encoding.Latin1.GetString(posted).IndexOf("PK\u0003\u0004", System.StringComparison.Ordinal);
                    Assert.True(zip >= 0 && (posted[zip + 6] & 1) == 1, "zip not encrypted");
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("VRMEETING_LOG_SERVER_URL", before);
                }
            }
        }

#if AVATAR_ROOM
        /// <summary>Job 1 (viewer): in the room the viewer's send-log page uploads the log to the log server under the
        /// room's name and tells the ticket; a log the server refuses shows the network error and no ticket.</summary>
        [Fact]
        public void ALogTheServerRefusesShowsTheNetworkErrorOnTheSendLogPageAndNoTicket()
        {
            PhotonServerStandIn.Reset();
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            string before = System.Environment.GetEnvironmentVariable("VRMEETING_LOG_SERVER_URL");
            bool accept = false;
            var answer = new ManualResetEventSlim(true);
            bool held = false;
            string uploaded = null;
            using (var server = LoopbackServer.Start(url, path => { uploaded = path; held = !answer.IsSet; answer.Wait(); return accept ? System.Text.Encoding.UTF8.GetBytes("Stored 1 file(s)") : null; }))
            using (var app = new AppRun(new[] { "--ViewerMode" }))
            {
                System.Environment.SetEnvironmentVariable("VRMEETING_LOG_SERVER_URL", url);
                try
                {
                    OnlineRoomCanvasTests.EnterTheRoomAsViewer(app);
                    OnlineRoomStateCanvasController canvas = null;
                    Assert.True(UnityHost.RunUntil(() => (canvas = Object.FindObjectOfType<OnlineRoomStateCanvasController>()) != null, 100), "no room canvas");
                    OnlineRoomCanvasTests.CloseActionTutorial(canvas);
                    OnlineRoomCanvasTests.OpenSendLogPage(canvas);
                    SendLogCanvasController page = canvas.GetComponentInChildren<SendLogCanvasController>();
                    Assert.True(page.gameObject.activeInHierarchy);
                    // Cancel takes her back to the room; she opens the page again.
                    page.transform.Find("UIRoot/beforeSendPanel/cancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.False(page.gameObject.activeInHierarchy);
                    OnlineRoomCanvasTests.OpenSendLogPage(canvas);
                    UnityEngine.UI.Text error = page.GetComponentsInChildren<UnityEngine.UI.Text>(true).Single(t => t.name == "errorMsgText");
                    Assert.False(error.gameObject.activeSelf);
                    LogUploadedStatusEvent status = null;
                    LogUploadedEvent sent = null;
                    EventBus.StartListeningEvent<LogUploadedStatusEvent>(e => status = e);
                    EventBus.StartListeningEvent<LogUploadedEvent>(e => sent = e);

                    page.transform.Find("UIRoot/beforeSendPanel/sendBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.True(UnityHost.RunUntil(() => status != null, 600), "no upload status");
                    Assert.Equal(LogManager.UploadLogErrorCode.NetworkError, status.errorCode);
                    Assert.True(error.gameObject.activeSelf);
                    Assert.Equal("Upload log error network error", error.text);
                    Assert.Null(sent);

                    // Sent again once the server takes it (a second later: the log's copy is named by the second): the page
                    // after sending shows no error.
                    accept = true;
                    Thread.Sleep(1000);
                    page.transform.Find("UIRoot/beforeSendPanel/sendBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.True(UnityHost.RunUntil(() => sent != null, 600), "not sent");
                    Assert.Equal("/upload", uploaded);
                    Assert.True(sent.ticketNumber > 0);
                    Assert.StartsWith("meeting", sent.roomId);
                    Assert.False(error.gameObject.activeInHierarchy);

                    // A send the server does not answer yet: the page while sending has a cancel, which stops the upload
                    // (the server's later answer gives it no ticket) and takes her back to the room.
                    answer.Reset();
                    status = null;
                    sent = null;
                    Thread.Sleep(1000);
                    // Done takes her back to the room; the icon opens the page again.
                    page.transform.Find("UIRoot/afterSentPanel/doneBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.False(page.gameObject.activeInHierarchy);
                    OnlineRoomCanvasTests.OpenSendLogPage(canvas);
                    page.transform.Find("UIRoot/beforeSendPanel/sendBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.True(page.transform.Find("UIRoot/sendingPanel").gameObject.activeSelf);
                    Assert.True(SpinWait.SpinUntil(() => held, 5000), "not sent");
                    page.transform.Find("UIRoot/sendingPanel/cancelBtn").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
                    Assert.False(page.gameObject.activeInHierarchy);
                    answer.Set();
                    Thread.Sleep(500);
                    UnityHost.Run(10);
                    Assert.Null(status);
                    Assert.Null(sent);
                }
                finally
                {
                    System.Environment.SetEnvironmentVariable("VRMEETING_LOG_SERVER_URL", before);
                    // (a send still held goes with the server)
                    server.Stop();
                    answer.Set();
                }
            }
            PhotonServerStandIn.Reset();
        }
#endif
    }
}
