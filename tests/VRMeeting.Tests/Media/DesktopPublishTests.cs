/*
 * Checks how a published monitor window is sent and received. In the first test the publish press
 * leads to a recorded event, whose guid must match the window's published data, and the window's
 * capture uses that guid as its channel. A receiver set up on the same channel must then get a
 * texture. In the second test a window published by the other player is opened locally; once its
 * receiver has joined the channel, a frame sent on it must show up in the window's image.
 */
using CommonComponent;
using UnityEngine;
using uWindowCapture;
using VRMeeting.Data;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann publishes the window of her PC's monitor with its status bar's publish button: Bob is told of the window,
    /// the window's published data is a desktop (its monitor's size, sent as a video stream) and the window's
    /// image sender joins the stream channel named after the window. Bob publishes his: Ann's program opens the window,
    /// whose image shows the frames his stream sender sends.
    /// </summary>
    public class DesktopPublishTests
    {
        [Fact]
        public void PublishingTheMonitorWindowSendsItsImageToTheOthers()
        {
            using (var room = new WindowsRoom())
            {
                var window = VirtualDesktopWindowTests.OpenMonitorWindow();
                // Recording starts after the window is opened, so only the publish event of the
                // press is waited for.
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();

                Login.SignInTests.Press(window.StatusBar.StatusBarView, "publishBtn");
                var published = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.senderPlayerId == "ann");
                Assert.True(window.IsPublished);
                Assert.Equal(window.MyPublishedContentWindowData.guid, published.guid);
                Assert.Equal("virtualdesktop", window.MyPublishedContentWindowData.contentType);
                // The window's generic data is JSON of the desktop package; it is parsed back to
                // check its fields.
                var data = JsonUtility.FromJson<VirtualDesktopDataPackage>(window.MyPublishedContentWindowData.genericData);
                Assert.True(data.useAgora);
                // The sent width is the width of the monitor's render texture, monitor 0.
                Assert.Equal(PDSVirtualDesktopManager.instance.GetMonitorRenderTexture(0).width, data.textureWidth);
                var capture = window.GetComponentInChildren<SyncImage.SyncImageCapture>(true);
                // The channel name equals the published guid, which lets a receiver join without
                // any other data.
                Assert.Equal(published.guid, capture.room);
                var sender = capture.GetComponent<SyncImage.AgoraEncodeSender>();
                Assert.True(UnityHost.RunUntil(() => sender.IsReady(), 300));
                // Bob's window's receiver, joined as his program joins it, shows the frames of her monitor.
                var bobView = new GameObject("BobView");
                bobView.AddComponent<SyncImage.AgoraDecodeReceiver>().Setup(published.guid, published.guid, bobView);
                // `?.` is needed because the video surface is added by the receiver later, not at
                // once.
                Assert.True(UnityHost.RunUntil(() => bobView.GetComponent<agora_gaming_rtc.VideoSurface>()?.Texture != null, 300));
                DesktopStandIn.Desktops.Clear();
            }
        }

        [Fact]
        public void AnOthersPublishedMonitorShowsTheFramesOfHisStream()
        {
            using (var room = new WindowsRoom())
            {
                // The guid returned is the one the window and its stream channel go by.
                string guid = room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    ownerName = "Bob", contentType = "virtualdesktop",
                    genericData = JsonUtility.ToJson(new VirtualDesktopDataPackage(4, 2, 0, false, true)),
                });
                PDSContentWindowVirtualDesktopMenuController window = null;
                Assert.True(UnityHost.RunUntil(() => (window = Object.FindObjectOfType<PDSContentWindowVirtualDesktopMenuController>()) != null, 600));
                // The frame is sent only after the receiver has joined, so it is not lost.
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("AgoraDecodeReceiver onJoinChannelSuccess")), 300));

                WebPageShareTests.SendBobsFrame(guid, guid);
                // The frame sent has a width of 4; a texture of that width means it arrived.
                Assert.True(UnityHost.RunUntil(() => window.rawImage.texture?.width == 4, 300));
                // The cast to Color32 turns the 0 to 1 colour into 0 to 255, so the red channel
                // can be compared to the whole number sent.
                Assert.Equal(200, ((Color32)((Texture2D)window.rawImage.texture).GetPixel(0, 0)).r);
            }
        }
    }
}
