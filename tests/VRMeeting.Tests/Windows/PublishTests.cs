/*
 * Checks publishing of content windows against the test meeting service. A window is published
 * from its status bar, the test waits for the recorded publish or delete event, and then reads
 * back through RoomWindows what the service keeps for the room. Helpers open a PDF from the file
 * browser as a window and read the page index the service stores for a published PDF. One test
 * points the web request manager at a loopback server that refuses every call, to check that a
 * failed publish is undone. RoomWindows and OpenPdfWindow are internal so the other window tests
 * reuse them.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Start;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class PublishTests
    {
        [Fact]
        public void APublishedWindowReachesBobAndUnpublishingTakesItBack()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                // Not published, nothing locked, no menu open, no control asked: the bar shows none of the buttons for those.
                Transform bar = window.StatusBar.StatusBarView.transform;
                // Each name must exist under the bar view: a missing one makes Find return null
                // and the check throw. The assertion fails if any of them is active.
                Assert.DoesNotContain(new[] { "unPublishBtn", "publishBtnLock", "castToScreenBtnLock", "unShareBtn", "closeScaleMenuBtn", "requestControlBtn", "unRequestControlBtn" },
                    b => bar.Find(b).gameObject.activeSelf);

                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                var published = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                // IsPublished must already be set by the time the publish event is seen.
                Assert.True(window.IsPublished);
                Assert.Equal("ann", published.senderPlayerId);
                Assert.Equal(window.MyPublishedContentWindowData.guid, published.guid);

                Login.SignInTests.Press(window.StatusBar, "unPublishBtn");
                Assert.Equal(published.guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
                // The service is asked directly, not Bob's client, so this shows the room no
                // longer keeps the window.
                Assert.Empty(RoomWindows());
            }
        }

        [Fact]
        public void AWindowTheOwnerPublishesInHerOfficeStaysPublishedWhenSheLeavesIt()
        {
            using (var room = new WindowsRoom(inOwnOffice: true))
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                string guid = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>().guid;

                // She leaves her office: her window device goes with the room; her window stays in the office.
                Object.Destroy(Object.FindObjectOfType<VRMeeting.PDS.PDSStackUiDevice>().gameObject);
                UnityHost.Run(30);
                // Single also fails if the service keeps more than one window.
                Assert.Equal(guid, RoomWindows().Single().guid);
            }
        }

        [Fact]
        public void APublishedPdfWindowReachesBobWithItsFileAndUnpublishingTakesItBack()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerDelContentWindowEvent>();
                PDSContentWindowPdfMenuController window = OpenPdfWindow(room);

                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                var published = room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                Assert.True(window.IsPublished);
                // One tuple comparison checks both the sender and the guid.
                Assert.Equal(("ann", window.MyPublishedContentWindowData.guid), (published.senderPlayerId, published.guid));
                // What Bob's window device fetches on that message: the PDF window with its file.
                PublishedContentWindowData got = RoomWindows().Single();
                // genericData holds the file's JSON; parsing it back gives the name of the file
                // the window was opened from.
                Assert.Equal((published.guid, "pdf", "deck.pdf"), (got.guid, got.contentType, JsonUtility.FromJson<VRMeeting.Events.UI.FileOpUiEvents.SingleFileData>(got.genericData).name));
                // Across the whole scene exactly one PDF window exists, so the fetch of the
                // announced window added no second one here.
                Assert.Single(Object.FindObjectsOfType<PDSContentWindowPdfMenuController>());

                Login.SignInTests.Press(window.StatusBar, "unPublishBtn");
                Assert.Equal(published.guid, room.WaitFor<VRMeetingMultiplayerDelContentWindowEvent>().guid);
                Assert.False(window.IsPublished);
                Assert.Empty(RoomWindows());
            }
        }

        [Fact]
        public void APdfPublishedOnPageTwoReachesTheOthersOnPageTwoAndTheServiceKeepsItsNextPage()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                PDSContentWindowPdfMenuController window = OpenPdfWindow(room);
                // The cast throws InvalidCastException if the window's bar is of another type.
                var bar = (PDSStatusBarForPdfWindowController)window.StatusBar;
                // (once the window shows its first page: it has the PDF's page count then)
                Assert.True(UnityHost.RunUntil(() => window.GetComponentInChildren<PDSFileDisplayerForPdf>(true).GetTexture()?.width == 101, 300));
                // One next press before publishing, so the window is published on page two.
                Login.SignInTests.Press(bar, "nextPageBtn");
                Login.SignInTests.Press(bar, "publishBtn");
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                PublishedContentWindowData kept = RoomWindows().Single();

                // Bob's device opens a window from such data (here Bob's own publish of it): on the page it keeps.
                MeetingServices.Server.AddUserFile("bob", "deck.pdf", WindowsWorld.Pdf(3));
                // Only contentType, genericData and extraData are copied, so the page Bob's window
                // opens on comes from the kept extraData.
                string guid = room.BobPublishes(new UpdatePublishedContentWindowInputData { contentType = "pdf", genericData = kept.genericData, extraData = kept.extraData });
                PDSContentWindowPdfMenuController bobs = null;
                // Matching on the guid Bob's publish returned tells his window apart from Ann's.
                Assert.True(UnityHost.RunUntil(() => (bobs = Object.FindObjectsOfType<PDSContentWindowPdfMenuController>().FirstOrDefault(w => w.MyPublishedContentWindowData?.guid == guid)) != null, 600));
                // The wait is on a width other than the first page's 101, which shows the window
                // opened on the kept page and not on page one.
                Assert.True(UnityHost.RunUntil(() => bobs.GetComponentInChildren<PDSFileDisplayerForPdf>(true).GetTexture()?.width == 102, 600));
                // It comes in unfocused, without the focus frame.
                PDSUiStackObjView look = bobs.GetComponentInChildren<PDSUiStackObjView>(true);
                // focusFrame is a private field, read by reflection and cast to its GameObject.
                Assert.False(((GameObject)typeof(PDSUiStackObjView).GetField("focusFrame", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(look)).activeSelf);

                // A second next press on Ann's bar takes her to page three.
                Login.SignInTests.Press(bar, "nextPageBtn");
                // This polls the service up to 60 times with 5 frames between, at most 300 frames,
                // each poll being a full service request.
                for (int i = 0; i < 60 && PageKept(window) != 3; i++)
                    UnityHost.Run(5);
                // After reaching the third page the kept index is 3, so pageIndex counts pages
                // from one.
                Assert.Equal(3, PageKept(window));
            }
        }

        [Fact]
        public void APdfPublishTheServiceRefusesShowsThePublishButtonAgainAndTheNextPressPublishes()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                PDSContentWindowPdfMenuController window = OpenPdfWindow(room);
                PDSStatusBarBaseView view = window.StatusBar.StatusBarView;
                // loginServerUrl is private, so it is swapped by reflection; the public
                // LoginServerUrl value is saved to restore it.
                FieldInfo serverUrl = typeof(WebRequestManager).GetField("loginServerUrl", BindingFlags.Instance | BindingFlags.NonPublic);
                string service = WebRequestManager.Instance.LoginServerUrl;
                string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
                bool asked = false;
                // Every request to the loopback server sets asked and gets the same JSON error
                // body with null data, so any call the publish makes is refused.
                using (var server = Media.LoopbackServer.Start(url, path => { asked = true; return System.Text.Encoding.UTF8.GetBytes("{\"version\":\"1.0.0\",\"data\":null,\"error\":\"InvalidMeetingRoomId\"}"); }))
                {
                    serverUrl.SetValue(WebRequestManager.Instance, url);
                    // She presses the publish button: the view turns to unpublish, the bar publishes.
                    view.transform.Find("publishBtn").GetComponent<InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                    Assert.True(UnityHost.RunUntil(() => asked, 600));
                    // (until the refusal is back: the bar shows the publish button again)
                    Assert.True(UnityHost.RunUntil(() => view.transform.Find("publishBtn").gameObject.activeSelf, 300));
                    // The URL is restored inside the using, before the loopback server stops, so
                    // the second publish below goes to the test service again.
                    serverUrl.SetValue(WebRequestManager.Instance, service);
                }
                Assert.False(window.IsPublished);
                Assert.True(view.transform.Find("publishBtn").gameObject.activeSelf);
                Assert.False(view.transform.Find("unPublishBtn").gameObject.activeSelf);

                // Pressing the same view button again now reaches the working service and
                // publishes.
                view.transform.Find("publishBtn").GetComponent<InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                Assert.True(window.IsPublished);
            }
        }

        // Ann opens the file browser, presses deck.pdf and opens its preview as a window.
        internal static PDSContentWindowPdfMenuController OpenPdfWindow(WindowsRoom room)
        {
            MeetingServices.Server.AddUserFile("ann", "deck.pdf", WindowsWorld.Pdf(3));
            // Existing PDF windows are noted so the new one is found by difference.
            var before = Object.FindObjectsOfType<PDSContentWindowPdfMenuController>();
            PDSPanelFileBrowserController browser = room.OpenFileBrowser();
            // Preview log lines are counted before the press, so the wait below needs a new line
            // and an earlier preview cannot satisfy it.
            int loaded = room.App.Log.Count(l => l.Contains("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete]"));
            room.PressFile("deck.pdf");
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Count(l => l.Contains("[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete]")) > loaded, 300));
            browser.GetComponentInChildren<PDSFileDisplayerForPdf>().transform.Find("openBtn").GetComponent<InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
            UnityHost.Run(2);
            // Single throws unless exactly one PDF window appeared since the snapshot.
            return Object.FindObjectsOfType<PDSContentWindowPdfMenuController>().Single(w => !before.Contains(w));
        }

        /// <summary>
        /// Reads the page the service keeps for the window: it finds the room-list entry with the
        /// window's guid and parses its extraData as PDF display parameters. Single throws unless
        /// exactly one entry matches.
        /// </summary>
        private static int PageKept(PDSContentWindowBaseController window)
        {
            return JsonUtility.FromJson<PDSDisplayPdfParam>(RoomWindows().Single(w => w.guid == window.MyPublishedContentWindowData.guid).extraData).pageIndex;
        }

        internal static PublishedContentWindowData[] RoomWindows()
        {
            string got = null;
            // The service is asked for the windows of the current room by its token. The error
            // callback does nothing, so a failed request leaves got null and the wait below fails
            // the test.
            new VrMeetingWebServiceHelper().GetContentWindowDataRequest(new GetContentWindowsInputData { token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token }, s => got = s, e => { });
            Assert.True(UnityHost.RunUntil(() => got != null, 300));
            // A null list becomes an empty array, so callers can use Empty and Single on the
            // result.
            return JsonUtility.FromJson<ContentWindowsInRoom>(got).contentWindows ?? new PublishedContentWindowData[0];
        }
    }
}
