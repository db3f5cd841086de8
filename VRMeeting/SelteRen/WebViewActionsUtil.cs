/*
 * Controls the page's video by building short scripts against its first video element and running
 * them through Eval. Eval skips a null or uninitialised web view and answers its callback with an
 * empty string. Numbers are written and read in invariant culture, so the script always sees a
 * decimal point. Getters return the script's result text through callbacks. The play-time getters
 * call onFail instead when the text is empty and onFail is given. The mode setters switch the
 * view's interactivity, and preview mode also limits the view to video when its current url
 * belongs to a video handler.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// Drives the video of a web page through the page's scripts (the HTML5 video element): play/pause, play time,
    /// volume, duration; tells whether a url is a video one of the web view's video handlers; the web view's modes
    /// (freedom: the user drives the page; preview: shown but not driven).
    /// </summary>
    public static class WebViewActionsUtil
    {
        /// <summary>
        /// querySelector returns only the first video element, so pages with several videos are
        /// driven through the first one alone.
        /// </summary>
        private const string Video = "document.querySelector('video')";

        public static bool IsVideoUrl(WebView webView, string url, bool isCheckCurrentSet)
        {
            if (webView == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(url))
            {
                // An empty url means "check the view itself": the url it was last set to when
                // isCheckCurrentSet is true, otherwise the url it shows now.
                url = isCheckCurrentSet ? webView.CurrentSetUrl : webView.GetNowUrl();
            }
            IWebViewActionHandler handler = webView.GetActionHandler(url);
            // Both tests must pass: the handler must be a video handler and must accept the url. A
            // null handler fails the type test, so IsFitContentProvider is not called on it.
            return handler is IVVideoWebViewActionHandler && handler.IsFitContentProvider(url);
        }

        public static bool IsVideoUrl(WebView webView, WebViewContentHandler.WebViewData data)
        {
            return data != null && IsVideoUrl(webView, data.Url, false);
        }

        public static void OpenUrlByAction(WebView webView, WebViewContentHandler.WebViewData data)
        {
            if (webView == null || data == null)
            {
                return;
            }
            // The seek waits for the load callback, because it would have no video to act on
            // before then; a play time of zero leaves the video at its start.
            webView.SetUrl(data.Url, true, (isLoaded) =>
            {
                if (isLoaded && data.PlayTime > 0f)
                {
                    SetWebViewVideoPlayTime(webView, data.PlayTime);
                }
            });
        }

        /// <summary>
        /// Plays or pauses the page's video; isSync: the state comes from the sharer (the page's own controls are
        /// left as the sharer set them).
        /// </summary>
        public static void SetWebViewVideoPlayOrPause(WebView webView, bool isPlay, bool isSync = false)
        {
            // With isPlay and isSync both true the script becomes play() on the video, then
            // controls=false on the same element.
            Eval(webView, Video + (isPlay ? ".play()" : ".pause()") + (isSync ? ";" + Video + ".controls=false" : string.Empty));
        }

        public static void SetWebViewVideoPlayTime(WebView webView, float playTime)
        {
            Eval(webView, Video + ".currentTime=" + playTime.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetWebViewVideoVolume(WebView webView, int volume)
        {
            // Maps 0-100 to the element's 0-1 range; for example 35 gives "0.35", and 150 is
            // clamped to 100 and gives "1".
            Eval(webView, Video + ".volume=" + (Mathf.Clamp(volume, 0, 100) / 100f).ToString(CultureInfo.InvariantCulture));
        }

        public static void SetWebViewVideoAutoPlay(WebView webView)
        {
            Eval(webView, Video + ".autoplay=true");
        }

        /// <summary>
        /// The page video's volume (0-100) as text; empty when the page tells none.
        /// </summary>
        public static void GetWebViewVideoVolume(WebView webView, Action<string> callback)
        {
            Eval(webView, Video + ".volume", (result) =>
            {
                float volume;
                // Reverses the setter: "0.35" becomes 35 and then "35"; an empty or unparsable
                // result gives an empty string.
                callback?.Invoke(float.TryParse(result, NumberStyles.Float, CultureInfo.InvariantCulture, out volume) ? Mathf.RoundToInt(volume * 100f).ToString(CultureInfo.InvariantCulture) : string.Empty);
            });
        }

        public static void GetWebViewVideoDuration(WebView webView, Action<string> callback)
        {
            // The raw result text is passed on unparsed.
            Eval(webView, Video + ".duration", callback);
        }

        /// <summary>
        /// The page video's play time (seconds) as text; onFail when the page tells none.
        /// </summary>
        public static void GetWebViewCurrentVideoTime(WebView webView, Action<string> callback, Action onFail = null)
        {
            Eval(webView, Video + ".currentTime", (result) => Answer(result, callback, onFail));
        }

        /// <summary>
        /// The play time as the video site's own player tells it (the page's player object when it has one).
        /// </summary>
        public static void GetWebViewCurrentVideoTimeByNativeSite(WebView webView, Action<string> callback, Action onFail = null)
        {
            // Uses window.player.getCurrentTime when the page defines it, and otherwise falls back
            // to the video element's currentTime.
            Eval(webView, "(window.player && window.player.getCurrentTime) ? window.player.getCurrentTime() : " + Video + ".currentTime", (result) => Answer(result, callback, onFail));
        }

        private static void Answer(string result, Action<string> callback, Action onFail)
        {
            // Without onFail, an empty result still goes to the callback as an empty string.
            if (string.IsNullOrEmpty(result) && onFail != null)
            {
                onFail();
                return;
            }
            callback?.Invoke(result);
        }

        public static void SetWebViewToFreedomMode(WebView webView, bool isFreedomMode)
        {
            if (webView == null)
            {
                return;
            }
            webView.SetInteractive(isFreedomMode);
        }

        public static void SetWebViewToPreviewMode(WebView webView, bool isPreviewMode)
        {
            if (webView == null)
            {
                return;
            }
            webView.SetInteractive(!isPreviewMode);
            // Leaving preview mode always passes false here, so the video-only limit is cleared.
            webView.SetOnlyVideo(isPreviewMode && IsVideoUrl(webView, webView.GetNowUrl(), false));
        }

        private static void Eval(WebView webView, string script, Action<string> callback = null)
        {
            if (webView == null || !webView.IsInitialized())
            {
                // The callback still fires, so a caller waiting for an answer always gets one,
                // even without a page.
                callback?.Invoke(string.Empty);
                return;
            }
            webView.EvalJS(script, callback);
        }
    }
}
