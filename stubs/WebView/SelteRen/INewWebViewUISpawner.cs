// Stands in for the SelteRen web view browser SDK: what opens the windows (pop-ups) a page asks for.
namespace SelteRen
{
    public interface INewWebViewUISpawner
    {
        // The first pop-up window (the project's SelteRen.WebView, typed dynamic here since it lives in the program); none here.
        dynamic GetFirstChildWebView();
    }
}
