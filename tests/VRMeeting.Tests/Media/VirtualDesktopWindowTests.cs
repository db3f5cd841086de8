using System.Linq;
using CommonComponent;
using UnityEngine;
using uWindowCapture;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// In the room, Ann opens a window of her PC's monitor (as the conference call panel does): the window shows the
    /// monitor the room's virtual desktop manager captures, in its shape.
    /// </summary>
    public class VirtualDesktopWindowTests
    {
        [Fact]
        public void MonitorWindowShowsTheCapturedMonitor()
        {
            using (var room = new WindowsRoom())
            {
                DesktopStandIn.AddMonitor(0, 0, 2000, 1000);
                UnityHost.Run(2);
                var package = new VirtualDesktopDataPackage(0, 0, 0);
                EventBus.TriggerEvent(new PDSCreateVirtualDesktopWindowEvent(Hand.RIGHT, null, package));
                UnityHost.Run(2);

                var window = Object.FindObjectOfType<PDSContentWindowVirtualDesktopMenuController>();
                Assert.Equal(0, window.MonitorId);
                Assert.Same(PDSVirtualDesktopManager.instance.GetSelfMonitorRenderTexture(0), window.rawImage.texture);
                Assert.NotNull(window.rawImage.texture);
                Assert.Equal(2f, window.aspectRatioFitter.aspectRatio);
                Assert.True(PDSVirtualDesktopManager.instance.IsPrivateWindowOpened(0));
                DesktopStandIn.Desktops.Clear();
            }
        }
    }
}
