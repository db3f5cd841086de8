// Stands in for the SelteRen web view browser SDK: what opens the windows (pop-ups) a page asks for.
namespace SelteRen
{
    public interface INewWebViewUISpawner
    {
        IWebViewUI GetFirstChildWebView();
    }
}
