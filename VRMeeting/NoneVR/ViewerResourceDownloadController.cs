/*
 * Mirrors asset-bundle resource downloads on a progress panel and an error dialog. When enabled,
 * it refreshes the view's language and reads the current download state from
 * VRMeetingScenesAssetBundleManager, so a download already in progress shows at once. After that
 * it follows progress, show and error events from the shared EventBus until it is disabled. The
 * dialog's retry button posts a confirm-download event back on the bus, and its quit button closes
 * the application.
 */
using SmartLocalization;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.sceneAssetBundle;

namespace VRMeeting.NoneVR
{
    /// <summary>
    /// Control the behavior of resouce downloading view.
    /// </summary>
    public class ViewerResourceDownloadController : Menu.MenuController
    {
        /// <summary>
        /// Guards against subscribing to the three bus events twice and against unsubscribing
        /// handlers that were never added.
        /// </summary>
        private bool isEventListening;

        private ViewerResourceDownloadView menuView;

        protected override void SetMenuView(Menu.MenuView view)
        {
            menuView = view as ViewerResourceDownloadView;

            // A newly assigned view starts at zero progress until a progress event or the
            // manager's state supplies the real value.
            ResetValues();
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            if (menuView != null)
            {
                menuView.OnLanguageChange();
            }
            
            // Catches a download that started while this component was disabled, since bus events
            // sent during that time were missed.
            HandleResourceDownload();
            StartListenEvent();
        }

        private void OnDisable()
        {
            StopListenEvent();
        }

        private void ResetValues()
        {
            if (menuView != null)
            {
                menuView.SetResrouceDownloadProgress(0);
            }
        }
        
        public void HandleResourceDownload()
        {
            Debug.Log($"[ViewerResourceDownloadController::HandleResourceDownload]");
            
            // If no download is running, the panel is left in whatever state it already had; it is
            // not hidden here.
            if (VRMeetingScenesAssetBundleManager.instance.IsDownloadingRes)
            {
                menuView.SetResourceDownloadPanelActive(true);        
                menuView.SetResrouceDownloadProgress(VRMeetingScenesAssetBundleManager.instance.ResDownloadingProgress);
            }

        }

        public void OnErrorConfirmdClick()
        {
            Debug.Log($"[ViewerResourceDownloadController::OnErrorConfirmdClick]");
            // Raised from the dialog's retry button, because SetErrorMessage below puts the retry
            // label on the confirm button.
            CommonComponent.EventBus.TriggerEvent(new AssetBundleConfirmDownloadEvent());
        }
        
        public void OnErrorCancelClick()
        {
            Debug.Log($"[ViewerResourceDownloadController::OnErrorCancelClick]");
            Application.Quit();
        }
        
        private void StartListenEvent()
        {
            if (!isEventListening)
            {
                isEventListening = true;
                CommonComponent.EventBus.StartListeningEvent<AssetBundleShowResDownloadEvent>(OnAssetBundleShowResDownloadEvent);
                CommonComponent.EventBus.StartListeningEvent<AssetBundleResDownloadProgressEvent>(OnAssetBundleResDownloadProgressEvent);
                CommonComponent.EventBus.StartListeningEvent<AssetBundleShowDownloadErrorEvent>(OnAssetBundleShowDownloadErrorEvent);
            }
        }

        private void StopListenEvent()
        {
            if (isEventListening)
            {
                CommonComponent.EventBus.StopListeningEvent<AssetBundleShowResDownloadEvent>(OnAssetBundleShowResDownloadEvent);
                CommonComponent.EventBus.StopListeningEvent<AssetBundleResDownloadProgressEvent>(OnAssetBundleResDownloadProgressEvent);
                CommonComponent.EventBus.StopListeningEvent<AssetBundleShowDownloadErrorEvent>(OnAssetBundleShowDownloadErrorEvent);
                // Cleared only after all three handlers are removed, so a later StartListenEvent
                // subscribes again.
                isEventListening = false;
            }
        }

        private void OnAssetBundleShowResDownloadEvent(AssetBundleShowResDownloadEvent theEvent)
        {
            if (menuView != null)
            {
                menuView.SetResourceDownloadPanelActive(theEvent.enablePanel);
            }
        }
        
        private void OnAssetBundleResDownloadProgressEvent(AssetBundleResDownloadProgressEvent theEvent)
        {
            if (menuView != null)
            {
                // Any progress update also makes the panel visible, even if no show event arrived
                // before it.
                menuView.SetResourceDownloadPanelActive(true);
                menuView.SetResrouceDownloadProgress(theEvent.progress);
            }
        }
        
        private void OnAssetBundleShowDownloadErrorEvent(AssetBundleShowDownloadErrorEvent theEvent)
        {
            if (menuView != null)
            {
                if (theEvent.enablePanel)
                {
                    menuView.SetErrorMenuVisible(true);

                    string msgTitle = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_DownloadAssets_MessageTitle");
                    // The message body comes from the event's own key, so the error text can
                    // differ while the title and buttons stay the same.
                    string msgContent = SmartLocalization.LanguageManager.Instance.GetTextValue(theEvent.contentKey);
                    string cancelBtnStr = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_DownloadAssets_Quit_Btn");
                    string confrimBtnStr = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_DownloadAssets_Retry_Btn");

                    // Argument order is title, content, confirm, cancel: the retry label goes on
                    // the confirm button and the quit label on the cancel button.
                    menuView.SetErrorMessage(msgTitle, msgContent, confrimBtnStr, cancelBtnStr);
                }
                else
                {
                    // Only the error dialog is hidden; the progress panel is left as it is.
                    menuView.SetErrorMenuVisible(false);
                }
            }
        }
    }
}
