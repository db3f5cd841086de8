/*
 * Wraps the shared keyboard logic in a lazily made helper that every override and the enable hooks
 * forward to. Opening first makes the parent handler's web view the active one, then lets the base
 * open the keyboard, then has the helper hook up its callback. Closing puts the helper in its
 * close state before the base closes.
 */
using System;
using SelteRen;
using VRMeeting.Menu;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The web page window's keyboard spawner: the in-room keyboard opens when a page's input field takes the focus
    /// or the window's keyboard button is pressed, and types into the active web view (WebViewKeyboardSpawnerImpl),
    /// which opening it makes this window's page.
    /// </summary>
    public class PSDWebPageKeyBoardSpawner : WebViewKeyBoardSpawner
    {
        private WebViewKeyboardSpawnerImpl impl;

        private WebViewKeyboardSpawnerImpl Impl
        {
            get
            {
                // Made on first use, which may be OnEnable, before any keyboard call.
                if (impl == null)
                {
                    impl = new WebViewKeyboardSpawnerImpl(this);
                }
                return impl;
            }
        }

        void OnEnable()
        {
            Impl.OnEnable();
        }

        void OnDisable()
        {
            Impl.OnDisable();
        }

        public override void CreateOrReOpenInRoomKeyboard(Action<MultiLanguageKeyboardBaseController.KeyType, string> keyPressCallback, CurrentKeyboardPlace place)
        {
            // Needs a PDSContentWindowWebPageActiveWebViewHandler on this object or a parent;
            // without one this line throws.
            WebViewActionsController.SetActiveWebView(GetComponentInParent<PDSContentWindowWebPageActiveWebViewHandler>().GetActiveWebView());
            base.CreateOrReOpenInRoomKeyboard(keyPressCallback, place);
            Impl.SetKeyboardCallback();
        }

        public override void SetWebViewEditable(WebView webView)
        {
            Impl.SetWebViewEditable(webView);
        }

        public override void CloseInRoomKeyboard()
        {
            Impl.SetKeyboardToCloseState();
            base.CloseInRoomKeyboard();
        }
    }
}
