/*
 * Checks the program's limits on windows in a shared room: ten private windows, five published
 * picture or PDF windows, and one published slide show. Each test builds a WindowsRoom and fills
 * it up to a limit with the same presses a user makes. It then reads the InteractButton of the
 * next window or preview, asserts that the button is disabled, and checks that nothing else
 * changed. Each publish waits for the recorded publish event carrying that window's own guid, so
 * it has landed before the next window opens.
 */
using System.Linq;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.PDS.UI.Panel;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class WindowLimitTests
    {
        [Fact]
        public void PastTenPrivatePicturesTheOpenButtonIsOffWithTheLimitWarning()
        {
            using (var room = new WindowsRoom())
            {
                // Each call stores cat.png again and opens one more window of it, so after ten the
                // private limit is reached.
                for (int i = 0; i < 10; i++)
                {
                    room.OpenPictureWindow("cat.png");
                }
                // The eleventh attempt stops at the preview, because its open button is what the
                // limit turns off.
                PDSFileDisplayerForPic preview = room.PreviewPicture("cat.png");
                InteractButton open = preview.transform.Find("openBtn").GetComponent<InteractButton>();
                Assert.False(open.IsEnable);
                Assert.Equal("Number limit warning", open.transform.Find("hintTextWhenDisabled").GetComponent<TMPro.TextMeshProUGUI>().text);
                // There are still exactly ten picture windows, so the disabled button opened none.
                Assert.Equal(10, Object.FindObjectsOfType<PDSContentWindowPicMenuController>().Length);
            }
        }

        [Fact]
        public void PastFivePublishedPicturesTheSixthsPublishButtonIsOff()
        {
            using (var room = new WindowsRoom())
            {
                // Recording has to start before the first publish, or WaitFor could miss that
                // publish's event.
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                for (int i = 0; i < 5; i++)
                {
                    PDSContentWindowPicMenuController shared = room.OpenPictureWindow("cat.png");
                    Login.SignInTests.Press(shared.StatusBar, "publishBtn");
                    // MyPublishedContentWindowData stays null until the publish is accepted, so
                    // only this window's own event matches.
                    room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.guid == shared.MyPublishedContentWindowData?.guid);
                }
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                // Two frames pass so the new window's status bar has updated before its publish
                // button is read.
                UnityHost.Run(2);
                Assert.False(window.StatusBar.StatusBarView.transform.Find("publishBtn").GetComponent<InteractButton>().IsEnable);
                // The sixth window also stays private.
                Assert.False(window.IsPublished);
            }
        }

        [Fact]
        public void PastFivePublishedPdfsTheNextPdfWindowsPublishButtonIsOff()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                for (int i = 0; i < 5; i++)
                {
                    // This is the picture test again with PDF windows, which PublishTests' helper
                    // opens.
                    PDSContentWindowPdfMenuController shared = PublishTests.OpenPdfWindow(room);
                    Login.SignInTests.Press(shared.StatusBar, "publishBtn");
                    room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.guid == shared.MyPublishedContentWindowData?.guid);
                }
                PDSContentWindowPdfMenuController window = PublishTests.OpenPdfWindow(room);
                UnityHost.Run(2);
                Assert.False(window.StatusBar.StatusBarView.transform.Find("publishBtn").GetComponent<InteractButton>().IsEnable);
            }
        }

        [Fact]
        public void WithTenPrivatePdfsOpenAnnsPublishedPdfsUnpublishButtonIsOff()
        {
            using (var room = new WindowsRoom())
            {
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                PDSContentWindowPdfMenuController shared = PublishTests.OpenPdfWindow(room);
                Login.SignInTests.Press(shared.StatusBar, "publishBtn");
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>(e => e.guid == shared.MyPublishedContentWindowData?.guid);
                // Ten private PDFs on top of the one published PDF fill the private limit.
                for (int i = 0; i < 10; i++)
                {
                    PublishTests.OpenPdfWindow(room);
                }
                // Unpublished it would be an eleventh private PDF: its press does nothing, the bar keeps the unpublish button.
                InteractButton unpublish = shared.StatusBar.StatusBarView.transform.Find("unPublishBtn").GetComponent<InteractButton>();
                Assert.False(unpublish.IsEnable);
                // The disabled button is pressed directly, to show that the press is ignored and
                // not only drawn as off.
                unpublish.OnPressDown(CommonComponent.Hand.RIGHT, null);
                Assert.True(unpublish.gameObject.activeSelf);
                Assert.True(shared.IsPublished);
            }
        }

        [Fact]
        public void WithOneSlideShowPublishedASecondDecksPublishButtonIsOff()
        {
            // Enters through the program's room states, so the online room state makes the room's
            // devices.
            using (var room = new WindowsRoom(true))
            {
                PDSContentWindowPptMenuController shared = PptStreamTests.OpenAndPublishDeck(room);
                PDSPanelFileBrowserController browser = room.OpenFileBrowser();
                room.PressFile("deck.pptx");
                // Waits up to 300 frames until the page-image log line has been written more than
                // once, and only then presses the second deck's open button.
                Assert.True(UnityHost.RunUntil(() => room.App.Log.Count(l => l.Contains("[OnPptPageIndexImageComplete] File size")) > 1, 300));
                Login.SignInTests.Press(browser.GetComponentInChildren<PDSFileDisplayerForPpt>(), "openBtn");
                PDSContentWindowPptMenuController second = null;
                // The second deck's window is whichever slide-show window is not the published
                // one; the lambda stores it as soon as it is found.
                Assert.True(UnityHost.RunUntil(() => (second = System.Array.Find(Object.FindObjectsOfType<PDSContentWindowPptMenuController>(), w => w != shared)) != null, 300));
                UnityHost.Run(2);
                Assert.False(second.StatusBar.StatusBarView.transform.Find("publishBtn").GetComponent<InteractButton>().IsEnable);
                // Nor can it be cast to a big screen, which would publish it: the button opening its cast menu is off.
                Assert.False(second.StatusBar.StatusBarView.transform.Find("shareBtn").GetComponent<InteractButton>().IsEnable);
                // The first deck stays published.
                Assert.True(shared.IsPublished);
            }
        }
    }
}
