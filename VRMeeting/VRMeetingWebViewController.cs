/*
 * Tracks who owns the room's single shared web view and keeps it in step with the other users. A
 * local share loads the url and sends a share message. Share and unshare messages from others
 * arrive as multiplayer events and are applied the same way. Every path raises WebViewShareEvent
 * or WebViewUnShareEvent so the menus follow. shareOwnerId is the shared state: empty means
 * nothing is shared. The host lock and streaming mode are only stored from their events, and only
 * the lock is read here, when this user tries to share.
 */
using CommonComponent;
using SelteRen;
using SyncImage;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.WebView;
using VRMeeting.Multiplayer;

namespace VRMeeting
{
    /// <summary>
    /// The room's shared web view (the big web screen): one user shares a page (url sync: everyone opens the url)
    /// or streams it (video stream); the others see what is shared. Sharing is refused while the host locks it.
    /// </summary>
    public class VRMeetingWebViewController : IWebViewController
    {
        public const string VRmeetingWebViewId = "VRMeetingWebView";

        /// <summary>
        /// Profile id of whoever shares now, whether this user or another one. An empty value means
        /// no share, which IsPlaying and IsShareOwner both rely on.
        /// </summary>
        private string shareOwnerId = string.Empty;
        private bool isHostLocked = false;
        private bool isStreamingMode = false;

        protected override void Awake()
        {
            base.Awake();
            // The fixed id is put in every share message this view sends, and incoming share
            // events with another id are ignored.
            Init(VRmeetingWebViewId, webView);
        }

        void OnEnable()
        {
            EventBus.StartListeningEvent<VRMeetingMultiplayerShareWebViewEvent>(OnShareWebView);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUnShareWebViewEvent>(OnUnShareWebView);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockShareEvent>(OnLockShare);
            EventBus.StartListeningEvent<WebViewStreamingModeChangedEvent>(OnStreamingModeChanged);
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<VRMeetingMultiplayerShareWebViewEvent>(OnShareWebView);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUnShareWebViewEvent>(OnUnShareWebView);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockShareEvent>(OnLockShare);
            EventBus.StopListeningEvent<WebViewStreamingModeChangedEvent>(OnStreamingModeChanged);
        }

        public bool IsShareOwner()
        {
            // True only while a share is active and its owner id equals this user's profile id.
            return !string.IsNullOrEmpty(shareOwnerId) && shareOwnerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
        }

        /// <summary>
        /// Someone shares a page now.
        /// </summary>
        public bool IsPlaying()
        {
            return !string.IsNullOrEmpty(shareOwnerId);
        }

        /// <summary>
        /// This user's shared page is streamed (captured) to the others.
        /// </summary>
        public bool IsCapture()
        {
            // Passing true makes inactive children count too, so a capture component on a disabled
            // object is still found.
            SyncImageCapture capture = GetComponentInChildren<SyncImageCapture>(true);
            return capture != null && capture.IsStarted();
        }

        /// <summary>
        /// The stream of someone else's page is shown.
        /// </summary>
        public bool IsRendererOpen()
        {
            SyncImageRenderer renderer = GetComponentInChildren<SyncImageRenderer>(true);
            return renderer != null && renderer.IsStarted();
        }

        public bool IsHostLocked()
        {
            return isHostLocked;
        }

        public bool IsStreamingMode()
        {
            return isStreamingMode;
        }

        /// <summary>
        /// The web view object (prepared in the preview) becomes the shared web view.
        /// </summary>
        public void ReplaceWebViewObj(GameObject webViewObj)
        {
            if (webViewObj == null)
            {
                return;
            }
            // The old web view is destroyed only when it is a different object. Passing in the
            // current one just reparents it and runs Init again.
            if (webView != null && webView.gameObject != webViewObj)
            {
                Destroy(webView.gameObject);
            }
            // Passing false keeps the object's local position, rotation and scale, so it takes its
            // place under this controller.
            webViewObj.transform.SetParent(transform, false);
            Init(VRmeetingWebViewId, webViewObj.GetComponent<WebView>());
        }

        /// <summary>
        /// Opens the page on the shared web view and tells the others to open it too.
        /// </summary>
        public void OpenUrlAndSendShareMessagesAndEvents(WebViewContentHandler.WebViewData data)
        {
            // The lock is checked only here, when this user shares. Shares heard from others are
            // applied even while locked.
            if (data == null || isHostLocked)
            {
                Debug.LogWarning("[VRMeetingWebViewController][OpenUrlAndSendShareMessagesAndEvents] nothing to share or share locked");
                return;
            }
            // The owner is set before the message goes out, so IsShareOwner is already true for
            // any listener of the share event below.
            shareOwnerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            if (webView != null)
            {
                webView.SetUrl(data.Url, true);
            }
            VRMeetingMultiplayerManager.instance.SendShareWebViewMessage(VRmeetingWebViewId, data.Url, data.ContentProvider, data.IsLive, data.PlayTime);
            EventBus.TriggerEvent(new WebViewShareEvent(VRmeetingWebViewId, data.Url, data.ContentProvider, data.IsLive));
        }

        /// <summary>
        /// Stops this user's share (tells the others); clearWebView: the shared web view goes blank.
        /// </summary>
        public void SendUnShareMessagesAndEvents(bool clearWebView)
        {
            // Only the owner sends the unshare message. A non-owner still clears the local state
            // and raises the unshare event, so its menus reset too.
            if (IsShareOwner())
            {
                VRMeetingMultiplayerManager.instance.SendUnShareWebViewMessage(VRmeetingWebViewId);
            }
            ClearShare(clearWebView);
            EventBus.TriggerEvent(new WebViewUnShareEvent(VRmeetingWebViewId));
        }

        /// <summary>
        /// Nothing is shared: the menus showing the share go back to their empty state.
        /// </summary>
        public void SendEmptyShareEventsAndUpdateUI()
        {
            // Unlike an unshare, no message is sent and the page stays loaded. The menus get a
            // share event with an empty url and provider.
            ClearShare(false);
            EventBus.TriggerEvent(new WebViewShareEvent(VRmeetingWebViewId, string.Empty, string.Empty, false));
        }

        private void ClearShare(bool clearWebView)
        {
            shareOwnerId = string.Empty;
            if (clearWebView && webView != null)
            {
                webView.SetUrl(WebView.blankURL, true);
            }
        }

        private void OnShareWebView(VRMeetingMultiplayerShareWebViewEvent theEvent)
        {
            if (theEvent.WebviewId != VRmeetingWebViewId)
            {
                return;
            }
            // The sender becomes the owner even if someone else was sharing. Only that sender's
            // unshare is honoured later.
            shareOwnerId = theEvent.senderPlayerId;
            if (webView != null)
            {
                webView.SetUrl(theEvent.Url, true);
            }
            EventBus.TriggerEvent(new WebViewShareEvent(theEvent.WebviewId, theEvent.Url, theEvent.ContentProvider, theEvent.IsLive));
        }

        private void OnUnShareWebView(VRMeetingMultiplayerUnShareWebViewEvent theEvent)
        {
            // An unshare from anyone but the current owner is ignored, so a stale unshare cannot
            // blank a newer share.
            if (theEvent.WebviewId != VRmeetingWebViewId || theEvent.senderPlayerId != shareOwnerId)
            {
                return;
            }
            ClearShare(true);
            EventBus.TriggerEvent(new WebViewUnShareEvent(theEvent.WebviewId));
        }

        private void OnLockShare(HostControlBeRequestedToLockShareEvent theEvent)
        {
            // Stored only. OpenUrlAndSendShareMessagesAndEvents reads it.
            isHostLocked = theEvent.isLock;
        }

        private void OnStreamingModeChanged(WebViewStreamingModeChangedEvent theEvent)
        {
            isStreamingMode = theEvent.isStreamingMode;
        }
    }
}
