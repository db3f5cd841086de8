/*
 * Tests that telemetry reaches the Collector, covering app start and end, room entry and the app
 * root's start hit. Each test first notes how many records the Collector already holds and then
 * examines only the records that arrive after that count. It picks out the "bi" data points or the
 * "event" hits by Kind and asserts on their field maps. Accounts and the PhotonServerStandIn room
 * state are process-wide, so the tests reset or sign them out before or after running.
 */
using System.Linq;
using CommonComponent;
using TelemetryCollector;
using VRMeeting.BI;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class TelemetryTests
    {
        [Fact]
        public void AppLifecycleDataPointsReachTheCollector()
        {
            // Records from every earlier test stay in the Collector, so this count marks where
            // this run's records begin.
            int before = Collector.Received().Count;
            using (AppRun app = Multiplayer.ConnectionStateTests.StartSignedIn())
            {
                // An app end with no app start sent is not reported.
                VRMeetingBIManager.instance.SendAppEnd();
                // Reaching the lobby reports the app start, quitting the app its end.
                app.GoThrough(VRMeetingStateEnum.ServerConnectionState, VRMeetingStateEnum.LobbyIndoorState);
                UnityEngine.Application.Quit();
            }
            // The server's rooms outlive the app run; resetting here keeps them from reaching
            // later tests.
            Photon.Realtime.PhotonServerStandIn.Reset();

            // Only "bi" data points sent after the baseline are kept, and only their field maps
            // are compared.
            var points = Collector.Received().Skip(before).Where(r => r.Kind == "bi").Select(r => r.Fields).ToList();
            // Exactly two points, in this order: the early SendAppEnd added none, the lobby added
            // the start and Quit added the end.
            Assert.Equal(new[] { "App start", "App end" }, points.Select(p => p["ev"]));
            Assert.All(points, p => Assert.Equal("app_lifecycle", p["category"]));
            // The end carries the start's session id, so the two belong to one session.
            Assert.Equal(points[0]["session_id"], points[1]["session_id"]);
        }
   
        /// <summary>Ann signs in on a Vive (its controllers tracked in 6DoF) and enters a meeting room: the room entry is
        /// reported with her headset and its tracking.</summary>
        [Fact]
        public void EnteringAMeetingRoomReportsTheHeadsetAndItsTracking()
        {
            // Resets before the run as well, so rooms left by an earlier test cannot change the
            // path into the meeting room.
            Photon.Realtime.PhotonServerStandIn.Reset();
            SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann-1");
            try
            {
                using (var world = new Login.LoginWorld("Vive"))
                {
                    Login.SignInTests.SignIn(Login.SignInTests.WaitForLoginMenu(), "ann@example.com", "secret1");
                    // RunUntil allows up to 1800 frames for the sign-in to reach the calibration
                    // check.
                    Assert.True(UnityEngine.UnityHost.RunUntil(() => world.App.Reached(VRMeetingStateEnum.CheckCalibrationDataState), 1800));
                    // Taken after sign-in, so only records from joining the room are searched.
                    int before = Collector.Received().Count;
                    Viewer.SafeZoneTests.JoinTheMeetingRoom(world.App);
                    // First takes the earliest matching room-entry event and throws if there is
                    // none.
                    var entry = Collector.Received().Skip(before).First(r => r.Kind == "event" && r.Fields["ea"] == "Number of account enter the meeting room");
                    // The label joins the headset name and its tracking: "Vive" plus "_6Dof".
                    Assert.Equal("Vive_6Dof", entry.Fields["el"]);
                }
            }
            finally
            {
                // Runs even when an assertion fails, so the account and the rooms don't leak into
                // other tests.
                SocialManager.instance.AccountSignOut();
                Photon.Realtime.PhotonServerStandIn.Reset();
            }
        }

        [Fact]
        public void TheTelemetryManagerOnTheAppRootReportsTheAppStart()
        {
            int before = Collector.Received().Count;
            // The empty block is intended: construction boots the app and Dispose ends the run.
            using (new AppRun(new string[0]))
            {
            }

            // Single requires exactly one "event" hit during boot; a second or a missing one fails
            // the test.
            var hit = Collector.Received().Skip(before).Single(r => r.Kind == "event");
            Assert.Equal("App", hit.Fields["ec"]);
            Assert.Equal("App start", hit.Fields["el"]);
            Assert.Equal("VIVE Sync", hit.Fields["an"]);
            Assert.False(string.IsNullOrEmpty(hit.Fields["cid"]));
        }
    }
}
