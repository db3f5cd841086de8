/*
 * Holds one page's url, title, content provider, live flag and play time in two forms. WebViewData
 * is used in code, and SerialWebPageData has lowercase public fields for serialising. Every
 * WebViewData constructor chains into the five-argument one. The short forms default to empty
 * strings, not live and zero play time. Other constructors copy another WebViewData or convert the
 * serial form, and ToSerialWebPageData converts back. DoParse fills the provider from the first
 * action handler that accepts the url.
 */
using System;

namespace SelteRen
{
    /// <summary>
    /// The web page data the web view windows share, bookmark and keep: a url, its title and, for a video page, the
    /// content provider whose action handler plays it, whether it is live and where it plays.
    /// </summary>
    public class WebViewContentHandler
    {
        /// <summary>
        /// The form kept in the published window data (JsonUtility).
        /// </summary>
        [Serializable]
        public class SerialWebPageData
        {
            public string title;
            public string url;
            public string contentProvider;
            public bool isLive;
            public float playTime;

            public override string ToString()
            {
                return string.Format("title:{0}, url:{1}, contentProvider:{2}, isLive:{3}, playTime:{4}", title, url, contentProvider, isLive, playTime);
            }
        }

        public class WebViewData
        {
            public string Title;
            public string Url;
            public string ContentProvider;
            public bool IsLive;
            public float PlayTime;

            /// <summary>
            /// Title and provider are empty strings rather than null, the page is not live, and the
            /// play time is zero.
            /// </summary>
            public WebViewData(string url) : this(string.Empty, url, string.Empty, false, 0f)
            {
            }

            public WebViewData(string contentProvider, string url) : this(string.Empty, url, contentProvider, false, 0f)
            {
            }

            public WebViewData(string title, string url, string contentProvider, bool isLive, float playTime)
            {
                Title = title;
                Url = url;
                ContentProvider = contentProvider;
                IsLive = isLive;
                PlayTime = playTime;
            }

            /// <summary>
            /// Copies every field; a null argument throws NullReferenceException when its fields
            /// are read.
            /// </summary>
            public WebViewData(WebViewData other) : this(other.Title, other.Url, other.ContentProvider, other.IsLive, other.PlayTime)
            {
            }

            public WebViewData(SerialWebPageData data) : this(data.title, data.url, data.contentProvider, data.isLive, data.playTime)
            {
            }

            /// <summary>
            /// Whether one of the web view's action handlers handles this url (a video page of its provider).
            /// </summary>
            public bool IsHandledUrl(IWebViewActionHandler[] handlers)
            {
                return FindHandler(handlers) != null;
            }

            /// <summary>
            /// Takes the content provider from the action handler that handles this url (none: a plain page).
            /// </summary>
            public void DoParse(IWebViewActionHandler[] handlers)
            {
                IWebViewActionHandler handler = FindHandler(handlers);
                // The provider stored is the handler's runtime class name; for example, the
                // YouTube handler gives "YoutubeWebViewActionHandler".
                ContentProvider = handler == null ? string.Empty : handler.GetType().Name;
            }

            public SerialWebPageData ToSerialWebPageData()
            {
                return new SerialWebPageData
                {
                    title = Title,
                    url = Url,
                    contentProvider = ContentProvider,
                    isLive = IsLive,
                    playTime = PlayTime,
                };
            }

            private IWebViewActionHandler FindHandler(IWebViewActionHandler[] handlers)
            {
                // With no handlers or an empty url nothing matches, so IsHandledUrl returns false
                // and DoParse clears the provider.
                if (handlers == null || string.IsNullOrEmpty(Url))
                {
                    return null;
                }
                // Handler order decides the result: the first one that accepts the url wins, and
                // null entries are skipped.
                foreach (IWebViewActionHandler handler in handlers)
                {
                    if (handler != null && handler.IsFitContentProvider(Url))
                    {
                        return handler;
                    }
                }
                return null;
            }
        }
    }
}
