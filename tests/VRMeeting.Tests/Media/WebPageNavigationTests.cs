/*
 * Exercises the web page window against a local loopback server whose page title echoes the
 * requested path. For example, a request for "/a" answers with the title "Page/a", so each
 * navigation is confirmed by waiting for that title. OpenPage fires the create-window event and
 * takes the controller from its callback. The tests then drive the window's named buttons, the
 * shared on-screen keyboard and the bookmark manager. PressBookmark finds a bookmark menu entry by
 * its shown title. One test swaps the global default search url for the loopback address and
 * restores it in a finally block.
 */
using System.Linq;
using System.Text;
using System.Threading;
using CommonComponent;
using SelteRen;
using UnityEngine;
using VRMeeting.Events.PDS.UI.ContentWindow;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// In a web page window Ann types a second address in the search bar, goes back and forward with the window's
    /// buttons, bookmarks the page, opens it again from the bookmark menu, reloads and zooms it
    /// and removes the bookmark.
    /// </summary>
    public class WebPageNavigationTests
    {
        [Fact]
        public void BackForwardBookmarksReloadAndZoom()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            int fetched = 0;
            // The server's handler may run off the test's thread, hence Interlocked. Every fetch
            // is counted, so a reload can be detected by the count rising.
            using (var server = LoopbackServer.Start(url, path => { Interlocked.Increment(ref fetched); return Encoding.UTF8.GetBytes("<html><head><title>Page" + path + "</title></head></html>"); }))
            using (var room = new WindowsRoom())
            {
                WebView page = OpenPage(url + "a", out PDSContentWindowWebPageMenuController window);
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/a", 600));

                // The second address is typed in the search bar with the keyboard's capitals on for its scheme, then enter.
                string second = "HTTP" + url.Substring(4) + "b";
                var search = window.GetComponentInChildren<PDSContentWindowWabpageSearchController>(true);
                Login.SignInTests.Press(search, "SearchTextbox");
                // (The "/" key's name is no path to find it by.)
                InteractButton[] keys = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard.transform.Find("engKeysPanel").GetComponentsInChildren<InteractButton>(true);
                // First throws when no key has the name, so a missing key fails the test at that
                // press.
                void Key(string name) => keys.First(k => k.name == name).OnPressDown(Hand.RIGHT, null);
                Key("UpperCaseKey");
                // These letters are typed between UpperCaseKey and LowerCaseKey, so only the
                // scheme comes out in capitals.
                foreach (char c in "http") Key("Key_" + c);
                Key("LowerCaseKey");
                foreach (char c in url.Substring(4) + "b") Key("Key_" + c);
                Key("EnterKey");
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/b", 600));

                Login.SignInTests.Press(window, "prevPageBtnGo");
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/a", 600));
                // Going back must restore the exact first url, not just a page with the right
                // title.
                Assert.Equal(url + "a", page.GetNowUrl());
                Login.SignInTests.Press(window, "nextPageBtnGo");
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/b", 600));

                var menu = window.GetComponent<PDSContentWindowWebPageMenuView>();
                Login.SignInTests.Press(window, "bookmarkBtnGo");
                // The bookmark is stored under the typed url with the upper-case scheme, not the
                // lower-case one.
                Assert.True(VRMeetingWebViewBookmarkManager.instance.IsBookmarkExist(second));

                // Going back first makes opening the bookmark a real navigation from Page/a to
                // Page/b.
                Login.SignInTests.Press(window, "prevPageBtnGo");
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/a", 600));
                menu.transform.Find("bookmarkMenuBtnGo").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);
                // The bookmark menu button is pressed on the menu view, but its state is read from
                // the status bar's web page view.
                Assert.True(((VRMeeting.PDS.UI.PDSStatusBarForWebPageWindowView)window.StatusBar.StatusBarView).IsBookmarkMenuEnable);
                PressBookmark(window, "Page/b");
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/b", 600));

                // The count is taken before the press, so only a new server request made by the
                // reload can satisfy the wait.
                int before = fetched;
                Login.SignInTests.Press(window, "reloadBtnGo");
                Assert.True(UnityHost.RunUntil(() => fetched > before, 600));
                Login.SignInTests.Press(window, "zoomInBtnGo");
                // One zoom in from 1 gives 1.1, and one zoom out brings it back to 1. Both are
                // compared to three decimal places to absorb float error.
                Assert.Equal(1.1f, page.GetZoom(), 3);
                Login.SignInTests.Press(window, "zoomOutBtnGo");
                Assert.Equal(1f, page.GetZoom(), 3);

                // Pressing the bookmark button on a bookmarked page removes the bookmark. After
                // one step, neither the menu's texts nor the manager still hold it.
                Login.SignInTests.Press(window, "bookmarkBtnGo");
                UnityHost.Run(1);
                Assert.DoesNotContain(window.StatusBar.transform.Find("bookmarkMenuGo").GetComponentsInChildren<TMPro.TextMeshProUGUI>(true), t => t.text == "Page/b");
                Assert.False(VRMeetingWebViewBookmarkManager.instance.IsBookmarkExist(second));
            }
        }

        // Ann presses the item of the window's bookmark menu (in its status bar) that shows the bookmark's title.
        private static void PressBookmark(PDSContentWindowWebPageMenuController window, string title)
        {
            Transform bookmarkMenu = window.StatusBar.transform.Find("bookmarkMenuGo");
            // Single fails when no item, or more than one, shows the title. Inactive items are
            // searched too, so the next line separately checks that the match is shown.
            InteractButton item = bookmarkMenu.GetComponentsInChildren<InteractButton>(true).Single(b => b.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text == title);
            Assert.True(item.gameObject.activeInHierarchy);
            item.OnPressDown(Hand.RIGHT, null);
        }

        // The stack UI device opens a web page window on the url (as the file browser's hint opens one); gives its web view.
        internal static WebView OpenPage(string url, out PDSContentWindowWebPageMenuController window)
        {
            // Normal mode with the url wrapped as web view data, the same form the create-window
            // event takes.
            var info = new PDSContentWindowWebPageMenuController.WebPageOpenInfo(PDSContentWindowWebPageMenuController.UIMode.Normal,
                new WebViewContentHandler.WebViewData(url));
            PDSContentWindowWebPageMenuController opened = null;
            // The controller arrives only through the callback. If the handler did not call it
            // before TriggerEvent returns, window stays null and the next line throws.
            EventBus.TriggerEvent(new PDSCreateWebPageWindowAtFixedPointEvent(Hand.RIGHT, info, Vector3.forward, Quaternion.identity, false, null, w => opened = w));
            window = opened;
            // The page's web view comes from the window's active web view handler, not from a
            // direct child search.
            return window.GetComponent<PDSContentWindowWebPageActiveWebViewHandler>().GetActiveWebView();
        }

        /// <summary>
        /// Once Ann has opened a page from her bookmarks, a text field of the page that takes the focus opens the keyboard,
        /// and what she types reaches the field when she presses enter; so does what she types once the window's keyboard
        /// button has opened the keyboard, with a second page opened since.
        /// </summary>
        [Fact]
        public void TypingOnTheKeyboardFillsThePagesFocusedField()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            using (var server = LoopbackServer.Start(url, path => Encoding.UTF8.GetBytes("<html><head><title>Form</title></head></html>")))
            using (var room = new WindowsRoom())
            {
                WebView page = OpenPage(url + "form", out PDSContentWindowWebPageMenuController window);
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Form", 600));
                Login.SignInTests.Press(window, "bookmarkBtnGo");
                // A new window shows its bookmark menu.
                PressBookmark(window, "Form");
                // The inner engine is found among the page's children, inactive ones included;
                // TypedText is read from it below.
                IWebView engine = page.GetComponentInChildren<IWebView>(true);
                // Raising this event for an INPUT node marked editable opens the keyboard for the
                // page, as a focused field would.
                engine.onNodeEditableChanged.Invoke("INPUT", true, false);
                MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
                Assert.True(keyboard.gameObject.activeSelf);
                // Lower case is set first, so the keys below arrive as "hello".
                keyboard.SwitchToLowerCase();
                foreach (char c in "hello") Login.SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_" + c);
                Login.SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "EnterKey");
                Assert.Equal("hello", engine.TypedText);

                // The window's keyboard button opens the keyboard for its page too, not for a page opened later.
                OpenPage(url + "other", out _);
                Login.SignInTests.Press(window, "keyboardBtnGo");
                Login.SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "Key_.");
                Login.SignInTests.Press(keyboard.transform.Find("engKeysPanel"), "EnterKey");
                Assert.Equal("hello.", engine.TypedText);
            }
        }

        /// <summary>A page Ann bookmarked in one web page window is in the bookmark menu of a window she opens later, and opens from it.</summary>
        [Fact]
        public void ABookmarkIsInTheMenuOfAWindowOpenedLater()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            using (var server = LoopbackServer.Start(url, path => Encoding.UTF8.GetBytes("<html><head><title>Page" + path + "</title></head></html>")))
            using (var room = new WindowsRoom())
            {
                WebView first = OpenPage(url + "kept", out PDSContentWindowWebPageMenuController window);
                Assert.True(UnityHost.RunUntil(() => first.CurrentTitle == "Page/kept", 600));
                // The bookmark is added in the first window and looked up in a later one, so it
                // has to live in the shared bookmark list, not in one window.
                Login.SignInTests.Press(window, "bookmarkBtnGo");
                WebView page = OpenPage(url + "other", out PDSContentWindowWebPageMenuController later);
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/other", 600));
                PressBookmark(later, "Page/kept");
                Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Page/kept", 600));
            }
        }

        /// <summary>
        /// Words typed in the search bar are no address: the browser's search page is asked for them. The keyboard closed
        /// since, the bar's text box opens it again for the bar.
        /// </summary>
        [Fact]
        public void WordsInTheSearchBarAreSearchedFor()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            string asked = null;
            // The global default is saved before the swap. The finally block then puts it back
            // even when an assertion fails, so other tests keep the usual search page.
            string search = WebViewSettings.DefaultSearchUrl;
            WebViewSettings.DefaultSearchUrl = url;
            try
            {
                // The start page and the search are both answered by the same server with the
                // title Results. The path of each request is kept, so the last one can be checked.
                using (var server = LoopbackServer.Start(url, path => { asked = path; return Encoding.UTF8.GetBytes("<html><head><title>Results</title></head></html>"); }))
                using (var room = new WindowsRoom())
                {
                    WebView page = OpenPage(url + "start", out PDSContentWindowWebPageMenuController window);
                    Assert.True(UnityHost.RunUntil(() => page.CurrentTitle == "Results", 600));
                    var bar = window.GetComponentInChildren<PDSContentWindowWabpageSearchController>(true);
                    Login.SignInTests.Type(() => Login.SignInTests.Press(bar, "SearchTextbox"), "agenda");
                    // Words with no scheme go to the search url with a q parameter, e.g. "agenda"
                    // becomes the server address plus "search?q=agenda".
                    Assert.True(UnityHost.RunUntil(() => page.GetNowUrl() == url + "search?q=agenda", 600));
                    // The server is given the path without the query, so it sees "/search".
                    Assert.Equal("/search", asked);

                    MultiLanguageKeyboardBaseController keyboard = ManagerComponent<MultiLanguageKeyboardManager>.Instance.Keyboard;
                    // The keyboard is closed and must be fully inactive before the bar's text box
                    // is pressed again, so the next check proves the box reopened it.
                    Login.SignInTests.Press(keyboard, "closeBtn");
                    Assert.True(UnityHost.RunUntil(() => !keyboard.gameObject.activeSelf, 600));
                    Login.SignInTests.Type(() => Login.SignInTests.Press(bar, "SearchTextbox"), "minutes");
                    Assert.True(keyboard.gameObject.activeSelf);
                    Assert.True(UnityHost.RunUntil(() => page.GetNowUrl() == url + "search?q=minutes", 600));
                }
            }
            finally
            {
                WebViewSettings.DefaultSearchUrl = search;
            }
        }
    }
}
