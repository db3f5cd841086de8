/*
 * Recognises YouTube urls with two patterns and reacts to the web view's url changes and page
 * messages. A video url fits this provider: a watch page with a v parameter, an embed or shorts
 * path, or a short-link path, each followed by an id. Any url on a YouTube host asks for the
 * user-agent change. When the url changes to a video page, it raises the own-player event and then
 * the after event, in that order, passing the WebView on the same GameObject. videoStatus messages
 * pass their value on as they are. playTime values are parsed in invariant culture and dropped if
 * they do not parse.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// The YouTube page handler on a web view: a YouTube video page (watch?v=, youtu.be/, embed/) is played in the
    /// handler's own HTML player; the page reports the video's status and play time as messages
    /// ("videoStatus", "playTime").
    /// </summary>
    public class YoutubeWebViewActionHandler : MonoBehaviour, IWebViewActionHandler, IVVideoWebViewActionHandler
    {
        public const string ContentProviderYouTube = "YouTube";

        /// <summary>
        /// The optional (.*&amp;)? lets other query parameters come before v, as in
        /// watch?list=x&amp;v=ab12; a prefix with no id characters after it does not match.
        /// </summary>
        private static readonly Regex videoPath = new Regex(@"^https?://((www\.|m\.)?youtube\.com/(watch\?(.*&)?v=|embed/|shorts/)|youtu\.be/)[A-Za-z0-9_\-]+", RegexOptions.IgnoreCase);
        /// <summary>
        /// The host must be followed by a slash or the end of the string, so a longer host name
        /// that merely starts with youtube.com does not match.
        /// </summary>
        private static readonly Regex youtubeHost = new Regex(@"^https?://((www\.|m\.)?youtube\.com|youtu\.be)(/|$)", RegexOptions.IgnoreCase);

        public event EventHandler<IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs> OnChangedToOwnHtmlPlayer;
        public event EventHandler<IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs> OnAfterChangedToOwnHtmlPlayer;
        public event EventHandler<IVVideoWebViewActionHandler.VideoStatusChangedEventArgs> OnVideoStatusChanged;

        /// <summary>
        /// This is an assignable delegate property rather than an event, so assigning it replaces
        /// any handler already set.
        /// </summary>
        public EventHandler<float> OnPlayTimeChanged { get; set; }

        public static bool IsYouTubeVideoPath(string url)
        {
            return !string.IsNullOrEmpty(url) && videoPath.IsMatch(url);
        }

        public static bool CheckIsYoutube(string url)
        {
            return !string.IsNullOrEmpty(url) && youtubeHost.IsMatch(url);
        }

        public bool IsFitContentProvider(string url)
        {
            return IsYouTubeVideoPath(url);
        }

        public bool IsUrlAutoChangeUA(string url)
        {
            return CheckIsYoutube(url);
        }

        public bool IsSkipUrlToHistory(string url)
        {
            // YouTube urls are always kept in history.
            return false;
        }

        public void OnUrlChanged(string url, string title)
        {
            // YouTube pages that are not videos raise neither player event.
            if (!IsYouTubeVideoPath(url))
            {
                return;
            }
            WebView webView = GetComponent<WebView>();
            OnChangedToOwnHtmlPlayer?.Invoke(this, new IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs { webView = webView });
            OnAfterChangedToOwnHtmlPlayer?.Invoke(this, new IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs { webView = webView });
        }

        public void OnTitleChanged(string url, string title)
        {
        }

        public void OnMessage(string type, string value)
        {
            if (type == "videoStatus")
            {
                OnVideoStatusChanged?.Invoke(this, new IVVideoWebViewActionHandler.VideoStatusChangedEventArgs { webView = GetComponent<WebView>(), status = value });
            }
            else if (type == "playTime")
            {
                float playTime;
                // For example, "12.5" gives 12.5; "12,5" fails to parse in invariant culture and
                // is ignored.
                if (float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out playTime))
                {
                    OnPlayTimeChanged?.Invoke(this, playTime);
                }
            }
        }

        public void Pause()
        {
        }

        public void Resume()
        {
        }
    }
}
