/*
 * Shows the version check overlay for the 2D viewer when a NewLobbyVersionCheckEvent arrives. It
 * fills the view's texts for the event's display type and then shows or hides the UI root as the
 * event's method asks. The latest display type is kept in a field because the click handlers read
 * it later to choose between quitting, saving the don't-ask setting or opening a download link.
 * The buttons finish by publishing a Close event with the same type, and this controller's own
 * handler then hides the overlay. The isPortrait flag decides which platforms this instance
 * answers and whether it adapts the canvas scaler to orientation.
 */
using UnityEngine;
using UnityEngine.UI;
using CommonComponent;

using SmartLocalization;
//using VRMeeting.WebSetting;

using VRMeeting;
using VRMeeting.Menu;
using VRMeeting.Events;
using VRMeeting.Events.ViewerMode;
using VRMeeting.NewLobby.Events.UI;




namespace VRMeeting.NoneVR.UICanvas
{
    public class VersionCheckCavnasController : ViewerModeCanvasController
    {

        #region Members

        /// <summary>
        /// The property is set from outside; the check box handler here only logs. The confirm and
        /// cancel paths save the don't-ask setting when it is true.
        /// </summary>
        public bool IsToggleChecked { get; set; }

        /// <summary>
        /// Chooses the platforms this instance answers: true for every platform but PC, false for
        /// PC only. It also gates the reference resolution change.
        /// </summary>
        [SerializeField]
        private bool isPortrait = false;

        /// <summary>
        /// Optional: with none assigned the orientation handling does nothing.
        /// </summary>
        [SerializeField]
        private CanvasScaler uiCanvasScaler = null;

        private VersionCheckCavnasView versionCheckView = null;

        /// <summary>
        /// Written by every event this instance accepts, Open or Close, and read by all fill and
        /// click methods. Before any event it holds the enum's default value.
        /// </summary>
        private VersionCheckOverlayDisplayType latestDisplayType;

        #endregion

        #region implement

        protected override void SetMenuView(MenuView view)
        {
            // A view of another type leaves versionCheckView null, and each fill method then logs
            // an error instead of filling.
            this.versionCheckView = view as VersionCheckCavnasView;
            this.uiId = 13;
        }

        protected override void CreateMenuModel()
        {
        }

        /// <summary>
        /// Subscriptions live only between enable and disable, so a disabled canvas misses
        /// orientation events; the scaler is reapplied here to catch up.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<NewLobbyVersionCheckEvent>(this.OnNewLobbyVersionCheckEvent);
            EventBus.StartListeningEvent<ViewerModeUiOrientationChangeEvent>(this.OnViewerModeUiOrientationChangeEvent);

            this.UpdateCanvasScaleMatch();
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<NewLobbyVersionCheckEvent>(this.OnNewLobbyVersionCheckEvent);
            EventBus.StopListeningEvent<ViewerModeUiOrientationChangeEvent>(this.OnViewerModeUiOrientationChangeEvent);
        }

        /// <summary>
        /// Whatever the platform, this button takes the PC confirm path.
        /// </summary>
        public void OnConfirmdClick()
        {
            // The log records the orientation flag and the check box state at the moment of the
            // click.
            Debug.Log("[VersionCheckCavnasController::OnConfirmdClick] isPortrait:" +
                this.isPortrait.ToString() + ", isChecked:" + this.IsToggleChecked.ToString());

            this.OnPcConfirmClick();
        }

        /// <summary>
        /// Likewise, this button always takes the PC cancel path.
        /// </summary>
        public void OnCancelClick()
        {
            Debug.Log("[VersionCheckCavnasController::OnCancelClick] isPortrait:" +
                this.isPortrait.ToString() + ", isChecked:" + this.IsToggleChecked.ToString());

            this.OnPcCancelClick();
        }

        /// <summary>
        /// Opens the general download link for any display type and leaves the overlay open.
        /// </summary>
        public void OnLinkClick()
        {
            Debug.Log("[VersionCheckCavnasController::OnLinkClick] isPortrait:" +
                this.isPortrait.ToString());

            Application.OpenURL(UrlUtils.VersionCheckDownloadGeneralLink);
        }

        /// <summary>
        /// Only logs; IsToggleChecked is not changed here.
        /// </summary>
        public void OnCheckBoxSelect(bool isCheck)
        {
            Debug.Log("[VersionCheckCavnasController::OnCheckBoxSelect] isCheck:" + isCheck.ToString());
        }

        private void OnNewLobbyVersionCheckEvent(NewLobbyVersionCheckEvent theEvent)
        {
            // Events for platforms this instance does not serve are dropped before
            // latestDisplayType is touched.
            if (this.IsTargetPlatform() == false)
            {
                return;
            }

            // Stored even when the view is missing, so a later click still acts on this type.
            this.latestDisplayType = theEvent.overlayDisplayType;

            Debug.Log("[VersionCheckCavnasController::OnNewLobbyVersionCheckEvent] type:" +
                theEvent.overlayDisplayType.ToString() + ", method:" + theEvent.overlayDisplayMethod.ToString());

            if (this.versionCheckView != null && theEvent != null)
            {
                // Only Open and Close are handled; any other method value leaves the overlay as it
                // is.
                switch (theEvent.overlayDisplayMethod)
                {
                    case VersionCheckOverlayDisplayMethod.Open:
                        {
                            // Texts are filled before the root is shown, so the overlay never
                            // appears with the previous type's texts.
                            this.HandleVersionCheckPcUi();
                            this.SetUiRootActive(true);
                        }
                        break;

                    case VersionCheckOverlayDisplayMethod.Close:
                        {
                            // Close only hides the root; the view keeps the texts it was last
                            // given.
                            this.SetUiRootActive(false);
                        }
                        break;
                }
            }
            else
            {
                Debug.LogError("[VersionCheckCavnasController::OnNewLobbyVersionCheckEvent] Unexpect case.");
            }
        }

        /// <summary>
        /// Fills the view for PC: all three types show the link row and hide the cancel button, and
        /// they differ in title, info, confirm label and check box.
        /// </summary>
        private void HandleVersionCheckPcUi()
        {
            if (this.versionCheckView == null)
            {
                Debug.LogError("[VersionCheckCavnasController::HandleVersionCheckPcUi] View is null.");
                return;
            }

            // The branch follows the stored type, which the event handler has just set.
            switch (this.latestDisplayType)
            {
                // A blocking client version: the only button quits the app, see OnPcConfirmClick.
                case VersionCheckOverlayDisplayType.ClientVersion:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_Block"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_Block_VR"));
                        this.versionCheckView.SetLink(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Link1_VR"));
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_CloseButton"));
                        this.versionCheckView.SetCancelButton(false, "");
                        this.versionCheckView.SetDontShowAgain(false, "");
                    }
                    break;

                // Only this type shows the don't show again box.
                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_NonBlock"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_NonBlock_VR"));
                        this.versionCheckView.SetLink(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Link1_VR"));
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_OK"));
                        this.versionCheckView.SetCancelButton(false, "");
                        this.versionCheckView.SetDontShowAgain(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_NonBlock_CheckBox"));
                    }
                    break;

                case VersionCheckOverlayDisplayType.IconHint:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_NonBlock"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_NonBlock_VR"));
                        this.versionCheckView.SetLink(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Link1_VR"));
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_OK"));
                        this.versionCheckView.SetCancelButton(false, "");
                        this.versionCheckView.SetDontShowAgain(false, "");
                    }
                    break;

                // Any other type keeps the texts of the previous fill and logs a warning.
                default:
                    Debug.LogWarning("[VersionCheckCavnasController::HandleVersionCheckPcUi] Unexpect case.");
                    break;
            }
        }

        private void OnPcConfirmClick()
        {
            // ClientVersion quits the application; the other types leave it running.
            switch (this.latestDisplayType)
            {
                case VersionCheckOverlayDisplayType.ClientVersion:
                    Application.Quit();
                    break;

                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        if (this.IsToggleChecked)
                        {
                            // Reached only when the box is checked, so the first argument is
                            // always false; every call in this class passes true as the second.
                            PDSSettingsUtils.SaveAlwaysAskVersionCheck(!this.IsToggleChecked, true);
                        }
                    }
                    break;

                case VersionCheckOverlayDisplayType.IconHint:
                    break;
            }

            // Every type closes the overlay: the event, with target All, comes back through
            // OnNewLobbyVersionCheckEvent and hides the root.
            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(this.latestDisplayType,
                VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
        }

        /// <summary>
        /// Closes the overlay for any type without quitting or saving.
        /// </summary>
        public void OnPcCancelClick()
        {
            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(this.latestDisplayType,
                VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
        }

        /// <summary>
        /// Fills the view for Android: no link row, an update confirm button and a visible cancel
        /// button for every type, with the check box again only for ServerVersion.
        /// </summary>
        private void HandleVersionCheckAndroidUi()
        {
            if (this.versionCheckView == null)
            {
                Debug.LogError("[VersionCheckCavnasController::HandleVersionCheckAndroidUi] View is null.");
                return;
            }

            switch (this.latestDisplayType)
            {
                // The update button opens a download in OnAndroidConfirmClick, and the close
                // button quits the app in OnAndroidCancelClick.
                case VersionCheckOverlayDisplayType.ClientVersion:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_Block"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_Block_Android"));
                        this.versionCheckView.SetLink(false, "");
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_UpdateButton"));
                        this.versionCheckView.SetCancelButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_CloseButton"));
                        this.versionCheckView.SetDontShowAgain(false, "");
                    }
                    break;

                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_NonBlock"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_NonBlock_Android"));
                        this.versionCheckView.SetLink(false, "");
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_UpdateButton"));
                        this.versionCheckView.SetCancelButton(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_Cancel"));
                        this.versionCheckView.SetDontShowAgain(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_NonBlock_CheckBox"));
                    }
                    break;

                // Same texts as ServerVersion, but without the check box.
                case VersionCheckOverlayDisplayType.IconHint:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_NonBlock"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_NonBlock_Android"));
                        this.versionCheckView.SetLink(false, "");
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_UpdateButton"));
                        this.versionCheckView.SetCancelButton(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_Cancel"));
                        this.versionCheckView.SetDontShowAgain(false, "");
                    }
                    break;

                default:
                    Debug.LogWarning("[VersionCheckCavnasController::HandleVersionCheckAndroidUi] Unexpect case.");
                    break;
            }
        }

        /// <summary>
        /// Opens the store or APK download for each known type and leaves the overlay open; only an
        /// unknown type publishes Close.
        /// </summary>
        private void OnAndroidConfirmClick()
        {
            switch (this.latestDisplayType)
            {
                case VersionCheckOverlayDisplayType.ClientVersion:
                    {
                        // The Google Play link is chosen when NoneVRPlayerUtils reports a store
                        // install; otherwise the direct APK link is used.
                        Application.OpenURL(
                            NoneVRPlayerUtils.IsInstallFromGoogleStore() ? UrlUtils.VersionCheckDownloadGoogleStoreLink : UrlUtils.VersionCheckDownloadApkLink);
                    }
                    break;

                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        Application.OpenURL(
                            NoneVRPlayerUtils.IsInstallFromGoogleStore() ? UrlUtils.VersionCheckDownloadGoogleStoreLink : UrlUtils.VersionCheckDownloadApkLink);

                        // The link opens before the setting is saved; neither step closes the
                        // overlay.
                        if (this.IsToggleChecked)
                        {
                            PDSSettingsUtils.SaveAlwaysAskVersionCheck(!this.IsToggleChecked, true);
                        }
                    }
                    break;

                case VersionCheckOverlayDisplayType.IconHint:
                    {
                        Application.OpenURL(
                            NoneVRPlayerUtils.IsInstallFromGoogleStore() ? UrlUtils.VersionCheckDownloadGoogleStoreLink : UrlUtils.VersionCheckDownloadApkLink);
                    }
                    break;

                // Only an unknown display type closes the overlay here; the known types keep it
                // shown.
                default:
                    {
                        EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(this.latestDisplayType,
                            VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
                    }
                    break;
            }
        }

        /// <summary>
        /// Quits for a blocking client version and saves the don't-ask setting for a checked
        /// ServerVersion. The overlay is closed in every case.
        /// </summary>
        public void OnAndroidCancelClick()
        {
            switch (this.latestDisplayType)
            {
                case VersionCheckOverlayDisplayType.ClientVersion:
                    Application.Quit();
                    break;

                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        if (this.IsToggleChecked)
                        {
                            PDSSettingsUtils.SaveAlwaysAskVersionCheck(!this.IsToggleChecked, true);
                        }
                    }
                    break;

                case VersionCheckOverlayDisplayType.IconHint:
                    break;
            }

            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(this.latestDisplayType,
                VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
        }

        /// <summary>
        /// Fills the view for iOS with the same rows, buttons and check box as the Android layout.
        /// </summary>
        private void HandleVersionCheckIosUi()
        {
            if (this.versionCheckView == null)
            {
                Debug.LogError("[VersionCheckCavnasController::HandleVersionCheckIosUi] View is null.");
                return;
            }

            switch (this.latestDisplayType)
            {
                case VersionCheckOverlayDisplayType.ClientVersion:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_Block"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_Block_IOS"));
                        this.versionCheckView.SetLink(false, "");
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_UpdateButton"));
                        this.versionCheckView.SetCancelButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_CloseButton"));
                        this.versionCheckView.SetDontShowAgain(false, "");
                    }
                    break;

                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_NonBlock"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_NonBlock_IOS"));
                        this.versionCheckView.SetLink(false, "");
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_UpdateButton"));
                        this.versionCheckView.SetCancelButton(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_Cancel"));
                        this.versionCheckView.SetDontShowAgain(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_NonBlock_CheckBox"));
                    }
                    break;

                case VersionCheckOverlayDisplayType.IconHint:
                    {
                        this.versionCheckView.SetTitle(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_VersionCheck_Title_NonBlock"));
                        this.versionCheckView.SetInfo(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_Content_NonBlock_Android"));
                        this.versionCheckView.SetLink(false, "");
                        this.versionCheckView.SetConfirmButton(true, LanguageManager.Instance.GetTextValue("STRING_Viewer_VersionCheck_UpdateButton"));
                        this.versionCheckView.SetCancelButton(true, LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Btn_Cancel"));
                        this.versionCheckView.SetDontShowAgain(false, "");
                    }
                    break;

                default:
                    Debug.LogWarning("[VersionCheckCavnasController::HandleVersionCheckIosUi] Unexpect case.");
                    break;
            }
        }

        /// <summary>
        /// Every known type opens the iOS download link and leaves the overlay open. ServerVersion
        /// also saves the setting when checked, and an unknown type only closes the overlay.
        /// </summary>
        private void OnIosConfirmClick()
        {
            switch (this.latestDisplayType)
            {
                case VersionCheckOverlayDisplayType.ClientVersion:
                    {
                        Application.OpenURL(UrlUtils.VersionCheckDownloadIOSLink);
                    }
                    break;

                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        Application.OpenURL(UrlUtils.VersionCheckDownloadIOSLink);

                        if (this.IsToggleChecked)
                        {
                            PDSSettingsUtils.SaveAlwaysAskVersionCheck(!this.IsToggleChecked, true);
                        }
                    }
                    break;

                case VersionCheckOverlayDisplayType.IconHint:
                    {
                        Application.OpenURL(UrlUtils.VersionCheckDownloadIOSLink);
                    }
                    break;

                default:
                    {
                        EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(this.latestDisplayType,
                            VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
                    }
                    break;
            }
        }

        /// <summary>
        /// Same as the Android cancel: quit for ClientVersion, save for a checked ServerVersion,
        /// then close.
        /// </summary>
        public void OnIosCancelClick()
        {
            switch (this.latestDisplayType)
            {
                case VersionCheckOverlayDisplayType.ClientVersion:
                    Application.Quit();
                    break;

                case VersionCheckOverlayDisplayType.ServerVersion:
                    {
                        if (this.IsToggleChecked)
                        {
                            PDSSettingsUtils.SaveAlwaysAskVersionCheck(!this.IsToggleChecked, true);
                        }
                    }
                    break;

                case VersionCheckOverlayDisplayType.IconHint:
                    break;
            }

            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(this.latestDisplayType,
                VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
        }

        /// <summary>
        /// Reapplies the reference resolution whenever the 2D menu's orientation changes.
        /// </summary>
        private void OnViewerModeUiOrientationChangeEvent(ViewerModeUiOrientationChangeEvent theEvent)
        {
            this.UpdateCanvasScaleMatch();
        }

        private void UpdateCanvasScaleMatch()
        {
            if (this.uiCanvasScaler == null)
            {
                return;
            }

            // Only the portrait instance adapts its scaler.
            if (this.isPortrait == false)
            {
                return;
            }

            // Only a phone in Expand mode is adjusted; other platforms and match modes keep the
            // resolution set on the scaler.
            if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.MobilePhone &&
                this.uiCanvasScaler.screenMatchMode == CanvasScaler.ScreenMatchMode.Expand)
            {
                // The axes swap with orientation: 640 by 360 for Landspace, 360 by 640 for any
                // other orientation.
                this.uiCanvasScaler.referenceResolution = VRMeeting2DMenuManager.UiOrientation == ViewerModeUiOrientation.Landspace ?
                    new Vector2(640f, 360f) : new Vector2(360f, 640f);
            }
        }

        /// <summary>
        /// For example, with isPortrait false on MobilePhone this returns false and the event is
        /// ignored; with isPortrait true any platform but PC passes.
        /// </summary>
        private bool IsTargetPlatform()
        {
            if (this.isPortrait)
            {
                if (VRMeeting2DMenuManager.UiPlatform != ViewerModeUiPlatform.PC)
                {
                    return true;
                }
            }
            else
            {
                if (VRMeeting2DMenuManager.UiPlatform == ViewerModeUiPlatform.PC)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
