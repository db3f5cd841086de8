// Stands in for the SelteRen web view browser SDK: the component on a web view that shows the page (and its pointer and
// scroll actions) or hides it; it drives the browser engine under the web view.
using UnityEngine;

namespace SelteRen
{
    public class WebViewActionsController : MonoBehaviour
    {
        public bool IsShown { get; private set; }

        public void Show(bool bShow, bool withActions)
        {
            IsShown = bShow;
            IWebView engine = GetComponentInChildren<IWebView>(true);
            if (engine != null)
            {
                engine.Show(bShow);
            }
        }
    }
}
