/*
 * Runs one web page content window: it builds the root web view, loads urls, keeps pop-ups as tabs
 * and shares the page with the room. A plain page this user publishes is shared as captured
 * frames. A video page is shared as its url together with play state, position and volume, which
 * each viewer loads and seeks to by itself. Viewers of a plain page receive the frames into
 * webViewRenderer. Open, InitOpenWhenOwner or SetupPublishedContentWindowData must run before the
 * button handlers, because those handlers rely on the root web view and status bar fields set
 * there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using SyncImage;
using VRMeeting.Data;
using VRMeeting.Events;
using SelteRen;
using SmartLocalization;
using VRMeeting.PDS.UI.Panel;
// using VRMeeting.PDS.UI.Panel.Parameter;
using VRMeeting.Menu;
using VRMeeting.Lofi;
using VRMeeting.Multiplayer;
using VRMeeting.PDSBigScreen;
#pragma warning disable 618
using VRMeeting.Events.Movie;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI.ContentWindow;

using VRMeeting.Telemetry;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.PrivateTalk;

// Comment Start - [PDSContentWindowWebPageMenuController] 
/// <summary>
/// 
/// [PDS web page window] contain content view and "Control Bar" 
/// 
/// </summary>


namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// Builds on PDSContentWindowBaseController, which supplies statusBar, uiView, IsFocus,
    /// IsPublished, IsUnPublishing, IsUncasting, isCastingToBigScreens and
    /// myPublishedContentWindowData, all used throughout this class.
    /// </summary>
    public class PDSContentWindowWebPageMenuController : PDSContentWindowBaseController
    {
        /// <summary>
        /// The argument Open expects. It holds the UI mode and a new WebViewData built from the one
        /// it is given.
        /// </summary>
        public class WebPageOpenInfo
        {
            public readonly UIMode UIMode;
            public readonly WebViewContentHandler.WebViewData WebViewData;

            public WebPageOpenInfo(UIMode nowUiMode, WebViewContentHandler.WebViewData nowWebViewData)
            {
                UIMode = nowUiMode;
                WebViewData = new WebViewContentHandler.WebViewData(nowWebViewData);
            }
        }

        #region Enum
        /// <summary>
        /// Normal shows bookmarks and the url bar. MusicEdit hides the bookmark buttons, shows the
        /// playlist buttons and forces the url and search bars off, as set in Open.
        /// </summary>
        public enum UIMode
        {
            Normal,         // Default
            MusicEdit,       // Webpage use as youtube url
        }
        #endregion

        /// <summary>
        /// Raised from OnDestroy after the bus listeners and quit hooks have been removed.
        /// </summary>
        public Action OnClosed;
        #region String consts

        /// <summary>
        /// Localization keys for the OK-only dialog shown when a page tries to open a pop-up while
        /// three are already open.
        /// </summary>
        string tabLimitedTitleKey = "STRING_ContentWindow_WebPage_TabLimit_Title";
        string tabLimitedInfoKey = "STRING_ContentWindow_WebPage_TabLimit";
        string tabLimitedOKKey = "STRING_MessageMenu_Btn_OK";

        #endregion


        /// <summary>
        /// Local pose of the root web view under bgObj, applied again each time
        /// SetRootWebViewObjPosAndShow runs.
        /// </summary>
        readonly Vector3 webviewPos = new Vector3(0, 0, -15f);
        readonly Vector3 webviewRot = new Vector3(0, 180, 0);
        /// <summary>
        /// Please reference the g_fNearClip in VRMeeting_BigScreen shader
        /// The default value is 33, the before shader value is 34
        /// If larger than shader value, it will show the culling line when webpage press down
        /// </summary>
        readonly Vector3 webviewScale = new Vector3(88.5f, 90.7f, 34f);

        #region Private Properties

        #region SerializeField

        /// <summary>
        /// Public phase windows object
        /// </summary>  
        [SerializeField] GameObject bgObj;

        /// <summary>
        /// Responsive to ui phase action
        /// </summary>
        [SerializeField] PDSContentWindowWebPageMenuView menuView;

        /// <summary>
        /// Webview prefab
        /// </summary>
        [SerializeField] GameObject webviewPrefab;

        /// <summary>
        /// The attached view capture
        /// </summary>
        [SerializeField] SyncImageCapture capture;

        /// <summary>
        /// The rendering texture
        /// </summary>
        [SerializeField] WebViewSyncImageRenderTexture capturedRT;

        /// <summary>
        /// The received renderer
        /// </summary>
        [SerializeField] SyncImageRenderer webViewRenderer;

        /// <summary>
        /// The search controller
        /// </summary>
        [SerializeField] PDSContentWindowWabpageSearchController searchController;

        /// <summary>
        /// The webpage keyboard spawner
        /// </summary>
        [SerializeField] PSDWebPageKeyBoardSpawner webpageKeyboardSpawner;

        /// <summary>
        /// The warning message gameObject activating state
        /// </summary>
        [SerializeField] GameObject numberLimitWarningMsgGo;

        /// <summary>
        /// The warning message when the number of contents or contentWindows reached the limit
        /// </summary>
        [SerializeField] TMPro.TextMeshProUGUI numberLimitWarningMsg;

        /// <summary>
        /// The web view streaming mode collider object
        /// </summary>
        [SerializeField] GameObject webviewStreamingModeColliderObj;

        /// <summary>
        /// The status bar web page controller
        /// </summary>
        PDSStatusBarForWebPageController statusBarWebPageCtrl;

        /// <summary>
        /// The status bar web page controller view
        /// </summary>
        PDSStatusBarForWebPageWindowView statusBarWebPageCtrlView;

        /// <summary>
        /// The web view controller
        /// </summary>
        [SerializeField] IWebViewController webViewController;

        /// <summary>
        /// The active web view handler
        /// </summary>
        [SerializeField] PDSContentWindowWebPageActiveWebViewHandler activeWebViewHandler;
        #endregion

        #region DialogPrefab
        [SerializeField] GameObject UGUIConfirmCancelDialogPrefab;  // unique popup       
        /// <summary>
        /// [PDS Web page window] Dialog root object
        /// </summary>
        [SerializeField] RectTransform panelRoot;      // Panel object in Web page window        
        /// <summary>
        /// While this is set, PopupReachLimitPopupDialogInContentWindow returns at once, so
        /// repeated refusals never stack dialogs.
        /// </summary>
        GameObject UGUIConfirmCancelDialog;         // unique popup GameObject
        #endregion
        /// <summary>
        /// Instantiated once by InitRootWebViewObj; a non-null value is what makes later calls skip
        /// creation.
        /// </summary>
        GameObject rootWebviewObj;
        WebView rootWebView;
        WebViewActionsController rootActionsController;

        int oriWebViewLayer = 0;
        /// <summary>
        /// -1 means no custom mesh layer has been chosen; SetRootWebViewObjPosAndShow applies the
        /// layer only when it is not -1.
        /// </summary>
        int customWebViewLayer = -1;
        /// <summary>
        /// Awake sets the UI layer, and a viewer loading a video switches it to DraggableUi. Each
        /// show reapplies it to the collider of the root and of its chain of pop-ups.
        /// </summary>
        int customWebViewColliderLayer = -1;

        /// <summary>
        /// Self current window DATA, [WP_window id]
        /// </summary>
        PDSContentWindowWebPageMenuModel contentWindowModel;

        /// <summary>
        /// The is self published- not others
        /// </summary>
        bool isSelfPublished;

        /// <summary>
        /// The nows video start time
        /// </summary>
        long nowVideoStartTime;

        /// <summary>
        /// The now play time
        /// </summary>
        float nowPlayTime;

        /// <summary>
        /// The now duration
        /// </summary>
        float nowDuration;

        /// <summary>
        /// The now is play
        /// </summary>
        bool nowIsPlay;

        /// <summary>
        /// The is using agora
        /// </summary>
        bool useAgora;

        /// <summary>
        /// The is mute
        /// </summary>
        bool isMute;

        /// <summary>
        /// The prerious is focus
        /// </summary>
        bool preIsFocus;

        /// <summary>
        /// The is play time bar press down
        /// </summary>
        bool isPlayTimeBarPressDown;

        /// <summary>
        /// The now web page extra data
        /// </summary>
        PDSContentWindowWebPageExtraData nowWebPageExtraData = null;

        /// <summary>
        /// The count of currently opened popup windows
        /// </summary>
        private int popupWebViewCount = 0;

        /// <summary>
        /// Maximum number of popup windows allowed to open
        /// </summary>
        private const int MaxPopupWebViewCount = 3;
        /// <summary>
        /// Set by the private talk bus events, and refreshed from the private talk manager whenever
        /// the volume is adjusted.
        /// </summary>
        bool isPrivateTalkStart;
        /// <summary>
        /// While true, every volume update sets the active video to 0, before the region and
        /// private talk rules are checked.
        /// </summary>
        bool isEnter360Video;

        /// <summary>
        /// Whether the web view needs to move back to the HMD when unpublished
        /// </summary>
        bool isNeedToMoveToHmd = true;
        #endregion

        #region Constant
        /// <summary>
        /// The identifier prefix
        /// </summary>
        private const string ID_PREFIX = "webview";
        #endregion

        /// <summary>
        /// The identifier
        /// </summary>
        static int idx = 0;
        /// <summary>
        /// Taken from the static counter when the window opens: the first window opened gets 1, the
        /// next gets 2, and numbers are not reused within a run.
        /// </summary>
        int nowWebpageIdx;
        /// <summary>
        /// ID_PREFIX plus the number, such as "webview3". It is the root's instance id unless a
        /// published guid exists.
        /// </summary>
        string nowWebpageId;
        /// <summary>
        /// Only Open with a WebPageOpenInfo changes it; InitOpenWhenOwner resets it to Normal.
        /// </summary>
        UIMode uiMode;
        #region UnityLifecycle

        void Awake()
        {
            // Awake hooks the menu callbacks and bus listeners once for the object's lifetime;
            // OnDestroy removes every bus listener and hook added here.
            menuView.SetClickBookmarkAction(OnEachBookmarkClicked);
            menuView.SetShowHideBookmarkMenuAction(OnBookmarkMenuShowHideBtnClick);

            menuView.SetClickPlaylistAction(OnEachPlaylistClicked);
            menuView.SetShowHidePlaylistMenuAction(OnPlaylistMenuShowHideBtnClick);

            // An assignment, not +=, so this window is the handler's only tab listener.
            activeWebViewHandler.OnAcitveTabChanged = OnActiveTabChanged;


            CommonComponent.EventBus.StartListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            CommonComponent.EventBus.StartListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);

            CommonComponent.EventBus.StartListeningEvent<VRMeeting.Events.RoomSubregion.EnterSubregionEvent>(OnLocalPlayerEnterSubregion);

            CommonComponent.EventBus.StartListeningEvent<PDSStackUiDeviceApplicationPauseEvent>(OnSelfPDSContentWindowApplicationPause);

            CommonComponent.EventBus.StartListeningEvent<Enter360VideoEvent>(OnEnter360Video);
            CommonComponent.EventBus.StartListeningEvent<Exit360VideoEvent>(OnExit360Video);
            // Lets the window mute and blank its web views before the application quits;
            // WantsToQuit never blocks the quit.
            Application.wantsToQuit += WantsToQuit;
            WebView.mobileViewChanged += OnMobileViewChanged;

            // Set in advance so the root's collider lands on the UI layer the first time it is
            // shown.
            customWebViewColliderLayer = LayerMask.NameToLayer("UI");

        }
        override protected void OnDestroy()
        {
            Debug.Log("PDSContentWindowWebPageMenuController::OnDestory");

            // The url listener is removed only if a root was ever created.
            if (rootWebView != null)
            {
                rootWebView.RemoveUrlChanged(OnUrlChanged);
            }
            base.OnDestroy();
            CommonComponent.EventBus.StopListeningEvent<VRMeeting.Events.RoomSubregion.EnterSubregionEvent>(OnLocalPlayerEnterSubregion);

            CommonComponent.EventBus.StopListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            CommonComponent.EventBus.StopListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);

            CommonComponent.EventBus.StopListeningEvent<PDSStackUiDeviceApplicationPauseEvent>(OnSelfPDSContentWindowApplicationPause);


            CommonComponent.EventBus.StopListeningEvent<Enter360VideoEvent>(OnEnter360Video);
            CommonComponent.EventBus.StopListeningEvent<Exit360VideoEvent>(OnExit360Video);
            // Stops pending coroutines, including the delayed close and the time bar reset, so
            // none of them runs after destruction.
            StopAllCoroutines();

            Application.wantsToQuit -= WantsToQuit;
            WebView.mobileViewChanged -= OnMobileViewChanged;

            // Raised after all listeners are gone, so nothing it triggers reaches this window's
            // bus handlers.
            OnClosed?.Invoke();

            if (webpageKeyboardSpawner != null)
            {
                webpageKeyboardSpawner.CloseInRoomKeyboard();
            }
        }

        #endregion

        /// <summary>
        /// Closes in stages. Each cast screen is uncast, a published window is unpublished and
        /// deleted from the server, and the close event is raised only from
        /// WaitUnCastingUnPublishingThenClose. A second call restarts that wait instead of raising
        /// two events.
        /// </summary>
        public void CloseImp()
        {
            Debug.Log("PDSContentWindowWebPageMenuController::CloseImp -- user or simulate the click action");
            // if is casting, uncast() first , in order to do reset when uncast to screen
            if (isCastingToBigScreens != null)
            {
                for (int i = 0; i < isCastingToBigScreens.Length; ++i)
                {
                    if (isCastingToBigScreens[i])  // CastToScreen()
                    {
                        // Each true slot of isCastingToBigScreens is uncast immediately, with
                        // inNeedToMoveToHmd false.
                        UnCastToScreen(i, null, null, true, false);
                    }
                }
            }
            // if is published , unpublish first, in order to do reset when unpublish into packet
            if (IsPublished)
            {
                // reset web page
                UnPublishWebView(true, true);
            }

            if (waitUnCastingUnPublishingThenCloseCoroutine != null)
            {
                StopCoroutine(waitUnCastingUnPublishingThenCloseCoroutine);
                waitUnCastingUnPublishingThenCloseCoroutine = null;
            }

            // The coroutine, not this method, raises the close event, so the caller returns before
            // the window has closed.
            waitUnCastingUnPublishingThenCloseCoroutine = StartCoroutine(WaitUnCastingUnPublishingThenClose());
        }
        Coroutine waitUnCastingUnPublishingThenCloseCoroutine;
        /// <summary>
        /// Waits until neither an uncast nor an unpublish is pending, for at most 5 seconds, then
        /// one more frame, and then raises the close event for this game object.
        /// </summary>
        IEnumerator WaitUnCastingUnPublishingThenClose()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController][WaitUnCastingUnPublishingThenClose]");

            // Wait for a maximum of 5 seconds until UnCasting() and UnPublishing() are executed completely
            float tempTimer = 0f;
            // Counts unscaled time, so a zero time scale does not stall the wait. After 5 s the
            // close goes ahead even if a server call is still pending.
            while (tempTimer < 5f && (IsUncasting || IsUnPublishing))
            {
                tempTimer += Time.unscaledDeltaTime;
                yield return null;
            }

            // Wait one more frame,
            // to ensure the close event is executed after UnCasting() and UnPublishing() execution is complete
            yield return null;

            // close the page when reset end            
            EventBus.TriggerEvent(new PDSCloseWebPageWindowEvent(Hand.RIGHT, gameObject));
        }


        /// <summary>
        /// Close the ui , not the root object than destroy it
        /// and release the local variable
        /// </summary>
        public override void Close()
        {
            // Stops this window's content but keeps the object. The root loads the blank page, the
            // search bar events are unhooked, a running stream receiver stops and the in-room
            // keyboard closes.
            Debug.Log("PDSContentWindowWebPageMenuController::Close");

            base.Close();
            // event handle
            base.OnDestroy();
            if (rootWebView != null)
            {
                rootWebView.SetUrl(WebView.blankURL);

                // Unhooked only when a root exists; Open and InitOpenWhenOwner hook these just
                // before the root is created.
                searchController.OnSearchBtnClicked -= OnSearchBtnClicked;
                searchController.OnSearchKeyboardClosed -= OnSearchKeyboardClosed;

            }
            // Only a viewer window that received frames has a started renderer.
            if (webViewRenderer.IsStarted())
            {
                webViewRenderer.StopGetTexture();
            }

            webpageKeyboardSpawner.CloseInRoomKeyboard();

        }


        ///  <summary>
        /// Open or activate window
        /// </summary>
        public override void Open(object inInfo)
        {
            // Opens a window locally. It numbers the window, sets the UI mode, creates or reuses
            // the root, loads the given url or the loading page, and stores the url data as the
            // model's generic data. The zoom reset and url text refresh wait until the page
            // reports it has loaded; if loading fails, they do not happen.
            base.Open(inInfo);

            // web page UI link            
            statusBarWebPageCtrl = (PDSStatusBarForWebPageController)statusBar;
            // Assumes the base class gave this window a web page status bar; any other type throws
            // InvalidCastException here.
            statusBarWebPageCtrlView = (PDSStatusBarForWebPageWindowView)statusBar.StatusBarView;

            // The next web page windows
            idx++;
            // idx is static, so every web page window in the process shares it, and reopening the
            // same window also takes a new number.
            nowWebpageIdx = idx;            // suffix index
            nowWebpageId = ID_PREFIX + nowWebpageIdx.ToString();
            Debug.Log("[PDSContentWindowWebPageMenuController][Open] " + nowWebpageIdx.ToString());

            WebViewContentHandler.WebViewData nowShareBookmarkData;
            if (inInfo != null)
            {
                // inInfo must be a WebPageOpenInfo. Any other type makes tempWebPageOpenInfo null,
                // and the next line throws.
                var tempWebPageOpenInfo = inInfo as WebPageOpenInfo;

                uiMode = tempWebPageOpenInfo.UIMode;
                nowShareBookmarkData = new WebViewContentHandler.WebViewData(tempWebPageOpenInfo.WebViewData);
            }
            else
            {
                // Without open info, the loading page is used and uiMode keeps its previous value,
                // which is Normal on a fresh window.
                nowShareBookmarkData = new WebViewContentHandler.WebViewData(WebViewSettings.GetLoadingPageUrl());
            }

            if (uiMode == UIMode.Normal)
            {
                statusBarWebPageCtrlView.SetBookmarkMenuEnable(true);
                menuView.SetPlaylistButtonShow(false);
                menuView.SetPlaylistMenuButtonShow(false);

                // In both modes, tapping an input field inside the page does not pop up the
                // keyboard; choosing a bookmark or a playlist item turns it back on.
                WebViewKeyboardSpawnerImpl.EnablePopupKeyboardByInputField = false;
            }
            else if (uiMode == UIMode.MusicEdit)
            {
                // The playlist menu starts open in MusicEdit, so the title bar is hidden from the
                // start.
                isPlaylistMenuEnable = true;

                menuView.SetBookmarkButtonShow(false);
                menuView.SetBookmarkMenuButtonShow(false);
                menuView.SetPlaylistButtonShow(true);
                menuView.SetPlaylistMenuButtonShow(true);
                activeWebViewHandler.ShowTitleBar(!isPlaylistMenuEnable);

                menuView.SetPlaylistMenuButtonEnable(true);

                // Forced off, so MusicEdit offers no url or search bar at all.
                statusBarWebPageCtrlView.ForceDisableAllUrlAndSearchBar();
                WebViewKeyboardSpawnerImpl.EnablePopupKeyboardByInputField = false;
            }

            searchController.OnSearchBtnClicked += OnSearchBtnClicked;
            searchController.OnSearchKeyboardClosed += OnSearchKeyboardClosed;

            // MusicEdit leaves the mobile and desktop buttons as they are, but both modes refresh
            // their status below.
            if (uiMode != UIMode.MusicEdit)
            {
                menuView.SetMobileViewButtonShow(WebView.IsMobileView);
                menuView.SetDesktopViewButtonShow(!WebView.IsMobileView);
            }
            menuView.UpdateDesktopMobileViewBtnStatus();

            // Passing false keeps freedom mode possible and registers the root as a tab.
            ShowWebViewObj(nowShareBookmarkData, false, (isLoaded) =>
            {
                if (isLoaded)
                {
                    activeWebViewHandler.ResetZoom();
                    activeWebViewHandler.UpdateUrlText();
                }
            });

            // The model is created once and reused when the window opens again.
            if (contentWindowModel == null)
            {
                contentWindowModel = new PDSContentWindowWebPageMenuModel();
            }
            contentWindowModel.UpdateContentWindowData(this);
            // The url data is stored in the model as JSON.
            contentWindowModel.SetGenericData(JsonUtility.ToJson(nowShareBookmarkData));

            // 開啟webPage時，進入WWW模式
            EventBus.TriggerEvent(new VRMeeting.Events.UI.WWWButtonPressedEvent());
        }

        /// <summary>
        /// Reopens a window that the room creator published earlier, for that creator;
        /// SetupPublishedContentWindowData calls it when no root exists yet. It numbers the window
        /// like Open does, forces Normal mode and frame streaming, loads the stored url, and
        /// publishes again once the page reports it has loaded.
        /// </summary>
        private void InitOpenWhenOwner(string url, string window)
        {
            // The next web page windows
            idx++;
            nowWebpageIdx = idx;            // suffix index
            nowWebpageId = ID_PREFIX + nowWebpageIdx.ToString();
            Debug.Log("[PDSContentWindowWebPageMenuController][InitOpenWhenOwner] " + nowWebpageIdx.ToString());

            uiMode = UIMode.Normal; 
            useAgora = true;     // webpage only useagora = true

            WebViewContentHandler.WebViewData nowShareBookmarkData;
            nowShareBookmarkData = new WebViewContentHandler.WebViewData(url);


            menuView.SetPlaylistButtonShow(false);
            menuView.SetPlaylistMenuButtonShow(false);
            WebViewKeyboardSpawnerImpl.EnablePopupKeyboardByInputField = false;

            searchController.OnSearchBtnClicked += OnSearchBtnClicked;
            searchController.OnSearchKeyboardClosed += OnSearchKeyboardClosed;

            menuView.SetMobileViewButtonShow(WebView.IsMobileView);
            menuView.SetDesktopViewButtonShow(!WebView.IsMobileView);

            menuView.UpdateDesktopMobileViewBtnStatus();


            // Publishing waits for the load, so if the page never reports loaded, the window stays
            // unpublished.
            ShowWebViewObj(nowShareBookmarkData, false, (isLoaded) =>
            {
                if (isLoaded)
                {
                    activeWebViewHandler.ResetZoom();
                    activeWebViewHandler.UpdateUrlText();
                    // start publish ui
                    PublishWebView();
                }
            });

            if (contentWindowModel == null)
            {
                contentWindowModel = new PDSContentWindowWebPageMenuModel();
            }
            contentWindowModel.UpdateContentWindowData(this);
            contentWindowModel.SetGenericData(JsonUtility.ToJson(nowShareBookmarkData));
        }

        /// <summary>
        /// Loads a url into the root, creating the root first if needed. A root that is not yet
        /// initialized cannot take a url, so the user agent, the load, the url listener and tab
        /// registration move into a one-shot initialized handler; an initialized root gets them at
        /// once. With forceDisableFreedomMode true, used for a viewer's video, the root stays out
        /// of the tab list and is not interactive.
        /// </summary>
        private void ShowWebViewObj(WebViewContentHandler.WebViewData nowShareBookmarkData, bool forceDisableFreedomMode, System.Action<bool> onLoaded = null)
        {
            InitRootWebViewObj();

            WebViewSetParameters(forceDisableFreedomMode);
            if (!rootWebView.IsInitialized())
            {
                System.EventHandler handler = null;
                handler = (object sender, EventArgs e) =>
                {
                    rootWebView.SetUserAgent(WebView.IsMobileView);
                    rootWebView.SetUrl(nowShareBookmarkData.Url, true, onLoaded);
                    // Only this deferred branch adds the url listener.
                    rootWebView.AddUrlChanged(OnUrlChanged);

                    if (!forceDisableFreedomMode)
                    {
                        activeWebViewHandler.AddWebViewTab(rootWebView);
                        activeWebViewHandler.SetActiveWebViewTab(rootWebView);
                        activeWebViewHandler.ResetZoom();
                    }

                    // Removes itself, so a later initialization does not load this url again.
                    rootWebView.initialized -= handler;
                };
                // Subscribed before Init, so the initialized event cannot fire before the handler
                // is attached.
                rootWebView.initialized += handler;

                rootWebView.Init();
            }
            else
            {
                rootWebView.SetUserAgent(WebView.IsMobileView);
                rootWebView.SetUrl(nowShareBookmarkData.Url, true, onLoaded);

                if (!forceDisableFreedomMode)
                {
                    activeWebViewHandler.AddWebViewTab(rootWebView);
                    activeWebViewHandler.SetActiveWebViewTab(rootWebView);
                    activeWebViewHandler.ResetZoom();
                }
            }

            // Runs at once in both branches, so the view is placed and shown while it is still
            // loading.
            SetRootWebViewObjPosAndShow();
            // Text typed on the in-room keyboard goes to the root.
            webpageKeyboardSpawner.SetWebViewEditable(rootWebView);

            // A click on the root gives the window focus.
            rootActionsController.webViewClicked += OnWebViewClicked;
        }


        /// <summary>
        /// Freedom mode is on only when it is not forced off and this user has not published the
        /// window. Interactivity follows the same flag, preview mode is always turned off, and
        /// video autoplay is always set.
        /// </summary>
        private void WebViewSetParameters(bool forceDisableFreedomMode)
        {
            if (rootWebView == null)
            {
                Debug.LogError("PDSContentWindowWebPageMenuController WebViewSetParameters webView is null");
            }
            WebViewActionsUtil.SetWebViewToPreviewMode(rootWebView, false);
            bool isFreedomMode = (!forceDisableFreedomMode) && (!isSelfPublished);
            WebViewActionsUtil.SetWebViewToFreedomMode(rootWebView, isFreedomMode);

            // WebView will autoplay video page.
            WebViewActionsUtil.SetWebViewVideoAutoPlay(rootWebView);

            // Toggle Interactive upon isFreedomMode since no one can interact with window or focus change in freedom mode
            rootWebView.SetInteractive(isFreedomMode);
            // Pop-ups that the root opens use this window's keyboard and callbacks.
            SetNewWebViewBehavior(rootWebView, false, webpageKeyboardSpawner);
        }

        /// <summary>
        /// Places the root, curved, under bgObj with the fixed pose and shows it. It sets a cursor
        /// size of 6 and a drag factor of 2 on both axes, then reapplies any mesh and collider
        /// layers chosen earlier.
        /// </summary>
        private void SetRootWebViewObjPosAndShow()
        {
            rootActionsController.SetIsCurveScreen(true);
            rootActionsController.Show(true, true);

            rootWebviewObj.transform.SetParent(bgObj.transform);
            rootWebviewObj.transform.localPosition = webviewPos;
            rootWebviewObj.transform.localRotation = Quaternion.Euler(webviewRot);
            rootWebviewObj.transform.localScale = webviewScale;

            rootWebView.GetComponent<CursorPresenter>().SetCursorSize(6);
            rootWebView.GetComponent<ScreenContentDraggable>().SetDragFactor(new Vector2(2.0f, 2.0f));


            // set different webview layer
            if (customWebViewLayer != -1)
            {
                Debug.Log($"[PDSContentWindowWebPageMenuController][SetRootWebViewObjPosAndShow] Set mesh layer:{customWebViewLayer}");
                SetWebMeshLayer(customWebViewLayer);
            }

            if (customWebViewColliderLayer != -1)
            {
                Debug.Log($"[PDSContentWindowWebPageMenuController][SetRootWebViewObjPosAndShow] Set collider layer:{customWebViewColliderLayer}");
                SetWebColliderLayer(customWebViewColliderLayer);
            }

        }

        /// <summary>
        /// A view without VRMeetingNewWebViewUISpawner is left unchanged. Otherwise cast mode is
        /// set off, the keyboard spawner is given, and the three pop-up callbacks are assigned.
        /// Because OnPopupNewWebView calls this again for each new pop-up, pop-ups at any depth
        /// report to this window.
        /// </summary>
        private void SetNewWebViewBehavior(WebView nowWebView, bool bCastMode, PSDWebPageKeyBoardSpawner spawner)
        {
            VRMeetingNewWebViewUISpawner t = nowWebView.GetComponent<VRMeetingNewWebViewUISpawner>();
            if (t != null)
            {
                t.SetCastMode(false);
                t.SetKeyboardSpawner(spawner);

                t.BeforeNewWebViewUIPopuped = OnBeforeNewWebView;
                t.NewWebViewUIPopuped = OnPopupNewWebView;
                t.PopupDestoryed = OnPopupDestoryed;
            }
        }

        /// <summary>
        /// Creates the root web view once and wires it to the web view controller, the tab handler
        /// and the video callbacks. Its id is the published guid when this window already has a
        /// record, and the local webviewN id otherwise. The room's web view streaming url is
        /// written into the static GrpcServiceUtils setting here, and focus changes are routed to
        /// OnFocusChanged.
        /// </summary>
        private void InitRootWebViewObj()
        {
            if (rootWebviewObj != null)
            {
                return;
            }

            string tempWebViewInstanceId = nowWebpageId;
            if (myPublishedContentWindowData != null)
            {
                tempWebViewInstanceId = myPublishedContentWindowData.guid;
            }

            rootWebviewObj = Instantiate(webviewPrefab, bgObj.transform);

            rootActionsController = rootWebviewObj.GetComponent<WebViewActionsController>();
            rootWebView = rootWebviewObj.GetComponent<WebView>();
            // The same id names this web view in webViewController, so a window that was already
            // published carries its guid.
            webViewController.Init(tempWebViewInstanceId, rootWebView);

            activeWebViewHandler.SetRootWebView(rootWebView);

            rootWebView.SetActionsHandler(OnChangedToOwnHtmlPlayer, OnAfterChangedToOwnHtmlPlayer, OnVideoStatusChanged);
            // 設置WebView http streaming server
            GrpcServiceUtils.WebViewHttpServiceAddress = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.webViewStreamingUrl;

            Debug.Log("[PDSContentWindowWebPageMenuController::InitWebViewObj] webView www streaming server is " + GrpcServiceUtils.WebViewHttpServiceAddress);

            RegisterSetFocusCallback(OnFocusChanged);
        }

        /// <summary>
        /// Called when [URL changed].
        /// </summary>
        /// <param name="url">The URL.</param>
        private void OnUrlChanged(string url, string title)
        {
            // Every url change of the root first refreshes the back and forward buttons from the
            // active tab. Only a window published by the room creator goes further. Empty, blank
            // and handled video urls are ignored; other urls are sent to the server as the new
            // generic data, without a publish message.
            WebView nowActiveWebView = activeWebViewHandler.GetActiveWebView();
            // The bool cast is Unity's object check, so a destroyed view counts as absent.
            if ((bool)nowActiveWebView)
            {
                menuView.UpdatePrevNextPageBtnStatusByHistory(nowActiveWebView.GetNowHistoryIdx(), nowActiveWebView.GetHistoryCount());
            }

            if (myPublishedContentWindowData == null)
            {
                return;
            }
            if (!myPublishedContentWindowData.isPublishedByRoomCreator)
            {
                return;
            }
            // Empty and blank urls are skipped, so a page being cleared is never sent.
            if (string.IsNullOrEmpty(url) || url.Equals(WebView.blankURL))
            {
                Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::OnUrlChanged] isPublishedByRoomCreator rootwebview url is empty or blank return {0}, {1}", url, isSelfPublished));
                return;
            }

            // Handled video urls are sent by the video callbacks, not here.
            if (WebViewActionsUtil.IsVideoUrl(rootWebView, url, true))
            {
                Debug.Log("[PDSContentWindowWebPageMenuController::OnUrlChanged] isPublishedByRoomCreator rootwebview url: " + url + ", is video handled url, return");
                return;
            }

            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::OnUrlChanged] isPublishedByRoomCreator rootwebview url changed: {0}, {1}", url, isSelfPublished));
            // This call also returns early unless this user published the window.
            UpdateUrlAndAgoraToServer(rootWebView, false);
        }

        /// <summary>
        /// Called before a new web view pops up.
        /// </summary>
        /// <param name="url">The URL.</param>
        private void OnBeforeNewWebView(object sender, string url)
        {
            // Sets CanPopup on the spawner that asks. A url is refused when it is empty, blank, or
            // contains the web service domain followed by "null" or "lo-fi/null". The count check
            // runs afterwards and can only refuse: with three pop-ups open, even an accepted url
            // is blocked and the limit dialog appears.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnBeforeNewWebView] url: " + url);
            if (sender is VRMeetingNewWebViewUISpawner)
            {
                VRMeetingNewWebViewUISpawner vrMeetingNewWebViewUISpawner = ((VRMeetingNewWebViewUISpawner)sender);
                // The domain is derived from the login server url on each call.
                string searchUrl = ViveSyncDomain.GetWebServiceDomain(WebRequestManager.Instance.LoginServerUrl);
                if (!string.IsNullOrEmpty(url) && (!url.Equals(WebView.blankURL)) && (!url.Contains(searchUrl + "lo-fi/null")) && (!url.Contains(searchUrl + "null")))
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController::OnBeforeNewWebView] url can popup");
                    vrMeetingNewWebViewUISpawner.CanPopup = true;
                }
                else
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController::OnBeforeNewWebView] url cannot popup");
                    vrMeetingNewWebViewUISpawner.CanPopup = false;
                }

                // popup count check
                if (popupWebViewCount >= MaxPopupWebViewCount)
                {
                    Debug.LogWarning($"[PDSContentWindowWebPageMenuController::OnBeforeNewWebView] popupWebViewCount:{popupWebViewCount} >= MaxPopupWebViewCount:{MaxPopupWebViewCount} cannot popup");
                    vrMeetingNewWebViewUISpawner.CanPopup = false;
                    // Shown under panelRoot; while one is open, no second dialog appears.
                    PopupReachLimitPopupDialogInContentWindow(panelRoot);
                }
            }
        }

        /// <summary>
        /// Called when a new web view popped up.
        /// </summary>
        private void OnPopupNewWebView(object sender, WebView nowActiveWebView)
        {
            // Registers a pop-up that has opened. It gets the same pop-up callbacks, so its own
            // pop-ups are tracked too. It is added hidden and then made active so the others hide,
            // and only its zoom is reset. The counter rises here, and OnBeforeNewWebView compares
            // it with the limit of 3.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnPopupNewWebView]");
            // Freedom mode - prevent newly-creatd webview controlled by others
            SetNewWebViewBehavior(nowActiveWebView, false, webpageKeyboardSpawner);

            // Added hidden; the next line shows it as the only visible tab.
            activeWebViewHandler.AddWebViewTab(nowActiveWebView, false);
            activeWebViewHandler.SetActiveWebViewTab(nowActiveWebView, true);
            activeWebViewHandler.ResetZoom(false);

            //recording popup webView count
            popupWebViewCount++;

            // 套用目前的WebView專用webview layer
            nowActiveWebView.SetMeshLayer(customWebViewLayer);
        }


        /// <summary>
        /// Called when the webview popup is destroyed
        /// </summary>
        private void OnPopupDestoryed(object sender, int destroyedWebViewInstanceID)
        {
            // Removes the closed pop-up's tab and activates the newest pop-up left, or the root.
            // The counter stops at 0: with one pop-up open, two close reports give 0, not -1.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnPopupDestoryed]");

            activeWebViewHandler.RemoveWebViewTab(destroyedWebViewInstanceID);

            // The newest remaining pop-up wins over older ones; the root is used only when none
            // remain.
            WebView lastPopupWebView = activeWebViewHandler.GetLastPopupWebView();
            activeWebViewHandler.SetActiveWebViewTab(lastPopupWebView);

            //recording popup webView count
            popupWebViewCount--;
            if (popupWebViewCount <= 0)
            {
                popupWebViewCount = 0;
            }
        }

        /// <summary>
        /// Called when the active tab is changed
        /// </summary>
        private void OnActiveTabChanged(object sender, WebView activeWebView)
        {
            // Reacts to a new active tab, turning on its collider first. If this user did not
            // publish the window, a video tab is loaded again from its current url, the buttons
            // return to normal and the tab becomes interactive. If the user did publish it, a
            // video tab's handler receives its url as a url change, and a plain page renews the
            // published data; afterwards the back and forward buttons follow the new tab.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnActiveTabChanged]");
            if (IsDestroyed)
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController::OnActiveTabChanged] already destroy, don't need to do");
                return;
            }

            // Prevent clicking before Tab change
            activeWebView.GetComponent<WebViewActionsController>().SetColliderOn(true);

            // if not publish change to preview mode
            if (!isSelfPublished)
            {
                // If video mode, need to set url to reset playing video
                if (WebViewActionsUtil.IsVideoUrl(activeWebView, activeWebView.CurrentSetUrl, true))
                {
                    activeWebView.SetUrl(activeWebView.GetNowUrl());
                }

                menuView.SetBtnsToNormalMode();
                statusBarWebPageCtrlView.SetBtnsToNormalMode();

                activeWebView.SetInteractive(true);
                return;
            }

            // if published , it will update the content of data
            if (WebViewActionsUtil.IsVideoUrl(activeWebView, activeWebView.CurrentSetUrl, false))
            {
                // Handled as a url change on that page, with an empty title.
                var tempActionsHandler = activeWebView.GetActionHandler(activeWebView.GetNowUrl());
                if (tempActionsHandler != null)
                {
                    tempActionsHandler.OnUrlChanged(activeWebView.GetNowUrl(), string.Empty);
                }
            }
            else
            {
                // Restarts capture or the video sync for the new tab and sends its url again.
                RenewDataByCurrentActiveWebView();

                menuView.SetBtnsToNormalMode();
                statusBarWebPageCtrlView.SetBtnsToNormalMode();
            }


            // whatever, update prev/next page btn status
            menuView.UpdatePrevNextPageBtnStatusByHistory(activeWebView.GetNowHistoryIdx(), activeWebView.GetHistoryCount());
        }

        /// <summary>
        /// Called when focus changed.
        /// </summary>
        /// <param name="isFocus">if set to <c>true</c> [is focus].</param>
        private void OnFocusChanged(bool isFocus)
        {
            // focus doesn't change, return
            if (preIsFocus == isFocus)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController::OnFocusChanged] focus doesn't change, return");
                return;
            }
            // preIsFocus starts false, so a first report of lost focus is ignored, just like any
            // repeated report.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnFocusChanged] isFocus:" + isFocus.ToString());
            preIsFocus = isFocus;
            if (!isFocus)
            {
                // Only a change to unfocused sends this click at (-1, -1) to the active view.
                activeWebViewHandler.GetActiveWebView().Click(new Vector2(-1, -1));
            }

            if (isSelfPublished)
            {
                if (IsPublished)
                {
                    // Streaming website
                    if (useAgora == isFocus)
                    {
                        capture.IsStarted();
                    }
                }
            }
        }

        /// <summary>
        /// Resets the capture.
        /// </summary>
        /// <param name="nowWebView"></param>
        private void ResetCaptureByCaptureType(WebView nowWebView)
        {
            // For self-published windows only: points the capture texture at the given view and
            // restarts streaming. The window name is the profile id followed by nowWebpageIdx, so
            // id "u7" in window 3 gives "u73". The token is the published guid, or empty with an
            // error logged while no record exists.
            if (!isSelfPublished)
            {
                return;
            }

            // agoraWindow: user id + The suffix index
            var agoraWindow = VRMeetingDataManager.instance.UsersData.Me.Profile.Id + nowWebpageIdx.ToString();
            // agoraToken : Window guid
            var agoraToken = "";
            if (myPublishedContentWindowData != null)
            {
                agoraToken = myPublishedContentWindowData.guid;
            }
            else
            {
                Debug.LogError("[PDSContentWindowWebPageMenuController::ResetCaptureByCaptureType] myPublishedContentWindowData is null");
            }

            // The capture texture follows this view, so the stream shows the tab that was passed
            // in.
            capturedRT.SetWebView(nowWebView);
            StartCapture(nowWebView, agoraWindow, agoraToken, useAgora);
        }

        /// <summary>
        /// Updates the URL to the server
        /// </summary>
        private void UpdateUrlAndAgoraToServer(WebView nowWebView, bool sendMessageToOthers = true)
        {
            // For self-published windows only: sends the active url with new extra data holding
            // the window name, the user's ViveportId as token, and useAgora. The video fields keep
            // their defaults: not playing, position 0, volume 0. When sendMessageToOthers is true,
            // a successful update is followed by a publish message carrying the guid.
            if (!isSelfPublished)
            {
                return;
            }

            var tempExtraData = new PDSContentWindowWebPageExtraData();

            // agora window "user id" + index
            var tempUserId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            tempExtraData.window = tempUserId + nowWebpageIdx.ToString();
            // Other users initiate WebView call requests to check whether they are the owners
            tempExtraData.token = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
            tempExtraData.useAgora = useAgora;
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::UpdateUrlAndAgoraToServer] useAgora: {0}", useAgora));
            SendDataToServerWithExtraData(nowWebView, tempExtraData, (activeWebView, sendData) =>
            {
                if (sendMessageToOthers)
                {
                    // Notify other users to add a WebView window
                    VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(myPublishedContentWindowData.guid);
                }
            });
        }

        /// <summary>
        /// Called when [web view streaming mode clicked].
        /// </summary>
        public void OnWebViewStreamingModeClicked()
        {
            // set Window to focus
            Debug.Log("[PDSContentWindowWebPageMenuController::OnWebViewStreamingModeClicked] set focus is true");
            // Clicks on the streaming mode collider, like clicks on the root, only give the window
            // focus.
            IsFocus = true;
        }

        private void OnWebViewClicked(object sender, EventArgs args)
        {
            // set Window to focus
            Debug.Log("[PDSContentWindowWebPageMenuController::OnWebViewClicked] set focus is true");
            IsFocus = true;
        }

        /// <summary>
        /// Updates the video playing status.
        /// </summary>
        private void UpdateVideoPlayingStatus()
        {
            // For published windows only: applies play or pause, the seek position and the volume
            // to the active view again.
            if (!IsPublished)
            {
                return;
            }
            UpdateVideoStatusByJSCommands();
            UpdateVideoVolumeByJSCommands();
        }

        /// <summary>
        /// Called when [changed to own HTML player].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="nowArg">The now arg.</param>
        private void OnChangedToOwnHtmlPlayer(object sender, IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs nowArg)
        {
            // When a video page switches to its own html player, that view becomes active without
            // the tab change event, the buttons switch to video mode and autoplay is set. Only a
            // window that this user published and that is currently published goes on to share the
            // video state.
            Debug.Log(string.Format("[UpdateWebpageData][PDSContentWindowWebPageMenuController][OnChangedToOwnHtmlPlayer] isSelfPublished: {0}", isSelfPublished));
            // Update the active tab
            activeWebViewHandler.SetActiveWebViewTab(nowArg.webView, false);

            menuView.SetBtnsToVideoMode();
            statusBarWebPageCtrlView.SetBtnsToVideoMode();

            WebViewActionsUtil.SetWebViewVideoAutoPlay(nowArg.webView);
            if (!isSelfPublished)
            {
                return;
            }
            if (IsPublished)
            {
                // re publish it to others
                ToVideoModeAndRenewData(nowArg.webView);
            }
        }

        /// <summary>
        /// Moves a self-published window from frames to a shared video. It sends the url with
        /// isPlay true and the current position, stops frame capture, clears the video UI, and
        /// routes the page's play time reports into nowPlayTime. errorCallback receives a failed
        /// send; PublishWebView passes PublishFail here.
        /// </summary>
        private void ToVideoModeAndRenewData(WebView nowWebView, System.Action<WebView, string> errorCallback = null)
        {
            if (!isSelfPublished)
            {
                return;
            }
            WebViewContentHandler.WebViewData nowShareBookmarkData;
            nowShareBookmarkData = new WebViewContentHandler.WebViewData(nowWebView.GetNowUrl());
            Debug.Log("[PDSContentWindowWebPageMenuController][ToVideoModeAndRenewData] url:" + nowShareBookmarkData.Url);

            nowShareBookmarkData.DoParse(nowWebView.GetAllActionsHandlers());
            nowIsPlay = true;
            // onlyVolume is false, so the start time is rebuilt from nowPlayTime before sending.
            RenewVideoInfoAndSendToServer(nowWebView, false, errorCallback);

            StopCature();
            ResetVideoUI();

            // Only an IVVideoWebViewActionHandler reports play time; with any other handler,
            // OnPlayTimeChanged is not hooked.
            var actionHandler = nowWebView.GetActionHandler(null);
            if (actionHandler is IVVideoWebViewActionHandler)
            {
                ((IVVideoWebViewActionHandler)actionHandler).OnPlayTimeChanged = OnPlayTimeChanged;
            }
        }

        /// <summary>
        /// Called after changed to own HTML player
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="nowArg">The now arg.</param>
        private void OnAfterChangedToOwnHtmlPlayer(object sender, IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs nowArg)
        {
            // After the switch, a self-published window sends its state again; then every window
            // asks the page for the video length.
            Debug.Log(string.Format("[UpdateWebpageData][PDSContentWindowWebPageMenuController][OnAfterChangedToOwnHtmlPlayer] isSelfPublished: {0}", isSelfPublished));
            if (isSelfPublished)
            {
                // Keep latest video information and notify other users of the latest URL.
                RenewUrlDataUpdateVideoInfo(nowArg.webView);
            }

            // show duration
            WebViewActionsUtil.GetWebViewVideoDuration(nowArg.webView, (string strDuration) =>
            {
                if (IsDestroyed)
                {
                    Debug.Log($"[PDSContentWindowWebPageMenuController][OnAfterChangedToOwnHtmlPlayer][GetWebViewVideoDuration] isDestoryed return");
                    return;
                }
                Debug.Log($"[PDSContentWindowWebPageMenuController][OnAfterChangedToOwnHtmlPlayer][GetWebViewVideoDuration] strDuration:{strDuration}");
                // Parsed with the invariant culture. An unreadable reply sets the length to 0,
                // which shows as 0 and turns off the end clamp in SeekByNowTimestamp.
                if (!float.TryParse(strDuration, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nowDuration))
                {
                    Debug.LogError($"[PDSContentWindowWebPageMenuController][OnAfterChangedToOwnHtmlPlayer][GetWebViewVideoDuration] TryParse faill strDuration:{strDuration}");
                    nowDuration = 0f;
                }
                // Shows whole seconds only: 93.9 shows as 93.
                menuView.SetVideoDuration((int)nowDuration);

                UpdateVideoStatusByJSCommands();
                UpdateVideoVolumeByJSCommands();
            });
        }

        /// <summary>
        /// Called when [video status changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="nowArgs">The now arguments.</param>
        private void OnVideoStatusChanged(object sender, IVVideoWebViewActionHandler.VideoStatusChangedEventArgs nowArgs)
        {
            /*
             * javaScript event action status
             * -1: video unstarted
             * 0: video ended
             * 1: video playing
             * 2: video paused
             * */
            Debug.Log("[UpdateWebpageData][PDSContentWindowWebPageMenuController][OnVideoStatusChanged]" + nowArgs.status);
            // Only windows this user published react; a viewer's page status changes are not sent
            // anywhere.
            if (isSelfPublished)
            {
                OnSelfPublishVideoStatusChanged(nowArgs);

                menuView.SetBtnsToVideoMode();
                statusBarWebPageCtrlView.SetBtnsToVideoMode();
            }
        }

        /// <summary>
        /// Called when [self publish video status changed].
        /// </summary>
        /// <param name="nowArgs">The now arguments.</param>
        private void OnSelfPublishVideoStatusChanged(IVVideoWebViewActionHandler.VideoStatusChangedEventArgs nowArgs)
        {
            // Maps page status to shared state. -1 applies the volume again and re-sends. 1
            // applies the volume, marks playing, hides the play button, re-sends, and fetches the
            // length if it is still unknown. 2 marks paused and re-sends. Other codes containing 0
            // change nothing. Each re-send rebuilds the start time from nowPlayTime, so viewers
            // seek to the same point.
            if (IsDestroyed)
            {
                Debug.Log($"[PDSContentWindowWebPageMenuController][OnVideoStatusChanged] IsDestroyed return");
                return;
            }
            // Status codes arrive as strings and are compared as text.
            if (nowArgs.status.Equals("-1"))
            {
                Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][OnVideoStatusChanged] isSelfPublished:{0}, status:-1", isSelfPublished));
                // Set webview video volume
                UpdateVideoVolumeByJSCommands();
                if (IsPublished)
                {
                    RenewVideoInfoAndSendToServer(nowArgs.webView);
                }
            }
            else if (nowArgs.status.Contains("0"))
            {
                // video ended, nothing to do
            }
            else if (nowArgs.status.Equals("1"))
            {
                UpdateVideoVolumeByJSCommands();
                nowIsPlay = true;
                menuView.ShowPlayBtn(false);
                if (IsPublished)
                {
                    RenewVideoInfoAndSendToServer(nowArgs.webView);
                }
                // The length is requested again only while it is still 0.
                if (nowDuration == 0f)
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController][OnSelfPublishVideoStatusChanged] playing, but duration still zero");
                    // acquire "video duration" by calling js and display it in ui
                    WebViewActionsUtil.GetWebViewVideoDuration(nowArgs.webView, (string strDuration) =>
                    {
                        if (IsDestroyed)
                        {
                            Debug.Log($"[PDSContentWindowWebPageMenuController][OnSelfPublishVideoStatusChanged][GetWebViewVideoDuration] isDestoryed return");
                            return;
                        }
                        Debug.Log($"[PDSContentWindowWebPageMenuController][OnSelfPublishVideoStatusChanged][GetWebViewVideoDuration] strDuration:{strDuration}");
                        if (!float.TryParse(strDuration, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nowDuration))
                        {
                            Debug.LogError($"[PDSContentWindowWebPageMenuController][OnSelfPublishVideoStatusChanged][GetWebViewVideoDuration] TryParse faill strDuration:{strDuration}");
                            nowDuration = 0f;
                        }

                        Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][OnSelfPublishVideoStatusChanged][GetWebViewVideoDuration] strDuration:{0}, nowDuration:{1}", strDuration, nowDuration));
                        menuView.SetVideoDuration((int)nowDuration);
                    });
                }

            }
            else if (nowArgs.status.Equals("2"))
            {
                nowIsPlay = false;
                menuView.ShowPlayBtn(true);
                if (IsPublished)
                {
                    RenewVideoInfoAndSendToServer(nowArgs.webView);
                }
            }
        }

        /// <summary>
        /// Gets the video play time and renew data to server
        /// </summary>
        /// <param name="nowWebView"></param>
        private void GetVideoPlayTimeAndRenewDataToServer(WebView nowWebView)
        {
            // Asks the page for the length and the current time in two separate calls. The time
            // reply, or its failure, triggers the send. The length reply only updates the UI and
            // the seek clamp, and the send does not wait for it.
            Debug.Log("[PDSContentWindowWebPageMenuController][GetVideoPlayTimeAndRenewDataToServer]");

            // show duration
            WebViewActionsUtil.GetWebViewVideoDuration(nowWebView, (string strDuration) =>
            {
                if (IsDestroyed)
                {
                    Debug.Log($"[PDSContentWindowWebPageMenuController][GetWebViewVideoDuration] isDestoryed return");
                    return;
                }
                Debug.Log($"[PDSContentWindowWebPageMenuController][GetWebViewVideoDuration] strDuration:{strDuration}");
                if (!float.TryParse(strDuration, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out nowDuration))
                {
                    Debug.LogError($"[PDSContentWindowWebPageMenuController][GetWebViewVideoDuration] TryParse faill strDuration:{strDuration}");
                    nowDuration = 0f;
                }

                Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][GetWebViewVideoDuration] strDuration:{0}, nowDuration:{1}", strDuration, nowDuration));
                menuView.SetVideoDuration((int)nowDuration);
            });
            // get current video play time
            WebViewActionsUtil.GetWebViewCurrentVideoTime(nowWebView, (string strCurrentPlayTime) =>
            {
                if (IsDestroyed)
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController][GetVideoPlayTimeAndRenewDataToServer] isDestoryed return");
                    return;
                }

                float tempGetPlayTime = 0f;
                if (!float.TryParse(strCurrentPlayTime, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out tempGetPlayTime))
                {
                    Debug.LogError($"[PDSContentWindowWebPageMenuController][GetVideoPlayTimeAndRenewDataToServer] TryParse faill strCurrentPlayTime:{strCurrentPlayTime}");
                    // An unreadable time keeps the previous position instead of jumping to 0.
                    tempGetPlayTime = nowPlayTime;
                }
                nowPlayTime = tempGetPlayTime;

                Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][GetVideoPlayTimeAndRenewDataToServer] after get video time, string:{0} nowPlayTime:{1}",
                    strCurrentPlayTime, nowPlayTime));
                // Keep latest video information and notify other users of the latest URL.
                RenewUrlDataUpdateVideoInfo(nowWebView);
            }, () =>
            {
                if (IsDestroyed)
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController][GetVideoPlayTimeAndRenewDataToServer] callback fail isDestoryed return");
                    return;
                }

                Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][GetVideoPlayTimeAndRenewDataToServer] fail to get video time, nowPlayTime:{0}", nowPlayTime));
                // Keep latest video information and notify other users of the latest URL.
                RenewUrlDataUpdateVideoInfo(nowWebView);
            });
        }

        /// <summary>
        /// Keep latest video information and notify other users of the latest URL.
        /// </summary>
        /// <param name="nowWebView">The now web view.</param>
        private void RenewUrlDataUpdateVideoInfo(WebView nowWebView)
        {
            // For published windows only, since only they have a guid: re-sends the video state,
            // then applies play state, position and volume locally again.
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][RenewUrlDataUpdateVideoInfo] nowPlayTime:{0}", nowPlayTime));

            if (!IsPublished)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController][RenewUrlDataUpdateVideoInfo] IsPublished false the guid does not generate, return");
                return;
            }
            WebViewContentHandler.WebViewData nowShareBookmarkData;
            nowShareBookmarkData = new WebViewContentHandler.WebViewData(nowWebView.GetNowUrl());
            nowShareBookmarkData.Url = nowWebView.GetNowUrl();
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][RenewUrlDataUpdateVideoInfo] nowPlayTime{0}, url:{1}", nowPlayTime, nowShareBookmarkData.Url));
            nowShareBookmarkData.DoParse(nowWebView.GetAllActionsHandlers());
            RenewVideoInfoAndSendToServer(nowWebView);

            // renew js command 
            UpdateVideoPlayingStatus();

        }

        /// <summary>
        /// Renews the video information and send to server.
        /// </summary>
        private void RenewVideoInfoAndSendToServer(WebView nowWebView, bool onlyVolume = false, System.Action<WebView, string> errorCallback = null)
        {
            // Unless only the volume changed, the start time is set so that now minus start equals
            // the position: now at 100,000 ms with nowPlayTime 42.5 s gives 57,500. A volume-only
            // send keeps the earlier start time.
            if (!onlyVolume)
            {
                long nowUnitTimeStamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                nowVideoStartTime = nowUnitTimeStamp - (long)(nowPlayTime * 1000f);
            }

            // The extra data carries the whole video state. Its duration field receives
            // nowPlayTime, the position in seconds, which viewers read back as their play time.
            var tempExtraData = new PDSContentWindowWebPageExtraData();
            // agora window "user id" + index
            var tempUserId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            tempExtraData.window = tempUserId + nowWebpageIdx.ToString();
            // Other users initiate WebView call requests to check whether they are the owners
            tempExtraData.token = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
            tempExtraData.useAgora = useAgora;
            tempExtraData.isPlay = nowIsPlay;
            tempExtraData.duration = nowPlayTime;
            tempExtraData.videoStartTime = nowVideoStartTime;
            tempExtraData.isMute = isMute;
            tempExtraData.volume = nowVolume;
            Debug.Log(string.Format("PDSContentWindowWebPageMenuController::RenewVideoInfoAndSendToServer nowPlayTime: {0}, startTime:{1}", nowPlayTime, tempExtraData.videoStartTime));
            // On success, RenewVideoInfoAndSendToServerCallback runs and publishes again; a call
            // dropped because another send is pending runs neither callback.
            SendDataToServerWithExtraData(nowWebView, tempExtraData, RenewVideoInfoAndSendToServerCallback, errorCallback);
        }

        /// <summary>
        /// Updates the video status by js commands.
        /// </summary>
        private void UpdateVideoStatusByJSCommands()
        {
            // Plays or pauses the active view to match nowIsPlay, passing true as the third
            // argument only when this user did not publish the window, then seeks to the point
            // that nowVideoStartTime implies.
            Debug.Log("[PDSContentWindowWebPageMenuController::UpdateVideoStatusByJSCommands]");

            WebViewActionsUtil.SetWebViewVideoPlayOrPause(activeWebViewHandler.GetActiveWebView(), nowIsPlay, !isSelfPublished);

            // Synchronize video with current time stamp
            SeekByNowTimestamp(nowVideoStartTime);
        }

        /// <summary>
        /// Updates the video volume by js cmds.
        /// </summary>
        private void UpdateVideoVolumeByJSCommands()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController::UpdateVideoVolumeByJSCommands]");
            // The volume rules, in order: nothing happens for a destroyed window, a missing view
            // or a non-video url; the volume is 0 while a 360 video is open; otherwise the region
            // rule sets nowVolume or 0, and the private talk rule may set it again.
            if (IsDestroyed)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController::UpdateVideoVolumeByJSCommands] IsDestroyed return");
                return;
            }

            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();
            if (tempActiveWebView == null)
            {
                return;
            }
            if (!WebViewActionsUtil.IsVideoUrl(tempActiveWebView, tempActiveWebView.GetNowUrl(), false))
            {
                return;
            }

            if (isEnter360Video)
            {
                Debug.Log($"[PDSContentWindowWebPageMenuController][UpdateVideoVolumeByJSCommands] isEnter360Video true, set volume to 0");
                WebViewActionsUtil.SetWebViewVideoVolume(tempActiveWebView, 0);
                return;
            }

            // Check local user and webpage in same region and set video volume
            bool isSameRegion = IsUserAndWebpageAreInSameRegion();

            // The region rule runs first; for a window in the user's region, the private talk rule
            // then sets the final volume.
            CheckVideoVolumeMuteBySubregion(tempActiveWebView, isSameRegion);

            AdjustVideoVolumeByPrivateTalkStatus(tempActiveWebView, isSameRegion);
        }



        /// <summary>
        /// Called when [prev page click].
        /// </summary>
        public void OnPrevPageClick()
        {
            // Goes back in the active tab. A pop-up at its first history entry does not go back: a
            // video pop-up is destroyed, and any other pop-up stays as it is. After going back,
            // the root's collider comes on and the window takes focus.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnPrevPageClick]");
            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();
            // streaming check
            var isPreIsVideoUrl = WebViewActionsUtil.IsVideoUrl(tempActiveWebView, tempActiveWebView.GetNowUrl(), false);
            if (isPreIsVideoUrl)
            {
                // A video page has its zoom reset to 1 before it is left.
                activeWebViewHandler.ResetZoom(false);
            }
            // if the first time to clicked back, the active window is popup window , need to destory
            if (tempActiveWebView.GetNowHistoryIdx() == 0 && tempActiveWebView != rootWebView)
            {
                if (isPreIsVideoUrl)
                {
                    Destroy(tempActiveWebView.gameObject);                
                }
                return;
            }

            // CheckNeedStopSharingWhenReachVideoEnd treats an empty backUrl after a video page as
            // the end of sharing.
            var backUrl = tempActiveWebView.GoBack();
            Debug.Log("[PDSContentWindowWebPageMenuController::OnPrevPageClick] backUrl:" + backUrl);

            // The root's collider is turned on even when a pop-up was the one that went back.
            rootActionsController.SetColliderOn(true);

            IsFocus = true;

            // when video ends while sharing, sharing stops automatically
            if (!CheckNeedStopSharingWhenReachVideoEnd(isPreIsVideoUrl, backUrl) && !capture.IsStarted())
            {
                // Runs only if sharing continued and no frame capture is running;
                // RenewDataByCurrentActiveWebView itself returns unless this user published the
                // window.
                RenewDataByCurrentActiveWebView();
            }
        }

        /// <summary>
        /// Renews the data by current active web view.
        /// </summary>
        public void RenewDataByCurrentActiveWebView()
        {
            // For self-published windows only: the shared state restarts, paused, at position 0. A
            // plain page restarts frame capture and sends its url with a publish message. A video
            // page switches the buttons to video mode, marks playing, and sends once the page
            // reports its time.
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::RenewDataByCurrentActiveWebView] isSelfPublished:{0}", isSelfPublished));
            if (!isSelfPublished)
            {
                return;
            }

            ResetVideoUI();

            nowPlayTime = 0f;
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::RenewDataByCurrentActiveWebView] nowPlayTime:{0}", nowPlayTime));
            nowIsPlay = false;

            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();

            // streaming check
            if (!WebViewActionsUtil.IsVideoUrl(tempActiveWebView, tempActiveWebView.GetNowUrl(), false))
            {
                menuView.SetBtnsToNormalMode();
                statusBarWebPageCtrlView.SetBtnsToNormalMode();
                ResetCaptureByCaptureType(tempActiveWebView);
                UpdateUrlAndAgoraToServer(tempActiveWebView);
            }
            // url video and Streaming mode publish
            else
            {
                menuView.SetBtnsToVideoMode();
                statusBarWebPageCtrlView.SetBtnsToVideoMode();

                nowIsPlay = true;
                // Synchronize website player progress
                GetVideoPlayTimeAndRenewDataToServer(tempActiveWebView);
            }

            // Whichever branch ran, the root's collider comes on and the window takes focus.
            rootActionsController.SetColliderOn(true);

            IsFocus = true;
        }

        /// <summary>
        /// Resets the video UI.
        /// </summary>
        private void ResetVideoUI()
        {
            menuView.ShowPlayBtn(true);
            menuView.SetVideoPlayTime(0);
            menuView.SetVideoDuration(0);
        }

        /// <summary>
        /// When a webpage reach the end of a video and the backUrl is empty, web page or cast window should stop sharing
        /// </summary>
        /// <param name="isPreVideoUrl"></param>
        /// <param name="backUrl"></param>
        /// <returns></returns>
        private bool CheckNeedStopSharingWhenReachVideoEnd(bool isPreVideoUrl, string backUrl)
        {
            // Returns true only when a published window left a video page with an empty back url.
            // In that case every cast screen is uncast without moving back, and its button is
            // reset; if no screen is cast, the status bar's unpublish is clicked and its button
            // switches back to publish. Callers skip their renew when this returns true.
            if (!IsPublished)
            {
                return false;
            }

            if (!isPreVideoUrl)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(backUrl))
            {
                return false;
            }

            var indexList = GetCastingToBigScreenIndice();
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::OnPrevPageClick] isPreVideoUrl:{0}, backUrl is null, cast count:{1} stop sharing", isPreVideoUrl, indexList.Count));
            if (indexList.Count > 0)
            {
                for (int i = 0; i < indexList.Count; ++i)
                {
                    UnCastToScreen(indexList[i], null, null, false, true);
                    statusBarWebPageCtrlView.UnCastToScreenBtnToNormal(indexList[i]);
                }
            }
            else
            {
                statusBarWebPageCtrl.OnUnPublishBtnClick();
                statusBarWebPageCtrlView.OnUnPublishBtnClick();
                statusBarWebPageCtrlView.SwitchToPublishBtn();
            }

            return true;
        }

        /// <summary>
        /// Called when [next page click].
        /// </summary>
        public void OnNextPageClick()
        {
            // The position is cleared first, so a later send does not carry the previous page's
            // time.
            nowPlayTime = 0f;
            activeWebViewHandler.GetActiveWebView().GoForward();

            rootActionsController.SetColliderOn(true);
            IsFocus = true;
        }

        /// <summary>
        /// Called when [reload click].
        /// </summary>
        public void OnReloadClick()
        {
            // A reload also clears the position.
            nowPlayTime = 0f;
            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();
            // A video page is loaded again from its url; other pages use Reload.
            if (WebViewActionsUtil.IsVideoUrl(tempActiveWebView, tempActiveWebView.GetNowUrl(), false))
            {
                tempActiveWebView.SetUrl(tempActiveWebView.GetNowUrl(), true);
            }
            else
            {
                tempActiveWebView.Reload();
            }

            IsFocus = true;
        }

        /// <summary>
        /// Called when [mobile view click].
        /// </summary>
        public void OnMobileViewClick()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController::OnMobileViewClick]");
            // Windows player and editor do nothing here.
            if (Application.platform == RuntimePlatform.WindowsPlayer
                || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return;
            }

            WebView nowActiveWebView = activeWebViewHandler.GetActiveWebView();
            // Switches between the mobile and desktop user agent; the view then loads the blank
            // page and, once that reports, its current url again.
            nowActiveWebView.SetUserAgent(!WebView.IsMobileView);

            // The callback receives whether the blank page loaded, and the current url is loaded
            // again either way.
            nowActiveWebView.SetUrl(WebView.blankURL, true, (isLoaded) =>
            {
                Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::OnMobileViewClick] on set url success isLoaded:{0}", isLoaded));
                nowActiveWebView.SetUrl(nowActiveWebView.GetNowUrl());
            });

            IsFocus = true;
        }

        /// <summary>
        /// The webview mobile view Changed event
        /// </summary>
        private void OnMobileViewChanged(object sender, bool nowIsMobileView)
        {
            menuView.UpdateDesktopMobileViewBtnStatus();
        }

        /// <summary>
        /// Called when [bookmark click].
        /// </summary>
        public void OnBookmarkClick()
        {
            // Toggles a bookmark for the active page, looked up by url; a page without a title is
            // stored under its url.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnBookmarkClick]");
            WebView nowActiveWebView = activeWebViewHandler.GetActiveWebView();

            var url = nowActiveWebView.GetNowUrl();
            var title = nowActiveWebView.CurrentTitle;
            if (string.IsNullOrEmpty(title))
            {
                title = url;
            }

            if (!VRMeetingWebViewBookmarkManager.instance.IsBookmarkExist(url))
            {
                Debug.Log("[PDSContentWindowWebPageMenuController::OnBookmarkClick] bookmark exist, add it");
                VRMeetingWebViewBookmarkManager.instance.AddBookmark(title, url);
                menuView.SetBookmarkButtonActive(true);
                menuView.SetBookmarkButtonClicked();
                // Notify ui achievement dynamically
                menuView.ShowRemaind(PDSContentWindowWebPageMenuView.RemaindType.Bookmark, PDSContentWindowWebPageMenuView.MessageType.Add);
            }
            else
            {
                Debug.Log("[PDSContentWindowWebPageMenuController::OnBookmarkClick] bookmark not exist, remove it");
                VRMeetingWebViewBookmarkManager.instance.RemoveBookmark(title, url);
                menuView.SetBookmarkButtonActive(true);
                // Notify ui achievement dynamically
                menuView.ShowRemaind(PDSContentWindowWebPageMenuView.RemaindType.Bookmark, PDSContentWindowWebPageMenuView.MessageType.Remove);
            }
        }

        /// <summary>
        /// The flag indicate show playlist hint to user or not. sometimes url still not update, we need to show again.
        /// </summary>
        bool isPlaylistMenuEnable;

        /// <summary>
        /// Called when of playlist clicked
        /// </summary>
        public void OnPlaylistBtnClick()
        {
            // Adds the active page to the music playlist, or removes it if it is already there,
            // keyed by url. Pages whose url is not a video path accepted by IsYouTubeVideoPath
            // only get the alert reminder.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnPlaylistBtnClick]");
            WebView nowActiveWebView = activeWebViewHandler.GetActiveWebView();

            var url = nowActiveWebView.GetNowUrl();
            var title = nowActiveWebView.CurrentTitle;
            if (string.IsNullOrEmpty(title))
            {
                title = url;
            }

            var isYoutubeVideo = YoutubeWebViewActionHandler.IsYouTubeVideoPath(url);
            if (!isYoutubeVideo)
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController::OnPlaylistBtnClick] Isn't YouTubeVideoPath return");

                menuView.ShowRemaind(PDSContentWindowWebPageMenuView.RemaindType.Music, PDSContentWindowWebPageMenuView.MessageType.Alert);
                return;
            }

            if (!LofiMusicPlayerDataCenter.instance.IsMusicExist(url))
            {
                Debug.Log("[PDSContentWindowWebPageMenuController::OnPlaylistBtnClick] playlist exist, add it");
                var music = new Music();
                music.title = title;
                music.url = url;
                LofiMusicPlayerDataCenter.instance.AddToPlaylist(music);
                menuView.SetPlaylistButtonActive(true);
                menuView.SetPlaylistButtonClicked();
                // Notify ui achievement dynamically
                menuView.ShowRemaind(PDSContentWindowWebPageMenuView.RemaindType.Music, PDSContentWindowWebPageMenuView.MessageType.Add);
            }
            else
            {
                Debug.Log("[PDSContentWindowWebPageMenuController::OnPlaylistBtnClick] playlist not exist, remove it");
                LofiMusicPlayerDataCenter.instance.RemoveToPlaylist(url, (System.Action)null, (System.Action)null);
                menuView.SetPlaylistButtonActive(true);
                // Notify ui achievement dynamically
                menuView.ShowRemaind(PDSContentWindowWebPageMenuView.RemaindType.Music, PDSContentWindowWebPageMenuView.MessageType.Remove);
            }
        }

        /// <summary>
        /// Called when of search button clicked
        /// </summary>
        public void OnSearchBtnClicked(object nowObject, WebViewContentHandler.WebViewData nowUrlData)
        {
            // Handles a url from the search bar. If this user published the window, it first
            // restarts capture and re-sends the url still shown, before the new one loads. The
            // active view then loads the new url, the bar's keyboard spawner is turned off, and an
            // open bookmark menu closes.
            Debug.Log("[PDSContentWindowWebPageMenuController::OnSearchBtnClicked]");
            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();

            // need to update data when self published
            if (isSelfPublished)
            {
                ResetCaptureByCaptureType(tempActiveWebView);
                UpdateUrlAndAgoraToServer(tempActiveWebView);
            }

            // A null url loads nothing, but the window still takes focus.
            if (nowUrlData != null)
            {
                // Loads into the active tab, which may be a pop-up rather than the root.
                tempActiveWebView.SetUrl(nowUrlData.Url);

                SearchBarShow(false);
                if (statusBarWebPageCtrlView.IsBookmarkMenuEnable)
                {
                    OnBookmarkMenuShowHideBtnClick();
                }
            }

            IsFocus = true;
        }

        /// <summary>
        /// Called when [keyboard closed].
        /// </summary>
        /// <param name="nowObject">The now object.</param>
        /// <param name="args">The arguments.</param>
        private void OnSearchKeyboardClosed(object nowObject, EventArgs args)
        {
            SearchBarShow(false);
        }

        /// <summary>
        /// Called when of bookmark menu show hide button clicked
        /// </summary>
        public void OnBookmarkMenuShowHideBtnClick()
        {
            // Opening the menu stops here; only closing it may replace the loading page with the
            // default search page.
            statusBarWebPageCtrlView.ToggleBookmarkMenu();
            if (statusBarWebPageCtrlView.IsBookmarkMenuEnable)
            {
                return;
            }

            if (activeWebViewHandler.GetActiveWebView() != null)
            {
                // closing the bookmark menu on the loading page shows the default search url instead.
                if (WebViewSettings.IsLoadingPageUrl(activeWebViewHandler.GetActiveWebView().CurrentSetUrl))
                {
                    string defaultWebViewUrl = WebViewSettings.GetDefaultSearchUrl();
                    activeWebViewHandler.GetActiveWebView().SetUrl(defaultWebViewUrl);
                }
            }
        }

        /// <summary>
        /// Searches the bar show.
        /// </summary>
        /// <param name="isShow">if set to <c>true</c> [is show].</param>
        private void SearchBarShow(bool isShow)
        {
            // The bar is shown and hidden through the enabled state of the web page keyboard
            // spawner.
            webpageKeyboardSpawner.enabled = isShow;
        }

        /// <summary>
        /// Called when of playlist menu show hide button clicked
        /// </summary>
        public void OnPlaylistMenuShowHideBtnClick()
        {
            // Toggles the playlist menu, and hides the title bar while the menu is open.
            isPlaylistMenuEnable = !isPlaylistMenuEnable;

            menuView.SetPlaylistMenuButtonEnable(isPlaylistMenuEnable);
            activeWebViewHandler.ShowTitleBar(!isPlaylistMenuEnable);

            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();
            string nowShowUrl = "";
            if (tempActiveWebView != null)
            {
                nowShowUrl = tempActiveWebView.CurrentSetUrl;
            }

            // On a YouTube page that is not a video, the hint is shown and the url text refreshes
            // after 2 s; on any other page it refreshes at once.
            var isYoutubeVideo = YoutubeWebViewActionHandler.IsYouTubeVideoPath(nowShowUrl);
            if (!isYoutubeVideo && YoutubeWebViewActionHandler.CheckIsYoutube(nowShowUrl))
            {
                // click playlist at a non-video youtube page: 1. show hint, 2. update url text later
                menuView.ShowPlaylistBtnHint();
                activeWebViewHandler.UpdateUrlTextByTime(2f);
            }
            else
            {
                activeWebViewHandler.UpdateUrlText();
            }
        }

        /// <summary>
        /// Called when of keyboard button clicked
        /// </summary>
        public void OnKeyboardBtnClicked()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController::OnKeyboardBtnClicked]");
            // The keyboard is reset and set to non-private before the in-room keyboard opens with
            // no target field.
            MultiKeyboardTransHandler.Reset();
            MultiLanguageKeyboardManager.Instance.SetPrivate(false);

            // Spawn and show keyboard when [keyboardBtn] is clicked.
            webpageKeyboardSpawner.CreateOrReOpenInRoomKeyboard(null, CurrentKeyboardPlace.Room);
        }

        /// <summary>
        /// Called when of zoom in button clicked
        /// </summary>
        public void OnZoomInBtnClicked()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController::OnZoomInBtnClicked]");
            // Zoom acts only on the active tab, by 0.1 per press, within 0.5 to 3.0.
            activeWebViewHandler.ZoomIn();
        }

        /// <summary>
        /// Called when of zoom out button clicked
        /// </summary>
        public void OnZoomOutBtnClicked()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController::OnZoomOutBtnClicked]");
            activeWebViewHandler.ZoomOut();
        }

        /// <summary>
        /// The current video volume
        /// </summary>
        int nowVolume = 75;
        /// <summary>
        /// Called when volume changed
        /// </summary>
        public void OnVolumeChanged()
        {
            // The slider value is truncated to an integer, so 42.8 gives 42. 0 counts as muted and
            // any other value unmutes. The page volume updates at once, but the server is told
            // only when the bar is released.
            nowVolume = (int)menuView.GetAudioVolume();
            if (nowVolume == 0)
            {
                isMute = true;
                menuView.SetMute(true);
            }
            else
            {
                isMute = false;
                menuView.SetMute(false);
            }
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::OnVolumeChanged] nowVolume:{0}", nowVolume));
            UpdateVideoVolumeByJSCommands();
        }

        /// <summary>
        /// Called when the volume bar is released
        /// </summary>
        public void OnVolumeBarPressUp(Hand hand, InputInfo info)
        {
            // Sends with onlyVolume true, so the shared start time is not rebuilt.
            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();
            RenewVideoInfoAndSendToServer(tempActiveWebView, true);
        }

        /// <summary>
        /// The nowVolume before mute = 0.
        /// </summary>
        int muteBeforeVolume = 75;
        /// <summary>
        /// Called when of audio button clicked
        /// </summary>
        public void OnAudioBtnClicked()
        {
            // Toggles mute. Muting asks the page for its volume and remembers it, using nowVolume
            // when the reply is empty, then moves the slider to 0. Unmuting moves the slider back
            // to the remembered volume.
            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();
            isMute = !isMute;
            if (isMute)
            {
                // Get volume when isMuted == true, get webview current video volume.
                WebViewActionsUtil.GetWebViewVideoVolume(tempActiveWebView, (volume) =>
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController::OnAudioBtnClicked] GetWebViewVideoVolume nowVolume:" + volume);
                    // set isMuted state take muteBeforeVolume = Web current volume
                    if (!string.IsNullOrEmpty(volume))
                        int.TryParse(volume, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out muteBeforeVolume);
                    else
                        muteBeforeVolume = nowVolume;

                    // The slider moves only when the page answers, because this runs inside the
                    // reply.
                    menuView.SetAudioVolume(0);
                });
            }
            else
            {
                // set volume to muteBeforeVolume, meannot mute
                menuView.SetAudioVolume(muteBeforeVolume);
            }
            // Sent at once, before the page's volume reply arrives, with the start time kept.
            RenewVideoInfoAndSendToServer(tempActiveWebView, true);
        }

        /// <summary>
        /// Called when play clicked
        /// </summary>
        public void OnPlayClicked()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController::OnPlayClicked]");
            // Only asks the page to play; the shared state follows when the page reports status 1.
            menuView.ShowPlayBtn(false);
            WebViewActionsUtil.SetWebViewVideoPlayOrPause(activeWebViewHandler.GetActiveWebView(), true);
        }

        /// <summary>
        /// Called when pause clicked
        /// </summary>
        public void OnPauseClicked()
        {
            Debug.Log("[PDSContentWindowWebPageMenuController::OnPauseClicked]");
            menuView.ShowPlayBtn(true);
            WebViewActionsUtil.SetWebViewVideoPlayOrPause(activeWebViewHandler.GetActiveWebView(), false);
        }

        /// <summary>
        /// Called by UI Event when play time bar pressed down.
        /// </summary>
        public void OnPlayTimeChanged()
        {
            // Slider changes seek only while the bar is held.
            if (!isPlayTimeBarPressDown)
            {
                return;
            }
            SeekByUITime();
        }

        /// <summary>
        /// Called when play time changed.
        /// </summary>
        private void OnPlayTimeChanged(object sender, float playTime)
        {
            // Page time reports are dropped while the bar is held, so the slider stays where the
            // user put it; otherwise the slider shows whole seconds.
            if (isPlayTimeBarPressDown)
            {
                return;
            }

            nowPlayTime = playTime;
            Debug.Log(string.Format("PDSContentWindowWebPageMenuController::OnPlayTimeChanged nowPlayTime: {0}", nowPlayTime));

            menuView.SetVideoPlayTime((int)nowPlayTime);
        }

        public void OnPlayTimeBarPressDown(Hand hand, InputInfo info)
        {
            isPlayTimeBarPressDown = true;
        }
        public void OnPlayTimeBarPress(Hand hand, InputInfo info)
        {
        }

        public void OnPlayTimeBarPressUp(Hand hand)
        {
            // Seeks to the released position, then keeps the held flag for one more second, so
            // page time reports during that second are dropped.
            SeekByUITime();
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::OnPlayTimeBarPressUp] nowPlayTime:{0}", nowPlayTime));

            // Each release starts its own one-second timer, and each timer clears the flag and
            // sends when it ends.
            StartCoroutine(AfterOneSecondToResetPressDown());
        }

        IEnumerator AfterOneSecondToResetPressDown()
        {
            // After the second, the flag clears and the new position is sent with a rebuilt start
            // time.
            yield return new WaitForSeconds(1f);
            isPlayTimeBarPressDown = false;
            var tempActiveWebView = activeWebViewHandler.GetActiveWebView();
            RenewVideoInfoAndSendToServer(tempActiveWebView);
        }

        /// <summary>
        /// Seeks by user interface time.
        /// </summary>
        void SeekByUITime()
        {
            // The slider value becomes the position, and nothing is sent to the server here.
            nowPlayTime = menuView.GetVideoPlayTime();
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::SeekByUITime] nowPlayTime:{0}", nowPlayTime));
            var nowActiveWebView = activeWebViewHandler.GetActiveWebView();
            // Play comes before the seek, so a paused video starts playing from the new point.
            WebViewActionsUtil.SetWebViewVideoPlayOrPause(nowActiveWebView, true);
            WebViewActionsUtil.SetWebViewVideoPlayTime(nowActiveWebView, nowPlayTime);
        }

        private void OnEachBookmarkClicked(WebViewContentHandler.WebViewData bookmarkData)
        {
            Debug.Log("PDSContentWindowWebPageMenuController::OnEachBookmarkClicked");

            // Loads the bookmark into the active tab; once it reports loaded, that tab's zoom
            // resets and the url text updates. The bookmark menu closes, and input fields pop up
            // the keyboard again.
            if (activeWebViewHandler.GetActiveWebView() != null)
            {
                activeWebViewHandler.GetActiveWebView().SetUrl(bookmarkData.Url, true, (isLoaded) =>
                {
                    if (isLoaded)
                    {
                        activeWebViewHandler.ResetZoom(false);
                        activeWebViewHandler.UpdateUrlText();
                    }
                });
            }
            statusBarWebPageCtrlView.SetBookmarkMenuEnable(false);

            WebViewKeyboardSpawnerImpl.EnablePopupKeyboardByInputField = true;
        }

        private void OnEachPlaylistClicked(Music musicData)
        {
            Debug.Log("PDSContentWindowWebPageMenuController::OnEachPlaylistClicked");
            float showHintPeriodSecs = 2.0f;

            if (activeWebViewHandler.GetActiveWebView() != null)
            {
                // Url text updates are held off while a playlist item loads.
                activeWebViewHandler.SetDisableUpdateUrlText(true);

                float clickTime = Time.realtimeSinceStartup;
                activeWebViewHandler.GetActiveWebView().SetUrl(musicData.url, true, (isLoaded) =>
                {
                    if (!isLoaded)
                    {
                        return;
                    }

                    activeWebViewHandler.ResetZoom(false);
                    var diffTime = Time.realtimeSinceStartup - clickTime;
                    Debug.Log($"PDSContentWindowWebPageMenuController::OnEachPlaylistClicked diffTime {diffTime}");
                    // If the load took 2 s or more, the url text is enabled again and updated at
                    // once. A faster load schedules the delayed update for the rest of the 2 s, so
                    // a 0.5 s load schedules it 1.5 s later.
                    if (diffTime >= showHintPeriodSecs)
                    {
                        Debug.Log("[PDSContentWindowWebPageMenuController::OnEachPlaylistClicked] UpdateUrlText");
                        activeWebViewHandler.SetDisableUpdateUrlText(false);
                        activeWebViewHandler.UpdateUrlText();
                    }
                    else
                    {
                        var remainTime = showHintPeriodSecs - diffTime;
                        Debug.Log($"PDSContentWindowWebPageMenuController::OnEachPlaylistClicked remainTime {remainTime}");
                        activeWebViewHandler.UpdateUrlTextByTime(remainTime);
                    }

                });
            }

            // Closes the playlist menu, shows the title bar, lets input fields pop up the keyboard
            // and shows the hint, whether or not a view exists.
            isPlaylistMenuEnable = false;
            activeWebViewHandler.ShowTitleBar(!isPlaylistMenuEnable);
            menuView.SetPlaylistMenuButtonEnable(isPlaylistMenuEnable);
            WebViewKeyboardSpawnerImpl.EnablePopupKeyboardByInputField = !isPlaylistMenuEnable;

            menuView.ShowPlaylistBtnHint();
        }

        /// <summary>
        /// The url data received from the publisher
        /// </summary>
        WebViewContentHandler.WebViewData clientUrlData;

        /// <summary>
        /// Sets the webpage self data in the editor that published
        /// </summary>
        public override void SetupPublishedContentWindowData(PublishedContentWindowData inData)
        {
            // Applies a published record to this window. After the base call, a null record or a
            // destroyed window stops here. The window takes the stored transform, then the generic
            // and extra data are parsed from JSON. When the room creator sees a record the creator
            // published, it is reopened as owner once. For another user's record, a plain page is
            // received as frames and a video page is loaded locally and synced; a record missing
            // either part closes the window.
            Debug.Log("[PDSContentWindowWebPageMenuController][SetupPublishedContentWindowData]");
            base.SetupPublishedContentWindowData(inData);
            if (inData == null)
            {
                return;
            }
            if (IsDestroyed)
            {
                return;
            }

            // Set here too, so a window filled only by published data has its status bar fields.
            statusBarWebPageCtrl = (PDSStatusBarForWebPageController)statusBar;
            statusBarWebPageCtrlView = (PDSStatusBarForWebPageWindowView)statusBar.StatusBarView;

            // Position and rotation are set in world space and scale as local scale, straight from
            // the record.
            transform.position = new Vector3(inData.posX, inData.posY,
                                            inData.posZ);
            transform.rotation = Quaternion.Euler(inData.rotEulerX, inData.rotEulerY,
                                                inData.rotEulerZ);
            transform.localScale = new Vector3(inData.scaleX, inData.scaleY, inData.scaleZ);

            WebViewContentHandler.SerialWebPageData tempFileData = JsonUtility.FromJson<WebViewContentHandler.SerialWebPageData>(inData.genericData);
            Debug.Log("[UpdateWebpageData][PDSContentWindowWebPageMenuController][SetupPublishedContentWindowData] tempFileData: " + tempFileData?.ToString());

            nowWebPageExtraData = JsonUtility.FromJson<PDSContentWindowWebPageExtraData>(inData.extraData);
            Debug.Log("[UpdateWebpageData][PDSContentWindowWebPageMenuController][SetupPublishedContentWindowData] duration: " + nowWebPageExtraData?.duration.ToString()
            + ", startTime:" + nowWebPageExtraData?.videoStartTime.ToString());

            bool bIsRoomCreator = false;
            // The signed-in account is compared with the room's creator.
            if (SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
            {
                bIsRoomCreator = true;
            }

            Debug.Log("[UpdateWebpageData][PDSContentWindowWebPageMenuController][SetupPublishedContentWindowData] isPublishedByRoomCreator: " + myPublishedContentWindowData.isPublishedByRoomCreator.ToString()
            + ", IsRoomOwner:" + bIsRoomCreator.ToString());

            // Both the record's creator flag and the signed-in account being the room creator are
            // required. Once the root exists, such records change nothing beyond the transform
            // here.
            if (myPublishedContentWindowData.isPublishedByRoomCreator & bIsRoomCreator && tempFileData != null && nowWebPageExtraData != null)
            {
                if (rootWebviewObj == null)
                {
                    InitOpenWhenOwner(tempFileData.url, nowWebPageExtraData.window);
                }
                return;
            }

            if (tempFileData != null && nowWebPageExtraData != null)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController][SetupPublishedContentWindowData] Found data, try to load and show it");
                // Set to true when the new url equals the previous one, meaning the same page is
                // only being updated; it stays false for the first record or a new url.
                bool getUrlChanged = false;
                if (clientUrlData != null)
                {
                    getUrlChanged = tempFileData.url.Equals(clientUrlData.Url);
                }

                // Kept so the next record can be compared against it.
                clientUrlData = new WebViewContentHandler.WebViewData(tempFileData);
                Debug.Log("[PDSContentWindowWebPageMenuController::SetupPublishedContentWindowData] inData.ownerId: " + inData.ownerId + ", myid: " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::SetupPublishedContentWindowData] urlData:{0}", clientUrlData));

                // Only windows published by others are loaded here
                if (inData.ownerId != VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController::SetupPublishedContentWindowData] window: " + nowWebPageExtraData.window
                              + ", token:" + nowWebPageExtraData.token + ", guid:" + inData.guid);

                    activeWebViewHandler.SetIsPublish(IsPublished);

                    InitRootWebViewObj();

                    // A plain page: StarteReceiver hides and blanks the root and shows the
                    // publisher's frames, found by the extra data's window name with the guid as
                    // token.
                    if (!WebViewActionsUtil.IsVideoUrl(rootWebView, clientUrlData))
                    {
                        // If the webpage is not a streaming webpage,
                        // we receive the streaming screen from master instead.
                        menuView.ShowNotSupportYoutubeChina(false);

                        // The publisher's choice of stream kind is kept for later restarts.
                        useAgora = nowWebPageExtraData.useAgora;
                        StarteReceiver(nowWebPageExtraData.window, myPublishedContentWindowData.guid, nowWebPageExtraData.useAgora);
                        statusBarWebPageCtrlView.SetTitleText(" ");
                        EventBus.TriggerEvent(new PDSWebPageTitleChangeInformMirrorEvent(gameObject.GetInstanceID(), ""));

                    }
                    else
                    {
                        Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::SetupPublishedContentWindowData]tempExtraData: isPlay: {0}, videoStartTime: {1}, duration: {2}, volume:{3}, isMute:{4}",

                        nowWebPageExtraData.isPlay, nowWebPageExtraData.videoStartTime, nowWebPageExtraData.duration, nowWebPageExtraData.volume, nowWebPageExtraData.isMute));
                        // The shared position, start time, play state and volume are taken first,
                        // so the commands below use them.
                        UpdateWebViewVideoStatusByExtraData(nowWebPageExtraData);
                        bool isChinaRegion = VRMeetingDataManager.instance.IsChinaRegion();
                        Debug.Log($"[PDSContentWindowWebPageMenuController::SetupPublishedContentWindowData] isChinaRegion: {isChinaRegion}");

                        // In the China region, only the not-supported notice is shown and nothing
                        // loads.
                        if (isChinaRegion)
                        {
                            menuView.ShowNotSupportYoutubeChina(isChinaRegion);
                        }
                        else if (!getUrlChanged)
                        {
                            // If the window was streaming before,
                            // we should stop streaming and set the url to blank to prevent webview from artifact.
                            // Also, if the url is not changed before receiving this data, we can that the data is the initial data for the client. 
                            // So, we need to reload the url to send the start message to the server
                            webViewRenderer.StopGetTexture();
                            // Cursor sync on the renderer is switched off along with frame
                            // reception.
                            webViewRenderer.GetComponent<CursorPresenter>().SetStartSync(false);
                            // A new url: the root loads the video as a non-interactive view
                            // outside the tab list, and once loaded it plays or pauses and seeks
                            // to the shared point. The collider moves to DraggableUi even if
                            // loading failed.
                            ShowWebViewObj(clientUrlData, true, (isLoaded) =>
                            {
                                if (isLoaded)
                                {
                                    UpdateVideoStatusByJSCommands();
                                    UpdateVideoVolumeByJSCommands();
                                }
                                customWebViewColliderLayer = LayerMask.NameToLayer("DraggableUi");
                                SetWebColliderLayer(customWebViewColliderLayer);
                            });
                        }
                        else
                        {
                            // The same url again: only play state, position and volume are applied
                            // again.
                            UpdateVideoStatusByJSCommands();
                            UpdateVideoVolumeByJSCommands();
                        }
                    }

                    // Viewers of another user's window see no controls, only the title.
                    menuView.HideAllControlObjs();
                    statusBarWebPageCtrlView.SetOnlyTitleText();
                }

            }
            else
            {
                Debug.LogError("[PDSContentWindowWebPageMenuController][SetupPublishedContentWindowData] SingleFileData not found, close self");
                Close();
            }
        }

        /// <summary>
        /// Copies the shared video state into this window; the duration field carries the play
        /// position.
        /// </summary>
        private void UpdateWebViewVideoStatusByExtraData(PDSContentWindowWebPageExtraData tempExtraData)
        {
            nowVideoStartTime = tempExtraData.videoStartTime;
            nowPlayTime = tempExtraData.duration;
            nowIsPlay = tempExtraData.isPlay;
            isMute = tempExtraData.isMute;
            nowVolume = tempExtraData.volume;
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController::UpdateWebViewVideoStatusByExtraData] nowPlayTime:{0}", nowPlayTime));
        }

        /// <summary>
        /// Seeks to a position by js command by timestamp.
        /// </summary>
        private void SeekByNowTimestamp(long videoStartTime)
        {
            // Synchronize website player progress
            long nowUnitTimeStamp = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            // The position is the time since the shared start: now at 100,000 ms and a start of
            // 57,500 ms give 42.5 s.
            float tempSeekTo = (nowUnitTimeStamp - videoStartTime) / 1000f;

            // If no start time has been received yet, the timestamp is zero
            // and seeking would jump far beyond the video, so start from zero instead.
            if (tempSeekTo <= 0 || videoStartTime == 0)
            {
                // A start later than now also gives a negative value, so it too seeks to 0.
                tempSeekTo = 0;
            }

            // UnitTimestampPeriod check for seek
            if (tempSeekTo >= nowDuration && nowDuration != 0f)
            {
                // At or past a known length, it seeks to one second before the end: 130 s on a 120
                // s video seeks to 119.
                tempSeekTo = nowDuration - 1f;
            }
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][SeekByNowTimestamp] nowUnitTimeStamp:{0}, temapSeekTo:{1}, videoStartTime:{2}",
        nowUnitTimeStamp, tempSeekTo, videoStartTime));
            WebViewActionsUtil.SetWebViewVideoPlayTime(activeWebViewHandler.GetActiveWebView(), tempSeekTo);
        }

        /// <summary>
        /// Publishes the window.
        /// </summary>
        public void PublishWebView()
        {
            // Publishes this window. It takes focus, marks itself self-published with frame
            // streaming on, turns off freedom mode on the root and reports a telemetry start by
            // page type. A plain page sends its url with stream data and starts capture on
            // success; a video page goes through PublishWebViewByStreamingMode. Failures go to
            // PublishFail.
            Debug.Log("[PDSContentWindowWebPageMenuController][PublishWindow][Enter]");
            IsFocus = true;
            isSelfPublished = true;
            useAgora = true;

            // Reset to true; only UnCastToScreen sets it false, which stops unpublishing from
            // loading a video page again.
            isNeedToMoveToHmd = true;

            SelteRen.WebView nowActiveWebView = activeWebViewHandler.GetActiveWebView();

            // Freedom mode ends at once, before any reply from the server.
            SelteRen.WebViewActionsUtil.SetWebViewToFreedomMode(rootWebView, false);

            bool isVideoUrl = WebViewActionsUtil.IsVideoUrl(nowActiveWebView, nowActiveWebView.GetNowUrl(), false);
            PDSContentWindowWebPageExtraData tempExtraData;
            TelemetryContentCategory contentCategory = isVideoUrl ? TelemetryContentCategory.WebVideo : TelemetryContentCategory.WebNonVideo;
            // The telemetry start is sent before the server confirms.
            EventBus.TriggerEvent(new TelemetryStartSharingContentEvent(contentCategory, FileType.Webpage, TelemetrySharingTarget.PublicPanel));
            if (!isVideoUrl)
            {
                // If the webpage is capturable, we send the data with the client's frame directly.
                tempExtraData = new PDSContentWindowWebPageExtraData();
                // agora window "user id" + index
                var tempUserId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;

                tempExtraData.window = tempUserId + nowWebpageIdx.ToString();

                // Other users initiate WebView call requests to check whether they are the owners
                tempExtraData.token = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
                tempExtraData.useAgora = useAgora;

                // The window name is the profile id followed by nowWebpageIdx, the same form
                // ResetCaptureByCaptureType uses.
                SendDataToServerWithExtraData(nowActiveWebView, tempExtraData, StartCaptureAndSendMessageWhenPublished, PublishFail);
            }
            else
            {
                // If the webpage is not capturable,
                // we send the URL and the current video timestamp to other users.
                PublishWebViewByStreamingMode();
            }
        }

        /// <summary>
        /// Publishes the web view by streaming mode.
        /// </summary>
        private void PublishWebViewByStreamingMode()
        {
            // Blocks the UI and asks the page for the current video time. For urls handled by the
            // web view's handlers, an unreadable time keeps the last nowPlayTime; for other sites
            // it becomes 0; a failed call starts at 0. The url is then opened again at that time
            // through OpenUrlByAction.
            uiView.SetBlockerActive(true);
            SelteRen.WebView nowWebView = activeWebViewHandler.GetActiveWebView();
            // The handled check uses CurrentSetUrl, while the time lookup and the reopen use
            // GetNowUrl.
            WebViewContentHandler.WebViewData checkData = new WebViewContentHandler.WebViewData(nowWebView.CurrentSetUrl);


            // check if checkData is a handled video UrlType
            if (checkData.IsHandledUrl(nowWebView.GetAllActionsHandlers()))
            {
                WebViewActionsUtil.GetWebViewCurrentVideoTime(nowWebView, (strCurrentTime) =>
                {
                    Debug.Log("PDSContentWindowWebPageMenuController::GetWebViewCurrentVideoTime yes currentTime:" + strCurrentTime);
                    float outTime = 0f;
                    if (!float.TryParse(strCurrentTime, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out outTime))
                    {
                        Debug.LogError(string.Format("PDSContentWindowWebPageMenuController::GetWebViewCurrentVideoTime TryParse fail nowPlayTime:{0}", nowPlayTime));
                        outTime = nowPlayTime;
                    }
                    nowPlayTime = outTime;
                    OpenUrlByActionByPlayTime(nowWebView, nowPlayTime);
                }, () =>
                {
                    Debug.Log("PDSContentWindowWebPageMenuController::GetWebViewCurrentVideoTime fail open start zero");
                    OpenUrlByActionByPlayTime(nowWebView, 0f);
                });
            }
            else
            {
                WebViewActionsUtil.GetWebViewCurrentVideoTimeByNativeSite(nowWebView, (strCurrentTime) =>
                {
                    Debug.Log("PDSContentWindowWebPageMenuController::GetWebViewCurrentVideoTimeByNativeSite yes currentTime:" + strCurrentTime);
                    float outTime = 0f;
                    if (!float.TryParse(strCurrentTime, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out outTime))
                    {
                        Debug.LogError(string.Format("PDSContentWindowWebPageMenuController::GetWebViewCurrentVideoTime TryParse fail nowPlayTime:{0}", nowPlayTime));
                        outTime = 0f;
                    }
                    OpenUrlByActionByPlayTime(nowWebView, outTime);
                }, () =>
                {
                    Debug.Log("PDSContentWindowWebPageMenuController::GetWebViewCurrentVideoTimeByNativeSite fail open start zero");
                    OpenUrlByActionByPlayTime(nowWebView, 0f);
                });
            }
            // Runs without waiting for the time replies, so its first send uses the nowPlayTime
            // known at this moment.
            ToVideoModeAndPublish(nowWebView);
        }

        /// <summary>
        /// Works like ToVideoModeAndRenewData, with PublishFail handling a failed send.
        /// </summary>
        private void ToVideoModeAndPublish(WebView nowWebView)
        {
            Debug.LogWarning("PDSContentWindowWebPageMenuController::ToVideoModeAndPublish");
            ToVideoModeAndRenewData(nowWebView, new System.Action<WebView, string>(PublishFail));
        }

        /// <summary>
        /// Open url by action by action time.
        /// </summary>
        private void OpenUrlByActionByPlayTime(WebView nowWebView, float playTime)
        {
            // Stores the time as the position and lets WebViewActionsUtil open the current url at
            // that time.
            Debug.Log(string.Format("PDSContentWindowWebPageMenuController OpenUrlByActionByPlayTime playTime: {0}", playTime));
            WebViewContentHandler.WebViewData nowShareBookmarkData = new WebViewContentHandler.WebViewData(nowWebView.GetNowUrl());
            nowShareBookmarkData.PlayTime = playTime;
            nowPlayTime = playTime;

            WebViewActionsUtil.OpenUrlByAction(nowWebView, nowShareBookmarkData);
        }

        /// <summary>
        /// Whether data is being sent to the server
        /// </summary>
        bool isSendingDataToServer;

        /// <summary>
        /// Sends the data to server with extra data.
        /// </summary>
        /// <param name="tempExtraData">The temporary extra data.</param>
        private void SendDataToServerWithExtraData(SelteRen.WebView nowWebView, PDSContentWindowWebPageExtraData tempExtraData,
            System.Action<WebView, PDSContentWindowWebPageExtraData> callback = null,
            System.Action<WebView, string> errorCallback = null)
        {
            // Allows at most one send at a time: a call while one is pending is dropped with a
            // warning and runs neither callback. The record is rebuilt from the url and extra
            // data, and the UI is blocked until the reply; either reply clears the flag and the
            // blocker, unless the window was destroyed in the meantime.
            if (isSendingDataToServer)
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController::SendDataToServerWithExtraData] isSendingDataToServer return");
                return;
            }

            // Set before the request, so a second call in the same frame is dropped.
            isSendingDataToServer = true;

            // The content window is stored as webpage data (generic data) and extra data
            WebViewContentHandler.WebViewData nowShareBookmarkData = new WebViewContentHandler.WebViewData(nowWebView.GetNowUrl());
            Debug.Log("[PDSContentWindowWebPageMenuController][SendDataToServerWithExtraData] urlData: " + nowShareBookmarkData.Url);

            // The generic data is the url in serial page form; the extra data is the JSON of
            // tempExtraData.
            UpdatePublishedContentWindowData(JsonUtility.ToJson(nowShareBookmarkData.ToSerialWebPageData()), JsonUtility.ToJson(tempExtraData));

            statusBarWebPageCtrl.UpdateDataToServer(() =>
            {
                if (IsDestroyed)
                {
                    return;
                }
                callback?.Invoke(nowWebView, tempExtraData);
                uiView.SetBlockerActive(false);
                isSendingDataToServer = false;
            },
            (inErr) =>
            {
                if (IsDestroyed)
                {
                    return;
                }

                Debug.Log($"[PDSContentWindowWebPageMenuController][SendDataToServerWithExtraData] update fail: {inErr}");
                errorCallback?.Invoke(nowWebView, inErr);
                uiView.SetBlockerActive(false);
                isSendingDataToServer = false;
            });

            uiView.SetBlockerActive(true);

            Debug.Log("[PDSContentWindowWebPageMenuController][SendDataToServerWithExtraData][Leave]");
        }

        /// <summary>
        /// Undoes a failed publish in the UI: the publish button comes back, the cast submenu
        /// closes, the buttons return to normal, and the page goes into freedom mode and loads
        /// again. A screen that is still cast is found and uncast.
        /// </summary>
        private void PublishFail(SelteRen.WebView nowWebView, string inErr)
        {
            Debug.LogError("[PDSContentWindowWebPageMenuController][PublishFail] Error : " + inErr);

            // Error 
            statusBar.StatusBarView.SwitchToPublishBtn();

            statusBar.StatusBarView.OnCloseCastToBigScreenSubMenuClick();

            menuView.SetBtnsToNormalMode();
            statusBarWebPageCtrlView.SetBtnsToNormalMode();

            WebViewActionsUtil.SetWebViewToFreedomMode(nowWebView, true);
            nowWebView.SetUrl(nowWebView.GetNowUrl());

            // If window was broadcasting as Big screen, uncast back to normal window
            bool isCastingMode = false;
            int foundCastingIndex = -1;
            var indexList = GetCastingToBigScreenIndice();
            for (int i = 0, num = indexList.Count; i < num; ++i)
            {
                if (IsCastingToBigScreen(indexList[i]))
                {
                    isCastingMode = true;
                    foundCastingIndex = indexList[i];
                    Debug.Log("[PDSContentWindowWebPageMenuController][SendDataToServerWithExtraData] Was casting as big screen, index : " + foundCastingIndex.ToString());
                    break;
                }
            }
            if (isCastingMode)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController][SendDataToServerWithExtraData] Try to uncast big screen, index : " + foundCastingIndex.ToString());
                // The uncast goes through the submenu's forced button click, without moving the
                // window back.
                statusBar.StatusBarView.CastToScreenSubMenu.ForceClickUnCastToScreenBtnAndNoMoveBack(foundCastingIndex);
            }
        }

        /// <summary>
        /// Success path of a plain page publish: marks the window published, points the capture
        /// texture at the page, streams under the extra data's window name with the guid as token,
        /// tells other users and updates the status UI.
        /// </summary>
        private void StartCaptureAndSendMessageWhenPublished(WebView nowWebView, PDSContentWindowWebPageExtraData tempExtraData)
        {
            // Set to focus
            IsFocus = true;
            IsPublished = true;
            activeWebViewHandler.SetIsPublish(IsPublished);

            // start Capture
            capturedRT.SetWebView(nowWebView);
            StartCapture(nowWebView, tempExtraData.window, myPublishedContentWindowData.guid, useAgora);

            Debug.Log("[PDSContentWindowWebPageMenuController][UpdateUIAndSendMessageWhenPublished] Published a content window, guid : " + myPublishedContentWindowData.guid);
            // Other users learn of the window through this message, which carries the guid.
            VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(myPublishedContentWindowData.guid);

            SetStatusUIAndSendPublishUIEvents();
        }

        /// <summary>
        /// Success path of every video send: marks the window published and stops frame capture,
        /// since viewers play the video themselves. The publish message is sent on each send, so
        /// every state change reaches other users.
        /// </summary>
        private void RenewVideoInfoAndSendToServerCallback(WebView nowWebView, PDSContentWindowWebPageExtraData tempExtraData)
        {
            IsFocus = true;
            IsPublished = true;
            activeWebViewHandler.SetIsPublish(IsPublished);
            StopCature();

            Debug.Log("[PDSContentWindowWebPageMenuController][RenewVideoInfoAndSendToServerCallback] guid : " + myPublishedContentWindowData.guid);
            VRMeetingMultiplayerManager.instance.SendPublishNewContentWindowMessage(myPublishedContentWindowData.guid);

            SetStatusUIAndSendPublishUIEvents();
        }

        /// <summary>
        /// Sets the status interface and sends publish UI events.
        /// </summary>
        private void SetStatusUIAndSendPublishUIEvents()
        {
            // Announces the publish, triggers the window count event so buttons are recomputed,
            // puts the status bar in cast mode when a screen is cast, and turns on the laser pen
            // collider.
            if (myPublishedContentWindowData != null)
            {
                EventBus.TriggerEvent(new PDSPublishSelfWindowEvent(myPublishedContentWindowData.guid));
            }
            EventBus.TriggerEvent(new Events.PDS.UI.PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
            var indexList = GetCastingToBigScreenIndice();
            Debug.Log("[PDSContentWindowWebPageMenuController][PublishWebView] GetCastingToBigScreenIndice count : " + indexList.Count.ToString());
            if (indexList.Count > 0)
            {
                statusBar.SetToCastToBigScreenMode();
            }
            SetLaserPenColliderActive(true);
        }
        /// <summary>
        /// Updates the published content window data.
        /// </summary>
        public void UpdatePublishedContentWindowData(string inGenericData, string inExtraData)
        {
            // The first call creates the record with the room, user id and name; no guid is set
            // here. Every call stores the current transform and overwrites the content type,
            // generic data and extra data.
            if (myPublishedContentWindowData == null)
            {
                PublishedContentWindowData tempData = new PublishedContentWindowData();
                tempData.belongRoomToken = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                tempData.ownerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                tempData.ownerName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                myPublishedContentWindowData = tempData;
            }

            RecordTransformAndUpdateToPublishedContentWindowData();
            myPublishedContentWindowData.contentType = "webpage";
            myPublishedContentWindowData.genericData = inGenericData;
            myPublishedContentWindowData.extraData = inExtraData;

            Debug.Log("[UpdateWebpageData][PDSContentWindowWebPageMenuController][UpdatePublishedContentWindowData]  myPublishedContentWindowData.genericData: " + myPublishedContentWindowData.genericData);
        }

        public override void RecordTransformAndUpdateToPublishedContentWindowData()
        {
            // After the transform is recorded, an open bookmark menu and its title text are
            // enabled again.
            Debug.Log("[PDSContentWindowWebPageMenuController][RecordTransformAndUpdateToPublishedContentWindowData]");

            base.RecordTransformAndUpdateToPublishedContentWindowData();
            if (!statusBarWebPageCtrlView.IsBookmarkMenuEnable)
            {
                return;
            }

            menuView.ReEnableBookmarkMenu();
            statusBarWebPageCtrlView.ReEnableTitleText();
        }

        /// <summary>
        /// Unpublishes the web view.
        /// </summary>
        /// <param name="immediately"></param>
        /// <param name="isWantDeleteFromServer"></param>
        public void UnPublishWebView(bool immediately = false, bool isWantDeleteFromServer = true)
        {
            // Stops sharing locally at once: flags are cleared, capture stops, freedom mode turns
            // on and a telemetry stop is sent. A video page is loaded again and its buttons return
            // to normal, unless isNeedToMoveToHmd is false. With isWantDeleteFromServer, the
            // record is deleted and IsUnPublishing stays true until the reply, which the wait in
            // CloseImp watches.
            uiView.SetBlockerActive(true);

            Debug.Log(string.Format("PDSContentWindowWebPageMenuController UnPublishWebView nowPlayTime to {0}", nowPlayTime));
            isSelfPublished = false;
            IsPublished = false;
            activeWebViewHandler.SetIsPublish(IsPublished);
            StopCature();
            WebViewActionsUtil.SetWebViewToFreedomMode(rootWebView, true);

            SelteRen.WebView nowActiveWebView = activeWebViewHandler.GetActiveWebView();
            bool isVideoUrl = WebViewActionsUtil.IsVideoUrl(nowActiveWebView, (string)null, false);

            TelemetryContentCategory contentCategory = isVideoUrl ? TelemetryContentCategory.WebVideo : TelemetryContentCategory.WebNonVideo;
            EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(contentCategory, FileType.Webpage, TelemetrySharingTarget.PublicPanel));
            if (isVideoUrl == true && isNeedToMoveToHmd)
            {
                nowActiveWebView.SetUrl(nowActiveWebView.GetNowUrl(), true);

                menuView.SetBtnsToNormalMode();
                statusBarWebPageCtrlView.SetBtnsToNormalMode();
            }

            // The collider and interactivity come back on the active view whether or not it was a
            // video.
            rootActionsController.SetColliderOn(true);
            nowActiveWebView.SetInteractive(true);

            // The laser pen collider that a publish turned on is turned off.
            SetLaserPenColliderActive(false);

            if (myPublishedContentWindowData != null)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController][UnPublishWebView] try to unpublish window guid : " + myPublishedContentWindowData.guid);
                if (isWantDeleteFromServer)
                {
                    IsUnPublishing = true;
                    VrMeetingWebServiceHelper tempHelper = new VrMeetingWebServiceHelper();
                    tempHelper.DeleteContentWindowDataRequest(myPublishedContentWindowData,
                     OnDeleteContentWindowDataRequestComplete, OnDeleteContentWindowDataRequestFailed);
                }
            }
            else
            {
                Debug.LogError("[PDSContentWindowWebPageMenuController][UnPublishWebView] this window has no PublishedContentWindowData, cannot unpublish");
                // With no record, the blocker is released at once.
                uiView.SetBlockerActive(false);
            }
        }

        /// <summary>
        /// Casts to screen.
        /// </summary>
        /// <param name="inScreenIndex">Index of the in screen.</param>
        /// <param name="inCb">The in cb.</param>
        /// <param name="inErrCb">The in error cb.</param>
        /// <returns>true if casting succeeded, false otherwise.</returns>
        public override bool CastToScreen(int inScreenIndex = 0,
                                        VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null,
                                        CallbackDefs.StringDelegate inErrCb = null)
        {
            // Telemetry is sent by page type before the status bar is asked. If the status bar
            // refuses, false is returned and nothing else changes. On success, drag movement
            // scales with the slot's x scale and the base class finishes the cast.
            Debug.Log("PDSContentWindowWebPageMenuController::CastToScreen");
            bool bNowIsVideo = false;
            if (null != activeWebViewHandler)
            {
                var nowWebViewUrl = activeWebViewHandler.GetActiveWebView();
                bNowIsVideo = WebViewActionsUtil.IsVideoUrl(nowWebViewUrl, nowWebViewUrl.GetNowUrl(), false);
            }
            if (bNowIsVideo)
            {
                CommonComponent.EventBus.TriggerEvent(new TelemetryStartSharingContentEvent(
                    TelemetryContentCategory.WebVideo,
                    VRMeeting.Events.UI.FileType.Webpage,
                    TelemetrySharingTarget.BigScreen
                ));
            }
            else
            {
                CommonComponent.EventBus.TriggerEvent(new TelemetryStartSharingContentEvent(
                    TelemetryContentCategory.WebNonVideo,
                    VRMeeting.Events.UI.FileType.Webpage,
                    TelemetrySharingTarget.BigScreen
                ));
            }

            if (!statusBarWebPageCtrl.CastToScreen(inScreenIndex, inCb, inErrCb))
            {
                return false;
            }

            Transform transSlotScreen = VRMeetingPDSBigScreenManager.instance.GetBigScreenSlotTransform(inScreenIndex);
            ScreenScaleChange(transSlotScreen.localScale.x);

            return base.CastToScreen(inScreenIndex, inCb, inErrCb);
        }

        /// <summary>
        /// Configures both senders every time, then enables one. With useAgora, the encoder pushes
        /// every 0.033 s; otherwise the JPEG sender pushes once a second at fixed quality 75.
        /// Sending stops before it restarts, so the new window name and token apply. The cursor
        /// then syncs under the same window name.
        /// </summary>
        private void StartCapture(SelteRen.WebView nowWebView, string window, string token, bool useAgora)
        {
            capture.SetGetTextureTime(0.033f);

            var tempEncodeSender = capture.GetComponent<AgoraEncodeSender>();
            tempEncodeSender.SetPushPeriodTimeSec(0.033f);

            var tempStreamingSender = capture.GetComponent<GrpcJpgSender>();
            tempStreamingSender.SetQuality(GrpcJpgSender.EncodeQaulityMode.Fixed, 75);
            tempStreamingSender.SetPushPeriodTimeSec(1f); // should set to 1 second.

            capture.StopSendImage();
            if (useAgora)
            {
                tempEncodeSender.SetEnable(true);
                tempStreamingSender.SetEnable(false);
            }
            else
            {
                tempEncodeSender.SetEnable(false);
                tempStreamingSender.SetEnable(true);
            }
            capture.StartSendImage(window, token);

            nowWebView.GetComponent<CursorPresenter>().SetWebView(nowWebView);
            nowWebView.GetComponent<CursorPresenter>().SetSyncId(window);
            nowWebView.GetComponent<CursorPresenter>().SetStartSync(true);
        }

        /// <summary>
        /// Does nothing if frames are already being received. The decoder follows the publisher's
        /// useAgora flag, and the JPEG receiver reads once a second. The local root is hidden and
        /// blanked so only the received image shows, and the cursor syncs under the window name.
        /// </summary>
        private void StarteReceiver(string window, string token, bool useAgora)
        {
            if (webViewRenderer.IsStarted())
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController][StarteReceiver] renderer is already started return");
                return;
            }

            if (useAgora)
            {
                AgoraDecodeReceiver tempDecodeReceiver = webViewRenderer.GetComponent<AgoraDecodeReceiver>();
                webViewRenderer.ResetDecoder(tempDecodeReceiver);
            }
            else
            {
                GrpcJpgReceiver tempStreamingReceiver = webViewRenderer.GetComponent<GrpcJpgReceiver>();
                tempStreamingReceiver.SetGetTextureTime(1f);

                webViewRenderer.ResetDecoder(tempStreamingReceiver);
            }

            // The root is hidden and blanked only if it has been created; the renderer starts
            // either way.
            if (rootActionsController != null)
            {
                rootActionsController.Show(false, true);
                rootWebView.SetUrl(WebView.blankURL, true);
            }

            webViewRenderer.SetIsCurveScreen(true);
            webViewRenderer.StartGetTexture(window, token);

            webViewRenderer.GetComponent<CursorPresenter>().SetSyncId(window);
            webViewRenderer.GetComponent<CursorPresenter>().SetStartSync(true);
        }

        /// <summary>
        /// Acts only while capture is running; cursor sync on the root stops with it.
        /// </summary>
        private void StopCature()
        {
            if (capture.IsStarted())
            {
                capture.StopSendImage();
                rootWebView.GetComponent<CursorPresenter>().SetStartSync(false);
            }
        }

        /// <summary>
        /// Called when [delete content window data request complete].
        /// </summary>
        /// <param name="inStr">The in string.</param>
        private void OnDeleteContentWindowDataRequestComplete(string inStr)
        {
            // Runs after the server has deleted the record. It clears IsUnPublishing and the
            // blocker, sends the delete message with the status bar's timestamp, raises the
            // unpublish and count events, and finally drops the record.
            Debug.Log("[PDSContentWindowWebPageMenuController][OnDeleteContentWindowDataRequestComplete]");
            IsUnPublishing = false;
            uiView.SetBlockerActive(false);

            // Trigger a top-down message so all participants are informed.
            if (VRMeetingMultiplayerManager.instance)
            {
                // Without a record, no delete message is sent and only an error is logged.
                if (myPublishedContentWindowData != null)
                {
                    if (VRMeetingMultiplayerManager.instance != null)
                        VRMeetingMultiplayerManager.instance.SendDeleteContentWindowMessage(myPublishedContentWindowData.guid, statusBarWebPageCtrl.GetTimeStampInMiliSec());
                }
                else
                {
                    Debug.LogError("[PDSContentWindowWebPageMenuController][OnDeleteContentWindowDataRequestComplete] myPublishedContentWindowData is null");
                }
            }

            if (myPublishedContentWindowData != null)
            {
                EventBus.TriggerEvent(new PDSUnPublishSelfWindowEvent(myPublishedContentWindowData.guid));
            }
            // Uses Unity's null check, so a destroyed window skips the count event.
            if (this != null)
            {
                EventBus.TriggerEvent(new Events.PDS.UI.PDSContentWindowNumChangedEvent(gameObject.GetInstanceID()));
            }

            Debug.Log("[PDSContentWindowWebPageMenuController][OnDeleteContentWindowDataRequestComplete] set PublishedContentWindowData(guid) to ull");
            // Passing null runs the base setup and then returns before any loading.
            SetupPublishedContentWindowData(null);
        }

        /// <summary>
        /// Called when [delete content window data request failed].
        /// </summary>
        /// <param name="inErr">The in error.</param>
        private void OnDeleteContentWindowDataRequestFailed(string inErr)
        {
            // The local state, already cleared by UnPublishWebView, is not restored.
            Debug.LogError("[PDSContentWindowWebPageMenuController][OnDeleteContentWindowDataRequestFailed] inErr : " + inErr);
            IsUnPublishing = false;
            uiView.SetBlockerActive(false);
        }

        #region EventBus
        /// <summary>
        /// Called when [local player enter subregion].
        /// </summary>
        /// <param name="theEvent">The event.</param>
        private void OnLocalPlayerEnterSubregion(VRMeeting.Events.RoomSubregion.EnterSubregionEvent theEvent)
        {
            // Entering a subregion recomputes the video volume.
            UpdateVideoVolumeByJSCommands();
        }
        #endregion EventBus

        /// <summary>
        /// Determines whether [is user and webpage are in same region] [the specified user in which region].
        /// </summary>
        /// <param name="userInWhichRegion">The user in which region.</param>
        /// <returns>
        ///   <c>true</c> if [is user and webpage are in same region] [the specified user in which region]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsUserAndWebpageAreInSameRegion(string userInWhichRegion = "")
        {
            // Compares the subregion at the window's position with the given region, or with the
            // user's current region when none is given. If the lookup throws, the result is true,
            // so the video keeps its volume.
            string inRegion = string.Empty;
            try
            {
                inRegion = VRMeetingSubregionManager.instance.GetSubregionIdForPoint(transform.position);
            }
            catch (Exception e)
            {
                Debug.LogError("[PDSContentWindowWebPageMenuController][IsUserAndWebpageAreInSameRegion] GetSubregionIdForPoint error: " + e.ToString()+", return true");
                return true;                
            }

            // An empty or omitted region means the user's own current region.
            if (string.IsNullOrEmpty(userInWhichRegion))
            {
                userInWhichRegion = VRMeetingUserSubregionManager.instance.CurrentSelfRegion;
            }

            Debug.Log($"[PDSContentWindowWebPageMenuController][IsUserAndWebpageAreInSameRegion] Local user entered region: {userInWhichRegion}, webviewId:{nowWebpageId}, in region:{inRegion}");

            // 同一個Region
            if (userInWhichRegion == inRegion)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController][IsUserAndWebpageAreInSameRegion] same region return true");
                return true;
            }

            // 不同Region
            Debug.Log("[PDSContentWindowWebPageMenuController][IsUserAndWebpageAreInSameRegion] different region return false");
            return false;
        }

        /// <summary>
        /// Check local user and webpage in same region and set video volume
        /// </summary>
        /// <param name="nowActiveWebView"></param>
        /// <param name="isSameRegion"></param>
        private void CheckVideoVolumeMuteBySubregion(WebView nowActiveWebView, bool isSameRegion)
        {
            // In the same region the volume is nowVolume, or 0 when muted; in another region it is
            // always 0.
            Debug.Log($"[PDSContentWindowWebPageMenuController][CheckVideoVolumeMuteBySubregion] isSameRegion:{isSameRegion}, webviewId:{nowWebpageId}");

            if (isSameRegion)
            {
                if (!isMute)
                {
                    Debug.Log($"[PDSContentWindowWebPageMenuController][CheckVideoVolumeMuteBySubregion] isMute false, equal set volume to {nowVolume}");
                    WebViewActionsUtil.SetWebViewVideoVolume(nowActiveWebView, nowVolume);
                }
                else
                {
                    Debug.Log($"[PDSContentWindowWebPageMenuController][CheckVideoVolumeMuteBySubregion] isMute, and equal set volume to {0}");
                    WebViewActionsUtil.SetWebViewVideoVolume(nowActiveWebView, 0);
                }
            }
            else
            {
                Debug.Log("[PDSContentWindowWebPageMenuController][CheckVideoVolumeMuteBySubregion] not equal set volume to zero");
                WebViewActionsUtil.SetWebViewVideoVolume(nowActiveWebView, 0);
            }
        }

        /// <summary>
        /// Adjusts the video volume by private talk status.
        /// </summary>
        /// <param name="nowActiveWebView">The now active web view.</param>
        /// <param name="isSameRegion">if set to <c>true</c> [is same region].</param>
        private void AdjustVideoVolumeByPrivateTalkStatus(WebView nowActiveWebView, bool isSameRegion)
        {
            // Applies only to an unmuted window in the user's region. During a private talk the
            // volume drops to a tenth, truncated, so 75 becomes 7; otherwise nowVolume is set
            // again. When the manager exists, its state overrides the flag from the talk events.
            Debug.Log($"[PDSContentWindowWebPageMenuController][AdjustVideoVolumeByPrivateTalkStatus] isSameRegion:{isSameRegion} isPrivateTalkStart:{isPrivateTalkStart}");

            // 不同Region
            if (!isSameRegion)
            {
                return;
            }

            // Mute == true, don't adjust
            if (isMute)
            {
                return;
            }

            if (VRMeetingPrivateTalkManager.instance != null)
            {
                isPrivateTalkStart = VRMeetingPrivateTalkManager.instance.IsPrivateTalking();
                Debug.Log($"[PDSContentWindowWebPageMenuController][AdjustVideoVolumeByPrivateTalkStatus] IsPrivateTalking:{isPrivateTalkStart}");
            }

            // 同一個Region,但在PrivateTalk狀態
            if (isPrivateTalkStart)
            {
                int tempPrivateTalkVolume = (int)(nowVolume * 0.1f);
                Debug.Log($"[PDSContentWindowWebPageMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute false, isPrivateTalkStart set volume to {tempPrivateTalkVolume}");
                WebViewActionsUtil.SetWebViewVideoVolume(nowActiveWebView, tempPrivateTalkVolume);
            }
            else
            {
                Debug.Log($"[PDSContentWindowWebPageMenuController][AdjustVideoVolumeByPrivateTalkStatus] isMute false, isPrivateTalkStop, set volume to {nowVolume}");
                WebViewActionsUtil.SetWebViewVideoVolume(nowActiveWebView, nowVolume);
            }
        }

        #region EventBus
        /// <summary>
        /// Each of these four bus events updates its flag and recomputes the volume.
        /// </summary>
        private void OnPrivateTalkStart(PrivateTalkStartEvent theEvent)
        {
            Debug.Log("[PDSContentWindowWebPageMenuController][OnPrivateTalkStart]");
            isPrivateTalkStart = true;
            UpdateVideoVolumeByJSCommands();
        }

        private void OnPrivateTalkStop(PrivateTalkStopEvent theEvent)
        {
            Debug.Log("[PDSContentWindowWebPageMenuController][OnPrivateTalkStop]");
            isPrivateTalkStart = false;
            UpdateVideoVolumeByJSCommands();
        }

        private void OnEnter360Video(Enter360VideoEvent theEvent)
        {
            Debug.Log("[PDSContentWindowWebPageMenuController][OnEnter360Video]");
            isEnter360Video = true;
            UpdateVideoVolumeByJSCommands();
        }

        private void OnExit360Video(Exit360VideoEvent theEvent)
        {
            Debug.Log("[PDSContentWindowWebPageMenuController][OnExit360Video]");
            isEnter360Video = false;
            UpdateVideoVolumeByJSCommands();
        }
        #endregion EventBus

        /// <summary>
        /// Stores the layer so later shows apply it again, and sets it on the root and down the
        /// chain of first pop-ups. Each step takes only the first child, so sibling pop-ups are not
        /// changed.
        /// </summary>
        public void SetWebMeshLayer(int layer)
        {
            customWebViewLayer = layer;

            Debug.Log($"[PDSContentWindowWebPageMenuController][SetWebMeshLayer] set layer:{customWebViewLayer}");

            if (rootWebView != null)
            {
                rootWebView.SetMeshLayer(customWebViewLayer);

                var tempWebView = rootWebView;
                // The walk ends at the first view without a pop-up.
                while (tempWebView.HasPopup())
                {
                    tempWebView = tempWebView.GetNewBrowserUISpawner().GetFirstChildWebView();
                    tempWebView.SetMeshLayer(customWebViewLayer);
                }
            }
        }

        /// <summary>
        /// The same walk as SetWebMeshLayer, applied to the collider layers.
        /// </summary>
        public void SetWebColliderLayer(int layer)
        {
            customWebViewColliderLayer = layer;

            Debug.Log($"[PDSContentWindowWebPageMenuController][SetWebColliderLayer] set layer:{customWebViewColliderLayer}");

            if (rootWebView != null)
            {
                rootActionsController.SetColliderLayer(customWebViewColliderLayer);
                var tempWebView = rootWebView;
                while (tempWebView.HasPopup())
                {
                    tempWebView = tempWebView.GetNewBrowserUISpawner().GetFirstChildWebView();
                    tempWebView.GetComponent<WebViewActionsController>().SetColliderLayer(customWebViewColliderLayer);
                }
            }
        }

        /// <summary>
        /// The handler of PDSContentWindowNumChangedEvent
        /// </summary>
        /// <param name="inEvent">In event.</param>
        protected override void OnPDSContentWindowNumChangedEvent(VRMeeting.Events.PDS.UI.PDSContentWindowNumChangedEvent inEvent)
        {
            // Recomputes the status bar buttons when the window count changes. Unpublish is
            // disabled when over the private web page limit. A window with no record, or a record
            // without an owner, counts as its own; over the published limit, such a window loses
            // publish and keeps casting only if it is self-published. A self-published window then
            // keeps unpublish, and a cast window finally loses publish, unpublish and scaling,
            // overriding all of the above.
            Debug.Log("[PDSContentWindowWebPageMenuController][OnPDSContentWindowNumChangedEvent][Enter]");
            base.OnPDSContentWindowNumChangedEvent(inEvent);

            if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPrivateWebPageNumberLimit())
            {
                statusBar.StatusBarView.SetUnPublishBtnEnable(false);
            }
            else
            {
                statusBar.StatusBarView.SetUnPublishBtnEnable(true);
            }

            bool isOwn = false;
            if (myPublishedContentWindowData != null)
            {
                if (myPublishedContentWindowData.ownerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                || string.IsNullOrEmpty(myPublishedContentWindowData.ownerId))
                {
                    isOwn = true;
                }
            }
            else
            {
                isOwn = true;
            }

            // Limit number of WebView windows
            int publishedWpVdNum = VRMeetingPDSContentWindowNumManager.Instance.GetPublishedWpVdWindowNumber();
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][OnPDSContentWindowNumChangedEvent] publishedWpVdNum: {0}", publishedWpVdNum));

            if (isOwn)
            {
                if (VRMeetingPDSContentWindowNumManager.Instance.IsOverPublishedWpVdNumberLimit())
                {
                    Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][OnPDSContentWindowNumChangedEvent] IsOverPublishedWpVdNumberLimit true, disable buttons, isSelfPublished: {0}", isSelfPublished));
                    statusBar.StatusBarView.SetPublishBtnEnable(false);
                    statusBar.StatusBarView.SetCastRootBtnEnable(isSelfPublished);
                }
                else
                {
                    Debug.Log("[PDSContentWindowWebPageMenuController][OnPDSContentWindowNumChangedEvent] IsOverPublishedWpVdNumberLimit false");
                    statusBar.StatusBarView.SetPublishBtnEnable(true);
                    statusBar.StatusBarView.SetCastRootBtnEnable(true);
                }
            }

            // Owner buttons are set after the limit rules and before the self-published and cast
            // overrides.
            SetupOwnerButtons();
            statusBar.StatusBarView.SetOpenCastToBigScrnMenuBtnByBigScrnNum();
            if (isSelfPublished)
            {
                statusBar.StatusBarView.SwitchToUnPublishBtn();
                statusBar.StatusBarView.SetUnPublishBtnEnable(true);
            }

            var indexList = GetCastingToBigScreenIndice();
            Debug.Log(string.Format("[PDSContentWindowWebPageMenuController][OnPDSContentWindowNumChangedEvent] GetCastingToBigScreenIndice count:{0}", indexList.Count));
            if (indexList.Count > 0)
            {
                Debug.Log("[PDSContentWindowWebPageMenuController][OnPDSContentWindowNumChangedEvent] This is a window cast as big screen, need to disable scale and publish buttons");
                statusBar.StatusBarView.SetPublishBtnEnable(false);
                statusBar.StatusBarView.SetUnPublishBtnEnable(false);
                statusBar.StatusBarView.SetOpenScaleMenuBtnEnable(false);
                statusBar.StatusBarView.SetCloseScaleMenuBtnEnable(false);
            }
            Debug.Log("[PDSContentWindowWebPageMenuController][OnPDSContentWindowNumChangedEvent][Leave]");
        }

        /// <summary>
        /// Show warning msg when the number of contents or contentWindows reached the limit
        /// </summary>
        public void ShowNumberLimitWarningMsg(bool inShow)
        {
            // An empty localized text hides the warning even when inShow is true.
            var languageText = LanguageManager.Instance.GetTextValue("STRING_ContentWin_NumberLimit_Warning_Msg");
            numberLimitWarningMsg.text = languageText;
            numberLimitWarningMsgGo.SetActive(inShow);
            if (string.IsNullOrEmpty(languageText))
            {
                // If the L10N string is null or empty, hide the warning
                Debug.Log("[PDSContentWindowWebPageMenuController][ShowNumberLimitWarningMsg] The L10N string is null or empty, hide the warning msg");
                numberLimitWarningMsgGo.SetActive(false);
            }
        }

        /// <summary>
        /// Popup the tab limitation dailog from the target parent
        /// </summary>
        /// <param name="parentRect"></param>
        private void PopupReachLimitPopupDialogInContentWindow(RectTransform parentRect)
        {
            // Opens a single OK-only limit dialog under the given panel; nothing happens if one
            // already exists or no prefab is set.
            if (UGUIConfirmCancelDialog != null)
                return;
            if (UGUIConfirmCancelDialogPrefab == null)
                return;

            UGUIConfirmCancelDialog = Instantiate(UGUIConfirmCancelDialogPrefab, parentRect.transform);

            var fileOperationDialogView = UGUIConfirmCancelDialog.GetComponent<VRMeeting.PDS.UI.Panel.PDSDialogOverlayView>();
            fileOperationDialogView.SetCancelBtnShow(false);
            fileOperationDialogView.SetTextKeyByType(VRMeeting.PDS.UI.Panel.PDSDialogOverlayView.UITextType.Title, tabLimitedTitleKey);
            fileOperationDialogView.SetTextKeyByType(VRMeeting.PDS.UI.Panel.PDSDialogOverlayView.UITextType.Content, tabLimitedInfoKey);
            fileOperationDialogView.SetTextKeyByType(VRMeeting.PDS.UI.Panel.PDSDialogOverlayView.UITextType.Confirm, tabLimitedOKKey);
            fileOperationDialogView.Refresh();
            UGUIConfirmCancelDialog.GetComponent<PSDDailogOverlayController>().SetCallback(OnReachPopupLimitedConfirmClick);
        }

        private void OnReachPopupLimitedConfirmClick()
        {

        }

        /// <summary>
        /// The publish states kept while the application is paused
        /// </summary>
        bool isPublishedBeforeResume;
        /// <summary>
        /// Written when the application pauses and read back when the window resumes.
        /// </summary>
        bool isSelfPublishedBeforeResume;

        /// <summary>
        /// Unity's pause message. Pausing mutes, blanks and pauses every view and saves, then
        /// clears, the publish flags; resuming only resumes the views and loads their urls again.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            Debug.Log($"[PDSContentWindowWebPageMenuController::OnApplicationPause] pauseStatus:{pauseStatus}");
            if (IsDestroyed)
            {
                Debug.Log($"[PDSContentWindowWebPageMenuController][OnApplicationPause] isDestory return");
                return;
            }
            DoPauseResumeOnWebView(pauseStatus);
        }

        /// <summary>
        /// The bus version of pause for this window. Pausing stops capture for a self-published
        /// window; resuming restores the saved flags, either at once or after the root initializes.
        /// </summary>
        private void OnSelfPDSContentWindowApplicationPause(PDSStackUiDeviceApplicationPauseEvent theEvent)
        {
            if (IsDestroyed)
            {
                Debug.Log($"[PDSContentWindowWebPageMenuController][OnSelfPDSContentWindowApplicationPause] isDestory return");
                return;
            }

            if (theEvent.isPause)
            {
                // Only a window this user published that is still published has a capture to stop.
                if (IsPublished && isSelfPublished)
                {
                    StopCature();
                }
            }
            else
            {
                // If the root is not initialized yet, the check waits for its initialized event
                // and then removes the handler.
                if (!rootWebView.IsInitialized())
                {
                    Debug.Log($"[PDSContentWindowWebPageMenuController][OnSelfPDSContentWindowApplicationPause] IsInitialized false regist it");
                    System.EventHandler handler = null;
                    handler = (object sender, EventArgs e) =>
                    {
                        CheckSharingStatusWhenResume();
                        rootWebView.initialized -= handler;
                    };
                    rootWebView.initialized += handler;
                }
                else
                {
                    CheckSharingStatusWhenResume();
                }
            }
        }

        /// <summary>
        /// Restores the flags saved at pause. A self-published window makes the root active again;
        /// otherwise, when the root is not a video page, reception restarts if the window is still
        /// published.
        /// </summary>
        private void CheckSharingStatusWhenResume()
        {
            IsPublished = isPublishedBeforeResume;
            isSelfPublished = isSelfPublishedBeforeResume;

            if (IsPublished && isSelfPublished)
            {
                activeWebViewHandler.SetActiveWebViewTab(rootWebView);
            }
            else
            {
                // if not stream mode, need to reconnect the receiver again.
                var isStreamingMode = WebViewActionsUtil.IsVideoUrl(rootWebView, (string)null, false);
                // A video root is left alone.
                if (!isStreamingMode)
                {
                    Debug.Log($"[PDSContentWindowWebPageMenuController][CheckSharingStatusWhenResume] not isStreamingMode");
                    CheckNeedRestartReceiver();
                }
            }
        }

        private void DoPauseResumeOnWebView(bool isPause)
        {
            Debug.Log($"[PDSContentWindowWebPageMenuController][DoPauseResumeOnWebView] isPause:{isPause}");
            // Pause = url to blank
            if (isPause)
            {
                PauseEachWebViewUrl();
                // Saved before being cleared, so CheckSharingStatusWhenResume can restore them.
                isPublishedBeforeResume = IsPublished;
                isSelfPublishedBeforeResume = isSelfPublished;
                IsPublished = false;
                isSelfPublished = false;
                activeWebViewHandler.SetIsPublish(IsPublished);
            }
            else
            {
                ResumeEachWebViewUrl();
            }
        }

        /// <summary>
        /// Checks the need restart receiver.
        /// </summary>
        private void CheckNeedRestartReceiver()
        {
            // Only a viewer of a published window that has its stream data restarts reception.
            if (!IsPublished)
            {
                return;
            }

            // renew webview info based.
            if (!isSelfPublished && nowWebPageExtraData != null && myPublishedContentWindowData != null)
            {
                StarteReceiver(nowWebPageExtraData.window, myPublishedContentWindowData.guid, nowWebPageExtraData.useAgora);
            }
        }

        /// <summary>
        /// Checks the need restart capture.
        /// </summary>
        private void CheckNeedRestartCapture()
        {
            // Restarts capture on the root only for a published window that this user published
            // and that has stream data.
            if (!IsPublished)
            {
                return;
            }

            // renew self published webview info
            if (isSelfPublished && nowWebPageExtraData != null && myPublishedContentWindowData != null)
            {
                StartCapture(rootWebView, nowWebPageExtraData.window, myPublishedContentWindowData.guid, nowWebPageExtraData.useAgora);
            }
        }

        /// <summary>
        /// WantsToQuit event.
        /// </summary>
        /// <returns></returns>
        public bool WantsToQuit()
        {
            // Always returns true, so the quit goes ahead after every view is muted and blanked.
            SetEachWebViewVolumeToZeroAndLoadBlank();
            return true;
        }

        /// <summary>
        /// Reset webview url when the application quits for video and others.
        /// </summary>
        void SetEachWebViewVolumeToZeroAndLoadBlank()
        {
            // Walks the root and the chain of first pop-ups; if the root is not initialized,
            // nothing changes.
            if (!rootWebView.IsInitialized())
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController][SetEachWebViewVolumeToZeroAndLoadBlank] rootWebView is not initialize");
                return;
            }

            var tempWebView = rootWebView;
            SetWebViewVolumeToZero(tempWebView);
            tempWebView.SetUrl(WebView.blankURL, true);
            while (tempWebView.HasPopup())
            {
                tempWebView = tempWebView.GetNewBrowserUISpawner().GetFirstChildWebView();
                Debug.LogWarning($"[PDSContentWindowWebPageMenuController][SetEachWebViewVolumeToZeroAndLoadBlank] url: {tempWebView.GetNowUrl()}");
                SetWebViewVolumeToZero(tempWebView);
                tempWebView.SetUrl(WebView.blankURL, true);
            }
        }

        /// <summary>
        /// Sets the web view volume to zero.
        /// </summary>
        /// <param name="nowWebView">The now web view.</param>
        private void SetWebViewVolumeToZero(WebView nowWebView)
        {
            // Only video pages get a volume command.
            if (nowWebView == null)
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController][SetWebViewVolumeToZero] nowWebView is null");
                return;
            }
            var tempIsStreamingMode = WebViewActionsUtil.IsVideoUrl(nowWebView, (string)null, false);
            Debug.Log($"[PDSContentWindowWebPageMenuController][SetWebViewVolumeToZero] isStreamingMode set volume to zero");
            if (tempIsStreamingMode)
            {
                WebViewActionsUtil.SetWebViewVideoVolume(nowWebView, 0);
            }
        }

        /// <summary>
        /// Mutes, blanks and pauses each web view.
        /// </summary>
        void PauseEachWebViewUrl()
        {
            // Root first, then each first pop-up: each is muted, blanked, then paused.
            if (!rootWebView.IsInitialized())
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController][ResetEachWebViewUrl] rootWebView is not initialize");
                return;
            }

            var tempWebView = rootWebView;
            SetWebViewVolumeToZero(tempWebView);
            tempWebView.SetUrl(WebView.blankURL, true);
            tempWebView.Pause();
            while (tempWebView.HasPopup())
            {
                tempWebView = tempWebView.GetNewBrowserUISpawner().GetFirstChildWebView();
                SetWebViewVolumeToZero(tempWebView);
                tempWebView.SetUrl(WebView.blankURL, true);
                tempWebView.Pause();
            }
        }

        /// <summary>
        /// Resumes each web view.
        /// </summary>
        void ResumeEachWebViewUrl()
        {
            // If the root is not initialized, nothing is resumed.
            if (!rootWebView.IsInitialized())
            {
                Debug.LogWarning("[PDSContentWindowWebPageMenuController][ResetEachWebViewUrl] rootWebView is not initialize");
                return;
            }

            var tempWebView = rootWebView;
            // Only the root passes isRoot as true.
            ResumeWebViewAndSetUrlWhenInitilaized(tempWebView, true);
            while (tempWebView.HasPopup())
            {
                tempWebView = tempWebView.GetNewBrowserUISpawner().GetFirstChildWebView();
                ResumeWebViewAndSetUrlWhenInitilaized(tempWebView);
            }
        }

        /// <summary>
        /// Resumes the web view and set Url when initilaized.
        /// </summary>
        /// <param name="nowWebView">The now web view.</param>
        /// <param name="isRoot">if set to <c>true</c> [is root].</param>
        void ResumeWebViewAndSetUrlWhenInitilaized(WebView nowWebView, bool isRoot = false)
        {
            // Resumes the view and, when its initialized event fires, loads its current url again
            // and resets its zoom; the handler removes itself. isRoot only changes the log.
            Debug.LogWarning($"[PDSContentWindowWebPageMenuController][ResumeWebViewAndSetUrlWhenInitilaized] isRoot:{isRoot}");
            System.EventHandler handler = null;
            handler = (object sender, EventArgs e) =>
            {
                nowWebView.SetUrl(nowWebView.GetNowUrl());
                nowWebView.initialized -= handler;
                activeWebViewHandler.ResetZoomByWebView(nowWebView, true);
            };
            // Subscribed before Resume, so the initialized event is not missed.
            nowWebView.initialized += handler;
            nowWebView.Resume();
        }

        public override void UnCastToScreen(int inScreenIndex = 0,
                                            VrMeetingWebServiceHelper.AccessRoomPrenseterDataRequestCb inCb = null,
                                            CallbackDefs.StringDelegate inErrCb = null,
                                            bool inImmediately = false,
                                            bool inNeedToMoveToHmd = true)
        {

            // The page type is read before the base call, so the telemetry matches what was cast.
            // isNeedToMoveToHmd keeps the caller's choice for a later unpublish.
            bool bNowIsVideo = false;
            if (null != activeWebViewHandler)
            {
                var nowWebViewUrl = activeWebViewHandler.GetActiveWebView();
                bNowIsVideo = WebViewActionsUtil.IsVideoUrl(nowWebViewUrl, nowWebViewUrl.GetNowUrl(), false);
            }
            isNeedToMoveToHmd = inNeedToMoveToHmd;
            base.UnCastToScreen(inScreenIndex, inCb, inErrCb, inImmediately, inNeedToMoveToHmd);
            if (bNowIsVideo)
            {
                CommonComponent.EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(
                   TelemetryContentCategory.WebVideo,
                   VRMeeting.Events.UI.FileType.Webpage,
                   TelemetrySharingTarget.BigScreen
               ));
            }
            else
            {
                CommonComponent.EventBus.TriggerEvent(new TelemetryStopSharingContentEvent(
                    TelemetryContentCategory.WebNonVideo,
                    VRMeeting.Events.UI.FileType.Webpage,
                    TelemetrySharingTarget.BigScreen
                ));
            }

            // Drag movement returns to normal scale after uncasting.
            ScreenScaleChange(1);
        }
        public void ScreenScaleChange(float changedScale)
        {
            // Applies to every active ScreenContentDraggable under the root, since
            // GetComponentsInChildren skips inactive objects by default.
            Debug.LogWarning($"[PDSContentWindowWebPageMenuController][ScreenScaleChange] changedScale:{changedScale}");
            var screenDrags = rootWebView.GetComponentsInChildren<ScreenContentDraggable>();
            foreach (ScreenContentDraggable screenDrag in screenDrags)
            {
                screenDrag.SetScreenScaleFactor(changedScale);
            }
        }
    }
    // Comment End - [PDSContentWindowWebPageMenuController] 
}
