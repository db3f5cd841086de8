using System.Text;
using CommonComponent;
using SelteRen;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann publishes a web page window with its status bar's publish button: Bob is told of the window, whose
    /// published data is a web page holding the page's url.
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
                var info = new PDSContentWindowWebPageMenuController.WebPageOpenInfo(PDSContentWindowWebPageMenuController.UIMode.Normal,
                    new WebViewContentHandler.WebViewData(url + "plan"));
                PDSContentWindowWebPageMenuController window = null;
                EventBus.TriggerEvent(new PDSCreateWebPageWindowAtFixedPointEvent(Hand.RIGHT, info, Vector3.forward, Quaternion.identity, false, null, w => window = w));
                WebView page = window.GetComponent<PDSContentWindowWebPageActiveWebViewHandler>().GetActiveWebView();
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Plan", 600));
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();

                window.StatusBar.OnPublishBtnClick();
                var published = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.senderPlayerId == "ann");
                Assert.True(window.IsPublished);
                Assert.Equal(window.MyPublishedContentWindowData.guid, published.guid);
                Assert.Equal("webpage", window.MyPublishedContentWindowData.contentType);
                Assert.Equal(url + "plan", JsonUtility.FromJson<WebViewContentHandler.SerialWebPageData>(window.MyPublishedContentWindowData.genericData).url);
            }
        }
    }
}
