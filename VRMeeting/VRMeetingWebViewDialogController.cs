/*
 * Shows a web page in a dialog whose web view follows the GameObject: enabling raises the
 * controllers' render queue, starts or reuses the web view and loads the url, and disabling
 * restores the queue, unloads the web view and closes the in-room keyboard. SetUrl, SetTitle and
 * SetWebViewSize only store values, which take effect the next time the dialog is enabled or a
 * page loads. A page that loads gets the stored zoom and becomes interactive, and each reported
 * load failure schedules a new load a second later. The closed flag, set by the close button and
 * cleared on each init, keeps pending loads and retries from acting after close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VRMeeting
{
    public class VRMeetingWebViewDialogController : IWebViewController
    {
        [SerializeField] private SelteRen.WebViewActionsController actionsController;
        [SerializeField] private string url;
        [SerializeField] private string title;

        [SerializeField] private VRMeetingWebViewDialogView view;
        [SerializeField] private VRMeeting.Menu.WebViewKeyBoardSpawner keyboardSpawner;
        /// <summary>
        /// Read only when InitWebView creates the web view, so a new size applies after the web
        /// view has been uninitialized, as on disable, and the dialog is enabled again.
        /// </summary>
        [SerializeField] private Vector2Int webPageRes = new Vector2Int(1768, 2288);
        [SerializeField] private float zoom = 1;
        [SerializeField] private GameObject keyboardBtn;
        [SerializeField] private bool isShowKeyboardBtn;

        /// <summary>
        /// 3100 lies past Unity's Transparent queue of 3000, so the controllers' materials draw
        /// after objects at that default queue.
        /// </summary>
        private static readonly int ForegroundRenderQueue = 3100;

        private Action closeCompleteCallback;
        public Action CloseCompleteCallback { get { return closeCompleteCallback; } set { closeCompleteCallback = value; } }
        private bool closed;

        /// <summary>
        /// One entry per distinct shared material, keyed by the first renderer found with it.
        /// </summary>
        private Dictionary<Renderer, int> originControllerRenderQueues = new Dictionary<Renderer, int>();

        protected override void Awake()
        {
            base.Awake();
            this.id = "webViewDialog";
            // Any url from the inspector is replaced, so SetUrl must run before the dialog is
            // enabled or the blank page is loaded.
            this.url = SelteRen.WebView.blankURL;
        }

        private void OnEnable()
        {
            // Queues are stored and raised before the page is set up, and OnDisable restores them
            // first.
            StoreAndUpdateControllerRenderQueue();
            InitWebView();
            view.ChangeLanguage();
            view.SetTitleText(this.title);
            keyboardBtn.SetActive(isShowKeyboardBtn);
            CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.UI.OverlayMenuFocusEvent(this.gameObject.name));
        }

        private void OnDisable()
        {
            RestoreControllerRenderQueue();
            CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.UI.OverlayMenuLeaveFocusEvent(this.gameObject.name));
            this.webView.RemoveOnLoadFailed(OnLoadPageFail);
            this.webView.UnInit();
            keyboardSpawner.CloseInRoomKeyboard();
        }

        public void SetIsShowKeyboardBtn(bool isShow)
        {
            isShowKeyboardBtn = isShow;
            keyboardBtn.SetActive(isShowKeyboardBtn);
        }


        public void SetWebViewSize(Vector2Int newSize)
        {
            webPageRes = newSize;
        }


        #region webview helper

        public void InitWebView()
        {
            closed = false;
            SelteRen.WebView.WebViewParamInit paraminit = new SelteRen.WebView.WebViewParamInit();
            paraminit.height = webPageRes.y;
            paraminit.width = webPageRes.x;
            if (!this.webView.IsInitialized())
            {
                // The url is set only once the web view reports it is initialized; when it already
                // is, the url is set at once below.
                this.webView.initialized += (sender, e) =>
                {
                    SetUrlAndParms();
                };
                this.webView.Init(paraminit);
                // The failure handler is added only together with a new init, and OnDisable
                // removes it.
                this.webView.AddOnLoadFailed(OnLoadPageFail);
            }
            else
            {
                SetUrlAndParms();
            }
        }

        private void OnLoadPageFail()
        {
            Debug.Log("[VRMeetingWebViewDialogController::OnLoadPageFail] load page fail, set url again");
            StartCoroutine(StartReloadPage());
        }

        private IEnumerator StartReloadPage()
        {
            yield return new WaitForSeconds(1.0f);
            // Checked after the wait so a dialog closed during that second does not load again;
            // deactivating the GameObject also stops the coroutine.
            if (closed)
            {
                yield break;
            }
            Debug.Log("[VRMeetingWebViewDialogController::StartReloadPage] start load page");
            SetUrlAndParms();
        }

        public void SetTitle(string value)
        {
            Debug.Log("[VRMeetingWebViewDialogController::SetTitle] title:" + value);
            title = value;
        }

        public void SetUrl(string value)
        {
            Debug.Log("[VRMeetingWebViewDialogController::SetUrl] link:" + value);
            url = value;
        }

        private void SetUrlAndParms()
        {
            // Nothing here runs for a failed load, since retries come from OnLoadPageFail; the
            // closed check keeps a page that finishes after the close button from showing the
            // actions again.
            this.webView.SetUrl(url, true, (onLoad) =>
            {
                if (onLoad && !closed)
                {
                    UpdateWebViewRenderQueue();
                    this.webView.Zoom(zoom);
                    actionsController.Show(true, true);
                    this.webView.SetInteractive(true);
                    keyboardSpawner.SetWebViewEditable(webView);
                }
            });
        }

        public void ZoomTo(float zoomValue)
        {
            Debug.Log("[VRMeetingWebViewDialogController::ZoomTo] Zoom to " + zoomValue);
            zoom = zoomValue;
            // The value is kept for the next load even when it cannot be applied now.
            if (closed == false && this.webView.IsInitialized())
            {
                this.webView.Zoom(zoomValue);
            }
        }

        public void OnCloseBtnClicked()
        {
            // Set first so callbacks of a pending load or retry are ignored; SetActive(false) then
            // runs OnDisable before the close callback is invoked.
            closed = true;
            actionsController.Show(false, true);
            gameObject.SetActive(false);
            this.webView.UnInit();
            keyboardSpawner.CloseInRoomKeyboard();
            closeCompleteCallback?.Invoke();
        }

        public void OnOpenCloseKeyboard()
        {
            keyboardSpawner.CreateOrReOpenInRoomKeyboard(null, VRMeeting.Menu.CurrentKeyboardPlace.Room);
        }
        #endregion


        #region Render Queue
        private void StoreAndUpdateControllerRenderQueue()
        {
            // Cleared on each enable so no entries from an earlier open remain; inactive children
            // are included.
            originControllerRenderQueues.Clear();
            Renderer[] renderers;
            if (CommonComponent.VRSystem.instance.LeftControllerManager.ControllerObj != null)
            {
                renderers = CommonComponent.VRSystem.instance.LeftControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                StoreOriginalRenderQueue(renderers, originControllerRenderQueues);
                UpdateRenderQueue(renderers, ForegroundRenderQueue);
            }
            if (CommonComponent.VRSystem.instance.RightControllerManager.ControllerObj != null)
            {
                renderers = CommonComponent.VRSystem.instance.RightControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                StoreOriginalRenderQueue(renderers, originControllerRenderQueues);
                UpdateRenderQueue(renderers, ForegroundRenderQueue);
            }
        }

        private void RestoreControllerRenderQueue()
        {
            Renderer[] renderers;
            if (CommonComponent.VRSystem.instance.LeftControllerManager.ControllerObj != null)
            {
                renderers = CommonComponent.VRSystem.instance.LeftControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                RestoreRenderQueue(renderers, originControllerRenderQueues);
            }

            if (CommonComponent.VRSystem.instance.RightControllerManager.ControllerObj != null)
            {
                renderers = CommonComponent.VRSystem.instance.RightControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                RestoreRenderQueue(renderers, originControllerRenderQueues);
            }
        }

        private void UpdateRenderQueue(Renderer[] renderers, int targetRenderQueue)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].sharedMaterial != null)
                {
                    // sharedMaterial is changed in place, so every renderer using that material
                    // changes, not just the controllers.
                    renderers[i].sharedMaterial.renderQueue = targetRenderQueue;
                }
            }
        }

        private void StoreOriginalRenderQueue(Renderer[] renderers, Dictionary<Renderer, int> renderQueues)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // Only the first renderer of each material is stored, and stores come before
                // updates: if both controllers use material M at 2000, the left store keeps 2000,
                // the update sets M to 3100, and the right controller's renderers are then
                // skipped, so 3100 is never stored as the original.
                if (renderers[i].sharedMaterial != null && !renderQueues.Keys.Any(stored => stored.sharedMaterial == renderers[i].sharedMaterial))
                {
                    renderQueues.Add(renderers[i], renderers[i].sharedMaterial.renderQueue);
                }
            }
        }

        private void RestoreRenderQueue(Renderer[] renderers, Dictionary<Renderer, int> renderQueues)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                // Writing through one stored renderer restores its material for every user of it;
                // renderers not in the map, such as those of a controller object created after
                // enabling, change only when their material matches a stored one.
                if (renderQueues.ContainsKey(renderers[i]) && renderers[i].sharedMaterial != null)
                {
                    renderers[i].sharedMaterial.renderQueue = renderQueues[renderers[i]];
                }
            }
        }

        #endregion



    }
}
