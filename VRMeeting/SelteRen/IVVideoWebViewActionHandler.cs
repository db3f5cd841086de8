/*
 * Declares the events a video page handler raises, each carrying the WebView it came from, plus a
 * settable play-time callback. WebView.SetActionsHandler subscribes listeners to these events on
 * every component of this kind on the web view's object.
 */
using System;

namespace SelteRen
{
    /// <summary>
    /// A page handler that plays the page's video in its own HTML player: it tells when it switched to its player,
    /// the video's status ("-1" unstarted, "0" ended, "1" playing, "2" paused) and the play time.
    /// </summary>
    public interface IVVideoWebViewActionHandler
    {
        event EventHandler<ChangedToOwnHtmlPlayerEventArgs> OnChangedToOwnHtmlPlayer;
        event EventHandler<AfterChangedToOwnHtmlPlayerEventArgs> OnAfterChangedToOwnHtmlPlayer;
        event EventHandler<VideoStatusChangedEventArgs> OnVideoStatusChanged;

        /// <summary>
        /// This is a property, not an event, so assigning it replaces any callback already set.
        /// </summary>
        EventHandler<float> OnPlayTimeChanged { get; set; }

        public class ChangedToOwnHtmlPlayerEventArgs : EventArgs
        {
            public WebView webView;
        }

        public class AfterChangedToOwnHtmlPlayerEventArgs : EventArgs
        {
            public WebView webView;
        }

        public class VideoStatusChangedEventArgs : EventArgs
        {
            public WebView webView;
            public string status;
        }
    }
}
