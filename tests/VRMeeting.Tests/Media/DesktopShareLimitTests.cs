/*
 * Checks the sharing time limit by running the app with fixed frame times in place of real time.
 * With one frame being a minute, it waits for the limit message and checks it came after half an
 * hour of publishing. Then with one-second frames it waits for the window to be unpublished and
 * for the message to hide ten seconds later. The frame time is put back in a finally block; the
 * message object is a private field read by reflection.
 */
using System.Reflection;
using CommonComponent;
using UnityEngine;
using uWindowCapture;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Tests.Windows;
using Xunit;
using Object = UnityEngine.Object;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// An XR Suite user publishes the window of her PC's monitor: her half hour of sharing in the room counts down while
    /// it is published; when it is used up the window is unpublished and its bar tells her so for ten seconds.
    /// </summary>
    public class DesktopShareLimitTests
    {
        [Fact]
        public void UsingUpTheSharingTimeUnpublishesTheMonitorWindowAndShowsTheLimitForTenSeconds()
        {
            using (var room = new WindowsRoom())
            {
                // Bob's client would hand Ann's own unpublish message to her program's window device here.
                room.Bob.DisconnectToServer(true);
                // The paid type is set before the window is opened and published.
                VRMeetingDataManager.instance.UsersData.Me.UserPaidType = ESyncPaidType.XR_Suite;
                var window = VirtualDesktopWindowTests.OpenMonitorWindow();
                // The message the bar shows when the time is used up.
                var limitMsg = (GameObject)typeof(PDSStatusBarForVirtualDesktopController).GetField("reachCastLimitedMsg", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.StatusBar);

                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                // Waits for a non-empty guid as well, since the published data is filled in after
                // the flag is set.
                Assert.True(UnityHost.RunUntil(() => window.IsPublished && window.MyPublishedContentWindowData?.guid?.Length > 0, 600));
                Assert.False(limitMsg.activeSelf);
                float frameTime = UnityHost.FrameTime;
                try
                {
                    // One-minute frames: the limit comes after half an hour of sharing.
                    UnityHost.RealTime = false;
                    UnityHost.FrameTime = 60f;
                    float published = Time.time;
                    // At 60 s a frame, 40 frames is 2400 s, room enough for the 1800 s limit.
                    Assert.True(UnityHost.RunUntil(() => limitMsg.activeSelf, 40));
                    // The range allows one frame late: up to 1860 s with 60 s frames, and 1799.9 s
                    // for float rounding.
                    Assert.InRange(Time.time - published, 1799.9f, 1860f);
                    UnityHost.FrameTime = 1f;
                    // One-second frames from here on, so the ten seconds can be measured within
                    // about a frame.
                    Assert.True(UnityHost.RunUntil(() => !window.IsPublished, 60));
                    float shown = Time.time;
                    Assert.True(UnityHost.RunUntil(() => !limitMsg.activeSelf, 20));
                    // Ten seconds, give or take one frame.
                    Assert.InRange(Time.time - shown, 9f, 11f);
                }
                finally
                {
                    UnityHost.FrameTime = frameTime;
                }
                // Clears the static monitor list for the tests that follow.
                DesktopStandIn.Desktops.Clear();
            }
        }
    }
}
