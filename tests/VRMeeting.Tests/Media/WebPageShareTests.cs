/*
 * Covers a web page window shared with others. The first test publishes one's own page: it checks
 * the published data, the stream sender, a remote receiver of the stream and unpublishing. Another
 * sends a scale and a navigation close together. Others cover windows another user publishes,
 * either streamed or opened by url. WindowsRoom records chosen multiplayer event types and waits
 * for them, and BobPublishes makes the other user publish a window from given data. SendBobsFrame
 * starts a separate sender on a channel and pushes one small frame, which the tests look for on a
 * receiver's VideoSurface texture.
 */
using System.Linq;
using System.Text;
using CommonComponent;
using SelteRen;
using UnityEngine;
using VRMeeting.Data;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Sharing a web page window by video stream. Ann publishes a web page window with its status bar's publish button:
    /// Bob is told of the window, whose published data is a web page holding the page's url, and the page's image goes
    /// out on the video stream channel named after her user id (an id of a real account's length: the sender's log masks the channel name's middle).
    /// Bob publishes his: Ann's program opens the window, whose receiver shows the frames his stream sender sends.
    /// Her unpublish button takes her page back from the others.
    /// </summary>
    public class WebPageShareTests
    {
        [Fact]
        public void PublishingAPageSharesItsUrl()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            using (var server = LoopbackServer.Start(url, path => Encoding.UTF8.GetBytes("<html><head><title>Plan</title></head></html>")))
            using (var room = new WindowsRoom())
            {
                const string ann = "ann-7c1e9a4f";
                // The id is set before the window opens, so the published data and the publish
                // event carry it, and the wait below can filter on it.
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id = ann;
                WebView page = WebPageNavigationTests.OpenPage(url + "plan", out PDSContentWindowWebPageMenuController window);
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Plan", 600));
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();

                Login.SignInTests.Press(window.StatusBar.StatusBarView, "publishBtn");
                var published = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.senderPlayerId == ann);
                Assert.True(window.IsPublished);
                Assert.Equal(window.MyPublishedContentWindowData.guid, published.guid);
                Assert.Equal("webpage", window.MyPublishedContentWindowData.contentType);
                // genericData holds the page's data as JSON; its url must be the page that was
                // loaded.
                Assert.Equal(url + "plan", JsonUtility.FromJson<WebViewContentHandler.SerialWebPageData>(window.MyPublishedContentWindowData.genericData).url);
                var sender = window.GetComponentInChildren<SyncImage.AgoraEncodeSender>(true);
                // The stream sender may not be ready right after publishing, so its readiness is
                // polled.
                Assert.True(UnityHost.RunUntil(() => sender.IsReady(), 300));
                // Bob's window's receiver, joined as his program joins it, shows the frames of her page.
                var bobView = new GameObject("BobView");
                // The channel comes from the window field of extraData, the channel the page's own
                // sender uses. The receiver joins it with the published guid.
                string channel = JsonUtility.FromJson<PDSContentWindowWebPageExtraData>(window.MyPublishedContentWindowData.extraData).window;
                bobView.AddComponent<SyncImage.AgoraDecodeReceiver>().Setup(channel, published.guid, bobView);
                // The null-conditional covers the time before the receiver has added its
                // VideoSurface. The wait ends once that surface shows a texture.
                Assert.True(UnityHost.RunUntil(() => bobView.GetComponent<agora_gaming_rtc.VideoSurface>()?.Texture != null, 300));

                // Her unpublish button makes the page hers alone again: the others are told to drop it.
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                Login.SignInTests.Press(window.StatusBar.StatusBarView, "unPublishBtn");
                // With no filter, WaitFor takes the first recorded delete event; its guid must
                // match the window that was published.
                Assert.Equal(published.guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
                Assert.False(window.IsPublished);
            }
        }

        /// <summary>Ann scales her published page and searches another before the scale's answer: the others are told of
        /// both (each request's answer calls back its own sender).</summary>
        [Fact]
        public void AScaleAndASearchSentTogetherBothReachTheOthers()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            using (var server = LoopbackServer.Start(url, path => Encoding.UTF8.GetBytes("<html><head><title>Plan</title></head></html>")))
            using (var room = new WindowsRoom())
            {
                VRMeetingDataManager.instance.UsersData.Me.Profile.Id = "ann-7c1e9a4f";
                WebView page = WebPageNavigationTests.OpenPage(url + "plan", out PDSContentWindowWebPageMenuController window);
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Plan", 600));
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerScaleContentWindowEvent>();
                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                // The scale is sent only after the publish is recorded, so it concerns a window
                // the others already know.
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();

                // The scale menu is opened before its 2X button is pressed.
                window.StatusBar.transform.Find("openScaleMenuBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                window.StatusBar.transform.Find("scaleMenu/2XBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                // She searches another address: its search bar's text box opens the keyboard, she types it and presses enter.
                Login.SignInTests.Press(window.GetComponentInChildren<PDSContentWindowWabpageSearchController>(true), "SearchTextbox");
                // (The "/" key's name is no path to find it by.)
                VRMeeting.Menu.InteractionMenu.InteractButton[] keys = ManagerComponent<VRMeeting.Menu.MultiLanguageKeyboardManager>.Instance.Keyboard.transform.Find("engKeysPanel").GetComponentsInChildren<VRMeeting.Menu.InteractionMenu.InteractButton>(true);
                // The keys pressed are LowerCaseKey, then one "Key_" plus character for each
                // character of the address plus "budget", then EnterKey. For example, the
                // character "b" presses "Key_b". First throws if any key is missing.
                foreach (string key in (url + "budget").Select(c => "Key_" + c).Prepend("LowerCaseKey").Append("EnterKey")) keys.First(k => k.name == key).OnPressDown(Hand.RIGHT, null);
                // Both event types must be recorded. If the wait fails, the message lists every
                // recorded event type so the missing one can be seen.
                Assert.True(UnityHost.RunUntil(() => room.Events.OfType<VRMeetingMultiplayerScaleContentWindowEvent>().Any()
                    && room.Events.OfType<VRMeetingMultiplayerPublishNewContentWindowEvent>().Any(), 600), "told: " + string.Join(", ", room.Events.Select(e => e.GetType().Name)));
            }
        }

        [Fact]
        public void AnOthersSharedPageShowsTheFramesOfHisStream()
        {
            using (var room = new WindowsRoom())
            {
                const string channel = "bob-52e0d17c";
                // The guid of Bob's window is returned here and later serves as his sender's
                // token.
                string guid = room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    ownerName = "Bob", contentType = "webpage",
                    genericData = JsonUtility.ToJson(new WebViewContentHandler.SerialWebPageData { url = "http://127.0.0.1:1/plan" }),
                    extraData = JsonUtility.ToJson(new PDSContentWindowWebPageExtraData { window = channel, useAgora = true }),
                });
                PDSContentWindowWebPageMenuController window = null;
                Assert.True(UnityHost.RunUntil(() => (window = Object.FindObjectOfType<PDSContentWindowWebPageMenuController>()) != null, 600));
                // The frame is sent only after the receiver logs its channel join, so it is not
                // pushed before anyone listens.
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Exists(l => l.Contains("AgoraDecodeReceiver onJoinChannelSuccess")), 300));

                SendBobsFrame(channel, guid);
                // The receiver's surface on the window's image renderer.
                var surface = window.GetComponentInChildren<SyncImage.SyncImageRenderer>(true).syncCameraImageRenderer.GetComponent<agora_gaming_rtc.VideoSurface>();
                Assert.True(UnityHost.RunUntil(() => surface.Texture != null, 300));
                // The texture must be 4 by 2, the size of the frame pushed, and its pixel (0, 0)
                // must have red 200, the frame's first byte.
                Assert.Equal((4, 2), (surface.Texture.width, surface.Texture.height));
                Assert.Equal(200, ((Color32)surface.Texture.GetPixel(0, 0)).r);
                // A click on his streamed page focuses its window (its focus frame shows).
                window.IsFocus = false;
                Login.SignInTests.Press(window, "ImageRenderer");
                Assert.True(window.transform.Find("View/focusFrame").gameObject.activeSelf);
            }
        }

        /// <summary>Bob shares a YouTube video page: Ann's program opens its url in the window's own web view (a video
        /// page goes by url sync, the others following its play) and starts no stream receiver.</summary>
        [Fact]
        public void AnOthersSharedVideoPageOpensItsUrl()
        {
            using (var room = new WindowsRoom())
            {
                const string video = "https://www.youtube.com/watch?v=dQw4w9WgXcQ";
                room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    ownerName = "Bob", contentType = "webpage",
                    genericData = JsonUtility.ToJson(new WebViewContentHandler.SerialWebPageData { url = video }),
                    extraData = JsonUtility.ToJson(new PDSContentWindowWebPageExtraData { window = "bob-52e0d17c", isPlay = true }),
                });
                PDSContentWindowWebPageMenuController window = null;
                Assert.True(UnityHost.RunUntil(() => (window = Object.FindObjectOfType<PDSContentWindowWebPageMenuController>()) != null, 600));
                WebView page = null;
                Assert.True(UnityHost.RunUntil(() => (page = window.GetComponentInChildren<WebView>(true)) != null && page.CurrentSetUrl == video, 300));
                // The image renderer exists but was never started, so no stream receiver runs for
                // this window.
                Assert.False(window.GetComponentInChildren<SyncImage.SyncImageRenderer>(true).IsStarted());
            }
        }

        /// <summary>Ann, a co-owner of Bob's shared page, scales its window: the web service still keeps it as Bob's window.</summary>
        [Fact]
        public void ACoOwnersScaleLeavesThePageBobs()
        {
            using (var room = new WindowsRoom())
            {
                // Scale events are recorded before Bob publishes, so the scale sent from the
                // window opened for him is caught.
                room.Record<VRMeetingMultiplayerScaleContentWindowEvent>();
                room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    ownerName = "Bob", contentType = "webpage", coOwnerIds = "ann",
                    genericData = JsonUtility.ToJson(new WebViewContentHandler.SerialWebPageData { url = "http://127.0.0.1:1/plan" }),
                    extraData = JsonUtility.ToJson(new PDSContentWindowWebPageExtraData { window = "bob-52e0d17c", useAgora = true }),
                });
                PDSContentWindowWebPageMenuController window = null;
                Assert.True(UnityHost.RunUntil(() => (window = Object.FindObjectOfType<PDSContentWindowWebPageMenuController>()) != null, 600));

                window.StatusBar.transform.Find("openScaleMenuBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                window.StatusBar.transform.Find("scaleMenu/2XBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                room.WaitFor<VRMeetingMultiplayerScaleContentWindowEvent>();
                // Single requires the service to hold exactly one window. Its scaleX must be 2,
                // from the 2X button, while its owner id and name stay Bob's.
                PublishedContentWindowData kept = PublishTests.RoomWindows().Single();
                Assert.Equal((2f, "bob", "Bob"), (kept.scaleX, kept.ownerId, kept.ownerName));
            }
        }

        /// <summary>Bob's window's stream sender, as his capture starts it, sends a 4x2 frame (its first red 200) on the
        /// channel once it has joined.</summary>
        internal static void SendBobsFrame(string channel, string token)
        {
            var bobSender = new GameObject("BobStream").AddComponent<SyncImage.AgoraEncodeSender>();
            bobSender.Setup(channel, token);
            Assert.True(UnityHost.RunUntil(() => bobSender.IsReady(), 300));
            // A 4 by 2 frame at four bytes per pixel is 32 bytes. Only the first byte is set; all
            // others stay zero.
            var frame = new byte[4 * 2 * 4];
            frame[0] = 200;
            // The frame is pushed only after the sender reports ready, so it goes out on a joined
            // channel.
            bobSender.PushFrameDataVoid(frame, 4, 2);
        }
    }
}
