// Stands in for the SelteRen web view browser SDK: its settings (the page it shows while another one loads, and the
// page a new web page window opens: DefaultSearchUrl, settable).
namespace SelteRen
{
    public static class WebViewSettings
    {
        public const string LoadingPageUrl = "about:loading";

        public static string DefaultSearchUrl { get; set; } = "https://www.google.com/";

        public static string GetLoadingPageUrl()
        {
            return LoadingPageUrl;
        }

        public static string GetDefaultSearchUrl()
        {
            return DefaultSearchUrl;
        }

        public static bool IsLoadingPageUrl(string url)
        {
            return url == LoadingPageUrl;
        }
    }
}
