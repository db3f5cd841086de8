// Stands in for the SelteRen web view browser SDK: a handler of one content provider's pages (components on the web view).
namespace SelteRen
{
    public interface IWebViewActionHandler
    {
        bool IsFitContentProvider(string url);
        bool IsUrlAutoChangeUA(string url);
        bool IsSkipUrlToHistory(string url);
        void OnUrlChanged(string url, string title);
        void OnTitleChanged(string url, string title);
        void OnMessage(string type, string value);
        void Pause();
        void Resume();
    }
}
