using SelteRen;
using VRMeeting.Menu;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The web page window's keyboard spawner: the in-room keyboard opens when a page's input field takes the focus
    /// and types into the active web view (WebViewKeyboardSpawnerImpl).
    /// </summary>
    public class PSDWebPageKeyBoardSpawner : WebViewKeyBoardSpawner
    {
        private WebViewKeyboardSpawnerImpl impl;

        private WebViewKeyboardSpawnerImpl Impl
        {
            get
            {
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
