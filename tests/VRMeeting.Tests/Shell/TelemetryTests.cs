using System.Linq;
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
            int before = Collector.Received().Count;
            using (AppRun app = Multiplayer.ConnectionStateTests.StartSignedIn())
            {
                // An app end with no app start sent is not reported.
                VRMeetingBIManager.instance.SendAppEnd();
                // Reaching the lobby reports the app start, quitting the app its end.
                app.GoThrough(VRMeetingStateEnum.ServerConnectionState, VRMeetingStateEnum.LobbyIndoorState);
                UnityEngine.Application.Quit();
            }
            Photon.Realtime.PhotonServerStandIn.Reset();

            var points = Collector.Received().Skip(before).Where(r => r.Kind == "bi").Select(r => r.Fields).ToList();
            Assert.Equal(new[] { "App start", "App end" }, points.Select(p => p["ev"]));
            Assert.All(points, p => Assert.Equal("app_lifecycle", p["category"]));
            Assert.Equal(points[0]["session_id"], points[1]["session_id"]);
        }
   
        [Fact]
        public void TheTelemetryManagerOnTheAppRootReportsTheAppStart()
        {
            int before = Collector.Received().Count;
            using (new AppRun(new string[0]))
            {
            }

            var hit = Collector.Received().Skip(before).Single(r => r.Kind == "event");
            Assert.Equal("App", hit.Fields["ec"]);
            Assert.Equal("App start", hit.Fields["el"]);
            Assert.Equal("VIVE Sync", hit.Fields["an"]);
            Assert.False(string.IsNullOrEmpty(hit.Fields["cid"]));
        }
    }
}
