/*
 * Drives the help and feedback page of the settings menu. It turns button presses into web pages,
 * legal-info panels, a log upload menu, tutorial flag changes and a full settings reset. The menu
 * framework supplies the view through SetMenuView and the model through CreateMenuModel. OnEnable
 * reads the model to set the view's toggles, so both must exist before the object is enabled. All
 * web pages share one dialog that is created on first use and only deactivated on close, and every
 * opening shows a backdrop that a close callback hides again. Tutorial state is read and written
 * per context: personal room, shared room, or outside any room.
 */
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using VRMeeting;
using VRMeeting.Events.Settings;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Holds no settings itself: every toggle goes to the model first and the resulting value is
    /// then mirrored into the view.
    /// </summary>
    public class PDSHelpSettingsMenuController : MenuController
    {
        private PDSHelpSettingsMenuView helpSettingsMenuView;
        private PDSHelpSettingsMenuModel helpSettingsMenuModel;
        /// <summary>
        /// Created on the first OpenWebBrowser call and reused after that; its
        /// CloseCompleteCallback is subscribed only once, at creation, so it never fires
        /// OnWebViewClosed twice.
        /// </summary>
        private VRMeetingWebViewDialogController webViewDialogController;
        private ThirdPartyLegalInfoMenuController thirdPartyLegalInfoMenuController;
        /// <summary>
        /// Instantiated from the shared menu prefab on the first send-log press and kept for later
        /// presses.
        /// </summary>
        private UploadLogMenuController uploadLogMenuController;

        /// <summary>
        /// Used only to create the web view dialog the first time a page is opened.
        /// </summary>
        [SerializeField]
        private GameObject webBrowsePrefab;

        /// <summary>
        /// Zoom for the service agreement page; the FAQ, user guide and license pages pass 1
        /// instead.
        /// </summary>
        private float termsOfUseWebViewZoomValue = 1.5f;
        /// <summary>
        /// Zoom for the contact page, which is also the only page opened with the keyboard button
        /// shown.
        /// </summary>
        private float contactWebViewZoomValue = 1.5f;

        protected override void Awake()
        {
            base.Awake();
        }

        protected void OnDestroy()
        {
        }

        public override void Open(System.Action openCompleteCallback = null)
        {
            base.Open(openCompleteCallback);
        }

        public override void Close(System.Action closeCompleteCallback = null)
        {
            base.Close(closeCompleteCallback);
        }

        protected override void SetMenuView(MenuView view)
        {
            // Uses an as-cast, so the field is null if the framework hands over a view of another
            // type.
            helpSettingsMenuView = view as PDSHelpSettingsMenuView;
        }

        protected override void CreateMenuModel()
        {
            helpSettingsMenuModel = new PDSHelpSettingsMenuModel();
        }

        protected virtual void OnEnable()
        {
            // Keyed by this object's name; OnDisable sends the matching leave event under the same
            // name.
            EventBus.TriggerEvent<MenuFocusEvent>(new MenuFocusEvent(gameObject.name));

            helpSettingsMenuView.ChangeLanguage();
            helpSettingsMenuView.ToggleControllerHint(helpSettingsMenuModel.ControllerHint);
            // The toggle receives the inverse of the passed flag, so it gets true while the
            // tutorial is still pending in the current context.
            helpSettingsMenuView.ToggleGuidedTutorial(!GetSurvivalGuideTutorialPassedByCase());

            // Records a page visit each time the menu is enabled, not only on first open.
            EventBus.TriggerEvent<TelemetryFunnelPageEvent>(new TelemetryFunnelPageEvent(VRMeetingTelemetryDefinition.Funnel.VR_Page_Menu_Settings_Help_Feedback));
        }

        protected virtual void OnDisable()
        {
            EventBus.TriggerEvent<MenuLeaveFocusEvent>(new MenuLeaveFocusEvent(gameObject.name));
        }

        /// <summary>
        /// Waits for the end of the frame so sizes are settled. It then forces every child
        /// LayoutGroup, including inactive ones, to rebuild, and finally this object's own
        /// LayoutGroup.
        /// </summary>
        private IEnumerator RefreshUI()
        {
            yield return new WaitForEndOfFrame();

            LayoutGroup[] childLayoutGroups = transform.GetComponentsInChildren<LayoutGroup>(true);
            if (childLayoutGroups != null)
            {
                foreach(var layoutGroup in childLayoutGroups)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());
                }
            }

            LayoutGroup layout = transform.GetComponent<LayoutGroup>();
            if (layout != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(layout.GetComponent<RectTransform>());
            }
        }

        /// <summary>
        /// Bound to the dialog's close callback at creation. It hides the backdrop shown by
        /// OpenWebBrowser and deactivates the dialog so the next open can reuse it.
        /// </summary>
        private void OnWebViewClosed()
        {
            BackdropUiManager.instance.HideBackdropUi();
            webViewDialogController.gameObject.SetActive(false);
        }

        public void OnFaqPressed()
        {
            OpenWebBrowser(helpSettingsMenuModel.GetFaqUrl(), 1f);
        }

        public void OnUserGuidePressed()
        {
            OpenWebBrowser(helpSettingsMenuModel.GetUserGuideUrl(), 1f);
        }

        public void OnControllerHintPressed()
        {
            helpSettingsMenuModel.ControllerHint = !helpSettingsMenuModel.ControllerHint;
            helpSettingsMenuView.ToggleControllerHint(helpSettingsMenuModel.ControllerHint);
        }

        /// <summary>
        /// Inverts the flag for the current context, then reads it back so the view shows what was
        /// actually stored. Example outside a room: shared true and personal false reads as false,
        /// so the set writes true to both, and the reread gives true.
        /// </summary>
        public void OnGuidedTutorialPressed()
        {
            SetSurvivalGuideTutorialPassedByCase(!GetSurvivalGuideTutorialPassedByCase());
            helpSettingsMenuView.ToggleGuidedTutorial(!GetSurvivalGuideTutorialPassedByCase());
        }

        public void OnEnableFirstTimeTutorialCardPressed()
        {
            PDSSettingsUtils.ResetFirstTimeTutorialCard(true);
        }

        /// <summary>
        /// Creates the upload-log menu once, sets it to 0.55 scale, moves it in front of the player
        /// facing the headset, and records that spot for camera-rig tracking.
        /// </summary>
        public void OnSendLogPressed()
        {
            if (uploadLogMenuController == null)
            {
                GameObject uploadLogMenu = GameObject.Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.uploadLogMenuPrefab);
                if (uploadLogMenu != null)
                {
                    uploadLogMenuController = uploadLogMenu.GetComponent<UploadLogMenuController>();
                }
            }

            if (uploadLogMenuController != null)
            {
                uploadLogMenuController.gameObject.transform.localScale = new Vector3(0.55f, 0.55f, 0.55f);
                MenuUtil.MoveInFrontOfPlayer(uploadLogMenuController.gameObject.transform, 0.9f);
                MenuUtil.FaceHmd(uploadLogMenuController.transform, Vector3.up);
                // Reads the position set just above, so it must stay after the placement calls.
                uploadLogMenuController.SetTrackCameraRigWorldPosition(uploadLogMenuController.gameObject.transform.position);
            }

            // Sent whether or not the upload menu could be created.
            EventBus.TriggerEvent<PDSForceCloseSettingsMenuEvent>(new PDSForceCloseSettingsMenuEvent(false));
        }

        public void OnQuestionnairePressed()
        {
        }

        public void OnThirdPartyPressed()
        {
           OpenWebBrowser(helpSettingsMenuModel.GetThirdPartyLicenseUrl(), 1f);
        }

        /// <summary>
        /// Places the privacy panel at the headset position plus the same 1.6 front offset the web
        /// view uses, at full scale. It registers OnPrivacyPolicyClosed so the backdrop shown below
        /// is hidden when the panel closes.
        /// </summary>
        public void OnPrivacyPolicyPressed()
        {
            EventBus.TriggerEvent<MenuItemSelectEvent>(new MenuItemSelectEvent());
            Vector3 playerFrontRelativePosition = MenuUtil.GetPlayerFrontRelativePosition(1.6f);
            Vector3 currentHMDPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            VRMeetingLegalInfoManager.instance.OpenLegalInfo(VRMeetingLegalInfoManager.LegalInfoType.Privacy_Policy,
                                                            currentHMDPos + playerFrontRelativePosition,
                                                            gameObject.transform.rotation,
                                                            new Vector3(1f, 1f, 1f),
                                                            OnPrivacyPolicyClosed);
            BackdropUiManager.instance.ShowBackdropUi(3079);
        }

        public void OnPrivacyPolicyClosed()
        {
            BackdropUiManager.instance.HideBackdropUi();
        }

        /// <summary>
        /// Unlike the privacy policy, the EULA opens at this menu's own position and rotation at
        /// half scale, with no close callback and no backdrop.
        /// </summary>
        public void OnEulaPressed()
        {
            EventBus.TriggerEvent<MenuItemSelectEvent>(new MenuItemSelectEvent());
           
            VRMeetingLegalInfoManager.instance.OpenLegalInfo(VRMeetingLegalInfoManager.LegalInfoType.EULA, 
                                                            gameObject.transform.position,
                                                            gameObject.transform.rotation,
                                                            new Vector3(0.5f, 0.5f, 0.5f),
                                                            null);
        }

        public void OnServiceAgreementPressed()
        {
            // Matches the language code exactly. Any code other than zh-TW or zh-CN, such as
            // zh-HK, falls through to the default URL.
            if (PDSSettingsUtils.GetLanguage() == "zh-TW")
            {
                OpenWebBrowser(helpSettingsMenuModel.GetServiceAgreementUrlZH(), termsOfUseWebViewZoomValue);
            }
            else if (PDSSettingsUtils.GetLanguage() == "zh-CN")
            {
                OpenWebBrowser(helpSettingsMenuModel.GetServiceAgreementUrlZHCN(), termsOfUseWebViewZoomValue);
            }
            else
            {
                OpenWebBrowser(helpSettingsMenuModel.GetServiceAgreementUrl(), termsOfUseWebViewZoomValue);
            }
        }

        /// <summary>
        /// Resets stored settings, then reapplies visual quality and environment sound before
        /// asking for an app restart. The reapply lines read values written by Reset, so they must
        /// come after it.
        /// </summary>
        public void OnResetPressed()
        {
            // Same true argument as ResetFirstTimeTutorialCard above; both go to PDSSettingsUtils.
            PDSSettingsUtils.Reset(true);
            QualityUtils.SetVisualQuality(PDSSettingsUtils.GetVisualQuality());
            VRMeetingAudioMixerManager.instance.SetEnvironmentSoundVolumeAndSavePlayerPrefs(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.environmentSoundVolume);
            VRMeetingAudioMixerManager.instance.SetEnvironmentSoundMuteAndSavePlayerPrefs(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.environmentSoundMute);
            EventBus.TriggerEvent<RestartAppEvent>(new RestartAppEvent(CommonComponent.LogReason.Reset, true));
        }

        /// <summary>
        /// Reuses the existing dialog if there is one, otherwise instantiates it from the prefab.
        /// Either way it sets a 1180 by 1040 size, the URL, the zoom and the keyboard button, then
        /// activates the dialog and places it.
        /// </summary>
        private void OpenWebBrowser(string url, float zoomValue = 1f, bool isShowKeyboardBtn = false)
        {
            if (webViewDialogController != null)
            {
                webViewDialogController.SetIsShowKeyboardBtn(isShowKeyboardBtn);
                webViewDialogController.SetUrl(url);
                webViewDialogController.SetWebViewSize(new UnityEngine.Vector2Int(1180, 1040));
                webViewDialogController.ZoomTo(zoomValue);
                webViewDialogController.gameObject.SetActive(true);
            }
            else if (webBrowsePrefab != null)
            {
                webViewDialogController = Instantiate(webBrowsePrefab).GetComponent<VRMeetingWebViewDialogController>();
                webViewDialogController.CloseCompleteCallback += OnWebViewClosed;
                webViewDialogController.SetWebViewSize(new UnityEngine.Vector2Int(1180, 1040));
                webViewDialogController.SetIsShowKeyboardBtn(isShowKeyboardBtn);
                webViewDialogController.SetUrl(url);
                webViewDialogController.ZoomTo(zoomValue);
                // If the new instance starts active, turning it off and on runs its OnDisable and
                // OnEnable again, now with the settings above in place.
                webViewDialogController.gameObject.SetActive(false);
                webViewDialogController.gameObject.SetActive(true);
            }

            // Puts the dialog at the headset position plus the 1.6 front offset and turns it
            // toward the headset.
            Vector3 playerFrontRelativePosition = MenuUtil.GetPlayerFrontRelativePosition(1.6f);
            Vector3 currentHMDPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            webViewDialogController.transform.position = currentHMDPos + playerFrontRelativePosition;
            MenuUtil.FaceHmd(webViewDialogController.transform, Vector3.up);

            // Keeps the dialog at least 1.1 above the camera rig root. Example: with the rig at
            // y=0, a dialog at y=0.9 is lifted to y=1.1, while one at y=1.5 stays put.
            if (VRSystem.instance != null && VRSystem.instance.CameraRigRoot != null &&
                webViewDialogController.transform.position.y - VRSystem.instance.CameraRigRoot.transform.position.y <= 1.1f)
            {
                webViewDialogController.transform.position = new Vector3(webViewDialogController.transform.position.x,
                    VRSystem.instance.CameraRigRoot.transform.position.y + 1.1f, webViewDialogController.transform.position.z);
            }
            BackdropUiManager.instance.ShowBackdropUi(3079);
        }

        /// <summary>
        /// True only when session data holds a current meeting room with a non-empty room id; a
        /// null anywhere in that chain counts as not in a room.
        /// </summary>
        private bool IsInRoom()
        {
            if (VRMeetingDataManager.instance != null &&
                VRMeetingDataManager.instance.SessionData != null &&
                VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData != null &&
                !string.IsNullOrEmpty(VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// In a room, reads the flag for that room's kind, personal or shared. Outside a room the
        /// tutorial counts as passed only when both flags are true, so shared true with personal
        /// false gives false.
        /// </summary>
        private bool GetSurvivalGuideTutorialPassedByCase()
        {
            bool survivalGuideTutorialPassed = false;
            if (IsInRoom())
            {
                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    survivalGuideTutorialPassed = helpSettingsMenuModel.SurvivalGuideTutorialForPersonalSpacePassed;
                }
                else
                {
                    survivalGuideTutorialPassed = helpSettingsMenuModel.SurvivalGuideTutorialPassed;
                }
            }
            else
            {
                survivalGuideTutorialPassed = helpSettingsMenuModel.SurvivalGuideTutorialPassed
                    && helpSettingsMenuModel.SurvivalGuideTutorialForPersonalSpacePassed;
            }
            UnityEngine.Debug.Log("[PDSHelpSettingsMenuController][GetSurvivalGuideTutorialPassedByCase] " + survivalGuideTutorialPassed);
            return survivalGuideTutorialPassed;
        }

        /// <summary>
        /// Mirrors the getter. Outside a room it writes both flags, so the getter's AND returns the
        /// value just set. In a room it writes only the flag for the current room's kind.
        /// </summary>
        private void SetSurvivalGuideTutorialPassedByCase(bool passed)
        {
            if (!IsInRoom())
            {
                helpSettingsMenuModel.SurvivalGuideTutorialForPersonalSpacePassed = passed;
                helpSettingsMenuModel.SurvivalGuideTutorialPassed = passed;
            }
            else
            {
                if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonal)
                {
                    helpSettingsMenuModel.SurvivalGuideTutorialForPersonalSpacePassed = passed;
                }
                else
                {
                    helpSettingsMenuModel.SurvivalGuideTutorialPassed = passed;
                }
            }
        }

        public void OnContactUsPressed()
        {
            // Same exact-code choice as the service agreement, with an extra ja-JP case; any other
            // code gets the English page.
            if (PDSSettingsUtils.GetLanguage() == "zh-TW")
            {
                OpenWebBrowser(helpSettingsMenuModel.GetContactUsUrlCHT(), contactWebViewZoomValue, true);
            }
            else if (PDSSettingsUtils.GetLanguage() == "zh-CN")
            {
                OpenWebBrowser(helpSettingsMenuModel.GetContactUsUrlCHS(), contactWebViewZoomValue, true);
            }
            else if (PDSSettingsUtils.GetLanguage() == "ja-JP")
            {
                OpenWebBrowser(helpSettingsMenuModel.GetContactUsUrlJP(), contactWebViewZoomValue, true);
            }
            else
            {
                OpenWebBrowser(helpSettingsMenuModel.GetContactUsUrlEN(), contactWebViewZoomValue, true);
            }
        }
    }
}
