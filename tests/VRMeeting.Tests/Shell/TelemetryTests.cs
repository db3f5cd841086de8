using System.Linq;
using TelemetryCollector;
using UnityEngine;
using VRMeeting.BI;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class TelemetryTests
    {
        [Fact]
        public void AppLifecycleDataPointsReachTheCollector()
        {
            UnityHost.Reset();
            new GameObject("[Telemetry]").AddComponent<VRMeetingBIManager>();
            int before = Collector.Received().Count;

            // An app end with no app start sent is not reported.
            VRMeetingBIManager.instance.SendAppEnd();
            VRMeetingBIManager.instance.SendAppStart();
            UnityHost.Step();
            VRMeetingBIManager.instance.SendAppEnd();

            var points = Collector.Received().Skip(before).Select(r => r.Fields).ToList();
            Assert.Equal(new[] { "App start", "App end" }, points.Select(p => p["ev"]));
            Assert.All(points, p => Assert.Equal("app_lifecycle", p["category"]));
            Assert.Equal(points[0]["session_id"], points[1]["session_id"]);
            UnityHost.Reset();
        }
    }
}
