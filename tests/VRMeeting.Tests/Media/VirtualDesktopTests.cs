/*
 * Adds a monitor at x 1920, y 100, sized 2560 by 1440, and checks that the virtual desktop manager
 * reports it captured as index 0 and renders it 1280 wide, half its width. A left press at 100,
 * 200 in monitor coordinates must reach the desktop at 2020, 300, which is 1920 + 100 and 100 +
 * 200. UnityHost is reset before and after.
 */
using UnityEngine;
using uWindowCapture;
using Xunit;

namespace VRMeeting.Tests.Media
{
    public class VirtualDesktopTests
    {
        [Fact]
        public void SecondMonitorIsCapturedAndTheMouseIsDrivenInItsCoordinates()
        {
            UnityHost.Reset();
            var obj = new GameObject("VirtualDesktop");
            var textures = obj.AddComponent<CustomUwcWindowTextureManager>();
            var manager = obj.AddComponent<NORVATECVirtualDesktopManager>();
            RemoteDesktopTests.Wire(manager, "customUwcWindowTextureManager", textures);
            UnityHost.Run(1);
            int captured = -1;
            manager.ListenDesktopCapturedEvent(i => captured = i);

            DesktopStandIn.AddMonitor(1920, 100, 2560, 1440);

            Assert.Equal(0, captured);
            Assert.True(manager.isMonitorAvailable(0));
            Assert.Equal(1280, manager.GetMonitorRenderTexture(0).width);
            manager.SetMouseLeftDownByMonitorId(0, 100, 200);
            Assert.Equal("LeftDown 2020,300", DesktopStandIn.InputLog[DesktopStandIn.InputLog.Count - 1]);
            Assert.Equal(new Vector2(100, 200), manager.GetCursorPositionByMonitorId(0));
            UnityHost.Reset();
        }
    }
}
