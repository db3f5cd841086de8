using System;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using VRMeeting.Tests.Start;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// The web dialog of the help and legal pages, opened as the help menu opens it, loads its page from a loopback
    /// server through the web view; a page that fails to load is loaded again a second later.
    /// </summary>
    public class WebDialogTests : IDisposable
    {
        private readonly AppRun app = new AppRun(new string[0]);
        private readonly HttpListener server = new HttpListener();
        private readonly string url;
        private int requests;

        public WebDialogTests()
        {
            url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            server.Prefixes.Add(url);
            server.Start();
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext c = server.GetContext();
                        Interlocked.Increment(ref requests);
                        byte[] page = Encoding.UTF8.GetBytes("<html><head><title>VR Meeting Help</title></head><body>help</body></html>");
                        c.Response.StatusCode = c.Request.Url.AbsolutePath == "/help" ? 200 : 404;
                        c.Response.OutputStream.Write(page, 0, page.Length);
                        c.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            server.Stop();
            app.Dispose();
        }

        // As the help menu's OpenWebBrowser opens it from its web browse prefab.
        private static VRMeetingWebViewDialogController Open(string page)
        {
            GameObject prefab = UnityHost.NewPrefab("WebViewDialog");
            prefab.AddComponent<VRMeetingWebViewDialogController>();
            VRMeetingWebViewDialogController controller = UnityEngine.Object.Instantiate(prefab).GetComponent<VRMeetingWebViewDialogController>();
            controller.SetWebViewSize(new Vector2Int(1180, 1040));
            controller.SetIsShowKeyboardBtn(false);
            controller.SetUrl(page);
            controller.ZoomTo(1f);
            controller.gameObject.SetActive(false);
            controller.gameObject.SetActive(true);
            return controller;
        }

        [Fact]
        public void TheHelpPageIsFetchedAndItsTitleShown()
        {
            VRMeetingWebViewDialogController dialog = Open(url + "help");

            Assert.True(UnityHost.RunUntil(() => dialog.GetWebView().CurrentTitle == "VR Meeting Help", 300));
            Assert.Equal(url + "help", dialog.GetWebView().CurrentSetUrl);
        }

        [Fact]
        public void APageThatFailsToLoadIsLoadedAgainASecondLater()
        {
            Open(url + "missing");

            Assert.True(UnityHost.RunUntil(() => requests >= 1, 300));
            UnityHost.Run(30);
            Assert.Equal(1, requests);
            Assert.True(UnityHost.RunUntil(() => requests >= 2, 300));
        }
    }
}
