/*
 * Fronts a platform web view implementation that IWebView.CreateInstance builds for this object.
 * Navigation, input, rendering and script calls are forwarded behind a null check, and most input
 * is dropped while the view is not interactive. Init creates the implementation and waits for its
 * onInitialized; OnInitialized then applies the stored resolution, raises initialized and
 * subscribes to URL, message and load-progress events. URL changes feed a history list with a
 * current index, filtered and observed by the IWebViewActionHandler components gathered in Awake.
 * SetUrl while hidden is held until Show(true), and the user agent mode is static, shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace SelteRen
{
    public class WebView : MonoBehaviour
    {
        /// <summary>
        /// Resolution in pixels. Init can overwrite it, and Resize applies it only after the
        /// implementation reports initialized and only when both sides are nonzero.
        /// </summary>
        [SerializeField]
        private int width;
        [SerializeField]
        private int height;

        public int Width { get { return width; } }
        public int Height { get { return height; } }

        /// <summary>
        /// Reads the implementation's own url, so it can differ from the history entry at
        /// nowAtHistoryIdx. Returns empty when there is no implementation.
        /// </summary>
        public string CurrentSetUrl { get { if (webViewImpl != null) {  return webViewImpl.url; } else { return string.Empty; } } }
        public string CurrentTitle { get { return nowTitle; } }

        [field: SerializeField]
        public event EventHandler initialized;
        public event EventHandler<string> titleChanged;
        public event EventHandler<Vector2> cursorMoved;
        public event EventHandler<float> zoomChanged;
        public event EventHandler<WebViewLoadProgressParm> loadStatusChanged;
        /// <summary>
        /// Static, so subscribers hear SetUserAgent calls from every WebView, along with the new
        /// mobile flag.
        /// </summary>
        public static event EventHandler<bool> mobileViewChanged;

        /// <summary>
        /// ResetUrl loads this page as a clearing step. Any URL containing it is kept out of
        /// history and never triggers the user agent switch.
        /// </summary>
        public static string blankURL = "about:blank";
        /// <summary>
        /// Last nonempty URL from a URL change; action handlers receive it when only the title
        /// changes.
        /// </summary>
        private string nowUrl = "";
        private string nowTitle = "";

        private IWebView webViewImpl;
        /// <summary>
        /// Set only by InitWebViewWithParms and cleared by UnInit. RecordUrlToHistory ignores URLs
        /// until it is set.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// Navigation history. nowAtHistoryIdx points at the current entry, -1 meaning none yet,
        /// and entries after it are forward history.
        /// </summary>
        private List<String> urlHistory;
        /// <summary>
        /// When false, cursor, click, press, focus, typing, keys, move, zoom and SetOnlyVideo calls
        /// return silently. Navigation, showing and script calls still go through.
        /// </summary>
        private bool isInteractive = true;
        private int nowAtHistoryIdx = -1;
        /// <summary>
        /// Every IWebViewActionHandler component on this object, collected once in Awake;
        /// components added later are not seen.
        /// </summary>
        public IWebViewActionHandler[] actionHandlers;

        /// <summary>
        /// Starts true and changes only on non-desktop platforms, because both user agent setters
        /// return early on Windows and macOS players and editors.
        /// </summary>
        private static bool isMobileView = true;

        public static bool IsMobileView { get { return isMobileView; } }
        /// <summary>
        /// One-shot request: the next non-blank URL change on a mobile platform that no handler
        /// claims calls SetUserAgent(true), clears this flag and reloads the URL.
        /// </summary>
        public static bool IsAutoChangeUserAgentToDesktop = false;

        /// <summary>
        /// Pending navigation stored by SetUrl while hidden. Only the latest URL and callback are
        /// kept, and Show(true) consumes them.
        /// </summary>
        private Action<bool> setUrlAction;
        private string setUrlPending;

        public class WebViewParamInit
        {
            public int width;
            public int height;
        }

        public class WebViewLoadProgressParm
        {
            public ProgressChangeType status;
            public float progress;
        }
        /// <summary>
        /// OnLoadProgressChanged casts the implementation's int status straight to this enum, so
        /// the order is part of the contract: 0 Started, 1 Finished, 2 Failed, 3 Updated.
        /// </summary>
        public enum ProgressChangeType
        {
            Started,
            Finished,
            Failed,
            Updated,
        }

        private void Awake()
        {
            // The history list is created here, so the history methods rely on Awake having run
            // first.
            urlHistory = new List<string>();
            actionHandlers = GetComponents<IWebViewActionHandler>();
        }

        public IWebViewActionHandler[] GetAllActionsHandlers() { return actionHandlers; }
        /// <summary>
        /// Without a url argument it falls back to the implementation's current URL. At most one
        /// handler may claim a given URL: SingleOrDefault throws InvalidOperationException if two
        /// match, and returns null if none does.
        /// </summary>
        public IWebViewActionHandler GetActionHandler(string url=null)
        {
            if (string.IsNullOrEmpty(url))
            {
                url = CurrentSetUrl;
                Debug.Log("WebView::GetActionHandler url:" + url);
            }
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogWarning("WebView::GetActionHandler url still null, return null");
                return null;
            }
            return actionHandlers.SingleOrDefault(fitHandler => fitHandler.IsFitContentProvider(url));
        }

        /// <summary>
        /// True only when exactly one handler reports that it auto-changes the user agent for this
        /// URL; if two claim it, SingleOrDefault throws.
        /// </summary>
        public bool IsUrlAutoChangeUAInAllActionHnadler(string url = null)
        {
            if (string.IsNullOrEmpty(url))
            {
                Debug.LogWarning("WebView::IsUrlAutoChangeUAInAllActionHnadler url is null, return false");
                return false;
            }
            return actionHandlers.SingleOrDefault(fitHandler => fitHandler.IsUrlAutoChangeUA(url)) != null;
        }

        /// <summary>
        /// If an implementation exists but has not yet reported initialized, it is destroyed and
        /// rebuilt. Once initialized, a call only overwrites the stored width and height read by
        /// Width and Height.
        /// </summary>
        public void Init(WebViewParamInit webViewParamInit = null)
        {
            if(webViewParamInit != null)
            {
                Debug.LogFormat( "[WebView:Init] Res:{0}x{1}", webViewParamInit.width , webViewParamInit.height);
                width = webViewParamInit.width;
                height = webViewParamInit.height;
            }

            if (!isInitialized && webViewImpl != null)
            {
                Destroy(webViewImpl.gameObject);
                webViewImpl = null;
            }

            if (webViewImpl == null)
            {
                webViewImpl = IWebView.CreateInstance(this.gameObject, Vector3.one);
                Debug.Log("[WebView::Init]");
                if (webViewImpl != null)
                {
                    // The first INewWebViewUISpawner on this object or its children is handed to
                    // the new implementation, so the windows it opens go through that spawner.
                    INewWebViewUISpawner spawner = gameObject.GetComponentInChildren<INewWebViewUISpawner>();
                    SetNewBrowserUISpawner(spawner);
                    // The remaining subscriptions wait for OnInitialized, so URL, message and
                    // progress events are heard only after the implementation reports ready.
                    webViewImpl.onInitialized.AddListener(OnInitialized);
                }
            }
        }

        /// <summary>
        /// Tears down the implementation and drops the subscribers of initialized, titleChanged,
        /// cursorMoved and zoomChanged. loadStatusChanged, the static events and the URL history
        /// are left as they are, and a later Init builds a new implementation.
        /// </summary>
        public void UnInit()
        {
            Debug.Log("[WebView::UnInit]");
            if(webViewImpl != null)
            {
                webViewImpl.onInitialized.RemoveListener(OnInitialized);
                webViewImpl.onLoadProgressChanged.RemoveListener(OnLoadProgressChanged);
                Destroy(webViewImpl.gameObject);
            }
            webViewImpl = null;
            initialized = null;
            titleChanged = null;
            cursorMoved = null;
            zoomChanged = null;
            isInitialized = false;
        }

        /// <summary>
        /// Calls UnInit only when an implementation exists, so destroying a WebView that was never
        /// initialized does nothing here.
        /// </summary>
        private void OnDestroy()
        {
            if (webViewImpl != null)
            {
                UnInit();
            }
        }

        /// <summary>
        /// Runs in a fixed order: resolution and the initialized event first, then the URL, message
        /// and progress listeners. Any handler of initialized therefore runs before those listeners
        /// are attached.
        /// </summary>
        private void OnInitialized()
        {
            Debug.Log("[WebView::OnInitialized]");

            InitWebViewWithParms();
            AddUrlChanged(OnUrlChanged);
            AddOnMessage(OnMessage);
            webViewImpl.onLoadProgressChanged.AddListener(OnLoadProgressChanged);
        }

        private void InitWebViewWithParms()
        {
            Debug.Log("[WebView::InitWebViewWithParms] " + this.gameObject.name);
            // Both sides must be nonzero because Resize rejects zero, so an unset size leaves the
            // implementation's own resolution in place.
            if ( width != 0 && height !=0)
            {
                Resize(width, height);
            }
            isInitialized = true;
            Debug.Log("[WebView::InitWebViewWithParms] initialized " + ((initialized)?.ToString()));
            initialized?.Invoke(this,EventArgs.Empty);
        }

        public bool IsInitialized()
        {
            return isInitialized;
        }
        public bool IsShow()
        {
            if (webViewImpl == null)
            {
                return false;
            }
            return webViewImpl.IsShow();
        }

        public void SetRenderMesh(Mesh mesh)
        {
            if (webViewImpl == null)
            {
                return;
            }
            webViewImpl.SetRenderMesh(mesh);
        }

        public void SetInteractive(bool isInteractive)
        {
            Debug.Log("[WebView::SetInteractive] " + isInteractive.ToString());
            this.isInteractive = isInteractive;
        }
        public bool GetInteractive()
        {
            Debug.Log(string.Format( "[WebView::GetInteractive] {0}", (isInteractive)));
            return isInteractive;
        }

        //special for new window open when WebView not shown
        public static void SetUserAgentBeforeInit(bool isMobileView)
        {
            Debug.Log( string.Format( "[WebView::SetUserAgentBeforeInit] {0}", (isMobileView)));
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                Debug.LogWarning("[WebView::SetUserAgentBeforeInit] isConsolePlatform  -- not support");
                Debug.LogWarning("[WebView::SetUserAgent] isConsolePlatform  -- not support");
                return;
            }
            WebView.isMobileView = isMobileView;
        }

        /// <summary>
        /// On non-desktop platforms the static flag changes even when there is no implementation.
        /// The implementation is updated, and mobileViewChanged raised, only when one exists.
        /// </summary>
        public void SetUserAgent(bool isMobileView)
        {
            Debug.Log(string.Format( "[WebView::SetUserAgent] {0}",(isMobileView)));
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                Debug.LogWarning("[WebView::SetUserAgent] isConsolePlatform  -- not support");
                return;
            }
            WebView.isMobileView = isMobileView;
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::SetUserAgent] webViewImpl is null");
                return;
            }
            webViewImpl.SetUserAgent(isMobileView);
            mobileViewChanged?.Invoke(this, isMobileView);
        }

        /// <summary>
        /// Hidden and not forced: the URL and callback are stored as pending, replacing any earlier
        /// pair. Shown or forced: the pending pair is cleared and the URL loads now. Example:
        /// SetUrl(a), then SetUrl(b) while hidden, then Show(true) loads only b, with b's callback.
        /// </summary>
        public void SetUrl(string nowUrl, bool immediaytelySet=false, Action<bool> OnLoaded = null)
        {
            Debug.Log("[WebView::SetUrl] url:" + nowUrl);
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::SetUrl] webViewImpl is null");
                return;
            }
            if (!webViewImpl.IsShow() && !immediaytelySet)
            {
                setUrlAction = OnLoaded;
                setUrlPending = nowUrl;
            }
            if (webViewImpl.IsShow() || immediaytelySet)
            {
                setUrlAction = null;
                setUrlPending = null;
                webViewImpl.SetUrl(nowUrl, OnLoaded);
            }
        }

        public void TypeText(string text)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::TypeText] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.TypeText(text);
        }

        public void PressKey(KeyCode key)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::PressKey] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.PressKey(key);
        }

        /// <summary>
        /// Returns the history entry at the current index, not the implementation's URL. Returns
        /// empty when there is no implementation or no history.
        /// </summary>
        public string GetNowUrl()
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::GetNowUrl] webViewImpl is null");
                return string.Empty;
            }
            if (urlHistory.Count == 0)
            {
                Debug.Log("[WebView::GetNowUrl] urlHistory.Count is 0");
                return string.Empty;
            }
            if (nowAtHistoryIdx > urlHistory.Count)
            {
                Debug.Log("[WebView::GetNowUrl] more count!!! nowAtHistoryIdx is " + nowAtHistoryIdx);
                return string.Empty;
            }
            return urlHistory[nowAtHistoryIdx];
        }
        public int GetNowHistoryIdx() { return nowAtHistoryIdx; }
        public int GetHistoryCount() { return urlHistory.Count; }

        /// <summary>
        /// Moves the index first and then navigates. When the resulting URL change arrives,
        /// RecordUrlToHistory finds the same URL at the index and adds nothing, so forward entries
        /// survive. An idx outside 0 to Count-1 returns empty and changes nothing.
        /// </summary>
        public string SetToHistoryIdx(int idx)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::SetToHistoryIdx] webViewImpl is null");
                return string.Empty;
            }
            if (urlHistory.Count == 0)
            {
                Debug.Log("[WebView::SetToHistoryIdx] urlHistory.Count is 0");
                return string.Empty;
            }
            if (nowAtHistoryIdx >= urlHistory.Count)
            {
                Debug.Log("[WebView::SetToHistoryIdx] more count!!! nowAtHistoryIdx is " + nowAtHistoryIdx);
                return string.Empty;
            }
            if (idx >= urlHistory.Count || idx < 0)
            {
                return string.Empty;
            }
            nowAtHistoryIdx = idx;
            SetUrl(urlHistory[nowAtHistoryIdx]);
            return urlHistory[nowAtHistoryIdx];
        }

        /// <summary>
        /// Steps the index back and navigates the same way as SetToHistoryIdx. From the first entry
        /// the index would go to -1; it is reset to 0 and empty is returned without navigating.
        /// </summary>
        public string GoBack()
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::GoBack] webViewImpl is null");
                return string.Empty;
            }
            if (urlHistory.Count == 0)
            {
                Debug.Log("[WebView::GoBack] urlHistory.Count is 0");
                return string.Empty;
            }
            if (nowAtHistoryIdx > urlHistory.Count)
            {
                Debug.Log("[WebView::GoBack] more count!!! nowAtHistoryIdx is " + nowAtHistoryIdx);
                return string.Empty;
            }
            nowAtHistoryIdx--;
            if (nowAtHistoryIdx >= urlHistory.Count || nowAtHistoryIdx < 0)
            {
                Debug.LogError("[WebView::GoBack] nowAtHistoryIdx is wrong " + nowAtHistoryIdx);
                nowAtHistoryIdx = 0;
                return string.Empty;
            }
            Debug.Log("[WebView::GoBack] nowAtHistoryIdx " + nowAtHistoryIdx + ", url:" + urlHistory[nowAtHistoryIdx]);
            SetUrl(urlHistory[nowAtHistoryIdx]);
            return urlHistory[nowAtHistoryIdx];
        }
        /// <summary>
        /// Steps forward. Past the last entry the index is clamped to Count-1 and empty is
        /// returned. Example: three entries at index 2 gives 3, which resets to 2 with no
        /// navigation.
        /// </summary>
        public string GoForward()
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::GoForward] webViewImpl is null");
                return string.Empty;
            }
            if (urlHistory.Count == 0)
            {
                Debug.LogError("[WebView::GoForward] urlHistory.Count is 0");
                return string.Empty;
            }
            nowAtHistoryIdx++;
            if (nowAtHistoryIdx >= urlHistory.Count || nowAtHistoryIdx < 0)
            {
                Debug.LogError("[WebView::GoForward] nowAtHistoryIdx is wrong " + nowAtHistoryIdx);
                nowAtHistoryIdx = urlHistory.Count - 1;
                return string.Empty;
            }
            Debug.Log("[WebView::GoForward] nowAtHistoryIdx " + nowAtHistoryIdx + ", url:" + urlHistory[nowAtHistoryIdx]);
            SetUrl(urlHistory[nowAtHistoryIdx]);
            return urlHistory[nowAtHistoryIdx];
        }

        public void Reload()
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::Reload] webViewImpl is null");
                return;
            }

            webViewImpl.Reload();
        }

        public void Resize(int width, int height)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::Resize] webViewImpl is null");
                return;
            }

            // A zero in either dimension is refused before it reaches the implementation.
            if(width == 0 || height == 0)
            {
                Debug.LogError("[WebView::Resize] cannot resize the width and height to 0");
                return;
            }
            webViewImpl.Resize(width, height);
        }

        /// <summary>
        /// Adds the listeners to every IVVideoWebViewActionHandler component on this object,
        /// skipping the first two when null. Each call adds another subscription, so calling twice
        /// delivers each event twice. The same three are then passed to the pop-up spawner on this
        /// object, which replaces its stored ones.
        /// </summary>
        public void SetActionsHandler(EventHandler<IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs> onChangedToOwnHtmlPlayer, EventHandler<IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs> onAfterChangedToOwnHtmlPlayer, EventHandler<IVVideoWebViewActionHandler.VideoStatusChangedEventArgs> onVideoStatusChanged)
        {
            var handlers = GetComponents<IVVideoWebViewActionHandler>();
            foreach (var fitHandler in handlers)
            {
                if (onChangedToOwnHtmlPlayer != null)
                {
                    fitHandler.OnChangedToOwnHtmlPlayer += onChangedToOwnHtmlPlayer;
                }
                if (onAfterChangedToOwnHtmlPlayer != null)
                {
                    fitHandler.OnAfterChangedToOwnHtmlPlayer += onAfterChangedToOwnHtmlPlayer;
                }
                fitHandler.OnVideoStatusChanged += onVideoStatusChanged;
            }

            var onsitespawner = GetComponent<VRMeetingNewWebViewUISpawner>();
            if(onsitespawner != null)
            {
                onsitespawner.SetActionsHandler(onChangedToOwnHtmlPlayer, onAfterChangedToOwnHtmlPlayer, onVideoStatusChanged);
            }
        }

        /// <summary>
        /// Show(false) before any Init does nothing. Show(true) creates the implementation and
        /// shows it at once, before it has reported initialized. After showing, a pending SetUrl is
        /// replayed with the immediate flag set, so it is not stored again.
        /// </summary>
        public void Show(bool bShow)
        {
            if (!bShow && webViewImpl == null)
            {
                return;
            }
            if (webViewImpl == null)
            {
                Init(null);
            }

            Debug.Log("[WebView::Show] bShow:" + bShow.ToString());
            webViewImpl.Show(bShow);
            if (bShow && setUrlPending != null)
            {
                SetUrl(setUrlPending, true, setUrlAction);
            }
        }

        public void CursorMove(Vector2 pos)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::CursorMove] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.CursorMove(pos);

            // Raised only after the move reached the implementation, so it never fires without an
            // implementation or while not interactive.
            cursorMoved?.Invoke(this, pos);
        }
        public void Click(Vector2 pos)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::Click] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.Click(pos);
        }

        public void PressDown(Vector2 pos)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::PressDown] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.PressDown(pos);
        }

        public void PressUp(Vector2 pos)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::PressUp] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.PressUp(pos);
        }
        public void Focus()
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::Focus] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.Focus();
        }
        public void Blur()
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::Blur] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.Blur();
        }

        /// <summary>
        /// The implementation takes the mouse position first, then the deltas.
        /// </summary>
        public void Move(float deltaX, float deltaY, Vector2 mousePos)
        {
            if (webViewImpl == null)
            {
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.Move(mousePos, deltaX, deltaY);
        }

        /// <summary>
        /// Passes Vector2.zero as the mouse position.
        /// </summary>
        public void Move(float deltaX, float deltaY)
        {
            if (webViewImpl == null)
            {
                return;
            }
            Move(deltaX, deltaY, Vector2.zero);
        }
        public void Zoom(float factor)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::Zoom] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.Zoom(factor);
            // Carries the factor passed in, not the value GetZoom reads back afterwards.
            zoomChanged?.Invoke(this, factor);

        }

        /// <summary>
        /// Delegates to Zoom, so it obeys the interactive check and zoomChanged carries
        /// scaleFactor.
        /// </summary>
        public void ZoomByPoint(float scaleFactor, Vector2 viewpoint)
        {
            Zoom(scaleFactor);
        }

        public float GetZoom()
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::Zoom] webViewImpl is null");
                return 0;
            }
            return webViewImpl.GetZoom();
        }

        public Texture GetTexture()
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::GetTexture] webViewImpl is null");
                return null;
            }
            return webViewImpl.GetTexture();
        }

        public Material GetShareMaterial()
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::GetShareMaterial] webViewImpl is null");
                return null;
            }
            return webViewImpl.GetShareMaterial();
        }

        public void SetOnlyVideo(bool isOnlyVideo)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::SetOnlyVideo] webViewImpl is null");
                return;
            }
            if (!isInteractive)
            {
                return;
            }
            webViewImpl.SetOnlyVideo(isOnlyVideo);
        }
        public void SetMeshLayer(int layer)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::SetMeshLayer] webViewImpl is null");
                return;
            }
            Debug.Log("[WebView::SetMeshLayer] layer:" + layer);
            // Negative layers are replaced by 0, Unity's Default layer; for example -3 becomes 0.
            if ( layer <= 0)
            {
                layer = 0;
                Debug.Log("[WebView::SetMeshLayer] set layer to defalut" );
            }

            webViewImpl.SetMeshLayer(layer);
        }

        public int GetMeshLayer()
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::SetMeshLayer] webViewImpl is null");
                // -1 is never a valid layer, so it signals that there is no implementation.
                return -1;
            }
            return webViewImpl.GetMeshLayer();
        }

        /// <summary>
        /// The callback receives the script's result as a string. Without an implementation the
        /// script is dropped and the callback never runs.
        /// </summary>
        public void EvalJS(string script, Action<string> resultCallback = null)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::EvalJS] webViewImpl is null");
                return;
            }
            webViewImpl.EvalJS(script, resultCallback);
        }

        public void SetNewBrowserUISpawner(INewWebViewUISpawner newWebViewUISpawner)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::SetNewBrowserUISpawner] webViewImpl is null");
                return;
            }
            webViewImpl.SetNewBrowserUISpawner(newWebViewUISpawner);
        }

        public INewWebViewUISpawner GetNewBrowserUISpawner()
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::GetNewBrowserUISpawners] webViewImpl is null");
                return null;
            }
            return webViewImpl.GetNewBrowserUISpawner();
        }

        /// <summary>
        /// True when the spawner reports at least one child web view; false when there is no
        /// implementation or no spawner.
        /// </summary>
        public bool HasPopup()
        {
            var windowsManager = GetNewBrowserUISpawner();
            if (windowsManager == null)
            {
                return false;
            }
            IWebViewUI childWebView = windowsManager.GetFirstChildWebView();
            if (childWebView != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pauses the implementation first, then each action handler. Without an implementation
        /// nothing is paused, handlers included; Resume mirrors this.
        /// </summary>
        public void Pause()
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::Pause] webViewImpl is null");
                return;
            }
            webViewImpl.Pause();

            var allActionHandler = GetAllActionsHandlers();
            foreach (var handler in allActionHandler) {
                handler.Pause();
            }

        }

        public void Resume()
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::Resume] webViewImpl is null");
                return;
            }
            webViewImpl.Resume();
            var allActionHandler = GetAllActionsHandlers();
            foreach (var handler in allActionHandler) {
                handler.Resume();
            }
        }

        /// <summary>
        /// Unlike CheckTitleChanged, this sets the title without notifying the action handlers.
        /// </summary>
        public void ChangeTitle(string changedTitle)
        {
            nowTitle = changedTitle;
            titleChanged?.Invoke(this, nowTitle);
        }

        /// <summary>
        /// The listener is registered on the current implementation object only, so it must be
        /// added again once UnInit and Init build another. Without an implementation the call is
        /// dropped.
        /// </summary>
        public void AddCursorChanged(UnityAction<CursorType> cursorEvent)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("[WebView::AddCursorChanged] webViewImpl is null");
                return;
            }
            webViewImpl.onCursorChanged.AddListener(cursorEvent);
        }
        public void RemoveCursorChanged(UnityAction<CursorType> cursorEvent)
        {
            if (webViewImpl != null)
            {
                webViewImpl.onCursorChanged.RemoveListener(cursorEvent);
            }
        }
        public void AddEditableChanged(UnityAction<string,bool,bool> editiableEvent)
        {
            if (webViewImpl == null)
            {
                Debug.Log("[WebView::AddEditableChanged] webViewImpl is null");
                return;
            }
            else 
            {
                Debug.Log("[WebView::AddEditableChanged] webViewImpl  AddEditableChanged AddListener " + editiableEvent);
            }
            webViewImpl.onNodeEditableChanged.AddListener(editiableEvent);
            
        }

        public void RemoveEditableChanged(UnityAction<string, bool, bool> editiableEvent)
        {
            if (webViewImpl != null)
            {
                webViewImpl.onNodeEditableChanged.RemoveListener(editiableEvent);
                Debug.Log("[WebView::AddEditableChanged] webViewImpl RemoveEditableChanged RemoveListener " + editiableEvent);
            }
            

        }

        public void AddUrlChanged(UnityAction<string, string> urlChangeEvent)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("WebView::AddUrlChanged] webViewImpl is null");
                return;
            }
            Debug.Log("WebView::AddUrlChanged]");
            webViewImpl.onUrlChanged.AddListener(urlChangeEvent);                
        }

        public void RemoveUrlChanged(UnityAction<string, string> urlChangeEvent)
        {
            if (webViewImpl != null)
            {
                webViewImpl.onUrlChanged.RemoveListener(urlChangeEvent);
            }
        }

        public void AddOnMessage(UnityAction<string, string> onMessageEvent)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("WebView::AddOnMessage] webViewImpl is null");
                return;
            }
            webViewImpl.onMessage.AddListener(onMessageEvent);
        }

        public void RemoveOnMessage(UnityAction<string, string> onMessageEvent)
        {
            if (webViewImpl != null)
            {
                webViewImpl.onMessage.RemoveListener(onMessageEvent);
            }
        }

        public void AddOnLoadFailed(UnityAction urlLoadFailEvent)
        {
            if (webViewImpl == null)
            {
                Debug.LogError("WebView::AddOnLoadFailed] webViewImpl is null");
                return;
            }
            Debug.Log("WebView::AddOnLoadFailed]");
            webViewImpl.onLoadFailed.AddListener(urlLoadFailEvent);
        }

        public void RemoveOnLoadFailed(UnityAction urlLoadFailEvent)
        {
            if (webViewImpl != null)
            {
                webViewImpl.onLoadFailed.RemoveListener(urlLoadFailEvent);
            }
        }
        /// <summary>
        /// Returns the live list rather than a copy, so a caller's changes affect navigation.
        /// </summary>
        public List<string> GetUrlHistory()
        {
            return urlHistory;
        }
        /// <summary>
        /// Adopts the given list object and index as given, with no range check. The next recorded
        /// URL clears the list if the index is -1 or below, or pulls it back to the last entry if
        /// it is past the end.
        /// </summary>
        public void SetUrlHistory(List<string> oldHistory, int nowIdx)
        {
            urlHistory = oldHistory;
            nowAtHistoryIdx = nowIdx;
        }
        /// <summary>
        /// The index is left as it is. The next recorded URL finds it past the end, resets it to
        /// -1, and then adds the URL at index 0.
        /// </summary>
        public void ClearUrlHistory()
        {
            Debug.Log("[WebView::ClearUrlHistory]");
            urlHistory.Clear();
        }

        /// <summary>
        /// A title-only change reaches the handlers together with the last nonempty URL, then
        /// raises titleChanged.
        /// </summary>
        private void CheckTitleChanged(string title)
        {
            nowTitle = title;
            foreach (var actionHandler in actionHandlers)
            {
                actionHandler.OnTitleChanged(nowUrl, title);
            }

            titleChanged?.Invoke(this, nowTitle);
        }
        /// <summary>
        /// A URL is kept out of history when WebViewSettings marks it as the loading page or when
        /// any handler asks to skip it.
        /// </summary>
        private bool IsNeedRecordUrlToHistory(string url)
        {
            if (WebViewSettings.IsLoadingPageUrl(url))
            {
                return false;
            }

            foreach (var actionHandler in actionHandlers)
            {
                if (actionHandler.IsSkipUrlToHistory(url))
                {
                    Debug.Log("[WebView::onUrlChanged] IsSkipUrlToHistory is true");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// An empty URL means only the title changed. Otherwise the handlers see the URL first,
        /// then the user agent switch may start a reload, and the URL is recorded last.
        /// </summary>
        private void OnUrlChanged(string url, string title)
        {
            Debug.Log("[WebView::onUrlChanged] url " + url + ", titile " + title);
            if(string.IsNullOrEmpty(url))
            {
                CheckTitleChanged(title);
                return;
            }
            nowUrl = url;
            Debug.Log("[WebView::onUrlChanged] do IWebViewActionHandler");
            foreach (var actionHandler in actionHandlers)
            {
                actionHandler.OnUrlChanged(url, title);
            }

            SetUserAgentByUrlWhenAutoChangedUA(url);

            if (IsNeedRecordUrlToHistory(url))
            {
                RecordUrlToHistory(url);
            }
        }

        /// <summary>
        /// All checks must pass: a mobile platform, not the blank page, no handler auto-changing
        /// the agent for this URL, and the one-shot flag set. Clearing the flag before ResetUrl
        /// keeps the reload's own URL changes from switching again.
        /// </summary>
        private void SetUserAgentByUrlWhenAutoChangedUA(string url)
        {
            if (!Application.isMobilePlatform)
            {
                return;
            }
            if (url.Contains(blankURL))
            {
                return;
            }
            if (IsUrlAutoChangeUAInAllActionHnadler(url))
            {
                return;
            }
            if (!IsAutoChangeUserAgentToDesktop)
            {
                return;
            }
            Debug.Log("[WebView::SetUserAgentByUrlWhenAutoChangedUA] SetUserAgent to true " + url);
            SetUserAgent(true);
            IsAutoChangeUserAgentToDesktop = false;
            ResetUrl(url);            
        }
        /// <summary>
        /// Forces a reload by loading the blank page first. Once that load calls back, the history
        /// entry OnUrlChanged recorded for url is removed and url is loaded again, so it ends up
        /// recorded once. RemoveTopHistory keeps index 0, so a first entry stays, and the re-record
        /// then sees the same URL and adds nothing.
        /// </summary>
        public void ResetUrl(string url)
        {
            SetUrl(blankURL, true,
                (isLoaded) =>
                {
                    Debug.Log("[WebView::ResetUrl] url:" + url);
                    if (IsNeedRecordUrlToHistory(url))
                    {
                        RemoveTopHistory();
                    }

                    SetUrl(url, true);
                }
                );
        }
        /// <summary>
        /// Ignored before initialization and for blank URLs. An index of -1 or below restarts the
        /// list, and one past the end is pulled back to the last entry. A URL equal to the current
        /// entry changes nothing; any other drops the forward entries and is appended. Example: [a,
        /// b, c] at index 0 with new URL d removes 2 entries, giving [a, d] at index 1.
        /// </summary>
        private void RecordUrlToHistory(string url)
        {
            if (!isInitialized)
            {
                return;
            }
            if (url.Contains(blankURL))
            {
                return;
            }
            if (nowAtHistoryIdx <= -1)
            {
                urlHistory.Clear();
                nowAtHistoryIdx = -1;
                Debug.Log("[WebView::RecordUrlToHistory] url:" + url + ", nowAtHistoryIdx zero");
            }
            else if (nowAtHistoryIdx >= urlHistory.Count)
            {
                Debug.Log(string.Format("[WebView::RecordUrlToHistory] nowAtHistoryIdx >= urlHistory count reset, nowAtHistoryIdx:{0}, count:{1}", nowAtHistoryIdx, urlHistory.Count));
                nowAtHistoryIdx = urlHistory.Count - 1;
            }
            string oriUrlAtIdx = string.Empty;
            // With no current entry oriUrlAtIdx stays empty. OnUrlChanged passes only nonempty
            // URLs, so the URL is always appended in that case.
            if (nowAtHistoryIdx >= 0 && nowAtHistoryIdx < urlHistory.Count)
            {
                oriUrlAtIdx = urlHistory[nowAtHistoryIdx];
            }
            if (url != oriUrlAtIdx)
            {
                Debug.Log(string.Format("[WebView::RecordUrlToHistory] url:{0}, nowAtHistoryIdx:{1}, oriUrlAtIdx:{2}", url, nowAtHistoryIdx, oriUrlAtIdx));
                int removeCount = urlHistory.Count - nowAtHistoryIdx - 1;
                if (removeCount > 0)
                {
                    urlHistory.RemoveRange(nowAtHistoryIdx + 1, removeCount);
                }
                urlHistory.Add(url);
                nowAtHistoryIdx++;
            }
            for (int i = 0; i < urlHistory.Count; i++)
            {
                Debug.Log("[WebView::RecordUrlToHistory] url history " + urlHistory[i]);
            }
        }

        /// <summary>
        /// Removes the entry at the current index, which need not be the last one, and steps back;
        /// index 0 is never removed. Example: [a, b] at index 1 becomes [a] at index 0.
        /// </summary>
        public void RemoveTopHistory()
        {
            Debug.Log(string.Format("[WebView::RemoveTopHistory] nowAtHistoryIdx:{0}", nowAtHistoryIdx));
            if (nowAtHistoryIdx <= 0 || urlHistory.Count <= 0)
            {
                Debug.Log(string.Format("[WebView::RemoveTopHistory] no need to do return, nowAtHistoryIdx:{0}, count:{1}", nowAtHistoryIdx, urlHistory.Count));
                return;
            }
            Debug.Log(string.Format("[WebView::RemoveTopHistory] remove idx:{0}, {1}", nowAtHistoryIdx, urlHistory[nowAtHistoryIdx]));
            urlHistory.RemoveAt(nowAtHistoryIdx);
            nowAtHistoryIdx--;
        }

        /// <summary>
        /// Every handler gets every message, with no filtering by type here.
        /// </summary>
        private void OnMessage(string type, string value)
        {

            Debug.Log("[WebView::OnMessage] type:"+type + ", value:"+value);
            foreach (var actionHandler in actionHandlers)
            {
                 actionHandler.OnMessage(type, value);
            }
        }

        private void OnLoadProgressChanged(int status, float progress)
        {
            Debug.Log(string.Format("[WebView::OnLoadProgressChanged] status:{0}, progress:{1}", status, progress));
            WebViewLoadProgressParm webViewLoadProgressParm = new WebViewLoadProgressParm();
            // Example: status 2 with progress 0.5 is raised as Failed with 0.5.
            webViewLoadProgressParm.status = (ProgressChangeType )status;
            webViewLoadProgressParm.progress = progress;
            loadStatusChanged?.Invoke(this, webViewLoadProgressParm);
        }
	}
}
