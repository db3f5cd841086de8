/*
 * Drives a VR settings menu that switches among five sub-panels (privacy, general, language, audio
 * and help) and keeps the tab it last selected shown as pressed. When it is enabled, it shows a
 * backdrop, subscribes to the settings, sync-menu, restart and force-close events, places itself
 * in front of the head, deselects the tools on both hands and raises the controller materials to a
 * high render queue. Disabling it reverses all of this. Restart requests build up as bit flags,
 * and on a normal close a set flag, or a restart prompt already shown on an earlier close, opens a
 * dialog that offers to quit the app. The version warning button spawns a version-check dialog
 * whose text is localized, with fallbacks.
 */
using CommonComponent;
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
//using CommonComponent.UI;
//using VRMeeting.Audio;
using VRMeeting.Dialog;
using VRMeeting.Events;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PDS.UI.Panel;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Events.Settings;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.UI;
//using VRMeeting.Embodiment;
//using VRMeeting.Lobby;
//using VRMeeting.Logger.Json.SendRequest;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.SyncMenu.Tool;
using VRMeeting.Telemetry;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Global settings mune controller(PDS)
    /// </summary>
    public class PDSGlobalSettingsMenuController : MenuController
    {
        /// <summary>
        /// Set by SetMenuView and used in OnEnable and OnLanguageChanged without a null check, so
        /// it must hold a PDSGlobalSettingsMenuView before the object is enabled.
        /// </summary>
        PDSGlobalSettingsMenuView globalSettingsMenuView;
        PDSGlobalSettingsMenuModel globalSettingsMenuModel;

        /// <summary>
        /// Sub-panel controllers. Each tab handler activates exactly one of these GameObjects and
        /// deactivates the other four, and none of them is null-checked there.
        /// </summary>
        [SerializeField]
        private PDSPrivacySettingsMenuController privacySettingsMenuController;
        [SerializeField]
        private PDSGeneralSettingsMenuController generalSettingsMenuController;
        [SerializeField]
        private PDSLanguageSettingsMenuController languageSettingsMenuController;
        [SerializeField]
        private PDSAudioSettingsMenuController audioSettingsMenuController;
        [SerializeField]
        private PDSHelpSettingsMenuController helpSettingsMenuController;
        /// <summary>
        /// Tab buttons. Awake makes their text colour follow button state, and the tab handlers
        /// move the pressed state among them.
        /// </summary>
        [SerializeField]
        private InteractButton privacySettingsButton;
        [SerializeField]
        private InteractButton generalSettingsButton;
        [SerializeField]
        private InteractButton languageSettingsButton;
        [SerializeField]
        private InteractButton audioSettingsButton;
        [SerializeField]
        private InteractButton helpSettingsButton;

        /// <summary>
        /// The button currently forced to pressed. It starts as privacySettingsButton and must be
        /// non-null before any tab handler runs, because each handler unpresses it first.
        /// </summary>
        private InteractButton currentButton;
        /// <summary>
        /// Bit mask of the requesters that want a restart. Example: restart requests from
        /// requesters 1 and 4 give 5, and a later cancel from 1 leaves 4, which is still above
        /// zero, so closing still prompts.
        /// </summary>
        private int restartAppRequester;
        /// <summary>
        /// Stored by SetLaunchSettingsMenuMethod, which also passes the value on to the privacy
        /// sub-controller.
        /// </summary>
        private LaunchSettingsMenuMethod launchSettingsMenuMethod;

        // Controller color or shader settings.
        private Dictionary<Renderer, int> originControllerRenderQueues = new Dictionary<Renderer, int>();

        // Render queue for controller and tool to be closed to player's head.
        private const int ForegroundRenderQueue = 3100;

        /// <summary>
        /// Static, so it is shared by all instances. Once any close has shown the restart dialog,
        /// every later close through OnSettingsMenuClosed shows it again, even if the mask has
        /// dropped back to zero.
        /// </summary>
        private static bool waitForRestartApp = false;

        #region unity callback
        protected override void Awake()
        {
            base.Awake();
            // Initial button state & force enable text color follow button state
            if (privacySettingsButton != null)
            {
                privacySettingsButton.ForceTextColorFollowBtnState(true);
            }
            if (generalSettingsButton != null)
            {
                generalSettingsButton.ForceTextColorFollowBtnState(true);
            }
            if (languageSettingsButton != null)
            {
                languageSettingsButton.ForceTextColorFollowBtnState(true);
            }
            if (audioSettingsButton != null)
            {
                audioSettingsButton.ForceTextColorFollowBtnState(true);
            }
            if (helpSettingsButton != null)
            {
                helpSettingsButton.ForceTextColorFollowBtnState(true);
            }

            // Default select privacy setting.
            currentButton = privacySettingsButton;
            // Only the privacy button is forced to pressed here. The sub-panel GameObjects are not
            // touched, so they keep whatever active state they already have.
            if (privacySettingsButton != null)
            {
                privacySettingsButton.ForceBtnStateToPressed(true);
            }
        }

        protected void OnDestroy()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public override void Open(Action openCompleteCallback = null)
        {
            base.Open(openCompleteCallback);
        }

        public override void Close(Action closeCompleteCallback = null)
        {
            base.Close(closeCompleteCallback);
        }

        /// <summary>
        /// Uses "as", so a view of any other type leaves globalSettingsMenuView null instead of
        /// throwing.
        /// </summary>
        protected override void SetMenuView(MenuView view)
        {
            globalSettingsMenuView = view as PDSGlobalSettingsMenuView;
        }

        protected override void CreateMenuModel()
        {
            globalSettingsMenuModel = new PDSGlobalSettingsMenuModel();
        }

        protected virtual void OnEnable()
        {
            // HideBackdropUi in OnDisable undoes this call.
            BackdropUiManager.instance.ShowBackdropUi(3079);
            // These four subscriptions pair one-to-one with the unsubscriptions in OnDisable, so a
            // handler added here must also be removed there.
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageChanged);
            EventBus.StartListeningEvent<PDSSyncMenuIsOpenedEvent>(OnSyncMenuOpened);
            EventBus.StartListeningEvent<RestartAppEvent>(OnRestartAppRequest);
            EventBus.StartListeningEvent<PDSForceCloseSettingsMenuEvent>(OnPDSForceCloseSettingsMenu);

            
            // Announces focus under this GameObject's name, and OnDisable sends the matching
            // leave-focus events under the same name.
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
            EventBus.TriggerEvent(new OverlayMenuFocusEvent(gameObject.name));

            globalSettingsMenuView.ChangeLanguage();
            globalSettingsMenuView.SetVersion(Version.GetFullVersion());
            // The version warning button is shown only while the server version is not valid.
            if (VRMeetingVersionControlManager.instance.IsServerVersionValid)
            {
                globalSettingsMenuView.DisplayVersionWarningButton(false);
            }
            else
            {
                globalSettingsMenuView.DisplayVersionWarningButton(true);
            }
            // The spawn point is the head position plus the offset returned for 1f. Following is
            // then enabled from that point.
            Vector3 playerFrontRelativePos = MenuUtil.GetPlayerFrontRelativePosition(1f);
            Vector3 spawnWorldPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position + playerFrontRelativePos;
            AlwaysFollowUser(true, spawnWorldPos);
            CloseTool();

            // Runs after positioning so that the controllers draw over the menu while it is open.
            // The original queues are saved before they are overwritten.
            StoreAndUpdateControllerRenderQueue();
        }

        protected virtual void OnDisable()
        {
            // Restores the queues before the backdrop is hidden and the events are released,
            // mirroring OnEnable in reverse.
            RestoreControllerRenderQueue();
            BackdropUiManager.instance.HideBackdropUi();
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageChanged);
            EventBus.StopListeningEvent<PDSSyncMenuIsOpenedEvent>(OnSyncMenuOpened);
            EventBus.StopListeningEvent<RestartAppEvent>(OnRestartAppRequest);
            EventBus.StopListeningEvent<PDSForceCloseSettingsMenuEvent>(OnPDSForceCloseSettingsMenu);

           
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
            EventBus.TriggerEvent(new OverlayMenuLeaveFocusEvent(gameObject.name));

        }


        #endregion

        #region method
        /// <summary>
        /// Each hand is handled on its own: a hand without a selected tool controller is skipped,
        /// and the other hand's controller gets SelectOnTool with an empty InputInfo.
        /// </summary>
        private void CloseTool()
        {
            // Destroy all tools on hand.
            if (PDSIToolButtonMenuController.leftSelectedToolMenuController != null)
            {
                PDSIToolButtonMenuController.leftSelectedToolMenuController.SelectOnTool(Hand.LEFT, new InputInfo());
            }
            if (PDSIToolButtonMenuController.rightSelectedToolMenuController != null)
            {
                PDSIToolButtonMenuController.rightSelectedToolMenuController.SelectOnTool(Hand.RIGHT, new InputInfo());
            }
        }

        /// <summary>
        /// Only a Language change re-applies the view text and the version string. Any other
        /// setting id is ignored.
        /// </summary>
        private void OnLanguageChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                globalSettingsMenuView.ChangeLanguage();
                globalSettingsMenuView.SetVersion(Version.GetFullVersion());
            }
        }

        /// <summary>
        /// Opening the sync menu closes this menu by the same path as the close button, so a
        /// pending restart still prompts.
        /// </summary>
        private void OnSyncMenuOpened(PDSSyncMenuIsOpenedEvent theEvent)
        {
            OnCloseButtonPressed();
        }

        /// <summary>
        /// Does nothing at all, including no facing, if this object has no CameraRigTracker.
        /// Otherwise isFollow turns tracking on or off, the position is set in either case, and the
        /// menu is then turned to face the HMD.
        /// </summary>
        public void AlwaysFollowUser(bool isFollow, Vector3 worldPos)
        {
            CameraRigTracker cameraRigTracker = GetComponent<CameraRigTracker>();
            if (cameraRigTracker != null)
            {
                cameraRigTracker.enabled = isFollow;
                cameraRigTracker.SetWorldPosition(worldPos);

                MenuUtil.FaceHmd(transform, Vector3.up);
            }
        }

        #region Button Function
        /// <summary>
        /// Each tab handler shows its own sub-panel, hides the other four, unpresses currentButton
        /// and then presses its own button.
        /// </summary>
        public void OnPrivacySettingPressed()
        {
            privacySettingsMenuController.gameObject.SetActive(true);
            generalSettingsMenuController.gameObject.SetActive(false);
            languageSettingsMenuController.gameObject.SetActive(false);
            audioSettingsMenuController.gameObject.SetActive(false);
            helpSettingsMenuController.gameObject.SetActive(false);

            // Unpress comes before press, so selecting the already-current tab still leaves it
            // pressed.
            currentButton.ForceBtnStateToPressed(false);
            privacySettingsButton.ForceBtnStateToPressed(true);
            currentButton = privacySettingsButton;
        }

        public void OnGeneralSettingPressed()
        {
            privacySettingsMenuController.gameObject.SetActive(false);
            generalSettingsMenuController.gameObject.SetActive(true);
            languageSettingsMenuController.gameObject.SetActive(false);
            audioSettingsMenuController.gameObject.SetActive(false);
            helpSettingsMenuController.gameObject.SetActive(false);

            currentButton.ForceBtnStateToPressed(false);
            generalSettingsButton.ForceBtnStateToPressed(true);
            currentButton = generalSettingsButton;
        }

        public void OnLanguageSettingPressed()
        {
            privacySettingsMenuController.gameObject.SetActive(false);
            generalSettingsMenuController.gameObject.SetActive(false);
            languageSettingsMenuController.gameObject.SetActive(true);
            audioSettingsMenuController.gameObject.SetActive(false);
            helpSettingsMenuController.gameObject.SetActive(false);

            currentButton.ForceBtnStateToPressed(false);
            languageSettingsButton.ForceBtnStateToPressed(true);
            currentButton = languageSettingsButton;
        }

        public void OnAudioSettingPressed()
        {
            privacySettingsMenuController.gameObject.SetActive(false);
            generalSettingsMenuController.gameObject.SetActive(false);
            languageSettingsMenuController.gameObject.SetActive(false);
            audioSettingsMenuController.gameObject.SetActive(true);
            helpSettingsMenuController.gameObject.SetActive(false);

            currentButton.ForceBtnStateToPressed(false);
            audioSettingsButton.ForceBtnStateToPressed(true);
            currentButton = audioSettingsButton;
        }

        public void OnHelpSettingPressed()
        {
            privacySettingsMenuController.gameObject.SetActive(false);
            generalSettingsMenuController.gameObject.SetActive(false);
            languageSettingsMenuController.gameObject.SetActive(false);
            audioSettingsMenuController.gameObject.SetActive(false);
            helpSettingsMenuController.gameObject.SetActive(true);

            currentButton.ForceBtnStateToPressed(false);
            helpSettingsButton.ForceBtnStateToPressed(true);
            currentButton = helpSettingsButton;
        }

        /// <summary>
        /// Switches to the privacy tab first so that its sub-controller is active before it is
        /// asked to jump to the safe zone section.
        /// </summary>
        public void GoToSafeZoneSection()
        {
            Debug.Log("[PDSGlobalSettingsMenuController][GoToSafeZoneSection] Go to safe zone section directly.");

            OnPrivacySettingPressed();
            privacySettingsMenuController.GoToSafeZoneSection();
        }

        /// <summary>
        /// Activates the general tab before asking its controller to scroll to the screenshot
        /// resolution section.
        /// </summary>
        public void GoToScreenshotResolutionSection()
        {
            Debug.Log("[PDSGlobalSettingsMenuController][GoToScreenshotResolutionSection] Go to screenshot resolution section directly.");

            OnGeneralSettingPressed();
            generalSettingsMenuController.GoToScreenshotResolutionSection();
        }

        /// <summary>
        /// OnSettingsMenuClosed runs as the completion callback of Close, not immediately.
        /// </summary>
        public void OnCloseButtonPressed()
        {
            Close(OnSettingsMenuClosed);
        }

        /// <summary>
        /// Confirming the restart dialog only calls Application.Quit.
        /// </summary>
        private void OnResetDialogConfirmed()
        {
            Application.Quit();
        }

        /// <summary>
        /// Choosing "later" shows an info dialog with no callbacks. waitForRestartApp stays true,
        /// so the next close asks again.
        /// </summary>
        private void OnResetDialogCanceled()
        {
            VRMeetingDialogManager.instance.OpenDialog(
                "ResetLaterSettingsDialog",
                VRMeetingDialogManager.DialogPriority.Info,
                VRMeetingDialogManager.DialogType.Confirm,
                "STRING_MessageMenu_Title_ApplySettings_LaterInfo",
                "STRING_MessageMenu_Message_ApplySettings_LaterInfo",
                null,
                null,
                true,
                false);
        }

        private void OnSettingsMenuClosed()
        {
            // Telemetry and the panel-close event are sent on every normal close, before the
            // restart check.
            EventBus.TriggerEvent(new TelemetryFunnelPageEvent(VRMeetingTelemetryDefinition.Funnel.VR_Page_Menu_Close));

            EventBus.TriggerEvent(new PDSCloseSettingsPanelEvent());

            // If any required restart app event ever received, restart the app after menu closed.
            if (restartAppRequester > 0 || waitForRestartApp)
            {
                // Setting the static flag keeps the prompt coming back on later closes until the
                // app quits.
                waitForRestartApp = true;

                VRMeetingDialogManager.instance.OpenDialog(
                    "ResetSettingsDialog",
                    VRMeetingDialogManager.DialogPriority.Info,
                    VRMeetingDialogManager.DialogType.ConfirmCancel,
                    "STRING_MessageMenu_Title_ApplySettings",
                    "STRING_MessageMenu_Message_ApplySettings",
                    "STRING_MessageMenu_Btn_Confirm",
                    "STRING_MessageMenu_Button_Later",
                    OnResetDialogConfirmed,
                    OnResetDialogCanceled,
                    true,
                    false);
            }
        }

        private void OnStartTeleporting(StartTeleportingEvent theEvent)
        {
            OnCloseButtonPressed();
        }

        /// <summary>
        /// Restart true ORs in the requester's bits, and false clears only those bits. Example: a
        /// mask of 6 with a cancel from requester 2 gives 6 &amp; ~2 = 4.
        /// </summary>
        private void OnRestartAppRequest(RestartAppEvent theEvent)
        {
            if (theEvent.restart)
            {
                restartAppRequester |= theEvent.requester;
            }
            else
            {
                restartAppRequester &= ~theEvent.requester;
            }
        }

        public void OnVersionWarningButtonPressed()
        {
            OpenVersionValidationMenu();
        }

        public void OnPDSForceCloseSettingsMenu(PDSForceCloseSettingsMenuEvent theEvent)
        {
            // Forwards the event's flag unchanged.
            ForceCloseSettingsMenu(theEvent.restartAppIfNeed);
        }

        /// <summary>
        /// With true this behaves like the close button. With false it closes without a callback
        /// and sends the telemetry and panel-close events right away, which skips the restart
        /// prompt.
        /// </summary>
        public void ForceCloseSettingsMenu(bool restartAppIfNeed)
        {
            if (restartAppIfNeed)
            {
                Close(OnSettingsMenuClosed);
            }
            else
            {
                Close();

                EventBus.TriggerEvent(new TelemetryFunnelPageEvent(VRMeetingTelemetryDefinition.Funnel.VR_Page_Menu_Close));

                EventBus.TriggerEvent(new PDSCloseSettingsPanelEvent());
            }
        }
        #endregion

        // Record where settings menu was launched and which submenu was opened
        public void SetLaunchSettingsMenuMethod(LaunchSettingsMenuMethod method)
        {
            launchSettingsMenuMethod = method;

            // The privacy sub-controller receives the method only when it is assigned.
            if (privacySettingsMenuController != null)
            {
                privacySettingsMenuController.SetLaunchSettingsMenuMethod(method);
            }
        }

        private void OpenVersionValidationMenu()
        {
            // The local starts as null every time, so each call instantiates a new dialog.
            NewLobbyVersionCheckDialogController warningMenuController = null;
            if (warningMenuController == null)
            {
                GameObject prefab = VRMeetingPrefabManager.instance.NewLobbyMenuPrefabsCategory.versionCheckBoard;
                
                Transform spawnTransform = globalSettingsMenuView.GetVersionCheckDialogSpawnPosition();
                Vector3 spawnPosition;
                Quaternion spawnRotation;
                // Without a spawn transform from the view, the dialog uses the offset for 0.9f
                // directly as its position, with a fixed 180-degree yaw.
                if (spawnTransform == null)
                {
                    spawnPosition = MenuUtil.GetPlayerFrontRelativePosition(0.9f);
                    spawnRotation = Quaternion.Euler(0, 180, 0);
                }
                else
                {
                    spawnPosition = spawnTransform.position;
                    spawnRotation = spawnTransform.rotation;
                }
                var warningMenu = GameObject.Instantiate(prefab, spawnPosition, spawnRotation) as GameObject;
                // The spawned dialog is scaled to twice unit size.
                warningMenu.transform.localScale = Vector3.one * 2f;
                warningMenuController = warningMenu.GetComponent<NewLobbyVersionCheckDialogController>() as NewLobbyVersionCheckDialogController;

                // Looks for a child named "Canvas" and sets its sorting order to 1. A missing
                // child or component only logs an error, and the dialog still opens.
                var warningBoard = warningMenu.transform.Find("Canvas");
                if (warningBoard != null)
                {
                    var canvas = warningBoard.GetComponent<Canvas>() as Canvas;
                    if (canvas != null)
                    {
                        canvas.sortingOrder = 1;
                    }
                    else
                    {
                        Debug.LogError("[PDSGlobalSettingsMenuController][OpenVersionValidationMenu] Canvas script of version check dialog not found.");
                    }
                }
                else
                {
                    Debug.LogError("[PDSGlobalSettingsMenuController][OpenVersionValidationMenu] Canvas object of version check dialog not found.");
                }
            }
            // When IsAIOHeadsetDevice is true, the link text is passed as null. Otherwise the
            // desktop-website link text is supplied.
            if (NewLobbyUtils.IsAIOHeadsetDevice())
            {
                warningMenuController.InitCommonDialog(
                    UpdateText("STRING_MessageMenu_VersionCheck_Title_NonBlock", "New update available"),
                    UpdateText("STRING_MessageMenu_VersionCheck_Content_NonBlock_VR", "VR Content"),
                    null,
                    UpdateText("STRING_MessageMenu_Btn_OK", "OK"),
                    null, null,
                    OnConfirmBtnClicked, null, null);
            }
            else
            {
                warningMenuController.InitCommonDialog(
                    UpdateText("STRING_MessageMenu_VersionCheck_Title_NonBlock", "New update available"),
                    UpdateText("STRING_MessageMenu_VersionCheck_Content_NonBlock_VR", "VR Content"),
                    UpdateText("STRING_Viewer_VersionCheck_Link1_VR", "Open Sync website on desktop"),
                    UpdateText("STRING_MessageMenu_Btn_OK", "OK"),
                    null, null,
                    OnConfirmBtnClicked, null, null);
            }
        }

        /// <summary>
        /// dontShowAgain is ignored. This always sends a close event for the server-version overlay
        /// to all targets.
        /// </summary>
        private void OnConfirmBtnClicked(bool dontShowAgain)
        {
            EventBus.TriggerEvent(new NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType.ServerVersion, VersionCheckOverlayDisplayMethod.Close, VersionCheckOverlayTarget.All));
        }

        /// <summary>
        /// Returns defaultText whenever the lookup yields null or an empty string. Example: an
        /// empty result for "STRING_MessageMenu_Btn_OK" gives "OK".
        /// </summary>
        private string UpdateText(string key, string defaultText)
        {
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            if (string.IsNullOrEmpty(text))
            {
                return defaultText;
            }
            return text;
        }

        /// <summary>
        /// Store the origin controller render queue and update to ForegroundRenderQueue for always render on top.
        /// </summary>
        private void StoreAndUpdateControllerRenderQueue()
        {
            // Clearing first means the map holds only the renderers found during this enable.
            originControllerRenderQueues.Clear();

            Renderer[] controllerRenderers;
            // Each controller is handled only if it is present, and inactive child renderers are
            // included because of the true argument.
            if (VRSystem.instance.LeftControllerManager.ControllerObj != null)
            {
                controllerRenderers = VRSystem.instance.LeftControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                // Originals are saved before the update, so the queue recorded is the one in use
                // before the menu opened.
                StoreOriginalRenderQueue(controllerRenderers, originControllerRenderQueues);
                UpdateRenderQueue(controllerRenderers, ForegroundRenderQueue);
            }
            if (VRSystem.instance.RightControllerManager.ControllerObj != null)
            {
                controllerRenderers = VRSystem.instance.RightControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                StoreOriginalRenderQueue(controllerRenderers, originControllerRenderQueues);
                UpdateRenderQueue(controllerRenderers, ForegroundRenderQueue);
            }
        }

        /// <summary>
        /// Walks the current controller children. Renderers that are not keys in the map are left
        /// as they are, and the map is kept until the next store clears it.
        /// </summary>
        private void RestoreControllerRenderQueue()
        {
            Renderer[] controllerRenderers;
            if (VRSystem.instance.LeftControllerManager.ControllerObj != null)
            {
                controllerRenderers = VRSystem.instance.LeftControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                RestoreRenderQueue(controllerRenderers, originControllerRenderQueues);
            }
            if (VRSystem.instance.RightControllerManager.ControllerObj != null)
            {
                controllerRenderers = VRSystem.instance.RightControllerManager.ControllerObj.GetComponentsInChildren<Renderer>(true);
                RestoreRenderQueue(controllerRenderers, originControllerRenderQueues);
            }
        }

        /// <summary>
        /// Writes to sharedMaterial, so the new queue applies to every renderer that uses that
        /// material, not only the controllers.
        /// </summary>
        private void UpdateRenderQueue(Renderer[] renderers, int targetRenderQueue)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].sharedMaterial != null)
                {
                    renderers[i].sharedMaterial.renderQueue = targetRenderQueue;
                }
            }
        }

        /// <summary>
        /// Records a renderer only if no stored renderer already has the same shared material.
        /// Example: the left and right controllers share material M at queue 3000. The left
        /// renderer stores 3000 and M becomes 3100; the right one is skipped, so 3100 is never
        /// saved as an original.
        /// </summary>
        private void StoreOriginalRenderQueue(Renderer[] renderers, Dictionary<Renderer, int> renderQueues)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].sharedMaterial != null && !renderQueues.Keys.Any(stored => stored.sharedMaterial == renderers[i].sharedMaterial))
                {
                    renderQueues.Add(renderers[i], renderers[i].sharedMaterial.renderQueue);
                }
            }
        }

        /// <summary>
        /// Because materials are shared, restoring through the one stored renderer also restores
        /// every other renderer that uses the same material.
        /// </summary>
        private void RestoreRenderQueue(Renderer[] renderers, Dictionary<Renderer, int> renderQueues)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderQueues.ContainsKey(renderers[i]))
                {
                    if (renderers[i].sharedMaterial != null)
                    {
                        renderers[i].sharedMaterial.renderQueue = renderQueues[renderers[i]];
                    }
                }
            }
        }
        #endregion
    }
}
