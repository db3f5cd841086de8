// Stands in for the SelteRen web view browser SDK: its settings (the page it shows while another one loads).
namespace SelteRen
{
    public static class WebViewSettings
    {
        public const string LoadingPageUrl = "about:loading";

        public static bool IsLoadingPageUrl(string url)
        {
            return url == LoadingPageUrl;
        }
    }
}
