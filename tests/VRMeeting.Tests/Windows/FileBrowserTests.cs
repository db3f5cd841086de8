/*
 * Drives the file browser panel. Each test opens it in a WindowsRoom, resets saved flags or adds
 * the user's files, presses buttons and file entries, and then checks the upload hint, the
 * category lists, the preview displayers and the windows opened from them. Some private panel
 * state is read by reflection. Log lines written by the picture displayer are the signal that a
 * preview has loaded.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Start;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class FileBrowserTests
    {
        [Fact]
        public void PressingTheUploadHintsLinkOpensAWebPageWindowAndClosesTheHint()
        {
            using (var room = new WindowsRoom())
            {
                // Recorded before the hint is pressed, so the request for a web page window can be
                // awaited afterwards.
                room.Record<Events.PDS.UI.ContentWindow.PDSCreateWebPageWindowAtFixedPointEvent>();
                // Ann has not closed the hint yet (the account is shared by the tests).
                VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint = false;
                // The hint is looked up inside the browser just opened. Because the flag was
                // cleared above, it starts out shown.
                PDSPanelFileBrowserHintController hint = room.OpenFileBrowser().GetComponentInChildren<PDSPanelFileBrowserHintController>();
                hint.transform.Find("hintText").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                // Waits for the event asking for a web page window at a fixed point, which the
                // hint link raises.
                room.WaitFor<Events.PDS.UI.ContentWindow.PDSCreateWebPageWindowAtFixedPointEvent>();
                Assert.True(UnityHost.RunUntil(() => !hint.gameObject.activeSelf, 300));
                // The panel's close button closes it.
                PDSPanelFileBrowserController browser = hint.GetComponentInParent<PDSPanelFileBrowserController>();
                browser.transform.Find("StatusBar/closeBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                // Passes whether the panel is destroyed or only deactivated.
                Assert.True(UnityHost.RunUntil(() => browser == null || !browser.gameObject.activeInHierarchy, 300));
            }
        }

        [Fact]
        public void TheUploadHintsCloseButtonClosesItForGood()
        {
            using (var room = new WindowsRoom())
            {
                VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint = false;
                PDSPanelFileBrowserHintController hint = room.OpenFileBrowser().GetComponentInChildren<PDSPanelFileBrowserHintController>();
                // The hint's own close button must hide the hint and also set the saved flag, so
                // the hint stays closed for good.
                Login.SignInTests.Press(hint, "closeHintBtn");
                Assert.True(UnityHost.RunUntil(() => !hint.gameObject.activeSelf, 300));
                Assert.True(VRMeetingDataManager.instance.PersonalSavedData.TotalData.ClosedUploadFileHint);
            }
        }

        [Fact]
        public void PressingAFileShowsItsPreviewAndOpenMakesAPictureWindow()
        {
            using (var room = new WindowsRoom())
            {
                // A PNG 40 wide and 30 high: the width appears as 40 in the displayer's log line
                // below. notes.xyz has an extension no displayer takes, and agenda.pdf gives the
                // documents list an entry to show.
                MeetingServices.Server.AddUserFile("ann", "cat.png", WindowsRoom.Png(40, 30));
                MeetingServices.Server.AddUserFile("ann", "notes.xyz", new byte[] { 1 });
                MeetingServices.Server.AddUserFile("ann", "agenda.pdf", new byte[] { 1 });
                PDSPanelFileBrowserController browser = room.OpenFileBrowser();
                // The panel is not blocked.
                object look = typeof(PDSUiStackObj).GetField("uiView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(browser);
                Assert.False(((GameObject)typeof(PDSUiStackObjView).GetField("blocker", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(look)).activeSelf);

                // It opens on the documents' list; cat.png is on the pictures' list, shown by its tab.
                PDSPanelFileBrowserFileListSlot[] lists = browser.GetComponentsInChildren<PDSPanelFileBrowserFileListSlot>(true);
                // Exactly one category list is active at a time.
                Assert.True(UnityHost.RunUntil(() => lists.Count(l => l.gameObject.activeSelf) == 1, 300));
                Assert.Equal("document", lists.Single(l => l.gameObject.activeSelf).Category);
                // No document looks selected before one is pressed.
                Assert.True(UnityHost.RunUntil(() => browser.GetComponentsInChildren<PDSPanelFileBrowserSingleFileView>().Length > 0, 300));
                // No file view may have its selectedFrame child active.
                Assert.DoesNotContain(browser.GetComponentsInChildren<PDSPanelFileBrowserSingleFileView>(), f => f.transform.Find("selectedFrame").gameObject.activeSelf);

                // Pressing a file of another category switches the active list to that file's
                // category.
                room.PressFile("cat.png");
                Assert.Equal("picture", lists.Single(l => l.gameObject.activeSelf).Category);
                PDSFileDisplayerForPic pic = browser.GetComponentInChildren<PDSFileDisplayerForPic>(true);
                Assert.True(pic.gameObject.activeSelf);
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Any(l => l.Contains("currentTexture width : 40")), 300));

                // A file of a kind no displayer shows: every preview is hidden.
                room.PressFile("notes.xyz");
                Assert.False(pic.gameObject.activeSelf);
                Assert.Contains(room.App.Log, l => l.Contains("The file format is still not handled: notes.xyz"));

                room.PressFile("cat.png");
                // The count must reach two: pressing cat.png again loads its preview again and
                // logs a second width line.
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Count(l => l.Contains("currentTexture width : 40")) == 2, 300));
                // The open button sits on the picture displayer, not on the panel's bar.
                pic.transform.Find("openBtn").GetComponent<Menu.InteractionMenu.InteractButton>().OnPressDown(CommonComponent.Hand.RIGHT, null);
                UnityHost.Run(5);
                Assert.NotNull(Object.FindObjectOfType<PDSContentWindowPicMenuController>());
                // Opening a window closes the file browser.
                Assert.True(UnityHost.RunUntil(() => browser == null, 120));
            }
        }
    }
}
