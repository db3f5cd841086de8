//using CommonComponent.Common;
//using CommonComponent.Managers;
using SelteRen;
using VRMeeting.Events.WebView;
//using JSKeyboards.Views;

namespace VRMeeting.Menu
{
    public class WebViewKeyBoardSpawner : BaseKeyBoardSpawner
    {
        /// <summary>
        /// Does nothing here; being virtual, a subclass can override it to react to the given web
        /// view.
        /// </summary>
        public virtual void SetWebViewEditable(WebView webView) {
        }
    }
}
