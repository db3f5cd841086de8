/*
 * Runs the 2D viewer's in-room screen. It owns an off-screen camera that renders into one of three
 * render textures shown by a raw image. SetCameraView switches that camera between first person,
 * content window and power save setups through the shared nowCamParms. Update works in a fixed
 * order: camera follow, UI auto-hide, power save, camera watchdog, and then it clears the
 * one-frame click flags. Handlers registered in OnEnable and removed in OnDisable turn voice chat,
 * host control, laser pen and settings events into view and toast updates. Dialog answers return
 * as common menu events matched on DlgGoal; check box choices wait in temp fields until then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CommonComponent;
using VRMeeting.NoneVR;
using VRMeeting.Menu;
using VRMeeting.Events;
//using VRMeeting.Events.Bluetooth;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.LaserPen;
using VRMeeting.Events.LocalMic;
using VRMeeting.Events.MeetingMinutes;
using VRMeeting.Events.VoiceChat;
using VRMeeting.Events.PDS;
using VRMeeting.PDS;
using VRMeeting.PDS.UI;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Events.MobileNative;
using VRMeeting.Events.UI;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.WebView;
using VRMeeting.Events.AvatarEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Dialog;
//using VRMeeting.Events.LobbyEvents;
using VRMeeting.Events.Movie;
using VRMeeting.Menu.PrivateTalk;
using VRMeeting.Menu.UserRole;
using VRMeeting.Multiplayer;
using SmartLocalization;
using LanneVo;

namespace VRMeeting.NoneVR.UICanvas
{
    public class OnlineRoomStateCanvasController : MenuController
    {
        private readonly float EnvironmentSoundInRoomValue = 5;
        private readonly float EnvironmentSoundLeaveRoomValue = 30;

        /// <summary>
        /// Thresholds handed to the voice chat manager by UpdatetVoiceDetectionThreshold. With the
        /// speaker off the value is 0.02. With the speaker on it is 0.03 for the one device model
        /// that method checks and 0.07 for every other model.
        /// </summary>
        private readonly float VoiceDetectThresholdSpeakerOff = 0.02f;
        private readonly float VoiceDetectThresholdGenericSpeakerOn = 0.07f;
        private readonly float VoiceDetectThresholdPixelSpeakerOn = 0.03f;

        /// <summary>
        /// [Note] We just reduce sync rate to 0.1 to reduce networking traffic.
        /// Because noneVR are not sensitive for head motion accuracy as VR.
        /// </summary>
        private readonly float syncAvatarInterval = 0.1f;
        /// <summary>
        /// Base orthographic size for the content view. ConvertContentWindowScaleToCameraSize
        /// multiplies it by the selected window's lossy scale.
        /// </summary>
        private readonly float contentViewOrthographicSize = 0.25f;

        /// <summary>
        /// Tint written to each mirror cursor's material at creation, so all mirror cursors share
        /// one colour. Content window cursors take their colour from each event instead.
        /// </summary>
        [SerializeField]
        private Color color = new Color32(255, 132, 0, 255);

        /// <summary>
        /// Set in OnDestroy and read by the CheckSelfSpeakingCoroutine loop, which ends at its next
        /// check.
        /// </summary>
        private bool isDestroying;

        /// <summary>
        /// Created as a scene root in Start and destroyed in OnDestroy. SetCameraParms moves it,
        /// and it is also handed to mirror cursors as the camera their name labels turn toward.
        /// </summary>
        private GameObject cameraObj;
        /// <summary>
        /// Renders into the targetTexture chosen by UpdateTextureParamByQuality. The picture
        /// reaches the screen through rawImage, whose material is switched together with that
        /// texture.
        /// </summary>
        private Camera viewCamera;
        /// <summary>
        /// Counts up in HandleViewCameraEnableLogic. The settings panel callback resets it, so the
        /// next watchdog check comes a full period after the panel opens or closes.
        /// </summary>
        private float viewCameraCheckTimer;
        private readonly float viewCameraCheckPeriod = 1f;

        /// <summary>
        /// Receives the camera's current target texture through UpdateRenderTextureSize after every
        /// quality change, including the first one in Start.
        /// </summary>
        [SerializeField]
        private NoneLanneVoMoveController avatarMoveController;

        /// <summary>
        /// High, mid and low render textures. Each is paired with the image material of the same
        /// level in UpdateTextureParamByQuality.
        /// </summary>
        [SerializeField]
        private RenderTexture camRT_High;
        [SerializeField]
        private RenderTexture camRT_Mid;
        [SerializeField]
        private RenderTexture camRT_Low;

        [SerializeField]
        private Material image_MatHigh;
        [SerializeField]
        private Material image_MatMid;
        [SerializeField]
        private Material image_MatLow;

        /// <summary>
        /// Shows the camera's texture. Its raycastTarget is turned off in power save mode and back
        /// on in every other mode.
        /// </summary>
        [SerializeField]
        private RawImage rawImage;
        /// <summary>
        /// On mobile, UpdateRenderImageRect resizes it every frame from canvasScaler's reference
        /// resolution and match setting.
        /// </summary>
        [SerializeField]
        private RectTransform RenderImageTransform;

        /// <summary>
        /// Supplies referenceResolution and matchWidthOrHeight to UpdateRenderImageRect. Only match
        /// values of exactly 0 or 1 change the image size there.
        /// </summary>
        [SerializeField]
        private CanvasScaler canvasScaler;

        // laser pen
        [SerializeField]
        private GameObject mirrorCursorPrefab;
        /// <summary>
        /// Must carry a ViewerContentWindowCursor component, which CreateContentWindowCursor
        /// fetches with GetComponent and uses without a check.
        /// </summary>
        [SerializeField]
        private GameObject contentWindowCursorPrefab;

        /// <summary>
        /// Send log page. It is opened by the icon or the settings event, closed by
        /// sendLogController's back callback, and closed when power save starts. While it is
        /// active, the auto-hide logic keeps the icons hidden every frame.
        /// </summary>
        [SerializeField]
        private GameObject SendLogUI;
        /// <summary>
        /// Its back callback is set in SetMenuView to hide SendLogUI.
        /// </summary>
        [SerializeField]
        private SendLogCanvasController sendLogController;
        /// <summary>
        /// Shown automatically on the first visit (see Start) and opened or closed by its buttons.
        /// Power save closes it, and like SendLogUI it keeps the icons hidden while active.
        /// </summary>
        [SerializeField]
        private GameObject actionTutorialUI;

        // mode
        private CameraMode nowMode = CameraMode.FirstPerson;
        /// <summary>
        /// SetCameraView sets up the camera only for FirstPerson, ContentView and PowerSave. The
        /// other modes are stored in nowMode but keep the previous camera setup.
        /// </summary>
        public enum CameraMode
        {
            BigScreen = 0,
            BigScreenBlack = 1,
            God = 2,
            WebView = 3,
            FirstPerson = 4,
            ContentView = 5,
            PowerSave = 6,
        }

        /// <summary>
        /// The whole viewport in normalized coordinates.
        /// </summary>
        static readonly Rect DefaultRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        /// <summary>
        /// One set of camera settings for SetCameraParms. With a null parent, CamPos and CamRot are
        /// world values; otherwise they are local to the parent. CamRot holds Euler angles in
        /// degrees.
        /// </summary>
        public class CameraParms
        {
            public bool Orthographic;
            public float OrthographicSize;
            /// <summary>
            /// -1 has every bit set, so the default mask renders all layers.
            /// </summary>
            public int LayerMask = -1;
            public Transform parent;
            public Vector3 CamPos;
            public Vector3 CamRot;
            public Rect rect;
            public CameraClearFlags clearFlags;

            public CameraParms(bool isOrthgraphic, float orgSize, Transform parent, Vector3 pos, Vector3 rot, Rect rect, int layerMask, CameraClearFlags clearFlags)
            {
                Orthographic = isOrthgraphic;
                OrthographicSize = orgSize;
                this.parent = parent;
                CamPos = pos;
                CamRot = rot;
                this.rect = rect;
                LayerMask = layerMask;
                this.clearFlags = clearFlags;
            }
            /// <summary>
            /// Overwrites every field, so the one nowCamParms instance can be reused for each mode
            /// without allocating.
            /// </summary>
            public void SetParms(bool isOrthgraphic, float orgSize, Transform parent, Vector3 pos, Vector3 rot, Rect rect, int layerMask, CameraClearFlags clearFlags)
            {
                Orthographic = isOrthgraphic;
                OrthographicSize = orgSize;
                this.parent = parent;
                CamPos = pos;
                CamRot = rot;
                this.rect = rect;
                LayerMask = layerMask;
                this.clearFlags = clearFlags;
            }

        }

        /// <summary>
        /// Shared by all SetCameraView calls. SetCameraParms applies it at once, so any holder of
        /// this reference sees the values of the latest mode.
        /// </summary>
        CameraParms nowCamParms = new CameraParms(false, 0.0f, null, Vector3.zero, Vector3.zero, new Rect(0.0f, 0.0f, 1.0f, 1.0f), -1, CameraClearFlags.Skybox);
        OnlineRoomStateCanvasView onlineRoomCanvasView;
        /// <summary>
        /// Used without null checks by the host control, meeting minutes and self-mute paths, so it
        /// must be assigned.
        /// </summary>
        [SerializeField]
        private ToastNotificationController toastController;
        MonitorController monitorController;
        GameObject mainCurveScreenObj;
        GameObject webViewCurveScreenObj;

        /// <summary>
        /// User profile items UI.
        /// </summary>
        [SerializeField]
        private UserProfileScrollViewer userProfileScrollViewer;

        /// <summary>
        /// Content window panel.
        /// </summary>
        [SerializeField]
        private ViewerContentWindowPanelController contentWindowPanel;

        /// <summary>
        /// Settings panel.
        /// </summary>
        [SerializeField]
        private ViewerSettingsPanelController settingsPanel;

        /// <summary>
        /// User action menu.
        /// </summary>
        [SerializeField]
        private ViewerUserActionMenuController userActionMenu;

        /// <summary>
        /// 360 video hint controller.
        /// </summary>
        [SerializeField]
        private Viewer360HintController viewer360HintController;

        /// <summary>
        /// Coroutine for self-speaking status monitoring
        /// </summary>
        Coroutine checkSelfSpeakingCoroutine;
        /// <summary>
        /// Must equal the 0.5 s of checkSelfSpeakingInterval. The coroutine subtracts this value
        /// after each wait instead of measuring elapsed time, so a mismatch would make the toast
        /// last longer or shorter than selfSpeakingMenuDisplayPeriod.
        /// </summary>
        readonly float checkSelfSpeakingPeriod = 0.5f;
        bool isSelfSpeaking = false;

        /// <summary>
        /// Cached so the coroutine does not allocate a new wait object on each pass.
        /// </summary>
        WaitForSeconds checkSelfSpeakingInterval = new WaitForSeconds(0.5f);
        /// <summary>
        /// With 0.5 s ticks, this keeps the self-mute toast up for two ticks after the last muted
        /// speech detected.
        /// </summary>
        readonly float selfSpeakingMenuDisplayPeriod = 1.0f;

        /// <summary>
        /// Starts true, so SetMenuView's UpdateStandSitIcon(!isStanding) makes the button offer
        /// sitting.
        /// </summary>
        bool isStanding = true;

        /// <summary>
        /// Set by the hover enter and exit handlers. While any of them is true, isAnyButtonHovering
        /// stops the auto-hide count and wakes hidden icons.
        /// </summary>
        bool isSwitchCameraButtonHovering = false;
        bool isQuitButtonHovering = false;
        bool isMuteButtonHovering = false;
        bool isSendLogButtonHovering = false;
        bool isStandSitButtonHovering = false;
        bool isActionTutorialButtonHovering = false;
        bool isContentWindowButtonHovering = false;
        bool isSettingButtonHovering = false;

        /// <summary>
        /// Set from outside through IsMouseClickDetected and cleared at the end of every Update, so
        /// a reported click counts as activity for one frame only.
        /// </summary>
        bool isMouseClickDetected = false;
        /// <summary>
        /// Set by the button handlers here and cleared at the end of Update, after the auto-hide
        /// logic has read it.
        /// </summary>
        bool isUiButtonClick = false;
        /// <summary>
        /// True from DoUiHide(true) until DoUiHide(false). Exposed read-only through IsHideIcon.
        /// </summary>
        bool isHideIcon = false;

        /// <summary>
        /// Keyed by laser pen instance id. Entries are created on the first big screen hit, hidden
        /// and reused afterwards, and removed only in OnLaserPenDestroy.
        /// </summary>
        Dictionary<int, MirrorCursorParms> MirrorCursors = new Dictionary<int, MirrorCursorParms>();
        Dictionary<int, ViewerContentWindowCursor> ContentWindowCursors = new Dictionary<int, ViewerContentWindowCursor>();

        /// <summary>
        /// Idle seconds before the icons hide. MAX is used while the ViewerUiAlwaysOn setting is
        /// on; 99999 s is about 27.8 hours, so the icons then stay visible.
        /// </summary>
        private readonly float UI_AUTO_HIDE_PERIOD_GENERAL = 7.0f;
        private readonly float UI_AUTO_HIDE_PERIOD_MAX = 99999.0f;

        /// <summary>
        /// Seconds without activity, counted only while the icons are visible. DoUiHide and any
        /// activity reset it.
        /// </summary>
        float accumulatedNotMoveTimer = 0.0f;
        /// <summary>
        /// Idle seconds counted by HandlePowerSaveLogic outside content view. Activity, voice chat
        /// joins and a new power save period reset it.
        /// </summary>
        float powerSaveTimer = 0.0f;

        float uiAutoHidePeriod = 7.0f;
        /// <summary>
        /// Holds 99999 s, about 27.8 hours, until Start reads the power save period setting.
        /// </summary>
        float powerSavePeriod = 99999.0f;

        /// <summary>
        /// HandleUiAutoHideLogic computes deltaMousePos and HandlePowerSaveLogic reads it in the
        /// same Update, so those two calls must keep their order.
        /// </summary>
        Vector3 previousMousePos = Vector3.zero;
        Vector3 deltaMousePos = Vector3.zero;

        /// <summary>
        /// Cached from the first big screen hit and reused for every later cursor, whatever target
        /// later events hit.
        /// </summary>
        MeshCollider displayScreenCollider;
        GameObject displayScreen;

        /// <summary>
        /// Added once to the camera object when the local avatar is first created. Later local
        /// avatars only replace its AvatarController.
        /// </summary>
        LanneVoRenderingFullBodyObject renderFullAvatarBodyController;

        /// <summary>
        /// Head-local camera offset at full zoom. UpdateViewCameraFollowHead lerps from zero to
        /// this value by zoomDeltaRatio.
        /// </summary>
        [SerializeField]
        private Vector3 firstPersonCameraMaxOffset = new Vector3(0, 0.2f, -1.2f);
        /// <summary>
        /// Lowest non-zero zoom ratio. Scroll results that land between 0 and this value snap to
        /// this value or to 0.
        /// </summary>
        [SerializeField]
        private float firstPersonCameraMinDeltaRatio = 0.45f;
        private Vector3 firstPersonCameraCurrentOffset = Vector3.zero;
        /// <summary>
        /// Ranges from 0 to 1 after the scroll clamps; 0 puts the camera at the head itself.
        /// </summary>
        float zoomDeltaRatio = 0.0f;
        /// <summary>
        /// Whether a content window is selected, as last reported to OnContentWindowItemChange.
        /// </summary>
        bool isContentViewActive = false;
        /// <summary>
        /// With both defaults true, IsAllowCameraButtonInteractable is false, and Start leaves the
        /// switch camera button disabled.
        /// </summary>
        bool isSupportFirstPersonView = true;
        bool isForceFirstPersonView = true;

        /// <summary>
        /// Check box states of the dialog that is open. Each is reset to false when its dialog
        /// opens and read when the answer arrives.
        /// </summary>
        bool isDontShowAgainSharingNotifyTempData = false;
        bool isDontShowAgainLeaveMeetingTempData = false;

        /// <summary>
        /// This class use to combine laser pen cursor with 2D screen capturement object.
        /// </summary>
        private class MirrorCursorParms
        {
            public GameObject cursor;
            public MirrorCursorController cursorController;

            public MirrorCursorParms(GameObject cursor, MirrorCursorController cursorController)
            {
                this.cursor = cursor;
                this.cursorController = cursorController;
            }
        }

        /// <summary>
        /// Read from the voice chat manager at each access, so it reflects mutes made outside this
        /// controller.
        /// </summary>
        private bool isMute
        {
            get
            {
                return VRMeetingVoiceChatManager.instance.IsLocalPlayerMute();
            }
        }

        public bool IsMouseClickDetected
        {
            get { return isMouseClickDetected; }
            set { isMouseClickDetected = value; }
        }

        public bool IsHideIcon
        {
            get { return isHideIcon; }
        }

        public bool IsHostLockTeleport
        {
            get { return isHostLockTeleport; }
        }

        /// <summary>
        /// Alternates on each Bluetooth button press. It records what was last requested, not which
        /// microphone is in use.
        /// </summary>
        bool isEverPressBTButton = false;
        /// <summary>
        /// Seconds left before Update hides the Bluetooth warning dialog. Each warning button click
        /// sets it to bluetoothWarningDisplayPeriod.
        /// </summary>
        float bluetoothWarningDialogDisplayTimer = 0.0f;
        readonly float bluetoothWarningDisplayPeriod = 3.0f;

        bool IsIphone14
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Use this property to check whether the switch camera button can be interactable.
        /// </summary>
        private bool IsAllowCameraButtonInteractable
        {
            get { return isSupportFirstPersonView && !isForceFirstPersonView; }
        }

        /// <summary>
        /// Stored from host control and exposed through IsHostLockTeleport; nothing else in this
        /// class acts on it.
        /// </summary>
        bool isHostLockTeleport = false;

        /// <summary>
        /// While false, UpdateViewCameraFollowHead skips the scroll zoom and
        /// firstPersonCameraCurrentOffset stays zero, so the first person camera sits at the head.
        /// </summary>
        bool isSupportScrollChangeView = false;
        
        /// <summary>
        /// The current camera view.
        /// </summary>
        public Camera ViewCamera
        {
            get { return viewCamera; }
        }

        /// <summary>
        /// The camera mode.
        /// </summary>
        public CameraMode NowMode
        {
            get { return nowMode; }
        }

        /// <summary>
        /// The viewer private talk menu prefab.
        /// </summary>
        [SerializeField]
        private GameObject viewerPrivateTalkMenuPrefab;
        /// <summary>
        /// The private talk menu root transform.
        /// </summary>
        [SerializeField]
        private Transform privateTalkMenuRoot;

        /// <summary>
        /// The viewer request to join menu prefab.
        /// </summary>
        [SerializeField]
        private GameObject requestToJoinMenuPrefab;
        /// <summary>
        /// The request to join menu root transform.
        /// </summary>
        [SerializeField]
        private Transform requestToJoinMenuRoot;
    
        /// <summary>
        /// Override base class.
        /// </summary>
        /// <param name="view"></param>
        protected override void SetMenuView(MenuView view)
        {
            // as gives null for any other view type. Every later use of onlineRoomCanvasView
            // assumes this cast succeeded.
            onlineRoomCanvasView = view as OnlineRoomStateCanvasView;

            // contentWindowPanel is used here without a null check, so it must be assigned. Its
            // three callbacks feed the camera mode, the orthographic size and the content window
            // button state.
            contentWindowPanel.selectedItemCallback = OnContentWindowItemChange;
            contentWindowPanel.scaleItemCallback = OnContentWindowScaleChange;
            contentWindowPanel.itemsCountCallback = OnContentWindowItemsCountChange;

            if (settingsPanel != null)
            {
                settingsPanel.uiActiveCallback = OnSettingsPanelActiveCallback;
            }
            if (userProfileScrollViewer != null)
            {
                userProfileScrollViewer.castingPresenterIdsCb = OnGetViewerCastingPresenterIds;
                userProfileScrollViewer.userListButtonClickCb = OnUserListButtonClick;
            }
            if (sendLogController != null)
            {
                sendLogController.backCallback = OnSendLogBack;
            }

            if(userActionMenu != null)
            {
                userActionMenu.privateTalkButtonClickCb = OnUserActionPrivateTalkButtonClick;
                userActionMenu.pinButtonClickCb = OnUserActionPinButtonClick;
            }

            if (viewer360HintController != null)
            {
                viewer360HintController.callback = OnLeave360VideoButtonClick;
            }

            // View init
            onlineRoomCanvasView.ChangeLanguage();
            // Each button label stays hidden until its hover enter handler shows it.
            onlineRoomCanvasView.SetMuteButtonTextVisible(false);
            onlineRoomCanvasView.SetQuitButtonTextVisible(false);
            onlineRoomCanvasView.SetSwitchCameraButtonTextVisible(false);
            onlineRoomCanvasView.SetStandSitButtonTextVisible(false);
            onlineRoomCanvasView.SetSendLogButtonTextVisible(false);
            onlineRoomCanvasView.SetContentWindowButtonTextVisible(false);
            onlineRoomCanvasView.SetSettingsButtonTextVisible(false);
            onlineRoomCanvasView.SetActionTutorialButtonTextVisible(false);
            onlineRoomCanvasView.SetMeetingMinutesDialogVisible(false);

            // Starts with the muted look. The real state is applied when the voice chat session is
            // joined or rejoined.
            onlineRoomCanvasView.SetButtonUnmute();
            UpdateStandSitIcon(!isStanding);
            // Disabled here and re-evaluated from IsAllowCameraButtonInteractable at the end of
            // Start.
            SetSwitchCameraButtonInteractable(false);
            // The power save mask and the Bluetooth controls start hidden. SetCameraView and
            // UpdateBluetoothButtonsStatus show them when they apply.
            onlineRoomCanvasView.SetPowerSaveMaskVisible(false);
            SetBluetoothButtonStatus(false);
            onlineRoomCanvasView.SetBluetoothButtonInteractable(false);
            onlineRoomCanvasView.SetBluetoothButtonVisible(false);
            onlineRoomCanvasView.SetBluetoothWarningButtonVisible(false);
            onlineRoomCanvasView.SetBluetoothWarningDialogVisible(false);
            onlineRoomCanvasView.SetSwitchCameraButtonVisible(false);
            onlineRoomCanvasView.SetEmojiButtonVisible(false);
            // Hide send log button
            onlineRoomCanvasView.SetSendLogButtonVisible(false);
            // Hide action tutorial button
            onlineRoomCanvasView.SetActionTutorialButtonVisible(false);
            // OnContentWindowItemsCountChange keeps this up to date afterwards.
            onlineRoomCanvasView.SetContentWindowsButtonInteractable(contentWindowPanel.ItemsCount > 0);
        }

        /// <summary>
        /// Override base class.
        /// </summary>
        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            // Called on every enable because the settings listener is removed in OnDisable, so a
            // language change made while disabled is missed and must be caught up here.
            onlineRoomCanvasView.ChangeLanguage();

            // Each subscription here has a matching removal in OnDisable. A new handler must be
            // added to both, or it is either never called or still called on a disabled
            // controller.
            EventBus.StartListeningEvent<CreateAvatarEvent>(OnAvatarCreateEvent);
            EventBus.StartListeningEvent<CommonConfirmMenuClickedEvent>(OnReceiveCommonConfirmMenuClicked);
            EventBus.StartListeningEvent<CommonCancelMenuClickedEvent>(OnReceiveCommonCancelMenuClicked);
            EventBus.StartListeningEvent<CommonCheckBoxSelectedEvent>(OnReceiveCommonCheckBoxSelected);
            EventBus.StartListeningEvent<VoiceChatLocalPlayerJoinedSessionEvent>(OnVoiceChatLocalPlayerJoinedSessionEvent);
            EventBus.StartListeningEvent<VoiceChatLocalPlayerRejoinedSessionEvent>(OnVoiceChatLocalPlayerRejoinedSessionEvent);
            EventBus.StartListeningEvent<VoiceChatLocalPlayerStartedSpeakingEvent>(OnVoiceChatLocalPlayerStartedSpeakingEvent);
            EventBus.StartListeningEvent<VoiceChatLocalPlayerStoppedSpeakingEvent>(OnVoiceChatLocalPlayerStoppedSpeakingEvent);
            EventBus.StartListeningEvent<MirrorLaserPenCursorEvent>(OnMirrorLaserPenCursorEvent);
            EventBus.StartListeningEvent<ViewerContentWindowLaserPenCursorEvent>(OnViewerContentWindowLaserPenCursorEvent);
            EventBus.StartListeningEvent<DestroyMirrorCursorEvent>(OnLaserPenDestroy);
            EventBus.StartListeningEvent<LocalMicMuteEvent>(OnLocalMicMute);
            EventBus.StartListeningEvent<LocalMicUnmuteEvent>(OnLocalMicUnmute);
            EventBus.StartListeningEvent<HostControlBeRequestedToMuteEvent>(OnHostControlBeRequestedToMuteEvent);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockTeleportEvent>(OnHostControlBeRequestedToLockTeleportEvent);
            EventBus.StartListeningEvent<ViewerModeHandleLockToSeatEvent>(OnViewerModeHandleLockToSeatEvent);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockToSeatEvent>(OnHostControlBeRequestedToLockToSeatEvent);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockToSpecificSeatEvent>(OnHostControlBeRequestedToLockToSpecificSeatEvent);
            EventBus.StartListeningEvent<SpectatorCameraActiveEvent>(OnSpectatorCameraActiveEvent);
            EventBus.StartListeningEvent<LocalMicSetupEvent>(OnLocalMicSetupEvent);
            EventBus.StartListeningEvent<BluetoothHeadsetActiveEvent>(OnBluetoothHeadsetActiveEvent);
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            EventBus.StartListeningEvent<ViewerModeOpenSendLogEvent>(OnViewerModeOpenSendLogEvent);
            EventBus.StartListeningEvent<ViewerModeOpenTutorialEvent>(OnViewerModeOpenTutorialEvent);
            EventBus.StartListeningEvent<MeetingMinutesBeRequestToStartRecordingEvent>(OnStartRecordingMeetingMinutes);
            EventBus.StartListeningEvent<MeetingMinutesBeRequestToStopRecordingEvent>(OnStopRecordingMeetingMinutes);
            EventBus.StartListeningEvent<MobileHeadsetPlugInOutEvent>(OnMobileHeadsetPlugInOutEvent);
            EventBus.StartListeningEvent<AgoraChannelLeaveEvent>(OnAgoraChannelLeaveEvent);
            EventBus.StartListeningEvent<ViewerModeRetrievePrivateTalkMenuEvent>(OnViewerModeRetrievePrivateTalkMenuEvent);
            EventBus.StartListeningEvent<ViewerModeOpenUserActionMenuEvent>(OnViewerModeOpenUserActionMenuEvent);
            EventBus.StartListeningEvent<Enter360VideoEvent>(OnEnter360VideoEvent);
            EventBus.StartListeningEvent<Exit360VideoEvent>(OnExit360VideoEvent);
            EventBus.StartListeningEvent<ViewerModeRetrieveOfficeRequestJoinMenuEvent>(OnViewerModeRetrieveOfficeRequestJoinMenuEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<CreateAvatarEvent>(OnAvatarCreateEvent);
            EventBus.StopListeningEvent<CommonConfirmMenuClickedEvent>(OnReceiveCommonConfirmMenuClicked);
            EventBus.StopListeningEvent<CommonCancelMenuClickedEvent>(OnReceiveCommonCancelMenuClicked);
            EventBus.StopListeningEvent<CommonCheckBoxSelectedEvent>(OnReceiveCommonCheckBoxSelected);
            EventBus.StopListeningEvent<VoiceChatLocalPlayerJoinedSessionEvent>(OnVoiceChatLocalPlayerJoinedSessionEvent);
            EventBus.StopListeningEvent<VoiceChatLocalPlayerRejoinedSessionEvent>(OnVoiceChatLocalPlayerRejoinedSessionEvent);
            EventBus.StopListeningEvent<VoiceChatLocalPlayerStartedSpeakingEvent>(OnVoiceChatLocalPlayerStartedSpeakingEvent);
            EventBus.StopListeningEvent<VoiceChatLocalPlayerStoppedSpeakingEvent>(OnVoiceChatLocalPlayerStoppedSpeakingEvent);
            EventBus.StopListeningEvent<MirrorLaserPenCursorEvent>(OnMirrorLaserPenCursorEvent);
            EventBus.StopListeningEvent<ViewerContentWindowLaserPenCursorEvent>(OnViewerContentWindowLaserPenCursorEvent);
            EventBus.StopListeningEvent<DestroyMirrorCursorEvent>(OnLaserPenDestroy);
            EventBus.StopListeningEvent<LocalMicMuteEvent>(OnLocalMicMute);
            EventBus.StopListeningEvent<LocalMicUnmuteEvent>(OnLocalMicUnmute);
            EventBus.StopListeningEvent<HostControlBeRequestedToMuteEvent>(OnHostControlBeRequestedToMuteEvent);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockTeleportEvent>(OnHostControlBeRequestedToLockTeleportEvent);
            EventBus.StopListeningEvent<ViewerModeHandleLockToSeatEvent>(OnViewerModeHandleLockToSeatEvent);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockToSeatEvent>(OnHostControlBeRequestedToLockToSeatEvent);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockToSpecificSeatEvent>(OnHostControlBeRequestedToLockToSpecificSeatEvent);
            EventBus.StopListeningEvent<SpectatorCameraActiveEvent>(OnSpectatorCameraActiveEvent);
            EventBus.StopListeningEvent<LocalMicSetupEvent>(OnLocalMicSetupEvent);
            EventBus.StopListeningEvent<BluetoothHeadsetActiveEvent>(OnBluetoothHeadsetActiveEvent);
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnPDSSettingsChangedEvent);
            EventBus.StopListeningEvent<ViewerModeOpenSendLogEvent>(OnViewerModeOpenSendLogEvent);
            EventBus.StopListeningEvent<ViewerModeOpenTutorialEvent>(OnViewerModeOpenTutorialEvent);
            EventBus.StopListeningEvent<MeetingMinutesBeRequestToStartRecordingEvent>(OnStartRecordingMeetingMinutes);
            EventBus.StopListeningEvent<MeetingMinutesBeRequestToStopRecordingEvent>(OnStopRecordingMeetingMinutes);
            EventBus.StopListeningEvent<MobileHeadsetPlugInOutEvent>(OnMobileHeadsetPlugInOutEvent);
            EventBus.StopListeningEvent<AgoraChannelLeaveEvent>(OnAgoraChannelLeaveEvent);
            EventBus.StopListeningEvent<ViewerModeRetrievePrivateTalkMenuEvent>(OnViewerModeRetrievePrivateTalkMenuEvent);
            EventBus.StopListeningEvent<ViewerModeOpenUserActionMenuEvent>(OnViewerModeOpenUserActionMenuEvent);
            EventBus.StopListeningEvent<Enter360VideoEvent>(OnEnter360VideoEvent);
            EventBus.StopListeningEvent<Exit360VideoEvent>(OnExit360VideoEvent);
            EventBus.StopListeningEvent<ViewerModeRetrieveOfficeRequestJoinMenuEvent>(OnViewerModeRetrieveOfficeRequestJoinMenuEvent);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnApplicationPause] pauseStatus:" + pauseStatus);
            // Only the return to the foreground is handled. nowMode stays PowerSave, so the camera
            // picture comes back only when HandlePowerSaveLogic sees user input.
            if (!pauseStatus)
            {
                // Restore brightness while application back to foreground
                NoneVRPlayerUtils.SetPowerSaveModeActive(false);
            }
        }

        // Use this for initialization
        void Start()
        {
            // Init web cam view
            cameraObj = new GameObject("uGUI camera");
            // The camera must exist before UpdateTextureParamByCurrentQualitySetting and
            // SetCameraView, which both write to it.
            viewCamera = cameraObj.AddComponent<Camera>();
            viewCamera.backgroundColor = Color.black;
            UpdateTextureParamByCurrentQualitySetting();

            CameraMode startMode = CameraMode.FirstPerson;
            // First person reads VRSystem's head object, which must already exist when Start runs.
            SetCameraView(startMode);

            // Update rate for other avatar
            if (VRMeetingMultiplayerAvatarManager.instance != null)
            {
                VRMeetingMultiplayerAvatarManager.instance.SetSyncInterval(syncAvatarInterval);
            }

            #region Init Self-Speaking Status
            // Stops any earlier loop, so only one coroutine drives the self-mute toast.
            if (checkSelfSpeakingCoroutine != null)
            {
                StopCoroutine(checkSelfSpeakingCoroutine);
                checkSelfSpeakingCoroutine = null;
            }
            checkSelfSpeakingCoroutine = StartCoroutine(CheckSelfSpeakingCoroutine());
            #endregion

            // Use simple avatar icon instead of full size avatar.
            userProfileScrollViewer.SetAvailableAvatarIcon((int)NoneLanneVoIcon.Avatar2DType.Simple2D);

            // Action tutorial UI
            if (!IsEverTeachViewerModeActionTutorial() && actionTutorialUI != null)
            {
                // First visit only. The tutorial opens, its button is hidden, and the taught flag
                // is saved to the server at once, so later visits skip the tutorial even if this
                // one is closed early.
                actionTutorialUI.SetActive(true);
                onlineRoomCanvasView.SetActionTutorialButtonVisible(false);
                UpdateEverTeachViewerModeActionTutorialStatus(true);
            }

            // Both periods are read once here; later changes arrive through
            // OnPDSSettingsChangedEvent.
            uiAutoHidePeriod = PDSSettingsUtils.GetViewerUiAlwaysOn() ? UI_AUTO_HIDE_PERIOD_MAX : UI_AUTO_HIDE_PERIOD_GENERAL;
            Debug.Log("[OnlineRoomStateCanvasController::Start] Ui auto hide period:" + uiAutoHidePeriod);

            powerSavePeriod = PDSSettingsUtils.GetViewerPowerSavePeriod();
            Debug.Log("[OnlineRoomStateCanvasController::Start] Power save period:" + powerSavePeriod);

            // Reset interactable state.
            SetSwitchCameraButtonInteractable(IsAllowCameraButtonInteractable);
        }

        /// <summary>
        /// Creates a mirror cursor under this transform, hidden until the caller places and shows
        /// it. Dictionary.Add throws on an id that already exists, so the only caller runs it after
        /// TryGetValue has failed.
        /// </summary>
        private MirrorCursorParms CreateMirrorCursor(int guid, string userName)
        {
            GameObject cursor = Instantiate(mirrorCursorPrefab);
            cursor.transform.SetParent(transform);
            // Renderer.material gives this cursor its own copy of the material, and that copy is
            // then tinted with color.
            cursor.GetComponent<Renderer>().material.SetColor("_Color", color);
            cursor.SetActive(false);

            MirrorCursorController cursorController = cursor.GetComponent<MirrorCursorController>();
            MirrorCursorParms parms = new MirrorCursorParms(cursor, cursorController);
            MirrorCursors.Add(guid, parms);
            cursorController.SetUserName(userName);
            return parms;
        }

        /// <summary>
        /// Follows the pattern of CreateMirrorCursor for content window cursors. The name is set
        /// here; colour, size and pose come later from each event.
        /// </summary>
        private ViewerContentWindowCursor CreateContentWindowCursor(int guid, string userName)
        {
            GameObject cursor = Instantiate(contentWindowCursorPrefab);
            ViewerContentWindowCursor cursorController = cursor.GetComponent<ViewerContentWindowCursor>();
            cursorController.SetName(userName);
            cursor.transform.SetParent(transform);
            cursor.SetActive(false);
            ContentWindowCursors.Add(guid, cursorController);
            return cursorController;
        }

        /// <summary>
        /// One pen id may own a cursor in both dictionaries, so both are checked. Unknown ids are
        /// ignored.
        /// </summary>
        private void OnLaserPenDestroy(DestroyMirrorCursorEvent theEvent)
        {
            MirrorCursorParms cursorPram = null;
            if (MirrorCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorPram))
            {
                // A destroyed Unity object compares equal to null, so the entry is still removed
                // when the cursor is already gone.
                if (cursorPram.cursor != null)
                {
                    Destroy(cursorPram.cursor);
                }
                MirrorCursors.Remove(theEvent.laserPenInstanceId);
            }

            ViewerContentWindowCursor cursorController = null;
            if(ContentWindowCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorController))
            {
                if(cursorController != null)
                {
                    Destroy(cursorController.gameObject);
                }
                ContentWindowCursors.Remove(theEvent.laserPenInstanceId);
            }
        }

        private void OnLocalMicMute(LocalMicMuteEvent theEvent)
        {
            // Only mutes requested as Ui change the icon; other requesters leave it alone.
            if (theEvent.requester == (int)LocalMicMuteEvent.Requester.Ui)
            {
                UpdateMuteIcon(true);
            }
        }

        private void OnLocalMicUnmute(LocalMicUnmuteEvent theEvent)
        {
            if (theEvent.requester == (int)LocalMicMuteEvent.Requester.Ui)
            {
                UpdateMuteIcon(false);
            }
        }

        private void OnHostControlBeRequestedToMuteEvent(HostControlBeRequestedToMuteEvent inEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnHostControlBeRequestedToMuteEvent] value:" + inEvent.isMute);
            if (inEvent.isMute == true)
            {
                // Raised with the Ui requester, so OnLocalMicMute also runs and sets the same
                // icon. The button stays disabled until the host unlocks it.
                EventBus.TriggerEvent(new LocalMicMuteEvent((int)LocalMicMuteEvent.Requester.Ui));
                UpdateMuteIcon(true);
                onlineRoomCanvasView.SetMuteButtonInteractable(false);
                toastController.DisplayHostMicrophoneLockNotification();
            }
            else
            {
                // Unlocking only re-enables the button. The microphone stays muted, and the icon
                // follows the actual state read from isMute.
                onlineRoomCanvasView.SetMuteButtonInteractable(true);
                UpdateMuteIcon(isMute);
                toastController.DisplayHostMicrophoneUnlockNotification();
            }
        }

        private void OnHostControlBeRequestedToLockTeleportEvent(HostControlBeRequestedToLockTeleportEvent inEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnHostControlBeRequestedToLockTeleportEvent] lock : " + inEvent.isLock);
            isHostLockTeleport = inEvent.isLock;

            if (isHostLockTeleport == true)
            {
                toastController.DisplayHostTeleportLockNotification();
            }
            else
            {
                toastController.DisplayHostTeleportUnlockNotification();
            }
        }

        // The host control device's lock to seat (of all, of this user, to a given seat) in the viewer.
        private void OnHostControlBeRequestedToLockToSeatEvent(HostControlBeRequestedToLockToSeatEvent inEvent)
        {
            // Both host requests become a ViewerModeHandleLockToSeatEvent, which this controller
            // also handles, in OnViewerModeHandleLockToSeatEvent.
            EventBus.TriggerEvent(new ViewerModeHandleLockToSeatEvent(inEvent.isLock));
        }

        private void OnHostControlBeRequestedToLockToSpecificSeatEvent(HostControlBeRequestedToLockToSpecificSeatEvent inEvent)
        {
            // The specific seat form passes true and the seat index. HandleAvatarStandSitPose
            // forwards that index in a ViewerModeAvatarSitEvent.
            EventBus.TriggerEvent(new ViewerModeHandleLockToSeatEvent(inEvent.isLock, true, inEvent.seatIndex));
        }

        private void OnViewerModeHandleLockToSeatEvent(ViewerModeHandleLockToSeatEvent inEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnViewerModeHandleLockToSeatEvent] isLock : " + inEvent.isLock);

            // All three must exist, because the lock path reads HMDHeightAdjuster and SelfAvatar
            // through HandleAvatarStandSitPose.
            if(null == VRMeetingAvatarManager.instance || null == VRMeetingAvatarManager.instance.HMDHeightAdjuster ||null == VRMeetingAvatarManager.instance.SelfAvatar)
            {
                Debug.LogError("[OnlineRoomStateCanvasController::OnViewerModeHandleLockToSeatEvent] Avatar is null. Do nothing.");
                return;
            }

            if (inEvent.isLock == true)
            {
                // A lock forces sitting. controlByUi is false here, so a specific seat lock also
                // raises the sit event with its seat index.
                isStanding = false;
                HandleAvatarStandSitPose(false, inEvent.isSpecificSeat, inEvent.seatIndex);

                onlineRoomCanvasView.SetStandSitButtonInteractable(false);
                onlineRoomCanvasView.UpdateStandSitButtonText(true, false);

                toastController.DisplayHostLockToSeatNotification();
            }
            else
            {
                // Unlocking keeps the avatar seated. isStanding is still false, so the button goes
                // back to offering stand and becomes usable again.
                UpdateStandSitIcon(!isStanding);
                onlineRoomCanvasView.SetStandSitButtonInteractable(true);

                toastController.DisplayHostUnlockSeatNotification();
            }
        }

        private void OnSpectatorCameraActiveEvent(SpectatorCameraActiveEvent inEvent)
        {
            // This handler and the next few only log their event; the controller's state is
            // unchanged.
            Debug.Log("[OnlineRoomStateCanvasController::OnSpectatorCameraActiveEvent] isActive:" + inEvent.isActive);
        }

        private void OnLocalMicSetupEvent(LocalMicSetupEvent inEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnLocalMicSetupEvent] name:" + inEvent.devName);
        }

        private void OnBluetoothHeadsetActiveEvent(BluetoothHeadsetActiveEvent inEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnBluetoothHeadsetActiveEvent] value:" + inEvent.isActive);
        }

        private void OnPDSSettingsChangedEvent(PDSSettingsChangedEvent theEvent)
        {
            // Only the four settings below are handled; any other setting id is ignored.
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                if (onlineRoomCanvasView != null)
                {
                    Debug.Log("[OnlineRoomStateCanvasController::OnPDSSettingsChangedEvent] Language change:" + (string)theEvent.newSettingValue);
                    onlineRoomCanvasView.ChangeLanguage();
                }
            }
            else if (theEvent.settingItemId == SettingsItemId.ViewerUiAlwaysOn)
            {
                bool value = (bool)theEvent.newSettingValue;
                uiAutoHidePeriod = value ? UI_AUTO_HIDE_PERIOD_MAX : UI_AUTO_HIDE_PERIOD_GENERAL;
                Debug.Log("[OnlineRoomStateCanvasController::OnPDSSettingsChangedEvent] ViewerUiAlwaysOn:" + value + ", period:" + uiAutoHidePeriod);

                // If the icons are hidden and always-on has just been enabled, they are shown at
                // once and nothing else runs.
                if (isHideIcon == true)
                {
                    if (value == true)
                    {
                        DoUiHide(false);
                        return;
                    }
                }

                if(value == false)
                {
                    // Turning always-on off restarts the idle count, so the icons hide a full 7 s
                    // after this change.
                    accumulatedNotMoveTimer = 0.0f;
                }
            }
            else if (theEvent.settingItemId == SettingsItemId.ViewerPowerSavePeriod)
            {
                // Restarting the timer makes the new period count from this change, not from the
                // last activity.
                powerSaveTimer = 0.0f;
                // The boxed value must be unboxed to int first; casting a boxed int straight to
                // float throws InvalidCastException.
                powerSavePeriod = (float)((int)theEvent.newSettingValue);
                Debug.Log("[OnlineRoomStateCanvasController::OnPDSSettingsChangedEvent] ViewerPowerSavePeriod:" + powerSavePeriod);
            }
            else if (theEvent.settingItemId == SettingsItemId.VisualQuality)
            {
                // Rebinds the camera's render texture and the image material to the newly chosen
                // quality.
                UpdateTextureParamByCurrentQualitySetting();
            }
        }

        private void OnViewerModeOpenSendLogEvent(ViewerModeOpenSendLogEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnViewerModeOpenSendLogEvent]");
            OnSendLogIconBtnClicked();

            // Close settings menu
            if (settingsPanel != null)
            {
                settingsPanel.SetPanelActive(false);
            }
        }

        private void OnViewerModeOpenTutorialEvent(ViewerModeOpenTutorialEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnViewerModeOpenTutorialEvent]");
            OnActionTutorialBtnClicked();

            // Close settings menu
            if (settingsPanel != null)
            {
                settingsPanel.SetPanelActive(false);
            }
        }

        private void OnStartRecordingMeetingMinutes(MeetingMinutesBeRequestToStartRecordingEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnStartRecordingMeetingMinutes]");
            toastController.DisplayHostStartMeetingMinutesNotification();
            onlineRoomCanvasView.SetMeetingMinutesDialogVisible(true);
        }

        private void OnStopRecordingMeetingMinutes(MeetingMinutesBeRequestToStopRecordingEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnStopRecordingMeetingMinutes]");
            toastController.DisplayHostStopMeetingMinutesNotification();
            onlineRoomCanvasView.SetMeetingMinutesDialogVisible(false);
        }

        private void OnMobileHeadsetPlugInOutEvent(MobileHeadsetPlugInOutEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnMobileHeadsetPlugInOutEvent] isPlugOut:" + theEvent.isPlugOut);
        }

        private void OnAgoraChannelLeaveEvent(AgoraChannelLeaveEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnAgoraChannelLeaveEvent] channel:" + theEvent.channelId);
        }

        /// <summary>
        /// Handle view camera return private talk menu event
        /// </summary>
        /// <param name="theEvent"></param>
        private void OnViewerModeRetrievePrivateTalkMenuEvent(ViewerModeRetrievePrivateTalkMenuEvent theEvent)
        {
            // A fresh menu is instantiated under privateTalkMenuRoot for every request. The reply
            // event is always raised, and it carries null when the prefab or the root is missing
            // or when no component implements the interface.
            IPrivateTalkMenuController privateTalkMenuController = null;
            if(viewerPrivateTalkMenuPrefab != null && privateTalkMenuRoot != null)
            {
                GameObject privateTalkMenuGo = Instantiate(viewerPrivateTalkMenuPrefab, privateTalkMenuRoot);
                privateTalkMenuController = privateTalkMenuGo.GetComponent<IPrivateTalkMenuController>();
            }
            else
            {
                Debug.LogError("[OnlineRoomStateCanvasController::OnViewerModeRetrievePrivateTalkMenuEvent] Unexpected case.");
            }
            EventBus.TriggerEvent(new ViewerModeReturnPrivateTalkMenuEvent(privateTalkMenuController));
        }

        private void OnViewerModeOpenUserActionMenuEvent(ViewerModeOpenUserActionMenuEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnViewerModeOpenUserActionMenuEvent]");

            if (userActionMenu != null)
            {
                userActionMenu.SetUserInfo(theEvent.userId, theEvent.userName, theEvent.userSnapshotMat);
                userActionMenu.SetUiVisible(true, false);
            }
        }

        private void OnEnter360VideoEvent(Enter360VideoEvent theEvent)
        {
            // In content view, the window is closed through its panel. In first person, the 360
            // hint is shown if the video sphere is showing. Other modes do nothing.
            if(nowMode == CameraMode.ContentView)
            {
                Debug.Log("[OnlineRoomStateCanvasController::OnEnter360VideoEvent] Force close content window.");
                contentWindowPanel.OnCloseButtonClick();
            }
            else if (nowMode == CameraMode.FirstPerson)
            {
                Handle360VideoHintIconVisible();
            }
        }

        private void OnExit360VideoEvent(Exit360VideoEvent theEvent)
        {
            if(viewer360HintController != null)
            {
                viewer360HintController.SetUiVisible(false);
            }
        }

        private void OnViewerModeRetrieveOfficeRequestJoinMenuEvent(ViewerModeRetrieveOfficeRequestJoinMenuEvent theEvent)
        {
            // Uses the same reply pattern as the private talk menu: one new instance per request,
            // and null in the reply when the prefab or the root is missing.
            IRequestToJoinMenuController requestToJoinMenuController = null;
            if(requestToJoinMenuPrefab != null && requestToJoinMenuRoot != null)
            {
                GameObject go = Instantiate(requestToJoinMenuPrefab, requestToJoinMenuRoot);
                requestToJoinMenuController = go.GetComponent<IRequestToJoinMenuController>();
            }
            else
            {
                Debug.LogError("[OnlineRoomStateCanvasController::OnViewerModeRetrieveOfficeRequestJoinMenuEvent] Unexpected case.");
            }
            EventBus.TriggerEvent(new ViewerModeReturnOfficeRequestJoinMenuEvent(requestToJoinMenuController));
        }

        void OnDestroy()
        {
            // This is a flag to notify that this view
            // will be destroyed anyway.
            // Normal case, this view is destroyed when back to
            // lobby scene.
            isDestroying = true;
            NoneVRPlayerUtils.isSelfAvatarForceIdle = true;


            #region Destroy coroutine.
            if (checkSelfSpeakingCoroutine != null)
            {
                StopCoroutine(checkSelfSpeakingCoroutine);
                checkSelfSpeakingCoroutine = null;
            }
            #endregion

            #region Close VoiceImporve if scene is going to change.
            EnableVoiceImproveFeature(false);
            #endregion

            // cameraObj is created without a parent, and SetCameraView passes a null parent, so it
            // is not a child of this object and has to be destroyed explicitly.
            Destroy(cameraObj);
        }

        private void OnMirrorLaserPenCursorEvent(MirrorLaserPenCursorEvent theEvent)
        {
            // Update nonevr cursor.
            MirrorCursorParms cursorPram = null;
            // Mirror cursors are shown only in BigScreen mode. In any other mode, an existing
            // cursor for this pen is hidden and none is created.
            if(nowMode != CameraMode.BigScreen)
            {
                // Not big screen view case.
                if (MirrorCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorPram))
                {
                    // Hidden rather than destroyed, so the same entry is reused if a later event
                    // comes while the mode is BigScreen.
                    cursorPram.cursor.SetActive(false);
                }
                return;
            }

            if (!theEvent.isHit)
            {
                if (MirrorCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorPram))
                {
                    cursorPram.cursor.SetActive(false);
                }
                return;
            }
            // The screen is cached from the first hit. Later positions use its transform and
            // collider bounds even if the event names another target.
            if (displayScreen == null)
            {
                displayScreenCollider = theEvent.hitTarget.GetComponent<MeshCollider>();
                displayScreen = theEvent.hitTarget;
            }

            if (!MirrorCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorPram))
            {
                // Create Cursor
                cursorPram = CreateMirrorCursor(theEvent.laserPenInstanceId, theEvent.userName);
            }

            // bounds is the collider's world axis-aligned box, so x and y give the screen's width
            // and height only while the screen faces along the world z axis.
            Vector3 screenSize = displayScreenCollider.bounds.size;
            // Texture coordinates are measured from the screen centre: u grows against
            // transform.right, v grows along transform.up, and the cursor sits 0.01 in front.
            // Example: a width of 2 and u = 0.75 give -(0.25) * 2 = -0.5, half a unit along
            // -right; u = v = 0.5 is the centre.
            cursorPram.cursor.transform.position =
                displayScreen.transform.position
                - (theEvent.texcoord.x - 0.5f) * screenSize.x * displayScreen.transform.right
                + (theEvent.texcoord.y - 0.5f) * screenSize.y * displayScreen.transform.up
                + displayScreen.transform.forward * 0.01f;

            if (theEvent.isHit)
            {
                cursorPram.cursor.SetActive(true);
                // The label copies the hint text alpha, so names fade with the UI. It gets
                // cameraObj on every hit, which also turns it at once.
                cursorPram.cursorController.SetUserNameAlpha(onlineRoomCanvasView.GetHintTextAlphaValue());
                cursorPram.cursorController.SetViewCamera(cameraObj);
            }
        }

        private void OnViewerContentWindowLaserPenCursorEvent(ViewerContentWindowLaserPenCursorEvent theEvent)
        {
            // Update nonevr content window cursor.
            ViewerContentWindowCursor cursorController = null;
            // Content window cursors are shown only in ContentView mode; elsewhere an existing one
            // is hidden.
            if (nowMode != CameraMode.ContentView)
            {
                // Unexpected case.
                if (ContentWindowCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorController))
                {
                    cursorController.gameObject.SetActive(false);
                }
                return;
            }

            if (!theEvent.isHit)
            {
                if (ContentWindowCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorController))
                {
                    cursorController.gameObject.SetActive(false);
                }
                return;
            }

            // Hide other user's ray if pen into other window.
            if(theEvent.hitTargetTrans != null && theEvent.hitTargetTrans.parent != null)
            {
                // The PDSUiStackObj on the hit object or its nearest parent identifies which
                // window was hit.
                PDSUiStackObj hitPdsUiObj = theEvent.hitTargetTrans.GetComponentInParent<PDSUiStackObj>();
                if (hitPdsUiObj != null)
                {
                    var hitWindowObj = hitPdsUiObj.gameObject;
                    // Instance ids compare the hit window with the selected one, and a pen on any
                    // other window has its cursor hidden. When no window is selected, this check
                    // is skipped.
                    if (contentWindowPanel.SelectedContentWindowGameObject != null
                        && hitWindowObj.GetInstanceID() != contentWindowPanel.SelectedContentWindowGameObject.GetInstanceID())
                    {
                        if (ContentWindowCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorController))
                        {
                            cursorController.gameObject.SetActive(false);
                        }
                        return;
                    }
                }
            }

            if(!ContentWindowCursors.TryGetValue(theEvent.laserPenInstanceId, out cursorController))
            {
                // Create Cursor
                cursorController = CreateContentWindowCursor(theEvent.laserPenInstanceId, theEvent.userName);
            }

            // SelectedContentWindowGameObject must be set at this point. Its x lossy scale sizes
            // the cursor, while the position and rotation copy the event's cursor object.
            var scaleValue = contentWindowPanel.SelectedContentWindowGameObject.transform.lossyScale.x;
            cursorController.SetCursorColor(theEvent.cursorColor);
            cursorController.SetSize(scaleValue);
            cursorController.transform.position = theEvent.cursorObject.transform.position;
            cursorController.transform.rotation = theEvent.cursorObject.transform.rotation;
            cursorController.gameObject.SetActive(true);
        }

        public void UpdateTextureParamByQuality(VisualQuality quality)
        {
            Debug.Log("[OnlineRoomStateCanvasController::UpdateTextureParamByQuality] quality:" + quality);

            // Each quality level swaps the image material and the camera's render texture as a
            // pair. An unknown value logs an error and keeps the current pair.
            switch (quality)
            {
                case VisualQuality.High:
                    rawImage.material = image_MatHigh;
                    viewCamera.targetTexture = camRT_High;
                    break;
                case VisualQuality.Mid:
                    rawImage.material = image_MatMid;
                    viewCamera.targetTexture = camRT_Mid;
                    break;
                case VisualQuality.Low:
                    rawImage.material = image_MatLow;
                    viewCamera.targetTexture = camRT_Low;
                    break;
                default:
                    Debug.LogError("[OnlineRoomStateCanvasController::UpdateTextureParamByQuality] Unexpect quality:" + quality);
                    break;
            }

            // Runs for every value, so an unknown quality passes on the texture already in use.
            if (avatarMoveController != null && viewCamera != null)
            {
                avatarMoveController.UpdateRenderTextureSize(viewCamera.targetTexture);
            }
        }

        private void UpdateTextureParamByCurrentQualitySetting()
        {
            VisualQuality currentQuality = PDSSettingsUtils.GetVisualQuality();
            UpdateTextureParamByQuality(currentQuality);
        }

        /// <summary>
        /// Update non-vr camera view.
        /// </summary>
        /// <param name="mode"></param>
        public void SetCameraView(CameraMode mode)
        {
            Debug.Log("[OnlineRoomStateCanvasController::SetCameraView] mode:" + mode);
            
            // nowMode is stored before the mode checks. An unhandled mode therefore still changes
            // nowMode, and with it what Update does, while the camera keeps its old settings.
            nowMode = mode;
            if (mode == CameraMode.FirstPerson)
            {
                // First person view using head status.
                Transform headsetTransform = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                // Perspective at the head's world pose, all layers, skybox clear. Update then
                // keeps the camera on the head every frame.
                nowCamParms.SetParms(false, 0f, null, headsetTransform.position, headsetTransform.eulerAngles, DefaultRect, -1, CameraClearFlags.Skybox);
                
                SetCameraParms(nowCamParms);
            }
            else if(mode == CameraMode.ContentView)
            {
                // The camera takes the selected window anchor's pose, so an anchor must exist when
                // this mode is entered.
                Vector3 camPos = contentWindowPanel.SelectedContentWindowAnchor.transform.position;
                Vector3 camRot = contentWindowPanel.SelectedContentWindowAnchor.transform.eulerAngles;

                // Only the 2DBigScreen layer is rendered. If that layer name is missing,
                // NameToLayer returns -1 and C# masks the shift count to 31, leaving layer 31
                // alone.
                int layerMask = (1 << LayerMask.NameToLayer("2DBigScreen"));
                // The orthographic size follows the window's scale, and the solid colour clear
                // shows the black background set in Start.
                float orgSize = ConvertContentWindowScaleToCameraSize(contentWindowPanel.SelectedContentWindowAnchor.transform.lossyScale.x);
                nowCamParms.SetParms(true, orgSize, null, camPos, camRot, new Rect(0, 0, 1, 1), layerMask, CameraClearFlags.SolidColor);
                SetCameraParms(nowCamParms);
            }
            else if (mode == CameraMode.PowerSave)
            {
                // First person view using head status.
                Transform headsetTransform = VRSystem.instance.HmdManager.CameraHeadObj.transform;

                // No other object render at this time.
                nowCamParms.SetParms(false, 0f, null, headsetTransform.position, headsetTransform.eulerAngles, DefaultRect, (int)ViewerLayerMask.Nothing, CameraClearFlags.SolidColor);

                // With no layers drawn and a solid colour clear, each frame is just the black
                // background.
                SetCameraParms(nowCamParms);
            }
            else
            {
                Debug.Log("[OnlineRoomStateCanvasController::SetCameraView] Unexpect case. It should not happen in this time.");
            }

            if (rawImage != null)
            {
                rawImage.raycastTarget = (mode == CameraMode.PowerSave) ? false : true;
            }
            onlineRoomCanvasView.SetPowerSaveMaskVisible(mode == CameraMode.PowerSave);

            // Re-evaluated on every switch, because the 360 hint may show only in first person.
            Handle360VideoHintIconVisible();
        }

        public void SetCameraParms(CameraParms camParms)
        {
            // Every camera property is written on each call, so no setting from the previous mode
            // survives.
            viewCamera.cullingMask = camParms.LayerMask;
            viewCamera.orthographic = camParms.Orthographic;
            viewCamera.orthographicSize = camParms.OrthographicSize;
            viewCamera.rect = camParms.rect;
            viewCamera.clearFlags = camParms.clearFlags;
            if (camParms.parent == null)
            {
                cameraObj.transform.SetParent(null);
                cameraObj.transform.position = camParms.CamPos;
                cameraObj.transform.rotation = Quaternion.Euler(camParms.CamRot.x, camParms.CamRot.y, camParms.CamRot.z);
            }
            else
            {
                cameraObj.transform.SetParent(camParms.parent);
                cameraObj.transform.localPosition = camParms.CamPos;
                cameraObj.transform.localRotation = Quaternion.Euler(camParms.CamRot.x, camParms.CamRot.y, camParms.CamRot.z);
            }
        }

        private void SetViewCameraActive(bool value)
        {
            if (viewCamera != null)
            {
                // Writes and logs only on a real change.
                if(viewCamera.enabled != value)
                {
                    Debug.Log("[OnlineRoomStateCanvasController::SetViewCameraActive] value:" + value);
                    viewCamera.enabled = value;
                }
            }
        }

        private void SetGodView()
        {
            SetCameraView(CameraMode.God);
        }

        private void SetFirstPersonView()
        {
            SetCameraView(CameraMode.FirstPerson);
        }

        private void SetWebView()
        {
            SetCameraView(CameraMode.WebView);
        }

        private void SetContentView()
        {
            SetCameraView(CameraMode.ContentView);
        }

        private void SetPowerSaveView()
        {
            // Panels are closed after the switch, so none stays open over the blank power save
            // picture.
            SetCameraView(CameraMode.PowerSave);
            // This is for Power Save
            if (settingsPanel != null)
            {
                // Hide settings panel if power save mode actived.
                settingsPanel.SetPanelActive(false);
            }
            if (actionTutorialUI != null && actionTutorialUI.activeSelf)
            {
                // Hide action tutorial if power save mode actived.
                actionTutorialUI.SetActive(false);
            }
            if (SendLogUI != null && SendLogUI.activeSelf)
            {
                // Hide SendLog page if power save mode actived.
                SendLogUI.SetActive(false);
            }
        }

        /// <summary>
        /// Actions when click quit button.
        /// </summary>
        public void QuitClicked()
        {
            Debug.Log("[OnlineRoomStateCanvasController::QuitClicked]");

            // With asking on, the dialog opens with goal NonVrInRoomQuit, and the meeting is left
            // later in OnReceiveCommonConfirmMenuClicked. With asking off, the meeting is left at
            // once.
            if(PDSSettingsUtils.GetAlwaysAskWhenLeaveMeeting() == true)
            {
                // Reset for each dialog, so a check from an earlier dialog does not carry over.
                isDontShowAgainLeaveMeetingTempData = false; // default false.

                string messageText = "STRING_Viewer_InRoom_LeaveTheMeeting";
                EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(
                       LanguageManager.Instance.GetTextValue("STRING_MessageMenu_Title_LeaveMeeting"),
                        LanguageManager.Instance.GetTextValue(messageText),
                        messageText,
                        CommonMessageDlgCanvasController.DlgType.ConfirmCancel, CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomQuit,
                        VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBox,
                        "STRING_Viewer_MessageMenu_Btn_Confirm",
                        "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"));
            }
            else
            {
                isDontShowAgainLeaveMeetingTempData = true; // Since no dialog window, default is true.
                LeaveMeeting();
            }

            isUiButtonClick = true;
        }

        /// <summary>
        /// Leave meeting and change to detailed room info state.
        /// </summary>
        private void LeaveMeeting()
        {
            Debug.LogError("[OnlineRoomStateCanvasController::LeaveMeeting]");

            // With a fast pass ticket the application quits instead of raising the leave events
            // and returning to the room details screen.
            if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                Application.Quit();
                return;
            }

            EventBus.TriggerEvent(new LeaveRoomCauseEvent(LeaveRoomCauseEvent.LeaveRoomCause.LeaveButton));
            EventBus.TriggerEvent(new MenuItemSelectEvent());
            EventBus.TriggerEvent(new StateToChangeEvent((int)AppStateManager.ApplicationState.NV_DetailedRoomScreen));
        }

        /// <summary>
        /// Actions when click switch camera button.
        /// </summary>
        public void OnCameraButtonClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnCameraButtonClick] nowMode:" + nowMode);

            OnPcCameraButtonClick();
            isUiButtonClick = true;
        }

        private void OnPcCameraButtonClick()
        {
            // Only FirstPerson and ContentView switch into each other; every other mode logs an
            // error and stays as it is. Entering ContentView needs a selected content window
            // anchor, which SetCameraView reads.
            switch (nowMode)
            {
                case CameraMode.BigScreen:
                case CameraMode.BigScreenBlack:
                case CameraMode.God:
                case CameraMode.WebView:
                case CameraMode.PowerSave:
                    Debug.LogError("Not implemented");
                    break;
                case CameraMode.FirstPerson:
                    {
                        SetContentView();
                    }
                    break;
                case CameraMode.ContentView:
                    {
                        SetFirstPersonView();
                    }
                    break;
            }
        }

        private void OnMobileCameraButtonClick()
        {
            if (nowMode == CameraMode.God)
            {
                SetFirstPersonView();
            }
            else
            {
                SetGodView();
            }
        }

        /// <summary>
        /// Req VRMeetingVoiceChatManager to mute/unmute, update UI icon.
        /// </summary>
        public void OnMuteButtonClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnMuteButtonClick] isMute:" + isMute);
            // isMute is read before any event is raised, so the click flips the current state. The
            // icon is set right away, and because the requester is Ui, OnLocalMicMute or
            // OnLocalMicUnmute then sets the same icon again.
            if (isMute)
            {
                EventBus.TriggerEvent(new MenuItemSelectEvent());
                EventBus.TriggerEvent(new LocalMicUnmuteEvent((int)LocalMicMuteEvent.Requester.Ui));
                UpdateMuteIcon(false);

                // Telemetry
                EventBus.TriggerEvent(new TelemetryLocalMicUnmuteEvent());
            }
            else
            {
                EventBus.TriggerEvent(new MenuItemSelectEvent());
                EventBus.TriggerEvent(new LocalMicMuteEvent((int)LocalMicMuteEvent.Requester.Ui));
                UpdateMuteIcon(true);

                // Telemetry
                EventBus.TriggerEvent(new TelemetryLocalMicMuteEvent());
            }

            isUiButtonClick = true;
        }

        private void UpdateMuteIcon(bool value)
        {
            // A mute always clears the speaking background. An unmute shows the background only
            // while isSelfSpeaking is true.
            if (value)
            {
                // mute, show "unmute" icon.
                onlineRoomCanvasView.SetButtonUnmute();
                onlineRoomCanvasView.SetSelfSpeakingBackgroundVisible(false);
            }
            else
            {
                // unmute, show "mute" icon.
                onlineRoomCanvasView.SetButtonMute();
                onlineRoomCanvasView.SetSelfSpeakingBackgroundVisible(isSelfSpeaking);
            }
        }

        /// <summary>
        /// Actions when click stand-sit toggle button.
        /// </summary>
        public void OnStandSitButtonClick()
        {
            if (null == VRMeetingAvatarManager.instance || null == VRMeetingAvatarManager.instance.SelfAvatar)
            {
                Debug.LogWarning("[OnlineRoomStateCanvasController::OnStandSitButtonClick] Avatar manager not ready.");
                return;
            }

            Debug.Log("[OnlineRoomStateCanvasController::OnStandSitButtonClick] isStanding:" + isStanding);
            // Change state
            isStanding = !isStanding;

            // controlByUi true keeps the seat events from being raised for the player's own
            // toggle.
            HandleAvatarStandSitPose(true);

            isUiButtonClick = true;
        }

        /// <summary>
        /// Handle all avatar stand/sit related logic.
        /// </summary>
        private void HandleAvatarStandSitPose(bool controlByUi = false, bool isSpecificSeat = false, int seatIndex = -1)
        {
            // Callers must have checked VRMeetingAvatarManager and SelfAvatar. Both branches set
            // the pose, force idle and update the button. Only the host's specific seat path
            // (controlByUi false, isSpecificSeat true) raises a stand or sit event.
            if (isStanding)
            {
                VRMeetingAvatarManager.instance.HMDHeightAdjuster.DisableAlwaysSitMode();
                VRMeetingAvatarManager.instance.SelfAvatar.avatarController.PoseMode = AvatarPoseMode.Stand;
                NoneVRPlayerUtils.isSelfAvatarForceIdle = true;
                UpdateStandSitIcon(false);

                if(controlByUi == false)
                {
                    if(isSpecificSeat == true)
                    {
                        EventBus.TriggerEvent(new ViewerModeAvatarStandEvent());
                    }
                }
            }
            else
            {
                // Try to sit down if has occupied simple chair.
                VRMeetingAvatarManager.instance.HMDHeightAdjuster.EnableAlwaysSitMode();

                VRMeetingAvatarManager.instance.SelfAvatar.avatarController.PoseMode = AvatarPoseMode.Sit;
                NoneVRPlayerUtils.isSelfAvatarForceIdle = true;
                UpdateStandSitIcon(true);

                if (controlByUi == false)
                {
                    if (isSpecificSeat == true)
                    {
                        EventBus.TriggerEvent(new ViewerModeAvatarSitEvent(seatIndex));
                    }
                }
            }
        }

        private void UpdateStandSitIcon(bool isStand)
        {
            // true, passed when the avatar sits, shows the stand button; false, passed when it
            // stands, shows the sit button.
            if (isStand)
            {
                onlineRoomCanvasView.SetButtonStand();
            }
            else
            {
                onlineRoomCanvasView.SetButtonSit();
            }
        }

        /// <summary>
        /// For generic UI action.
        /// </summary>
        public void OnMuteButtonHoverEnter()
        {
            // Each hover pair sets its flag, which holds off auto-hide, and shows or hides the
            // button's label.
            isMuteButtonHovering = true;
            onlineRoomCanvasView.SetMuteButtonTextVisible(true);
        }

        public void OnMuteButtonHoverExit()
        {
            isMuteButtonHovering = false;
            onlineRoomCanvasView.SetMuteButtonTextVisible(false);
        }

        public void OnQuitButtonHoverEnter()
        {
            isQuitButtonHovering = true;
            onlineRoomCanvasView.SetQuitButtonTextVisible(true);
        }

        public void OnQuitButtonHoverExit()
        {
            isQuitButtonHovering = false;
            onlineRoomCanvasView.SetQuitButtonTextVisible(false);
        }

        public void OnSwitchCameraButtonHoverEnter()
        {
            isSwitchCameraButtonHovering = true;
            onlineRoomCanvasView.SetSwitchCameraButtonTextVisible(true);
        }

        public void OnSwitchCameraButtonHoverExit()
        {
            isSwitchCameraButtonHovering = false;
            onlineRoomCanvasView.SetSwitchCameraButtonTextVisible(false);
        }

        public void OnSendLogButtonHoverEnter()
        {
            isSendLogButtonHovering = true;
            onlineRoomCanvasView.SetSendLogButtonTextVisible(true);
        }

        public void OnSendLogButtonHoverExit()
        {
            isSendLogButtonHovering = false;
            onlineRoomCanvasView.SetSendLogButtonTextVisible(false);
        }

        public void OnStandSitButtonHoverEnter()
        {
            isStandSitButtonHovering = true;
            onlineRoomCanvasView.SetStandSitButtonTextVisible(true);
        }

        public void OnStandSitButtonHoverExit()
        {
            isStandSitButtonHovering = false;
            onlineRoomCanvasView.SetStandSitButtonTextVisible(false);
        }

        public void OnContentWindowButtonHoverEnter()
        {
            isContentWindowButtonHovering = true;
            onlineRoomCanvasView.SetContentWindowButtonTextVisible(true);
        }

        public void OnContentWindowButtonHoverExit()
        {
            isContentWindowButtonHovering = false;
            onlineRoomCanvasView.SetContentWindowButtonTextVisible(false);
        }

        public void OnSettingsButtonHoverEnter()
        {
            isSettingButtonHovering = true;
            onlineRoomCanvasView.SetSettingsButtonTextVisible(true);
        }

        public void OnSettingsButtonHoverExit()
        {
            isSettingButtonHovering = false;
            onlineRoomCanvasView.SetSettingsButtonTextVisible(false);
        }

        /// <summary>
        /// Set the switch camera button interactable state.
        /// </summary>
        /// <param name="value"></param>
        private void SetSwitchCameraButtonInteractable(bool value)
        {
            onlineRoomCanvasView.SetSwitchCameraButtonInteractable(value);
        }

        /// <summary>
        /// Handle local avatar create event.
        /// </summary>
        /// <param name="eventArg"></param>
        private void OnAvatarCreateEvent(CreateAvatarEvent eventArg)
        {
            if (eventArg.isLocal == false)
            {
                // Only handle self avatar.
                return;
            }

            if (renderFullAvatarBodyController == null)
            {
                renderFullAvatarBodyController = viewCamera.gameObject.AddComponent<LanneVoRenderingFullBodyObject>();
            }
            if (renderFullAvatarBodyController != null)
            {
                renderFullAvatarBodyController.AvatarController = eventArg.avatarController;
            }
        }

        /// <summary>
        /// Handle escape button press down event.
        /// </summary>
        /// <param name="inEvent"></param>
        private void OnEscapeButtonPressDownEvent(EscapeButtonPressDownEvent inEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnEscapeButtonPressDownEvent]");

            // Takes the same path as the quit button, so the leave confirmation appears when
            // asking is enabled.
            QuitClicked();
        }

        /// <summary>
        /// Handle common conform menu clicked event from common dialog box.
        /// </summary>
        /// <param name="nowEvent"></param>
        public void OnReceiveCommonConfirmMenuClicked(CommonConfirmMenuClickedEvent nowEvent)
        {
            // Events without a menu controller are logged and dropped, here and in the other two
            // dialog handlers.
            if (nowEvent.menuController == null)
            {
                Debug.LogError("[OnlineRoomStateCanvasController::OnReceiveCommonConfirmMenuClicked] Menu is null.");
                return;
            }

            Debug.Log("[OnlineRoomStateCanvasController::OnReceiveCommonConfirmMenuClicked] goal:" + nowEvent.menuController.DialogGoal);
            // Only the quit dialog is confirmed here. The saved setting is the inverse of the
            // check box, so ticking it stores false and the next quit leaves without asking.
            if (nowEvent.menuController.DialogGoal == CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomQuit)
            {
                PDSSettingsUtils.SaveAlwaysAskWhenLeaveMeeting(!isDontShowAgainLeaveMeetingTempData, true);

                LeaveMeeting();
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
            }
        }

        /// <summary>
        /// Handle common cancel menu clicked event from common dialog box.
        /// </summary>
        /// <param name="nowEvent"></param>
        public void OnReceiveCommonCancelMenuClicked(CommonCancelMenuClickedEvent nowEvent)
        {
            if (nowEvent.menuController == null)
            {
                Debug.LogError("[OnlineRoomStateCanvasController::OnReceiveCommonCancelMenuClicked] Menu is null.");
                return;
            }

            Debug.Log("[OnlineRoomStateCanvasController::OnReceiveCommonCancelMenuClicked] goal:" + nowEvent.menuController.DialogGoal);
            if (nowEvent.menuController.DialogGoal == CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomQuit)
            {
                // Close current Common Menu then return to In-room page without leaving room.
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
            }
            else if(nowEvent.menuController.DialogGoal == CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomMainScreenActive)
            {
                // Cancelling either screen sharing dialog also saves its check box with the
                // DialogOptionCancel option, for which IsAlwaysSwitchPresentWhenSharing returns
                // false.
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
                // Keep bind seat status after cancel share screen request.
                VRMeetingDialogManager.instance.SaveDontShowAgain("SwitchCameraDialog", isDontShowAgainSharingNotifyTempData, "DialogOptionCancel", null);
            }
            else if (nowEvent.menuController.DialogGoal == CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomWebViewScreenActive)
            {
                EventBus.TriggerEvent(new CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal.None));
                VRMeetingDialogManager.instance.SaveDontShowAgain("SwitchCameraDialog", isDontShowAgainSharingNotifyTempData, "DialogOptionCancel", null);
            }
        }

        private void OnReceiveCommonCheckBoxSelected(CommonCheckBoxSelectedEvent nowEvent)
        {
            if (nowEvent.menuController == null)
            {
                Debug.LogError("[OnlineRoomStateCanvasController::OnReceiveCommonCheckBoxSelected] Menu is null.");
                return;
            }
            Debug.Log("[OnlineRoomStateCanvasController::OnReceiveCommonCheckBoxSelected] Goal:" + nowEvent.menuController.DialogGoal + ", isChecked:" + nowEvent.isChecked);

            // Both screen sharing goals share one flag, and quit has its own; other goals are
            // ignored.
            if (nowEvent.menuController.DialogGoal == CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomMainScreenActive
                || nowEvent.menuController.DialogGoal == CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomWebViewScreenActive)
            {
                isDontShowAgainSharingNotifyTempData = nowEvent.isChecked;
            }
            else if (nowEvent.menuController.DialogGoal == CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomQuit)
            {
                isDontShowAgainLeaveMeetingTempData = nowEvent.isChecked;
            }
        }

        /// <summary>
        /// Call when local user join voice channel.
        /// </summary>
        /// <param name="theEvent"></param>
        private void OnVoiceChatLocalPlayerJoinedSessionEvent(VoiceChatLocalPlayerJoinedSessionEvent theEvent)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnVoiceChatLocalPlayerJoinedSessionEvent] Force send mute event.");
            // Refreshes the icon from the real mute state, which replaces the muted look set in
            // SetMenuView.
            UpdateMuteIcon(isMute);
            
            #region Enable VoiceImprove.
            EnableVoiceImproveFeature(true);
            #endregion

            // Only the first join updates the Bluetooth buttons. Both join and rejoin reset the
            // power save timer.
            UpdateBluetoothButtonsStatus();
            powerSaveTimer = 0.0f;
        }

        /// <summary>
        /// Call when local user rejoin voice channel.
        /// </summary>
        /// <param name="theEvent"></param>
        private void OnVoiceChatLocalPlayerRejoinedSessionEvent(VoiceChatLocalPlayerRejoinedSessionEvent theEvent)
        {
            // A rejoin redoes the icon and voice improvement but leaves the Bluetooth buttons as
            // they are.
            UpdateMuteIcon(isMute);

            #region Enable VoiceImprove.
            EnableVoiceImproveFeature(true);
            #endregion

            powerSaveTimer = 0.0f;
        }

        /// <summary>
        /// Handle VoiceChatLocalPlayerStartedSpeakingEvent, Use this event if we need speaking icon indicate.
        /// </summary>
        /// <param name="theEvent"></param>
        private void OnVoiceChatLocalPlayerStartedSpeakingEvent(VoiceChatLocalPlayerStartedSpeakingEvent theEvent)
        {
            isSelfSpeaking = true;

            // The speaking background appears only when unmuted. Muted speech is reported instead
            // by the self-mute toast in CheckSelfSpeakingCoroutine.
            if (!isMute) 
            { 
                onlineRoomCanvasView.SetSelfSpeakingBackgroundVisible(true); 
            }
        }

        /// <summary>
        /// Handle VoiceChatLocalPlayerStoppedSpeakingEvent, Use this event if we need speaking icon indicate.
        /// </summary>
        /// <param name="theEvent"></param>
        private void OnVoiceChatLocalPlayerStoppedSpeakingEvent(VoiceChatLocalPlayerStoppedSpeakingEvent theEvent)
        {
            isSelfSpeaking = false;
            // Always clears the background, muted or not.
            onlineRoomCanvasView.SetSelfSpeakingBackgroundVisible(false);
        }

        /// <summary>
        /// This coroutine will check self-speaking status.
        /// </summary>
        /// <returns></returns>
        IEnumerator CheckSelfSpeakingCoroutine()
        {
            // The toast shows whenever muted speech is seen and hides once the countdown runs out.
            // Example: muted speech sets 1.0; after the wait it is 0.5, so the toast stays. With
            // no more speech, the next pass leaves 0.0 and hides it, about 1 s after the last
            // detection. Unmuting sets the countdown to 0 on the next pass, so the toast hides
            // within 0.5 s.
            float countDownTime = 0.0f;

            #region Init self-speaking path
            // The toast also shows once at start. If unmuted, the first pass zeroes the countdown
            // and the toast hides after 0.5 s; if muted but silent, it hides after 1 s.
            countDownTime = selfSpeakingMenuDisplayPeriod;
            toastController.DisplaySelfMuteNotification();
            #endregion

            while (gameObject != null && isDestroying == false)
            {
                if (isMute && isSelfSpeaking)
                {
                    countDownTime = selfSpeakingMenuDisplayPeriod;
                    toastController.DisplaySelfMuteNotification();
                }
                else if(!isMute && countDownTime > 0.0f)
                {
                    // This case can let self-speaking menu shorter.
                    countDownTime = 0.0f;
                }

                yield return checkSelfSpeakingInterval;

                countDownTime -= checkSelfSpeakingPeriod;
                if (countDownTime <= 0.0f)
                {
                    // Called on every pass while the countdown stays at or below zero, because it
                    // keeps decreasing while nothing is detected.
                    toastController.HideSelfMuteNotification();
                }
            }
        }

        /// <summary>
        /// If has any hover then update UI with visible mode
        /// </summary>
        /// <returns></returns>
        bool isAnyButtonHovering()
        {
            // A hover anywhere, including the user profile icons, blocks the auto-hide count and
            // wakes hidden icons.
            return userProfileScrollViewer.IsIconHovering
                || isSwitchCameraButtonHovering
                || isQuitButtonHovering
                || isMuteButtonHovering
                || isSendLogButtonHovering
                || isStandSitButtonHovering
                || isActionTutorialButtonHovering
                || isContentWindowButtonHovering
                || isSettingButtonHovering;
        }

        private void OnSendLogBack()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnSendLogBack]");
            SendLogUI.SetActive(false);
        }

        public void OnSendLogIconBtnClicked()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnSendLogIconBtnClicked]");
            SendLogUI.SetActive(true);
        }

        public void OnActionTutorialButtonHoverEnter()
        {
            isActionTutorialButtonHovering = true;
            onlineRoomCanvasView.SetActionTutorialButtonTextVisible(true);
        }

        public void OnActionTutorialButtonHoverExit()
        {
            isActionTutorialButtonHovering = false;
            onlineRoomCanvasView.SetActionTutorialButtonTextVisible(false);
        }

        public void OnActionTutorialBtnClicked()
        {
            actionTutorialUI.SetActive(true);
        }

        public void OnActionTutorialCancelBtnClicked()
        {
            actionTutorialUI.SetActive(false);
        }

        /// <summary>
        /// Call by UI.
        /// </summary>
        public void OnBluetoothBtnClicked()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnBluetoothBtnClicked] isEverPressBTButton:" + isEverPressBTButton);
            // The first press requests true, the next false, and so on in turn.
            if (isEverPressBTButton == false)
            {
                VRMeetingMicrophoneManager.instance.SetMicrophoneDevice(true);
            }
            else
            {
                VRMeetingMicrophoneManager.instance.SetMicrophoneDevice(false);
            }

            isEverPressBTButton = !isEverPressBTButton;
        }

        public void OnBluetoothWarningBtnClicked()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnBluetoothWarningBtnClicked]");
            // A new click restarts the full 3 s; Update counts it down and hides the dialog.
            bluetoothWarningDialogDisplayTimer = bluetoothWarningDisplayPeriod;
            onlineRoomCanvasView.SetBluetoothWarningDialogVisible(true);
        }

        private void SetBluetoothButtonStatus(bool value)
        {
            Debug.Log("[OnlineRoomStateCanvasController::SetBluetoothButtonStatus] value:" + value);

            onlineRoomCanvasView.SetBluetoothButtonWorking(value);
        }

        private void UpdateBluetoothButtonsStatus()
        {
            bool isBluetoothHeadsetConnected = NativeAudioManager.instance.IsBluetoothHeadsetConnected();
            // When Bluetooth headsets are supported, the Bluetooth button shows and is usable only
            // while one is connected. Otherwise, a connected headset shows the warning button
            // instead.
            if (NativeAudioManager.instance.IsSupportBluetoothHeadset() == true)
            {
                onlineRoomCanvasView.SetBluetoothWarningButtonVisible(false);

                onlineRoomCanvasView.SetBluetoothButtonVisible(isBluetoothHeadsetConnected);
                onlineRoomCanvasView.SetBluetoothButtonInteractable(isBluetoothHeadsetConnected);
            }
            else
            {
                onlineRoomCanvasView.SetBluetoothButtonVisible(false);
                onlineRoomCanvasView.SetBluetoothWarningButtonVisible(isBluetoothHeadsetConnected);
            }
        }

        private void UpdateViewerAudioSolution()
        {
        }


        private void RestartVoiceChatSpeakers()
        {
        }

        public void OnEmojiRootButtonClick()
        {
            if (null == VRMeetingAvatarManager.instance || null == VRMeetingAvatarManager.instance.SelfAvatar)
            {
                Debug.LogWarning("[OnlineRoomStateCanvasController::OnEmojiRootButtonClick] Avatar manager not ready.");
                return;
            }

            Debug.Log("[OnlineRoomStateCanvasController::OnEmojiRootButtonClick]");
            bool isEmojiListActive = onlineRoomCanvasView.IsEmojiListActive();
            onlineRoomCanvasView.SetEmojiListActive(!isEmojiListActive);

            isUiButtonClick = true;
        }

        public void OnEmojiIconHappyClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnEmojiIconHappyClick]");
        }

        public void OnEmojiIconThumbsDownClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnEmojiIconThumbsDownClick]");
        }

        public void OnEmojiIconThumbsUpClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnEmojiIconThumbsUpClick]");
        }

        public void OnEmojiIconHeartClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnEmojiIconHeartClick]");
        }

        public void OnEmojiIconClapClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnEmojiIconClapClick]");
        }

        public void OnContentWindowIconClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnContentWindowIconClick]");
            if (contentWindowPanel != null)
            {
                contentWindowPanel.SetPanelActive(true);
            }

            isUiButtonClick = true;
        }

        public void OnSettingsButtonClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnSettingsButtonClick]");
            if (settingsPanel != null)
            {
                settingsPanel.SetPanelActive(true);
            }

            isUiButtonClick = true;
        }

        private void OnUserListButtonClick(List<UserProfile2DController> userProfileList)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnUserListButtonClick] user count:" + userProfileList.Count);

            isUiButtonClick = true;
        }

        /// <summary>
        /// Handle content window selected changed.
        /// </summary>
        /// <param name="obj"></param>
        private void OnContentWindowItemChange(GameObject obj)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnContentWindowItemChange] nowMode: " + nowMode);

            // A non-null window always enters the content view again, which also re-aims the
            // camera at it. Null leaves content view for first person; in first person, only the
            // 360 hint is updated.
            isContentViewActive = obj != null;
            if (isContentViewActive)
            {
                SetContentView();
            }
            else if (!isContentViewActive && nowMode == CameraMode.ContentView)
            {
                // When content view on but selected window has been removed or this user is not casting presenter,
                // then force change back to first person view.
                Debug.Log("[OnlineRoomStateCanvasController::OnContentWindowItemChange] Detect current content view close, force back to first person view.");
                SetFirstPersonView();
            }
            else if (!isContentViewActive && nowMode == CameraMode.FirstPerson)
            {
                Handle360VideoHintIconVisible();
            }
        }

        private void OnContentWindowScaleChange(float lossyScaleValue)
        {
            // Only the orthographic size changes here; the camera's pose follows the anchor in
            // Update.
            Debug.Log("[OnlineRoomStateCanvasController::OnContentWindowScaleChange] lossyScaleValue:" + lossyScaleValue);

            // Update orthographic camera view
            viewCamera.orthographicSize = ConvertContentWindowScaleToCameraSize(lossyScaleValue);
        }

        private void OnContentWindowItemsCountChange(int value)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnContentWindowItemsCountChange] value:" + value);
            onlineRoomCanvasView.SetContentWindowsButtonInteractable((value > 0) ? true : false);
        }

        /// <summary>
        /// Convert lossy scale value to camera orthographic size value.
        /// Use content view orthographic size as basic orthographicSize.
        /// Adjust orthographic camera view depend on window size.
        /// </summary>
        /// <param name="scaleValue"></param>
        /// <returns></returns>
        private float ConvertContentWindowScaleToCameraSize(float scaleValue)
        {
            // Example: a lossy scale of 2 gives 0.25 * 2 = 0.5. Since the orthographic size is
            // half the view height, the camera then sees 1.0 world unit from top to bottom.
            return contentViewOrthographicSize * scaleValue;
        }

        private void OnSettingsPanelActiveCallback(bool isVisible)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnSettingsPanelActiveCallback] isVisible: " + isVisible);
            // Force disable/enable ViewCamera
            viewCameraCheckTimer = 0.0f;
            // The camera is off while settings are visible. The timer reset gives a full period
            // before the watchdog next checks.
            SetViewCameraActive(!isVisible);
        }

        /// <summary>
        /// Allow auto rotation between the landscape orientations only.
        /// </summary>
        private void SetScreenAutoLandscape()
        {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
            // AutoRotation lets the screen turn only to the orientations enabled above, here the
            // two landscape ones.
            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        /// <summary>
        /// This is utils to enable AEC/NS features.
        /// </summary>
        /// <param name="enabled"></param>
        private void EnableVoiceImproveFeature(bool enabled)
        {
            // Each feature is switched only when it differs from the wanted state. The audio
            // source is restarted only when enabling.
            if (VRMeetingVoiceChatManager.instance.IsAECEnabled() != enabled)
            {
                VRMeetingVoiceChatManager.instance.EnableAEC(enabled);
            }

            if (VRMeetingVoiceChatManager.instance.IsNoiseSuppressionEnabled() != enabled)
            {
                VRMeetingVoiceChatManager.instance.EnableNoiseSuppression(enabled);
            }

            if (enabled == true)
            {
                VRMeetingVoiceChatManager.instance.RestartAudioSource();
            }
        }

        private void UpdateAudioNativeSpeakerStatus(bool isPlugIn)
        {
        }

        private void UpdateIosUnityMicAudioParameter()
        {
        }

        /// <summary>
        /// Update detection threshold depend on wired headphone status.
        /// </summary>
        /// <param name="isSpeakerOn"></param>
        private void UpdatetVoiceDetectionThreshold(bool isSpeakerOn)
        {
            if (isSpeakerOn == true)
            {
                // The model check is a substring match on SystemInfo.deviceModel.
                if (SystemInfo.deviceModel.Contains("Google Pixel") == true)
                {
                    VRMeetingVoiceChatManager.instance.SetVoiceDetectionThreshold(VoiceDetectThresholdPixelSpeakerOn);
                }
                else
                {
                    VRMeetingVoiceChatManager.instance.SetVoiceDetectionThreshold(VoiceDetectThresholdGenericSpeakerOn);
                }
            }
            else
            {
                VRMeetingVoiceChatManager.instance.SetVoiceDetectionThreshold(VoiceDetectThresholdSpeakerOff);
            }
        }

        private void UpdateAudioProcessingSolution(bool isPlugIn)
        {
        }

        private void EnableWebRtcDspFullSolution(bool enabled)
        {
            // Switches each of DSP, AEC, AGC and noise suppression only when it differs from
            // enabled; nothing is restarted afterwards.
            if (VRMeetingVoiceChatManager.instance.IsWebRtcDspEnabled() != enabled)
            {
                VRMeetingVoiceChatManager.instance.EnableWebRtcDsp(enabled);
            }

            if (VRMeetingVoiceChatManager.instance.IsAECEnabled() != enabled)
            {
                VRMeetingVoiceChatManager.instance.EnableAEC(enabled);
            }

            if (VRMeetingVoiceChatManager.instance.IsAGCEnabled() != enabled)
            {
                VRMeetingVoiceChatManager.instance.EnableAGC(enabled);
            }

            if (VRMeetingVoiceChatManager.instance.IsNoiseSuppressionEnabled() != enabled)
            {
                VRMeetingVoiceChatManager.instance.EnableNoiseSuppression(enabled);
            }
        }

        /// <summary>
        /// Update render image rect to match aspect ratio and golden zoom rate.
        /// </summary>
        private void UpdateRenderImageRect()
        {
            // Mobile only. Only match values of exactly 0 or 1 resize the image. Example: a
            // reference of 1920x1080 on a 2400x1080 screen gives scaleX 1.25 and scaleY 1.0. With
            // match 0 the size becomes 1920 * 0.8 by 1080 * 0.8, that is 1536x864. With match 1 it
            // becomes 2400x1350.
            if(NoneVRPlayerUtils.IsNonVrMobileMode() == true)
            {
                // Keep aspect ratio depend on BigScreen modify.
                Vector2 resolution = canvasScaler.referenceResolution;
                float matchRate = canvasScaler.matchWidthOrHeight;
                float scaleX =  ((float)Screen.width / resolution.x);
                float scaleY = ((float)Screen.height / resolution.y);
                if (0.0f == matchRate)
                {
                    RenderImageTransform.sizeDelta = new Vector2(resolution.x * (scaleY / scaleX), resolution.y * (scaleY / scaleX));
                }
                else if (1.0f == matchRate)
                {
                    RenderImageTransform.sizeDelta = new Vector2(resolution.x * (scaleX / scaleY), resolution.y * (scaleX / scaleY));
                }

                // Seal adjustment if in the fit full screen mode and has nonVR camera rotation.
                if (nowMode == CameraMode.BigScreenBlack || nowMode == CameraMode.BigScreen || nowMode == CameraMode.WebView || nowMode == CameraMode.ContentView)
                {
                    // In these modes, the size is reset to the reference resolution after the
                    // match step.
                    RenderImageTransform.sizeDelta = resolution;
                }
            }
        }

        /// <summary>
        /// Calculate camera transform by head rotation and offset.
        /// </summary>
        private void UpdateViewCameraFollowHead()
        {
            if (isSupportScrollChangeView)
            {
                // Use wheel scroll mouse to modify ZOOM factor.
                float routeValue = Input.GetAxis("Mouse ScrollWheel") * -1f;
                // Negated, so a positive wheel axis lowers the ratio and brings the camera back
                // toward the head.
                if (routeValue != 0.0f)
                {
                    zoomDeltaRatio += routeValue;

                    // Avoid a too small offset that can leave no camera view.
                    if (zoomDeltaRatio <= firstPersonCameraMinDeltaRatio && zoomDeltaRatio > 0.0f)
                    {
                        // Example: from 0, a step of 0.1 gives 0.1, which snaps up to 0.45. From
                        // 0.45, a step of -0.1 gives 0.35, which snaps down to 0. After the clamps
                        // the ratio is therefore 0 or between 0.45 and 1. At 0.45, the default
                        // maximum gives an offset of (0, 0.09, -0.54), and at 1 the full (0, 0.2,
                        // -1.2).
                        zoomDeltaRatio = routeValue > 0.0f ? firstPersonCameraMinDeltaRatio : 0.0f;
                    }

                    // Clamp value floor and ceiling while operate routeValue.
                    zoomDeltaRatio = zoomDeltaRatio > 1.0f ? 1.0f : zoomDeltaRatio;
                    zoomDeltaRatio = zoomDeltaRatio < 0.0f ? 0.0f : zoomDeltaRatio;

                    firstPersonCameraCurrentOffset = Vector3.Lerp(Vector3.zero, firstPersonCameraMaxOffset, zoomDeltaRatio);
                }
            }

            if (nowMode == CameraMode.FirstPerson)
            {
                Transform headsetTransform = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                // TransformPoint applies the offset in the head's local space, so a negative z
                // places the camera behind the head along its facing.
                viewCamera.transform.position = headsetTransform.TransformPoint(firstPersonCameraCurrentOffset);
               
                viewCamera.transform.rotation = headsetTransform.rotation;
            }
        }

        /// <summary>
        /// Update camera transform by current content window.
        /// </summary>
        private void UpdateViewCameraFollowContentWindow()
        {
            
            // With no selected window nothing moves, and the camera keeps its last pose.
            if (this.contentWindowPanel != null && this.contentWindowPanel.SelectedContentWindowAnchor != null)
            {
                viewCamera.transform.position = contentWindowPanel.SelectedContentWindowAnchor.transform.position;
                viewCamera.transform.eulerAngles = contentWindowPanel.SelectedContentWindowAnchor.transform.eulerAngles;
            }
        }

        /// <summary>
        /// Show current presenter name while shared window change.
        /// </summary>
        /// <param name="value"></param>
        private void DisplayMainScreenPresenterNotifyCommonMenu(string value)
        {
            isDontShowAgainSharingNotifyTempData = false; // default false.
            string messageText = "STRING_Viewer_MessageMenu_BigScreenCheck_Msg";

            string text = LanguageManager.Instance.GetTextValue(messageText);
            // value fills the localized message's {0} slot. A slot numbered 1 or higher would make
            // string.Format throw FormatException.
            text = string.Format(text, value);

            // The answer comes back through the common menu events with goal
            // NonVrInRoomMainScreenActive, and the check box state through
            // OnReceiveCommonCheckBoxSelected.
            EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(
                LanguageManager.Instance.GetTextValue(""),
                text,
                messageText,
                CommonMessageDlgCanvasController.DlgType.ConfirmCancel, CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomMainScreenActive,
                VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBoxOption,
                "STRING_Viewer_MessageMenu_Btn_Confirm",
                "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"));
        }

        /// <summary>
        /// Show current presenter name while shared window change.
        /// </summary>
        /// <param name="value"></param>
        private void DisplayWebViewScreenPresenterNotifyCommonMenu(string value)
        {
            isDontShowAgainSharingNotifyTempData = false; // default false.
            string messageText = "STRING_Viewer_MessageMenu_BigScreenCheck_Msg";

            string text = LanguageManager.Instance.GetTextValue(messageText);
            text = string.Format(text, value);

            // Same dialog as for the main screen, told apart only by the goal
            // NonVrInRoomWebViewScreenActive.
            EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(
                LanguageManager.Instance.GetTextValue(""),
                text,
                messageText,
                CommonMessageDlgCanvasController.DlgType.ConfirmCancel, CommonMessageDlgCanvasController.DlgGoal.NonVrInRoomWebViewScreenActive,
                VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBoxOption,
                "STRING_Viewer_MessageMenu_Btn_Confirm",
                "STRING_Viewer_MessageMenu_UploadLog_Btn_Cancel"));
        }

        private bool IsNeedDisplayPresenterNotify()
        {
            if (VRMeetingDialogManager.instance != null)
            {
                string selectedValue = "";
                // The notice is shown unless a don't-show-again choice is saved, and always when
                // there is no dialog manager.
                return !VRMeetingDialogManager.instance.GetDontShowAgain("SwitchCameraDialog", out selectedValue);
            }

            return true;
        }

        private bool IsAlwaysSwitchPresentWhenSharing()
        {
            if (VRMeetingDialogManager.instance != null)
            {
                string selectedValue = "";
                VRMeetingDialogManager.instance.GetDontShowAgain("SwitchCameraDialog", out selectedValue);

                // Only a saved DialogOptionOk counts. The cancel handlers save DialogOptionCancel,
                // so after a cancel this returns false.
                if (selectedValue == "DialogOptionOk")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Return true if user ever teach action tutorial.
        /// </summary>
        /// <returns></returns>
        private bool IsEverTeachViewerModeActionTutorial()
        {
            // Any missing link in the saved data chain gives false. Start then shows the tutorial
            // again, and its save attempt does nothing.
            return VRMeetingDataManager.instance != null
                && VRMeetingDataManager.instance.PersonalSavedData != null
                && VRMeetingDataManager.instance.PersonalSavedData.CurrentData != null
                && VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting != null
                && VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.viewerModeActionTutorial;
        }

        /// <summary>
        /// Save whether the action tutorial has been taught.
        /// </summary>
        /// <param name="value"></param>
        private void UpdateEverTeachViewerModeActionTutorialStatus(bool value)
        {
            if (VRMeetingDataManager.instance != null
                && VRMeetingDataManager.instance.PersonalSavedData != null
                && VRMeetingDataManager.instance.PersonalSavedData.CurrentData != null
                && VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting != null
                )
            {
                Debug.Log("[OnlineRoomStateCanvasController::UpdateEverTeachViewerModeActionTutorialStatus] value:" + value);
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.viewerModeActionTutorial = value;
                // Saved to the server with no completion callback.
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);
            }
        }

        private string[] OnGetViewerCastingPresenterIds()
        {
            if (contentWindowPanel != null)
            {
                return contentWindowPanel.GetCastingPresenterIds();
            }
            return null;
        }

        private void OnUserActionPrivateTalkButtonClick(string userId)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnUserActionPrivateTalkButtonClick] userId:" + userId);
            if(userActionMenu != null)
            {
                // The click counts as activity, the menu closes, and then the request event is
                // raised. Without a menu, nothing happens.
                isUiButtonClick = true;
                userActionMenu.SetUiVisible(false, false);
                EventBus.TriggerEvent(new PrivateTalkMenuEvent(userId, true));
            }
        }

        private void OnUserActionPinButtonClick(string userId, bool isPinned)
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnUserActionPinButtonClick] userId:" + userId);
            if(userActionMenu != null)
            {
                isUiButtonClick = true;
                userActionMenu.SetUiVisible(false, false);
                EventBus.TriggerEvent(new ViewerModeUserPinEvent(userId, isPinned));
            }
        }

        private void OnLeave360VideoButtonClick()
        {
            Debug.Log("[OnlineRoomStateCanvasController::OnLeave360VideoButtonClick]");
            // Hides the 360 sphere and then re-reads its IsShow state for the hint.
            HTCMoviePlayer.Video360SphereManager.Instance.Hide();
            Handle360VideoHintIconVisible();
        }

        private void Handle360VideoHintIconVisible()
        {
            if(viewer360HintController == null)
            {
                return;
            }

            // The hint shows only in first person, and there only while the 360 sphere is showing.
            if (nowMode == CameraMode.FirstPerson)
            {
                viewer360HintController.SetUiVisible(HTCMoviePlayer.Video360SphereManager.Instance.IsShow);
            }
            else
            {
                viewer360HintController.SetUiVisible(false);
            }
        }

        /// <summary>
        /// Both directions reset the idle timer, so after the icons come back, a new hide needs a
        /// full idle period.
        /// </summary>
        private void DoUiHide(bool value)
        {
            if(value == true)
            {
                userProfileScrollViewer.HideIcon();
                onlineRoomCanvasView.HideIcon();
                isHideIcon = true;
                accumulatedNotMoveTimer = 0.0f;
            }
            else
            {
                userProfileScrollViewer.ShowIcon();
                onlineRoomCanvasView.ShowIcon();
                isHideIcon = false;
                accumulatedNotMoveTimer = 0.0f;
            }
        }

        /// <summary>
        /// If mouse has not moved then accumulate timer.
        /// If timer has expired, 
        /// then hide all icons until cursor back or any user behavior detect.
        /// </summary>
        private void HandleUiAutoHideLogic()
        {
            // Force icons hidden while sendlog or tutorial menu show.
            if (SendLogUI.activeInHierarchy == true || actionTutorialUI.activeInHierarchy == true)
            {
                // Runs every frame while either page is open. deltaMousePos is zeroed, so power
                // save sees no movement either. previousMousePos is not updated, so the first
                // delta after closing is measured from before the page opened.
                DoUiHide(true);
                deltaMousePos = Vector3.zero;
                return;
            }

            deltaMousePos = Input.mousePosition - previousMousePos;

            // While the icons are hidden, the delta test, a hover, a reported click or a UI button
            // press wakes them, but only while the application has focus.
            if (isHideIcon == true)
            {
                // Back to original state.
                // Show UI while press mouse left button and move mouse.
                if (
                        (deltaMousePos.x > 1.0f || deltaMousePos.y > 1.0f
                        || isAnyButtonHovering() || isMouseClickDetected || isUiButtonClick)
                        && Application.isFocused
                        )
                {
                    DoUiHide(false);
                }
            }
            else
            {
                if (deltaMousePos.x <= 1.0f && deltaMousePos.y <= 1.0f)
                {
                    // Do not accumulate if detect any hover
                    // This operation user operation detected.
                    if (!isAnyButtonHovering() && !isMouseClickDetected && !isUiButtonClick)
                    {
                        // Disable UI(all icon and avatar).
                        accumulatedNotMoveTimer += Time.deltaTime;
                        // Example: with the 7 s period at 60 frames a second, about 420 idle
                        // frames in a row hide the icons. Any activity in between sets the count
                        // back to 0.
                        if (accumulatedNotMoveTimer >= uiAutoHidePeriod)
                        {
                            DoUiHide(true);
                        }
                    }
                    else
                    {
                        accumulatedNotMoveTimer = 0.0f;
                    }
                }
                else
                {
                    accumulatedNotMoveTimer = 0.0f;
                }
            }

            // Saved last, so the next frame's delta covers exactly one frame.
            previousMousePos = Input.mousePosition;
        }

        private bool IsDetectUserInteraction()
        {
            // True while the left, right or middle button is held in this frame.
            if (Input.GetMouseButton(0) == true
                || Input.GetMouseButton(1) == true
                || Input.GetMouseButton(2) == true)
            {
                // Has mouse interaction.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Switch between first person view and power save mode.
        /// </summary>
        private void HandlePowerSaveLogic()
        {
            // Only support first person view and content windows view change to power save state.
            if (nowMode == CameraMode.PowerSave)
            {
                // Waking needs focus plus the delta test, a held mouse button or a visible content
                // view UI. It always returns to first person, whatever mode power save was entered
                // from.
                if (
                        (deltaMousePos.x > 1.0f || deltaMousePos.y > 1.0f || IsDetectUserInteraction() || contentWindowPanel.IsContentViewUiVisible)
                        && Application.isFocused
                        )
                {
                    NoneVRPlayerUtils.SetPowerSaveModeActive(false);

                    SetFirstPersonView();
                    powerSaveTimer = 0.0f;
                }
            }
            else if (nowMode == CameraMode.ContentView)
            {
                // The content view never counts toward power save.
                powerSaveTimer = 0.0f;
            }
            else
            {
                if (deltaMousePos.x <= 1.0f && deltaMousePos.y <= 1.0f)
                {
                    // Recalculate power save timer but no operation detect and need to update core content.
                    if (!IsDetectUserInteraction() && !contentWindowPanel.IsContentViewUiVisible)
                    {
                        powerSaveTimer += Time.deltaTime;

                        // Example: with a 300 s setting, five idle minutes switch to the power
                        // save view and turn on the power save mode in NoneVRPlayerUtils.
                        if (powerSaveTimer >= powerSavePeriod)
                        {
                            SetPowerSaveView();
                            // The view switches first and the power save mode is turned on second.
                            // Waking undoes them in the reverse order.
                            NoneVRPlayerUtils.SetPowerSaveModeActive(true);
                        }
                    }
                    else
                    {
                        powerSaveTimer = 0.0f;
                    }
                }
                else
                {
                    powerSaveTimer = 0.0f;
                }
            }
        }

        private void HandleAgoraAudioResetLogic()
        {
        }

        /// <summary>
        /// Force ON ViewCamera if unexpected camera disable while switching view in non-power-save mode
        /// </summary>
        private void HandleViewCameraEnableLogic()
        {
            if (viewCamera == null || settingsPanel == null)
            {
                return;
            }

            // Force enable view camera to prevent un-expected disable.
            viewCameraCheckTimer += Time.deltaTime;
            // Checks each time the timer passes 1 s. A camera left disabled while the settings UI
            // is hidden is turned back on.
            if (viewCameraCheckTimer > viewCameraCheckPeriod)
            {
                viewCameraCheckTimer = 0.0f;
                if (viewCamera.enabled == false
                    && settingsPanel.IsSettingsUiVisible == false)
                {
                    Debug.Log("[OnlineRoomStateCanvasController::HandleViewCameraEnableLogic] Detect un-expected case, force open view camera.");
                    SetViewCameraActive(true);
                }
            }
        }

        void Update()
        {
            // Order matters here. The follow calls move the camera before it renders,
            // HandleUiAutoHideLogic computes deltaMousePos before HandlePowerSaveLogic reads it,
            // and both read the click flags before they are cleared below.
            UpdateRenderImageRect();

            if(nowMode == CameraMode.FirstPerson)
            {
                UpdateViewCameraFollowHead();
            }
            else if (nowMode == CameraMode.ContentView)
            {
                UpdateViewCameraFollowContentWindow();
            }

            HandleUiAutoHideLogic();
            HandlePowerSaveLogic();
            HandleAgoraAudioResetLogic();
            HandleViewCameraEnableLogic();

            // Reset mouse click cache while all process finish.
            isMouseClickDetected = false; // reset.
            // Cleared after both handlers have read them, so a click reported before this Update
            // counts for this frame only.
            isUiButtonClick = false;

            // Update bluetooth warning dialog timer
            if(bluetoothWarningDialogDisplayTimer > 0.0f)
            {
                // Example: after a click, the 3 s timer reaches 0 about 180 frames later at 60
                // frames a second, and the dialog hides once.
                bluetoothWarningDialogDisplayTimer -= Time.deltaTime;
                if(bluetoothWarningDialogDisplayTimer <= 0.0f)
                {
                    onlineRoomCanvasView.SetBluetoothWarningDialogVisible(false);
                }
            }
            
        }
    }
}
