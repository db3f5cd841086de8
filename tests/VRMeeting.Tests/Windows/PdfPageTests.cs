/*
 * Checks PDF page turning at three levels: the menu model and view on their own, the PDF window's
 * status bar in a room, and a PDF window published by room.Bob with the local user as co-owner.
 * The service renders page n of the WindowsWorld.Pdf(3) file as an image 100 + n wide, so each
 * page check reads a width: 101 for page 1, 103 for page 3. Waits use UnityHost.RunUntil on a
 * callback result, on a displayer texture, or on the count of the Loaded log line.
 */
using System.Linq;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Start;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class PdfPageTests : System.IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test and calls Dispose after it, so
        /// each test gets its own WindowsWorld.
        /// </summary>
        private readonly WindowsWorld world = new WindowsWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void PdfPagesTurnForwardAndBackWithinTheFilesPageCount()
        {
            world.Login.Server.AddUserFile("ann-id", "deck.pdf", WindowsWorld.Pdf(3));
            // The model and view are added to a bare GameObject rather than to a window in a room.
            var menu = new GameObject("PdfMenu");
            var model = menu.AddComponent<PdfMenuModel>();
            var view = menu.AddComponent<PdfMenuView>();
            // The display screen of the menu's prefab, with its material.
            var screen = view.GetComponentInChildren<MeshRenderer>(true);
            // Gives the display screen a material using Unity's built-in Unlit/Texture shader, so
            // SetDisplayTexture below has a main texture to set.
            screen.sharedMaterial = new Material(Shader.Find("Unlit/Texture"));
            byte[] page = null;

            // The callback receives the first page image; a width of 101 means page 1.
            model.OpenPdfFile("deck.pdf", "", null, (bytes, path) => page = bytes);
            Assert.True(UnityHost.RunUntil(() => page != null, 600));
            Assert.Equal(101, WindowsWorld.PngWidth(page));

            string total = null;
            // The count arrives later as a string through the callback, and ParseTotalPageNum then
            // turns it into TotalPageNum.
            Assert.True(model.GetPdfTotalPageNum(s => total = s));
            Assert.True(UnityHost.RunUntil(() => total != null, 600));
            model.ParseTotalPageNum(total);
            Assert.Equal(3, model.TotalPageNum);

            // Starting on page 1, three steps forward go 1 to 2 to 3 and then stay at 3, the last
            // page.
            model.UpdatePageInfo(PdfMenuModel.PageAct.PageNext);
            model.UpdatePageInfo(PdfMenuModel.PageAct.PageNext);
            model.UpdatePageInfo(PdfMenuModel.PageAct.PageNext);
            Assert.Equal(3, model.CurrentPageIndex);
            page = null;
            // Requests the image for the current index, 3, which comes back 103 wide.
            model.RequestPdfPageIndex((bytes, path) => page = bytes);
            Assert.True(UnityHost.RunUntil(() => page != null, 600));
            Assert.Equal(103, WindowsWorld.PngWidth(page));
            view.SetDisplayTexture(page);
            // The screen's material now carries the page texture.
            Assert.Equal(103, screen.material.mainTexture.width);

            model.UpdatePageInfo(PdfMenuModel.PageAct.PagePrev);
            // One step back from page 3 gives page 2.
            Assert.Equal(2, model.CurrentPageIndex);
        }

        [Fact]
        public void ThePdfWindowsBarTurnsItsPagesForwardAndBackWithinThePageCount()
        {
            using (var room = new WindowsRoom())
            {
                MeetingServices.Server.AddUserFile("ann", "deck.pdf", WindowsWorld.Pdf(3));
                PDSPanelFileBrowserController browser = room.OpenFileBrowser();
                room.PressFile("deck.pdf");
                // The Loaded log line shows the preview's page has loaded before the window is
                // opened.
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains(Loaded)), 300));
                // Telemetry records that existed before the open are skipped, so only records from
                // the open onward are checked.
                int before = TelemetryCollector.Collector.Received().Count;
                Assert.Equal(101, PageAfter(room, () => Login.SignInTests.Press(browser.GetComponentInChildren<PDSFileDisplayerForPdf>(), "openBtn")));
                // The telemetry times the PDF's loading, from the open button to its first page shown.
                Assert.Single(TelemetryCollector.Collector.Received().Skip(before), r => r.Kind == "timing" && r.Fields["utl"] == "Pdf");
                PDSContentWindowPdfMenuController window = Object.FindObjectOfType<PDSContentWindowPdfMenuController>();
                var bar = (PDSStatusBarForPdfWindowController)window.StatusBar;

                // From page 1, next gives 2 and then 3. A third next stays at 3, still 103 wide
                // after a fresh load, and previous then gives 2.
                Assert.Equal(102, PageAfter(room, bar.OnNextPageBtnClick));
                Assert.Equal(103, PageAfter(room, bar.OnNextPageBtnClick));
                Assert.Equal(103, PageAfter(room, bar.OnNextPageBtnClick));
                Assert.Equal(102, PageAfter(room, bar.OnPreviousPageBtnClick));
            }
        }

        [Fact]
        public void TurningAPageOfAPublishedPdfTellsTheOthersAndTheirPageTurnsReachTheWindow()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPdfContentWindowChangePageEvent>();
                room.Record<VRMeetingMultiplayerScaleContentWindowEvent>();
                MeetingServices.Server.AddUserFile("bob", "deck.pdf", WindowsWorld.Pdf(3));
                // Bob's publish of his PDF window, with Ann as a co-owner: the service keeps it, his client tells the room.
                string guid = room.BobPublishes(new UpdatePublishedContentWindowInputData
                {
                    coOwnerIds = "ann", contentType = "pdf",
                    genericData = JsonUtility.ToJson(new FileOpUiEvents.SingleFileData { name = "deck.pdf", underFolder = "" }),
                });
                PDSContentWindowPdfMenuController window = null;
                // The assignment inside the condition keeps the window once it appears, which
                // happens only after the published window is received.
                Assert.True(UnityHost.RunUntil(() => (window = Object.FindObjectOfType<PDSContentWindowPdfMenuController>()) != null, 600));
                var displayer = window.GetComponentInChildren<PDSFileDisplayerForPdf>(true);
                // The ?. operator keeps the condition false while the displayer has no texture
                // yet.
                Assert.True(UnityHost.RunUntil(() => displayer.GetTexture()?.width == 101, 300));
                // As a co-owner, Ann gets the window's control bar.
                Assert.True(window.StatusBar.StatusBarView.transform.Find("controlBarRootGo").gameObject.activeSelf);

                window.StatusBar.transform.Find("nextPageBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                var told = room.WaitFor<VRMeetingMultiplayerPdfContentWindowChangePageEvent>();
                // A next-page press from page 1 tells the room page 2 under the window's guid.
                Assert.Equal((guid, 2), (told.guid, told.page));

                // Her scale from the bar is kept by the service and reaches Bob.
                window.StatusBar.transform.Find("openScaleMenuBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                window.StatusBar.transform.Find("scaleMenu/8XBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                // The scale event carries this window's guid, and the local window's scale is 8.
                Assert.Equal((guid, 8f), (room.WaitFor<VRMeetingMultiplayerScaleContentWindowEvent>().guid, window.transform.localScale.x));

                room.Bob.SendPdfContentWindowChangePageMessage(guid, 3);
                // The page 3 sent by room.Bob reaches the displayer as an image 103 wide.
                Assert.True(UnityHost.RunUntil(() => displayer.GetTexture()?.width == 103, 300));

                // Bob unpublishes it: Ann's copy goes.
                room.Bob.SendDeleteContentWindowMessage(guid, 0);
                Assert.True(UnityHost.RunUntil(() => window == null, 300));
            }
        }

        /// <summary>
        /// The prefix of the log line the PDF displayer writes when a page image has loaded.
        /// Counting these lines tells a new load apart from earlier ones.
        /// </summary>
        private const string Loaded = "[PDSFileDisplayerForPdf][OnPdfPageIndexImageComplete] currentTexture w : ";

        // The user presses a button; once a page has loaded, the width of the page image the PDF window shows (the
        // service's page images are 100 + the page number wide).
        private static int PageAfter(WindowsRoom room, System.Action press)
        {
            // Loads are counted before the press, so the wait below needs a load started after it.
            // The width is then read from whichever PDF window is in the scene at that moment.
            int loads = room.App.Log.Count(l => l.Contains(Loaded));
            press();
            Assert.True(UnityHost.RunUntil(() => room.App.Log.Count(l => l.Contains(Loaded)) > loads, 300));
            return Object.FindObjectOfType<PDSContentWindowPdfMenuController>().GetComponentInChildren<PDSFileDisplayerForPdf>(true).GetTexture().width;
        }
    }
}
