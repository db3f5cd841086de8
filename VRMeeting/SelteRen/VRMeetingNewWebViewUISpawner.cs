/*
 * Stores what its owner pushes in: the three video handlers from WebView.SetActionsHandler, the
 * cast mode and the keyboard spawner. It also exposes pop-up events and a CanPopup switch that a
 * listener can clear to refuse a new window.
 */
using System;
using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// The app's spawner of the windows (pop-ups) a web page opens, on the web view object. It keeps the video handlers
    /// the web view is given so that the pop-ups it opens report to the same listeners.
    /// </summary>
    public class VRMeetingNewWebViewUISpawner : MonoBehaviour
    {
        private EventHandler<IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs> onChangedToOwnHtmlPlayer;
        private EventHandler<IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs> onAfterChangedToOwnHtmlPlayer;
        private EventHandler<IVVideoWebViewActionHandler.VideoStatusChangedEventArgs> onVideoStatusChanged;

        /// <summary>
        /// Each call replaces all three stored handlers, even with null. WebView.SetActionsHandler,
        /// by contrast, adds subscriptions.
        /// </summary>
        public void SetActionsHandler(EventHandler<IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs> onChangedToOwnHtmlPlayer,
            EventHandler<IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs> onAfterChangedToOwnHtmlPlayer,
            EventHandler<IVVideoWebViewActionHandler.VideoStatusChangedEventArgs> onVideoStatusChanged)
        {
            this.onChangedToOwnHtmlPlayer = onChangedToOwnHtmlPlayer;
            this.onAfterChangedToOwnHtmlPlayer = onAfterChangedToOwnHtmlPlayer;
            this.onVideoStatusChanged = onVideoStatusChanged;
        }

        /// <summary>
        /// The pop-ups open in the whole app (the browser stand-in opens none).
        /// </summary>
        public static int PopupCount { get; private set; }

        /// <summary>
        /// These are public delegate fields rather than events, so any holder can invoke them or
        /// overwrite them with plain assignment; += still adds listeners.
        /// </summary>
        public EventHandler<string> BeforeNewWebViewUIPopuped;
        public EventHandler<WebView> NewWebViewUIPopuped;
        public EventHandler<int> PopupDestoryed;

        /// <summary>
        /// Set by BeforeNewWebViewUIPopuped's listener: whether the page's new window may open.
        /// </summary>
        public bool CanPopup { get; set; } = true;

        private bool isCastMode = false;
        /// <summary>
        /// Null until SetKeyboardSpawner is called.
        /// </summary>
        private VRMeeting.Menu.WebViewKeyBoardSpawner keyboardSpawner;

        public void SetCastMode(bool isCastMode)
        {
            this.isCastMode = isCastMode;
        }

        public void SetKeyboardSpawner(VRMeeting.Menu.WebViewKeyBoardSpawner spawner)
        {
            keyboardSpawner = spawner;
        }
    }
}
