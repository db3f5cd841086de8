/*
 * Drives the preview panel of the web-sharing menu. It keeps a local preview web view for the page
 * the user picked (nowShareBookmarkData) and compares it with the page being cast to the room (the
 * static nowCastShareBookmarkData). UpdateUI reads the shared VRMeetingWebViewController to choose
 * one of four states. It then either loads the local preview or shows the shared web view's
 * material, and picks the cast, replace or video control bar. Casting hands the preview object
 * over to the controller and nulls the local fields, so a later preview builds a new one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using SelteRen;
using TMPro;
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.UI;
using VRMeeting.Events.WebView;
using VRMeeting.Events.Multiplayer;

namespace VRMeeting.Menu
{
    public class WwwPreviewController : MonoBehaviour
    {
        [SerializeField]
        private GameObject webviewPrefab;
        [SerializeField]
        private GameObject searchUIObjPrefab;

        /// <summary>
        /// The preview sits 1 mm in front of the panel on local z, with a z scale of 0.001 * 200 =
        /// 0.2.
        /// </summary>
        private readonly Vector3 webviewPos = new Vector3(0, 0, -0.001f);
        private readonly Vector3 webviewScale = new Vector3(1.0f, 1.0f, 0.001f * 200);

        /// <summary>
        /// The search UI is placed 5 cm in front of the panel at 96% of its width and height.
        /// </summary>
        private readonly Vector3 searchPos = new Vector3(0, 0, -0.05f);
        private readonly Vector3 searchScale = new Vector3(0.96f, 0.96f, 1);

        /// <summary>
        /// Static, so every instance sees the same value. It is set when a cast starts in
        /// ReplaceWebviewAndUpdateUI and set to null when sharing stops through OnCastClick. Its
        /// Url is what IsSameAsNowShareBookmarkData compares against.
        /// </summary>
        public static WebViewContentHandler.WebViewData nowCastShareBookmarkData;
        /// <summary>
        /// The page picked for preview. SetShareBookmarkData builds it from its argument, while
        /// OnReplaceBackClick and OnWwwChangeToVideoControlBar assign the cast data's reference
        /// directly, so both fields can point to one object.
        /// </summary>
        private WebViewContentHandler.WebViewData nowShareBookmarkData;

        /// <summary>
        /// Null whenever the preview object has been handed to the controller or destroyed;
        /// InitWebViewObj creates a new one on demand.
        /// </summary>
        private GameObject webviewObj;
        /// <summary>
        /// Set with webviewObj and nulled after the hand-over. Code that reads it, such as the
        /// non-owner branch of OnBookmarkClick, needs a preview to exist.
        /// </summary>
        private WebView webView;

        private WwwPreviewMenuView wwwPreviewMenuView;
        /// <summary>
        /// Receives the shared web view's material in UpdateShareMaterial while this user's own
        /// cast is shown.
        /// </summary>
        public Renderer previewRenderer;

        private GameObject searchUIObj;

        /// <summary>
        /// True until a left or mid sub layer opens, and set back to true when all sub layers
        /// close.
        /// </summary>
        private bool isAllSubLayerClosed = true;

        void Awake()
        {
            // The WwwPreviewMenuView must sit on the same object; every button creation and later
            // view call depends on it.
            wwwPreviewMenuView = GetComponent<WwwPreviewMenuView>();

            // Every button also routes inactive clicks to OnInactiveBtnClick, which raises
            // NonselectableEvent.
            wwwPreviewMenuView.CreateBookmarkBtn(
                onClickCallback: OnBookmarkClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateCastBtn(
                onClickCallback: OnCastClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreatePrevPageBtn(
                onClickCallback: OnPrevPageClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateNextPageBtn(
                onClickCallback: OnNextPageClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateReloadBtn(
                onClickCallback: OnReloadClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateSearchBtn(
                onClickCallback: OnSearchClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateBackBtn(
                onClickCallback: OnBackClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateReplaceSearchBtn(
                onClickCallback: OnReplaceSearchClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateReplaceBackBtn(
                onClickCallback: OnReplaceBackClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateReplaceAcceptBtn(
                onClickCallback: OnReplaceAcceptClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateYouTubeVideoBackBtn(
                onClickCallback: OnYouTubeVideoBackClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            wwwPreviewMenuView.CreateYouTubeVideoReloadBtn(
                onClickCallback: OnYouTubeVideoReloadClick,
                onInactiveBtnClickCallback: OnInactiveBtnClick
            );

            // The localized caption is also set again in UpdateShareMaterial and
            // OnAllSubLayerClosed, and cleared when a sub layer opens.
            string strCastNotice = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_www_preview");

            wwwPreviewMenuView.SetPreviewText(strCastNotice);
        }

        private void Start()
        {
            // Subscriptions are made in Start and removed in OnDestroy, not in OnEnable or
            // OnDisable, so these handlers keep running while the object is disabled.
            EventBus.StartListeningEvent<WwwSearchCancelEvent>(OnWwwSearchCancelClicked);
            EventBus.StartListeningEvent<WwwSearchUrlEvent>(OnWwwSearchUrlClicked);
            EventBus.StartListeningEvent<WwwChangeToVideoControlBarEvent>(OnWwwChangeToVideoControlBar);
            EventBus.StartListeningEvent<SaveWebViewPresenterStateEvent>(OnSaveWebViewPresenterState);
            EventBus.StartListeningEvent<ClearWebViewPresenterStateEvent>(OnClearWebViewPresenterState);
            EventBus.StartListeningEvent<SetBigScreenPresenterEvent>(OnSetBigScreenPresenter);
            EventBus.StartListeningEvent<VRMeetingMultiplayerExtraScreenCloseEvent>(OnExtraScreenClose);
            EventBus.StartListeningEvent<WwwUpdatePreviewUIEvent>(OnWwwUpdatePreviewUI);
            EventBus.StartListeningEvent<LeftSubLayerOpenEvent>(OnLeftSubLayerOpen);
            EventBus.StartListeningEvent<MidSubLayerOpenEvent>(OnMidSubLayerOpen);
            EventBus.StartListeningEvent<AllSubLayerClosedEvent>(OnAllSubLayerClosed);
            EventBus.StartListeningEvent<UiStopDragEvent>(OnUiStopDrag);
            EventBus.StartListeningEvent<WebViewUrlChangedEvent>(OnUrlChanged);
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<WwwSearchCancelEvent>(OnWwwSearchCancelClicked);
            EventBus.StopListeningEvent<WwwSearchUrlEvent>(OnWwwSearchUrlClicked);
            EventBus.StopListeningEvent<WwwChangeToVideoControlBarEvent>(OnWwwChangeToVideoControlBar);
            EventBus.StopListeningEvent<SaveWebViewPresenterStateEvent>(OnSaveWebViewPresenterState);
            EventBus.StopListeningEvent<ClearWebViewPresenterStateEvent>(OnClearWebViewPresenterState);
            EventBus.StopListeningEvent<SetBigScreenPresenterEvent>(OnSetBigScreenPresenter);
            EventBus.StopListeningEvent<VRMeetingMultiplayerExtraScreenCloseEvent>(OnExtraScreenClose);
            EventBus.StopListeningEvent<WwwUpdatePreviewUIEvent>(OnWwwUpdatePreviewUI);
            EventBus.StopListeningEvent<LeftSubLayerOpenEvent>(OnLeftSubLayerOpen);
            EventBus.StopListeningEvent<MidSubLayerOpenEvent>(OnMidSubLayerOpen);
            EventBus.StopListeningEvent<AllSubLayerClosedEvent>(OnAllSubLayerClosed);
            EventBus.StopListeningEvent<UiStopDragEvent>(OnUiStopDrag);
            EventBus.StopListeningEvent<WebViewUrlChangedEvent>(OnUrlChanged);

            // Closing the view is the last step, after every listener is gone.
            wwwPreviewMenuView.Close();
        }

        /// <summary>
        /// Reuses the existing preview object, or instantiates one, and then always resets its
        /// parent, transform and components. The curve-screen setting made here is switched off
        /// again by ShowPreviewWebViewObj.
        /// </summary>
        private void InitWebViewObj()
        {
            if (webviewObj == null)
            {
                webviewObj = GameObject.Instantiate(webviewPrefab);
            }

            webviewObj.transform.SetParent(gameObject.transform);
            webviewObj.transform.localPosition = webviewPos;
            webviewObj.transform.localRotation = Quaternion.identity;
            webviewObj.transform.localScale = webviewScale;

            webView = webviewObj.GetComponent<WebView>();

            WebViewActionsController cont = webviewObj.GetComponent<WebViewActionsController>();
            cont.SetIsCurveScreen(true);
            webviewObj.GetComponent<CursorPresenter>().SetCursorSize(0.6f);

            // The preview web view runs in preview mode with freedom mode off.
            WebViewActionsUtil.SetWebViewToPreviewMode(webView, true);
            WebViewActionsUtil.SetWebViewToFreedomMode(webView, false);
        }

        public void SetShareBookmarkData(WebViewContentHandler.WebViewData shareBookmarkData)
        {
            nowShareBookmarkData = new WebViewContentHandler.WebViewData(shareBookmarkData);
        }

        /// <summary>
        /// A URL change refreshes only the bookmark button, not the control bars.
        /// </summary>
        private void OnUrlChanged(WebViewUrlChangedEvent theEvent)
        {
            Debug.Log("[WebViewPreviewController::OnUrlChanged] url:" + theEvent.url);
            UpdateBookmarkUI();
        }

        /// <summary>
        /// Four states are checked in order. In 1, the screen is host-locked, the renderer is open,
        /// or someone else is casting. In 2, nothing is captured or playing. In 3, this user's cast
        /// matches the selected page. In 4, this user casts a different page. Cases 1 and 2 return
        /// early, so only cases 3 and 4 reach wwwPreviewMenuView.Open.
        /// </summary>
        public void UpdateUI(bool bForceOff = false)
        {
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);

            // ui status: cast btn is disabled
            if (cont.IsHostLocked() || cont.IsRendererOpen() || ((cont.IsPlaying() && !cont.IsShareOwner())))
            {
                Debug.Log("WebViewPreviewController UpdateUI: Case 1 -- client");
                ShowPreviewWebViewObj(nowShareBookmarkData);

                wwwPreviewMenuView.ShowCastControlBar();
                wwwPreviewMenuView.SetCastButtonActive(false);
                wwwPreviewMenuView.SetWebViewControlBtnsActive(false);

                UpdateBookmarkUI();
                return;
            }
            // ui status: enable cast btn
            else if (!cont.IsCapture() && !cont.IsPlaying())
            {
                Debug.Log("WebViewPreviewController UpdateUI: Case 2 -- can cast");
                ShowPreviewWebViewObj(nowShareBookmarkData);

                wwwPreviewMenuView.ShowCastControlBar();
                wwwPreviewMenuView.SetCastButtonActive(false);
                wwwPreviewMenuView.SetWebViewControlBtnsActive(false);

                UpdateBookmarkUI();
                return;
            }
            else if (IsSameAsNowShareBookmarkData())
            {
                Debug.Log("WebViewPreviewController UpdateUI: Case 3 -- is sharing");
                // the bookmark is same
                if (webviewObj)
                {
                    // The preview is destroyed so that only the shared web view's material is
                    // rendered on the panel.
                    Destroy(webviewObj);
                    webviewObj = null;
                }

                UpdateShareMaterial(cont.GetWebView());

                // A non-streaming cast shows the cast bar with cast marked as clicked; streaming
                // mode shows the video control bar instead.
                if (!cont.IsStreamingMode())
                {
                    wwwPreviewMenuView.ShowCastControlBar();
                    wwwPreviewMenuView.SetCastButtonActive(true);
                    wwwPreviewMenuView.SetCastButtonClicked();
                    wwwPreviewMenuView.SetWebViewControlBtnsActive(true);
                }
                else
                {
                    wwwPreviewMenuView.ShowYoutubeVideoControlBar();
                }
            }
            else
            {
                // Case 4: the user is browsing another page while casting, so the preview loads it
                // and the replace bar offers to swap the cast.
                Debug.Log("WebViewPreviewController UpdateUI: Case 4 -- is sharing and in other bookmark");
                ShowPreviewWebViewObj(nowShareBookmarkData);

                wwwPreviewMenuView.ShowReplaceControlBar();
            }

            UpdateBookmarkUI();
            wwwPreviewMenuView.Open();
        }

        /// <summary>
        /// Toggles the bookmark for the page now in view. The share owner reads the active shared
        /// web view, and others read the local preview.
        /// </summary>
        private void OnBookmarkClick()
        {
            Debug.Log("[WebViewPreviewController::OnBookmarkClick]");

            string newUrl;
            string newTitle;

            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);
            
            if (cont.IsShareOwner())
            {
                newUrl = WebViewActionsController.ActiveWebView.GetNowUrl();
                newTitle = WebViewActionsController.ActiveWebView.CurrentTitle;
            }
            else
            {
                newUrl = webView.GetNowUrl();
                newTitle = webView.CurrentTitle;
            }

            // An unknown URL is added and the button is marked clicked; a known URL is removed and
            // the button is left active but unclicked.
            if (!VRMeetingWebViewBookmarkManager.instance.IsBookmarkExist(newUrl))
            {
                Debug.Log("[WebViewPreviewController::OnBookmarkClick] bookmark exist, add it");

                VRMeetingWebViewBookmarkManager.instance.AddBookmark(newTitle, newUrl);

                wwwPreviewMenuView.SetBookmarkButtonActive(true);
                wwwPreviewMenuView.SetBookmarkButtonClicked();

                // call host open the show bookmark
                if (cont.IsShareOwner())
                {
                    // For the share owner, the cast data takes the bookmarked title and URL, so
                    // later case checks compare against this URL.
                    nowCastShareBookmarkData.Title = newTitle;
                    nowCastShareBookmarkData.Url = newUrl;
                }
            }
            else
            {
                Debug.Log("[WebViewPreviewController::OnBookmarkClick] bookmark not exist, remove it");

                VRMeetingWebViewBookmarkManager.instance.RemoveBookmark(newTitle, newUrl);

                wwwPreviewMenuView.SetBookmarkButtonActive(true);
            }
        }

        /// <summary>
        /// Uses the same four-way test as UpdateUI but only sets the bookmark button, so the two
        /// tests must be kept in step.
        /// </summary>
        private void UpdateBookmarkUI()
        {
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);

            if (cont.IsHostLocked() || cont.IsRendererOpen() || ((cont.IsPlaying() && !cont.IsShareOwner())))
            {
                Debug.Log("WebViewPreviewController UpdateBookmarkUI: Case 1 -- client");
                wwwPreviewMenuView.SetBookmarkButtonActive(false);
            }
            else if (!cont.IsCapture() && !cont.IsPlaying())
            {
                Debug.Log("WebViewPreviewController UpdateBookmarkUI: Case 2 -- can cast");
                UpdateBookmarkBtnStatus();
            }
            else if (IsSameAsNowShareBookmarkData())
            {
                Debug.Log("WebViewPreviewController UpdateBookmarkUI: Case 3 -- is sharing");
                UpdateBookmarkBtnStatus();
            }
            else
            {
                Debug.Log("WebViewPreviewController UpdateBookmarkUI: Case 4 -- is sharing and in other bookmark");
                // Case 4 disables the bookmark button through SetBookmarkButtonEnable instead of
                // marking it inactive.
                wwwPreviewMenuView.SetBookmarkButtonEnable(false);
            }
        }

        /// <summary>
        /// The clicked state mirrors whether the current URL is bookmarked, read from the shared
        /// web view for the owner and from the preview otherwise.
        /// </summary>
        private void UpdateBookmarkBtnStatus()
        {
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);

            string nowUrl;
            if (cont.IsShareOwner())
            {
                nowUrl = WebViewActionsController.ActiveWebView.GetNowUrl();
            }
            else
            {
                nowUrl = webView.GetNowUrl();
            }

            if (VRMeetingWebViewBookmarkManager.instance.IsBookmarkExist(nowUrl))
            {
                wwwPreviewMenuView.SetBookmarkButtonActive(true);
                wwwPreviewMenuView.SetBookmarkButtonClicked();
            }
            else
            {
                wwwPreviewMenuView.SetBookmarkButtonActive(true);
            }
        }

        private bool IsSameAsNowShareBookmarkData()
        {
            bool bSame = false;

            if (nowCastShareBookmarkData != null && nowShareBookmarkData != null)
            {
                bSame = nowCastShareBookmarkData.Url.Equals(nowShareBookmarkData.Url);
            }

            return bSame;
        }

        /// <summary>
        /// The parameter shadows the field of the same name; callers pass that field. The loading
        /// indicator stays on until OnLoaded receives true.
        /// </summary>
        private void ShowPreviewWebViewObj(WebViewContentHandler.WebViewData nowShareBookmarkData)
        {
            wwwPreviewMenuView.ShowLoading(true);
            InitWebViewObj();

            if (!webView.IsInitialized())
            {
                // An uninitialized web view defers loading to its initialized event, which Init
                // below raises in due course.
                webView.initialized += delegate (object sender, EventArgs e)
                {
                    // With no data, loading never starts and the loading indicator stays visible.
                    if (nowShareBookmarkData == null)
                    {
                        Debug.LogError("ShowPreviewWebViewObj nowShareBookmarkData is null");
                        return;
                    }

                    if (webView == null)
                    {
                        Debug.LogError("ShowPreviewWebViewObj webView is null");
                    }

                    webView.SetUrl(nowShareBookmarkData.Url, OnLoaded: OnLoaded);
                };

                webView.Init();
            }
            else
            {
                // Returning here also skips the display setup below, so an already initialized
                // preview keeps its previous collider and interactivity settings.
                if (nowShareBookmarkData == null)
                {
                    return;
                }

                webView.SetUrl(nowShareBookmarkData.Url, OnLoaded: OnLoaded);
            }

            // The preview is shown flat, with its collider off and input disabled, so it only
            // displays the page.
            WebViewActionsController cont = webviewObj.GetComponent<WebViewActionsController>();
            cont.SetIsCurveScreen(false);
            cont.Show(true, false);
            cont.SetColliderOn(false);
            webView.SetInteractive(false);
        }

        /// <summary>
        /// Public because it is passed as the SetUrl load callback. A failed load deactivates the
        /// cast and bookmark buttons and keeps the loading indicator. A successful load hides the
        /// indicator, then leaves client states alone and activates the cast button for an owner
        /// who is playing or when idle.
        /// </summary>
        public void OnLoaded(bool bLoaded)
        {
            Debug.Log("[WebViewPreviewController::OnLoaded]" + bLoaded);

            if (!bLoaded)
            {
                wwwPreviewMenuView.SetCastButtonActive(false);
                wwwPreviewMenuView.SetBookmarkButtonActive(false);
                wwwPreviewMenuView.ShowLoading(true);
            }
            else
            {
                wwwPreviewMenuView.ShowLoading(false);
                VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);
                // in case client
                if (cont.IsHostLocked() || cont.IsRendererOpen())
                {
                    return;
                }

                // in case host
                if (cont.IsPlaying() && cont.IsShareOwner())
                {
                    wwwPreviewMenuView.SetCastButtonActive(true);
                    wwwPreviewMenuView.SetCastButtonClicked();
                }

                // in case open web
                if (!cont.IsPlaying() && !cont.IsCapture())
                {
                    wwwPreviewMenuView.SetCastButtonActive(true);
                }
                UpdateBookmarkUI();
            }
        }

        /// <summary>
        /// An open renderer blocks the click entirely, before any ClickEvent is raised. Otherwise
        /// the preview starts casting when nothing is captured, and sharing stops when something
        /// is.
        /// </summary>
        public void OnCastClick()
        {
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);

            if (cont.IsRendererOpen())
            {
                Debug.LogWarning("[WebViewPreviewController::OnCastClick] -- IsRendererOpen true return");
                return;
            }

            EventBus.TriggerEvent(new ClickEvent());

            // not share webview currently
            if (!cont.IsCapture())
            {
                ReplaceWebviewAndUpdateUI();
            }
            else
            {
                cont.SendUnShareMessagesAndEvents(false);

                ShowPreviewAndSetControlBtnsFlase();
            }
        }

        private void ReplaceWebviewAndUpdateUI()
        {
            // previous url "waitForAllClientSendStateBack complete!" is displayed before loading the updated button.
            webView.SetUrl(WebView.blankURL, false);

            // The hand-over below gives the preview object to the controller; nulling the fields
            // afterwards makes the next preview build a new object.
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);

            if (webviewObj == null)
            {
                Debug.LogWarning("[WebViewPreviewController::ReplaceWebviewAndUpdateUI] -- webviewObj is null");
                return;
            }


            cont.ReplaceWebViewObj(webviewObj);
            webviewObj = null;

            // Parsing uses the handed-over web view's action handlers, so it must happen before
            // webView is nulled.
            nowShareBookmarkData.DoParse(webView.GetAllActionsHandlers());
            cont.OpenUrlAndSendShareMessagesAndEvents(nowShareBookmarkData);
            // The panel now shows the shared web view's material, taken from the same web view
            // just handed over.
            UpdateShareMaterial(webView);
            webView = null;

            // Cast and selected data now share one reference, so IsSameAsNowShareBookmarkData
            // returns true and UpdateUI takes case 3.
            nowCastShareBookmarkData = nowShareBookmarkData;

            wwwPreviewMenuView.ShowCastControlBar();
            wwwPreviewMenuView.SetCastButtonClicked();
            wwwPreviewMenuView.SetWebViewControlBtnsActive(true);
            
            UpdateBookmarkUI();
        }

        /// <summary>
        /// Clearing the cast data makes the following UpdateUI calls fall into case 2 once sharing
        /// has stopped.
        /// </summary>
        private void ShowPreviewAndSetControlBtnsFlase()
        {
            ShowPreviewWebViewObj(nowShareBookmarkData);

            nowCastShareBookmarkData = null;

            wwwPreviewMenuView.SetWebViewControlBtnsActive(false);
        }

        /// <summary>
        /// Navigation acts only while the controller is capturing, and it drives the shared active
        /// web view, not the preview.
        /// </summary>
        public void OnPrevPageClick()
        {
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);
            if (!cont.IsCapture())
            {
                Debug.LogWarning("OnPrevPageClick -- already casting");
                return;
            }

            EventBus.TriggerEvent(new ClickEvent());

            if (WebViewActionsController.ActiveWebView != null)
            {
                WebViewActionsController.ActiveWebView.GoBack();
            }
        }

        /// <summary>
        /// Same capture gate as OnPrevPageClick, but moves forward in the shared web view's
        /// history.
        /// </summary>
        public void OnNextPageClick()
        {
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);
            if (!cont.IsCapture())
            {
                Debug.LogWarning("OnNextPageClick -- already casting");
                return;
            }

            EventBus.TriggerEvent(new ClickEvent());

            if (WebViewActionsController.ActiveWebView != null)
            {
                WebViewActionsController.ActiveWebView.GoForward();
            }
        }

        /// <summary>
        /// Same capture gate, but reloads the shared active web view.
        /// </summary>
        public void OnReloadClick()
        {
            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);
            if (!cont.IsCapture())
            {
                Debug.LogWarning("OnReloadClick -- already casting");
                return;
            }

            EventBus.TriggerEvent(new ClickEvent());

            if (WebViewActionsController.ActiveWebView != null)
            {
                WebViewActionsController.ActiveWebView.Reload();
            }
        }

        /// <summary>
        /// All buttons stay hidden until a search URL is chosen or the search is cancelled.
        /// </summary>
        public void OnSearchClick()
        {
            EventBus.TriggerEvent(new ClickEvent());

            ShowSearchUI();

            wwwPreviewMenuView.SetAllBtnsVisible(false);
        }

        private void ShowSearchUI()
        {
            // At most one search UI exists. Unity's overloaded null check also treats a destroyed
            // object as absent, so a destroyed one is recreated.
            if (searchUIObj != null)
            {
                return;
            }

            searchUIObj = GameObject.Instantiate(searchUIObjPrefab);
            searchUIObj.transform.SetParent(gameObject.transform);
            searchUIObj.transform.localScale = searchScale;
            searchUIObj.transform.localPosition = searchPos;
            searchUIObj.transform.localRotation = Quaternion.identity;
        }

        private void OnWwwSearchUrlClicked(WwwSearchUrlEvent theEvent)
        {   
            wwwPreviewMenuView.SetAllBtnsVisible(true);

            // The URL goes into both the constructor and the initializer, and the other fields
            // stay empty or zero.
            WebViewContentHandler.WebViewData data = new WebViewContentHandler.WebViewData(string.Empty, theEvent.Url, string.Empty, false, 0f)
            {
                Url = theEvent.Url
            };

            SetShareBookmarkData(data);

            // Ends in case 2 when nothing is cast, or in case 4 when a different page is being
            // cast.
            UpdateUI();
        }

        public bool CheckURLValid(string source)
        {
            return (Uri.TryCreate(source, UriKind.Absolute, out Uri uriResult)
                   && uriResult.Scheme == Uri.UriSchemeHttp);
        }

        /// <summary>
        /// Hides the buttons, raises the back events, and destroys the preview.
        /// </summary>
        public void OnBackClick()
        {
            wwwPreviewMenuView.SetAllBtnsVisible(false);

            EventBus.TriggerEvent(new ClickEvent());
            EventBus.TriggerEvent(new WwwPreviewBackClickedEvent());
            if (webviewObj != null)
            {
                webviewObj.transform.localPosition = webviewPos;
                webviewObj.transform.localRotation = Quaternion.identity;
                // Scaling to zero hides the preview at once, because Unity only carries out
                // Destroy at the end of the frame.
                webviewObj.transform.localScale = Vector3.zero;

                Destroy(webviewObj);
                webviewObj = null;
            }
        }

        public void OnInactiveBtnClick()
        {
            Debug.Log("WwwPreviewController::OnInactiveBtnClick");
            EventBus.TriggerEvent(new NonselectableEvent());
        }

        private void OnWwwSearchCancelClicked(WwwSearchCancelEvent theEvent)
        {
            Debug.Log("[WwwPreviewController::OnWwwSearchCancelClickeds]");
            wwwPreviewMenuView.ShowLoading(false);

            // When the cancel comes from the bookmark menu, the buttons stay hidden.
            if (!theEvent.IsCallFromBookMarkMenu)
            {
                wwwPreviewMenuView.SetAllBtnsVisible(true);
            }
        }

        private void OnReplaceSearchClick()
        {
            Debug.Log("[WwwPreviewController::OnReplaceSearchClick]");

            EventBus.TriggerEvent(new ClickEvent());

            ShowSearchUI();

            wwwPreviewMenuView.SetAllBtnsVisible(false);
        }

        /// <summary>
        /// Drops the proposed replacement by resetting the selection to the cast page, which
        /// returns UpdateUI to case 3.
        /// </summary>
        private void OnReplaceBackClick()
        {
            Debug.Log("[WwwPreviewController::OnReplaceBackClick]");
            EventBus.TriggerEvent(new ClickEvent());

            nowShareBookmarkData = nowCastShareBookmarkData;

            wwwPreviewMenuView.ShowLoading(false);
            UpdateUI();
        }

        /// <summary>
        /// Accepting swaps the cast to the previewed page through the same path as a first cast.
        /// </summary>
        private void OnReplaceAcceptClick()
        {
            Debug.Log("[WwwPreviewController::OnReplaceAcceptClick]");
            EventBus.TriggerEvent(new ClickEvent());

            wwwPreviewMenuView.ShowLoading(false);

            ReplaceWebviewAndUpdateUI();
        }

        private void OnWwwChangeToVideoControlBar(WwwChangeToVideoControlBarEvent nowEvent)
        {
            Debug.Log("[WwwPreviewController::OnWwwChangeToVideoControlBar]");

            // Resets the selection to the cast page, then forces the video bar even if UpdateUI
            // chose another bar.
            nowShareBookmarkData = nowCastShareBookmarkData;

            wwwPreviewMenuView.ShowLoading(false);

            UpdateUI();
            wwwPreviewMenuView.ShowYoutubeVideoControlBar();
        }

        /// <summary>
        /// Only valid in streaming mode. It walks the shared web view's history backwards from the
        /// entry before the current one and stops at the first non-video URL. For example, with
        /// history [a, v1, v2] at index 2, it checks v1 (video) and then a, and jumps to index 0.
        /// </summary>
        private void OnYouTubeVideoBackClick()
        {
            Debug.Log("[WwwPreviewController::OnYouTubeVideoBackClick]");

            EventBus.TriggerEvent(new ClickEvent());

            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);

            // not support streaming
            if (!cont.IsStreamingMode())
            {
                Debug.LogError("WwwPreviewController::OnYouTubeVideoBackClick IsStreamingMode is false");
                UpdateUI();
                return;
            }

            // check non video page
            string newUrl = string.Empty;

            if (WebViewActionsController.ActiveWebView == null)
            {
                Debug.LogError("WwwPreviewController::OnYouTubeVideoBackClick ActiveWebView is null");
                UpdateUI();
                return;
            }

            List<string> allUrlHistoryList = WebViewActionsController.ActiveWebView.GetUrlHistory();
            int newIdx = WebViewActionsController.ActiveWebView.GetNowHistoryIdx() - 1;
            for (; newIdx >= 0; newIdx--)
            {
                WebViewContentHandler.WebViewData newData = new WebViewContentHandler.WebViewData(allUrlHistoryList[newIdx]);
                if (!WebViewActionsUtil.IsVideoUrl(WebViewActionsController.ActiveWebView, newData))
                {
                    newUrl = WebViewActionsController.ActiveWebView.SetToHistoryIdx(newIdx);
                    break;
                }
            }

            // find non video page and/or new popup windows not close.
            if (!string.IsNullOrEmpty(newUrl))
            {
                // A non-video page was found: the share continues with an empty share event, and
                // input is enabled again. The cast URL is updated only when the new page is
                // bookmarked.
                cont.SendEmptyShareEventsAndUpdateUI();
                WebViewActionsController.ActiveWebView.SetInteractive(true);
                if (VRMeetingWebViewBookmarkManager.instance.IsBookmarkExist(newUrl))
                {
                    nowCastShareBookmarkData.Url = newUrl;
                }
                UpdateUI();
            }
            else
            {
                // check is there any popup window
                if (VRMeetingNewWebViewUISpawner.PopupCount > 0)
                {
                    // these popup windows are new so we could destroy them directly
                    Destroy(WebViewActionsController.ActiveWebView.gameObject);

                    WebViewActionsController.SetActiveWebView(null);

                    cont.SendEmptyShareEventsAndUpdateUI();

                    UpdateUI();
                }
                else
                {
                    cont.SendUnShareMessagesAndEvents(false);

                    UpdateUI();
                }
            }
        }

        /// <summary>
        /// Reshares the current URL as YouTube content; nothing happens when there is no active web
        /// view or its URL is empty.
        /// </summary>
        private void OnYouTubeVideoReloadClick()
        {
            Debug.Log("[WwwPreviewController::OnYouTubeVideoReloadClick]");

            EventBus.TriggerEvent(new ClickEvent());

            VRMeetingWebViewController cont = (VRMeetingWebViewController)IWebViewController.GetWebViewControllerById(VRMeetingWebViewController.VRmeetingWebViewId);

            string nowShareUrl = string.Empty;
            if (WebViewActionsController.ActiveWebView != null)
            {
                nowShareUrl = WebViewActionsController.ActiveWebView.GetNowUrl();
            }

            // reload youtube video
            if (!string.IsNullOrEmpty(nowShareUrl))
            {
                WebViewContentHandler.WebViewData nowCastData = new WebViewContentHandler.WebViewData(YoutubeWebViewActionHandler.ContentProviderYouTube, nowShareUrl);
                cont.OpenUrlAndSendShareMessagesAndEvents(nowCastData);
            }
        }

        private void OnSaveWebViewPresenterState(SaveWebViewPresenterStateEvent stateEvent)
        {
            Debug.Log("[WwwPreviewController][OnSaveWebViewPresenterState] success, webviewOwnerId:" + stateEvent.webviewOwnerId + ", webviewOwnerName: " + stateEvent.webviewOwnerName);
            bool bShow = false;

            // The flag is true only when the owner id is non-empty and differs from this user's
            // id, and it is passed to UpdateUI as bForceOff.
            if (stateEvent.webviewOwnerId != VRMeetingDataManager.instance.UsersData.Me.Profile.Id && stateEvent.webviewOwnerId != string.Empty)
            {
                bShow = true;
            }

            UpdateUI(bShow);
        }

        private void OnClearWebViewPresenterState(ClearWebViewPresenterStateEvent stateEvent)
        {
            Debug.Log("[WwwPreviewController][OnClearWebViewPresenterState] success");

            UpdateUI();
        }

        private void OnExtraScreenClose(VRMeetingMultiplayerExtraScreenCloseEvent theEvent)
        {
            Debug.Log("[WwwPreviewController][OnExtraScreenClose]");
            UpdateUI();
        }

        private void OnSetBigScreenPresenter(SetBigScreenPresenterEvent theEvent)
        {
            Debug.Log("[WwwPreviewController][OnSetBigScreenPresenter]");
            bool bShow = false;

            // Same owner test as OnSaveWebViewPresenterState, here read from the big-screen
            // presenter data.
            if (theEvent.data.webViewOwnerId != VRMeetingDataManager.instance.UsersData.Me.Profile.Id && theEvent.data.webViewOwnerId != string.Empty)
            {
                bShow = true;
            }
            UpdateUI(bShow);
        }

        private void OnWwwUpdatePreviewUI(WwwUpdatePreviewUIEvent theEvent)
        {
            UpdateUI();
        }

        /// <summary>
        /// A null web view is logged and the renderer keeps its current material. Otherwise the
        /// caption is refreshed and the preview renderer shows the web view's share material.
        /// </summary>
        private void UpdateShareMaterial(WebView nowWebView)
        {
            if (null == nowWebView)
            {
                Debug.LogError("UpdateShareMaterial -- nowWebView is null!");
                return;
            }

            string strPreviewText = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_www_preview");
            wwwPreviewMenuView.SetPreviewText(strPreviewText);
            {
                previewRenderer.sharedMaterial = nowWebView.GetShareMaterial();
            }
        }

        private void OnLeftSubLayerOpen(LeftSubLayerOpenEvent theEvent)
        {
            Debug.Log("WwwPreviewController::OnLeftSubLayerOpen");

            // Opening a sub layer clears the caption, and OnAllSubLayerClosed restores it.
            isAllSubLayerClosed = false;
            wwwPreviewMenuView.SetPreviewText("");
        }

        private void OnMidSubLayerOpen(MidSubLayerOpenEvent theEvent)
        {
            Debug.Log("WwwPreviewController::OnMidSubLayerOpen");

            isAllSubLayerClosed = false;
            wwwPreviewMenuView.SetPreviewText("");
        }

        private void OnAllSubLayerClosed(AllSubLayerClosedEvent theEvent)
        {
            Debug.Log("WwwPreviewController::OnAllSubLayerClosed");

            isAllSubLayerClosed = true;

            string strPreview = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_www_preview");
            wwwPreviewMenuView.SetPreviewText(strPreview);
        }

        /// <summary>
        /// After a drag the preview's collider is switched off again, keeping it non-interactive as
        /// ShowPreviewWebViewObj set it.
        /// </summary>
        private void OnUiStopDrag(UiStopDragEvent theEvent)
        {
            Debug.Log("WwwPreviewController::OnUiStopDrag");

            if (webviewObj == null)
            {
                return;
            }

            WebViewActionsController controller = webviewObj.GetComponent<WebViewActionsController>();
            controller.SetColliderOn(false);
        }
    }
}
