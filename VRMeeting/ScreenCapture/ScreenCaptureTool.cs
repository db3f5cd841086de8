/*
 * A camera tool held by one hand. On Start it finds the scene's ScreenCaptureDevice, builds a
 * ScreenCaptureService sized from the screenshot resolution setting, turns the camera on and
 * places itself for hand tracking or controller use. Enable and Disable are the only switch, and
 * each is guarded by the service's IsEnable, so its callers can call them freely: UI pointing in
 * Update, overlay menu focus, handshakes and destruction. While the camera is on, trigger and
 * pinch commands for the holding hand call Capture. Destroying the GameObject, as a host lock
 * does, turns the camera off and destroys the service's camera.
 */
using UnityEngine;
// using HTC.UnityPlugin.Vive;
// using VRMeeting.Avatar;
using CommonComponent;
using VRMeeting.Commands;
using DG.Tweening;
using VRMeeting.HandTracking;
using VRMeeting.Events.Note;
// using VRMeeting.Events.Scene;
using VRMeeting.Events.Handshake;
using VRMeeting.SavedData;
using VRMeeting.Events.UI;
using VRMeeting.Events.PDS;
using VRMeeting.Multiplayer;
using VRMeeting.Events.HostControl;
// using VRMeeting.Events.MeetingFlow;
using VRMeeting.Events;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.AvatarCollider;
using CommonComponent.HandTracking;

namespace VRMeeting.ScreenCapture
{
    /// <summary>
    /// Turns its camera off while its hand points at UI, and back on once the hand points away.
    /// </summary>
    public class ScreenCaptureTool : UiAwareTool
    {
        #region PUBLIC
        /// <summary>
        /// The device sets this right after Instantiate, before Start runs, so Start and Enable see
        /// the right hand.
        /// </summary>
        public CommonComponent.Hand CurrentHoldHand { set { currentHoldHand = value; } }
        /// <summary>
        /// False until Start has created the service.
        /// </summary>
        public bool IsEnable
        {
            get
            {
                if (screenCaptureService == null)
                    return false;

                return screenCaptureService.IsEnable;
            }
        }
        /// <summary>
        /// Static, so it is shared by all tools and outlives each one. It holds the clamped value
        /// after every FOV change.
        /// </summary>
        public static float fovDegree = 60f;
        #endregion

        #region PRIVATE
        [SerializeField] private ScreenCaptureToolView screenCaptureView;

        private ScreenCaptureService screenCaptureService;

        /// <summary>
        /// Enable reads the capture mode from it, so a device must be present when the tool starts.
        /// </summary>
        private ScreenCaptureDevice screenCaptureDevice;

        /// <summary>
        /// The trigger and pinch commands both call Capture. New instances are made on every
        /// Enable, so Disable unregisters the same objects it registered.
        /// </summary>
        private ScreenCaptureTakePictureCommand pictureCommand;
        private ScreenCaptureTakePictureCommand handTrackingPictureCommand;
        /// <summary>
        /// Snapshot taken when the first overlay menu opens, telling whether the camera should come
        /// back when the last one closes.
        /// </summary>
        private bool isEnableWhenOverlayMenuFocused;
        /// <summary>
        /// Counts nested overlay menus, so the camera stays off until every one has lost focus.
        /// </summary>
        private int overlayMenuCount = 0;
        /// <summary>
        /// Made only for 3DOF controllers, as a pivot the tool hangs from.
        /// </summary>
        private GameObject dummySphereFor3Dof = null;
        private Hand currentHoldHand;

        /// <summary>
        /// Last frame's pointing state; Update acts only on the frames where this changes.
        /// </summary>
        private bool previousPointingAtUi = false;
        /// <summary>
        /// Stops Update from turning the camera back on during a handshake.
        /// </summary>
        private bool isDisabledByHandshake = false;

        private void SetCaptureTextureSize(ScreenCaptureService screenCaptureService)
        {
            // Maps the setting to pixels: 1080P to 1920x1080, 2K to 2560x1440 and 4K to 3840x2160.
            // The service uses the new size only at its next Enable.
            switch (PDSSettingsUtils.GetScreenshotResolution())
            {
                case ScreenshotResolutionType._1080P:
                    screenCaptureService.SetCaptureTextureSize(1920, 1080);
                    break;
                case ScreenshotResolutionType._2K:
                    screenCaptureService.SetCaptureTextureSize(2560, 1440);
                    break;
                case ScreenshotResolutionType._4K:
                    screenCaptureService.SetCaptureTextureSize(3840, 2160);
                    break;
            }

            UpdateResolutionText();
        }


        #endregion

        #region MONO
        private void Start()
        {
            Debug.Log("[ScreenCaptureTool::Start]");
            screenCaptureDevice = FindObjectOfType<ScreenCaptureDevice>();

            screenCaptureService = new ScreenCaptureService();
            // The size is set before the first Enable, so the first texture already matches the
            // setting.
            SetCaptureTextureSize(screenCaptureService);

            Enable();

            // A detected tracked hand on the holding side selects the hand-tracking pose;
            // otherwise the pose depends on the controller type.
            if (currentHoldHand == Hand.LEFT ? HandTrackingSystem.instance.LeftHandManager.IsHandDetected : HandTrackingSystem.instance.RightHandManager.IsHandDetected)
            {
                SetAsHandTrackingModeTransform();
            }
            else
            {
                SetAsControllerModeTransform();
            }

            // These subscriptions last from Start until OnDestroy, while the host-lock and
            // settings handlers follow OnEnable and OnDisable.
            EventBus.StartListeningEvent<ScreenCaptureNoteSaveEvent>(OnScreenCapNoteSaved);
            EventBus.StartListeningEvent<ScreenCaptureNoteCloseEvent>(OnScreenCapNoteClosed);
            EventBus.StartListeningEvent<OverlayMenuFocusEvent>(OnOverlayMenuFocus);
            EventBus.StartListeningEvent<OverlayMenuLeaveFocusEvent>(OnOverlayMenuLeaveFocus);
            EventBus.StartListeningEvent<ChangeScreenCaptureModeEvent>(OnScreenCaptureModeChanged);
            EventBus.StartListeningEvent<ChangeScreenCaptureFovEvent>(OnScreenCaptureFovChanged);
            EventBus.StartListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);

            EventBus.TriggerEvent(new ScreenCaptureObjectSpawnEvent(currentHoldHand, transformInitPosition, transformInitRotation));
            EventBus.TriggerEvent(new ScreenCaptureHandAssignedEvent(currentHoldHand));
        }

        private void UpdateResolutionText()
        {
            switch (PDSSettingsUtils.GetScreenshotResolution())
            {
                case ScreenshotResolutionType._1080P:
                    screenCaptureView.SetResolutionText("1080P");
                    break;
                case ScreenshotResolutionType._2K:
                    screenCaptureView.SetResolutionText("1440P");
                    break;
                case ScreenshotResolutionType._4K:
                    screenCaptureView.SetResolutionText("2160P (4K)");
                    break;
            }
        }

        private void Update()
        {
            var isPointingAtUi = this.IsPointingAtUi(currentHoldHand);
            // Rising edge: when the hand starts pointing at UI, the camera goes off without the
            // close animation.
            if(previousPointingAtUi == false)
            {
                if (isPointingAtUi == true)
                    Disable(false);
            }

            if (previousPointingAtUi == true)
            {
                // Falling edge: the camera comes back only when no overlay menu is focused and no
                // handshake holds it off. For example, pointing away while a menu is open leaves
                // it off.
                if (isPointingAtUi == false && overlayMenuCount == 0 && isDisabledByHandshake == false)
                    Enable();
            }
            previousPointingAtUi = isPointingAtUi;
            // Runs every frame; it returns at once unless a 3DOF pivot exists.
            Update3DofDummySphereRotation();

        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<HostControlBeRequestedToLockSnapshotEvent>(OnHostControlBeRequestedToLockSnapshotEvent);
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnResoultionSettingsChanged);
        }
        private void OnDisable()
        {
            EventBus.StopListeningEvent<HostControlBeRequestedToLockSnapshotEvent>(OnHostControlBeRequestedToLockSnapshotEvent);
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnResoultionSettingsChanged);
        }

        private void OnResoultionSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            // Only the screenshot resolution setting matters here. The label changes at once, but
            // the picture size changes only at the next Enable.
            if (theEvent.settingItemId != SettingsItemId.ScreenshotResolution)
                return;
            Debug.Log("[ScreenCaptureTool::OnResoultionSettingsChanged]");
            SetCaptureTextureSize(screenCaptureService);
        }
        protected void OnDestroy()
        {
            EventBus.StopListeningEvent<ScreenCaptureNoteSaveEvent>(OnScreenCapNoteSaved);
            EventBus.StopListeningEvent<ScreenCaptureNoteCloseEvent>(OnScreenCapNoteClosed);
            EventBus.StopListeningEvent<OverlayMenuFocusEvent>(OnOverlayMenuFocus);
            EventBus.StopListeningEvent<OverlayMenuLeaveFocusEvent>(OnOverlayMenuLeaveFocus);
            EventBus.StopListeningEvent<ChangeScreenCaptureModeEvent>(OnScreenCaptureModeChanged);
            EventBus.StopListeningEvent<ChangeScreenCaptureFovEvent>(OnScreenCaptureFovChanged);
            EventBus.StopListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);
            // Uses the close animation. The destroy event below is raised even when the camera was
            // already off.
            Disable();
            EventBus.TriggerEvent(new ScreenCaptureObjectDestroyEvent());

            // Runs after Disable so the camera object is removed once its preview has been
            // detached.
            screenCaptureService.Destroy();

            if(dummySphereFor3Dof != null)
            {
                // In 3DOF mode the tool is a child of the pivot, so destroying the tool leaves the
                // pivot behind unless it is destroyed here.
                Destroy(dummySphereFor3Dof);
            }
        }
        #endregion

        #region SELF METHODS
        public void SetAsHandTrackingModeTransform()
        {
            transform.localPosition = transformInitPosition;
            // Hand tracking uses the same offset as the controller pose but a smaller pitch, 10
            // degrees instead of about 61.
            transform.localRotation = Quaternion.Euler(transformInitRotationHandTracking);
        }

        public void SetAsControllerModeTransform()
        {
            TrackingType trackingType = currentHoldHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager.TrackingType() : VRSystem.instance.RightControllerManager.TrackingType();

            // On a 3DOF controller the tool hangs 0.8 units ahead of a pivot at the controller's
            // origin, and the pivot copies the controller's rotation every frame. The pivot is
            // made once and reused on later calls.
            if (trackingType == TrackingType.TYPE_3DOF_QUATERNION)
            {
                if(dummySphereFor3Dof == null)
                {
                    dummySphereFor3Dof = new GameObject("DummySphereForScreenCapture");
                    dummySphereFor3Dof.transform.SetParent(transform.parent);
                    dummySphereFor3Dof.transform.localPosition = Vector3.zero;
                    dummySphereFor3Dof.transform.localRotation = Quaternion.identity;
                }

                transform.SetParent(dummySphereFor3Dof.transform);
                transform.localPosition = new Vector3(0f, 0f, 0.8f);
                transform.localRotation = Quaternion.identity;
            }
            else
            {
                // Other tracking types use the fixed controller offset and tilt.
                transform.localPosition = transformInitPosition;
                transform.localRotation = Quaternion.Euler(transformInitRotation);
            }
        }

        private void Update3DofDummySphereRotation()
        {
            if (dummySphereFor3Dof == null)
                return;

            // Copies the holding controller's world rotation.
            dummySphereFor3Dof.transform.rotation = currentHoldHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager.ControllerObj.transform.rotation : VRSystem.instance.RightControllerManager.ControllerObj.transform.rotation;
        }

        /// <summary>
        /// Initializers run before Start, so these values are ready even though they are declared
        /// below their first use.
        /// </summary>
        private Vector3 transformInitPosition = new Vector3(0f, -0.043f, 0.25f);
        private Vector3 transformInitRotation = new Vector3(61.445f, 0.55f, -0.384f);
        private Vector3 transformInitRotationHandTracking = new Vector3(10.0f, 0f, -0.384f);

        public void Enable()
        {
            Debug.Log("[ScreenCaptureTool::Enable]");
            // Guarded so that repeated calls do not register the commands twice or raise the
            // enable events twice.
            if (screenCaptureService.IsEnable == false)
            {

                // The first argument is true for the right hand.
                VRMeetingControllerModelManager.instance.SwitchModelModeStatus(currentHoldHand == Hand.RIGHT, ControllerModel.Mode.CameraTool, true);
                this.CreateSelfHandTrackingIcon();

                this.pictureCommand = new ScreenCaptureTakePictureCommand(OnTakePictureCommand);
                VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(pictureCommand, currentHoldHand == Hand.LEFT ? Command.TriggerHand.LEFT : Command.TriggerHand.RIGHT);

                this.handTrackingPictureCommand = new ScreenCaptureTakePictureCommand(OnTakePictureCommand);
                VRMeetingControllerHotKeyManager.instance.RegisterHandPinchCommand(handTrackingPictureCommand, currentHoldHand == Hand.LEFT ? Command.TriggerHand.LEFT : Command.TriggerHand.RIGHT);
                
                // The camera's parent, position and base rotation come from the view, and its mode
                // comes from the device.
                screenCaptureService.Enable(screenCaptureView.CameraParentTransform, screenCaptureView.CameraLocalPosition, screenCaptureView.CameraLocalQuaternion, screenCaptureDevice.CurrentScreenCaptureMode);

                // The preview shows the live texture, which the service may have rebuilt at a new
                // size during this Enable.
                screenCaptureView.DisplayRenderTexture = screenCaptureService.CameraRenderTexture;
                screenCaptureView.OpenCaptureScreen();

                // The screen is set to match the device's mode, the same one the camera was just
                // turned to.
                switch (screenCaptureDevice.CurrentScreenCaptureMode)
                {
                    case ScreenCaptureMode.NormalMode:
                        screenCaptureView.SetNormalModeScreen();
                        break;
                    case ScreenCaptureMode.SelfieMode:
                        screenCaptureView.SetSelfieModeScreen();
                        break;
                }

                EventBus.TriggerEvent(new EnableScreenCaptureEvent(currentHoldHand));
                EventBus.TriggerEvent(new ScreenCaptureObjectSpawnEvent(currentHoldHand, transformInitPosition, transformInitRotation));
            }
        }

        public void Disable(bool isEnableCloseAnim = true)
        {
            Debug.Log("[ScreenCaptureTool::Disable]");
            // Guarded like Enable, so Disable on an already-off camera raises no events.
            if (screenCaptureService.IsEnable == true)
            {
                VRMeetingControllerModelManager.instance.SwitchModelModeStatus(currentHoldHand == Hand.RIGHT, ControllerModel.Mode.CameraTool, false);
                this.DestroySelfHandTrackingIcon();

                // The manager is null-checked in case it is gone when the tool is torn down.
                if (pictureCommand != null && VRMeetingControllerHotKeyManager.instance != null)
                    VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(pictureCommand, currentHoldHand == Hand.LEFT ? Command.TriggerHand.LEFT : Command.TriggerHand.RIGHT);

                if (handTrackingPictureCommand != null && VRMeetingControllerHotKeyManager.instance != null)
                    VRMeetingControllerHotKeyManager.instance.UnregisterHandPinchCommand(handTrackingPictureCommand, currentHoldHand == Hand.LEFT ? Command.TriggerHand.LEFT : Command.TriggerHand.RIGHT);

                // Only destruction plays the close animation; pointing at UI, overlay menus and
                // handshakes hide the screen at once.
                screenCaptureView.CloseCaptureScreen(isEnableCloseAnim);
                screenCaptureView.DisplayRenderTexture = null;
                screenCaptureService.Disable();

                EventBus.TriggerEvent(new DisableScreenCaptureEvent(currentHoldHand));
                EventBus.TriggerEvent(new ScreenCaptureObjectDestroyEvent());
            }
        }

        private void CreateSelfHandTrackingIcon()
        {
            var isShowIndicatorUi = true;
            VRMeetingHandTrackingManager.instance.PinchIndicator.SetIndicatorStyle(VRMeetingHandTrackingPinchIndicator.PinchIndicatorType.CameraTool, Color.white, Color.cyan, currentHoldHand);
            VRMeetingHandTrackingManager.instance.PinchIndicator.SetIndicatorType(VRMeetingHandTrackingPinchIndicator.PinchIndicatorType.CameraTool, currentHoldHand, isShowIndicatorUi);
        }

        private void DestroySelfHandTrackingIcon()
        {
            var isShowIndicatorUi = false;
            // The indicator is hidden on both hands whichever hand holds the tool.
            VRMeetingHandTrackingManager.instance.PinchIndicator.SetIndicatorType(VRMeetingHandTrackingPinchIndicator.PinchIndicatorType.CameraTool, Hand.LEFT, isShowIndicatorUi);
            VRMeetingHandTrackingManager.instance.PinchIndicator.SetIndicatorType(VRMeetingHandTrackingPinchIndicator.PinchIndicatorType.CameraTool, Hand.RIGHT, isShowIndicatorUi);
        }

        public void Capture()
        {
            Debug.Log("[ScreenCaptureTool::Capture]");
            if (screenCaptureService.IsEnable == false)
                return;
            screenCaptureService.Capture();
        }

        private void OnDestroyCommand()
        {
            // Destroying the object runs OnDestroy, which turns the camera off and cleans up.
            Destroy(gameObject);
        }

        private void OnTakePictureCommand()
        {
            Capture();
        }

        private void OnScreenCapNoteClosed(ScreenCaptureNoteCloseEvent closeEvent)
        {
        }

        private void OnScreenCapNoteSaved(ScreenCaptureNoteSaveEvent saveEvent)
        {
        }

        private System.Collections.IEnumerator LateEnable()
        {
            yield return new WaitForEndOfFrame();
            this.Enable();
        }

        private void OnOverlayMenuFocus(OverlayMenuFocusEvent theEvent)
        {
            this.overlayMenuCount++;
            Debug.Log("[ScreenCaptureTool::OnOverlayMenuFocus] " + theEvent.menuName + " (Overlay Menu Count: " + overlayMenuCount + ")");
            // Example: with the camera on, menu A opens, so the count is 1, the snapshot is true
            // and the camera goes off. Menu B then opens, making the count 2 and leaving the
            // snapshot unchanged. Closing B gives 1 and nothing happens; closing A gives 0 and the
            // camera comes back.
            if (overlayMenuCount == 1)
                this.isEnableWhenOverlayMenuFocused = IsEnable;
            if (overlayMenuCount > 0 && IsEnable == true)
                Disable(false);
        }

        private void OnOverlayMenuLeaveFocus(OverlayMenuLeaveFocusEvent theEvent)
        {
            this.overlayMenuCount--;
            Debug.Log("[ScreenCaptureTool::OnOverlayMenuLeaveFocus] " + theEvent.menuName + " (Overlay Menu Count: " + overlayMenuCount + ")");
            // A negative count is only logged, and the camera is not turned back on.
            if (overlayMenuCount < 0)
                Debug.LogError("[ScreenCaptureTool::OnOverlayMenuLeaveFocus] Closing " + theEvent.menuName + " make the overlay menu number in the scene become " + overlayMenuCount + ". You need to check because something's wrong.");
            else if (overlayMenuCount == 0 && IsEnable == false && isEnableWhenOverlayMenuFocused == true)
                Enable();
        }

        private void OnScreenCaptureFovChanged(ChangeScreenCaptureFovEvent theEvent)
        {
            Debug.Log("[ScreenCaptureTool::OnScreenCaptureFovChanged]");
            // The service clamps the value, so a request of 120 leaves 100 in both the service and
            // fovDegree.
            screenCaptureService.ChangeCameraFov(theEvent.degree);
            ScreenCaptureTool.fovDegree = screenCaptureService.GetCameraFov();
            Debug.Log("[ScreenCaptureTool::OnScreenCaptureFovChanged] Final fov: " + ScreenCaptureTool.fovDegree);
        }

        private void OnScreenCaptureModeChanged(ChangeScreenCaptureModeEvent theEvent)
        {
            switch(theEvent.captureMode)
            {
                case ScreenCaptureMode.NormalMode:
                    screenCaptureView.SetNormalModeScreen();
                    break;
                case ScreenCaptureMode.SelfieMode:
                    screenCaptureView.SetSelfieModeScreen();
                    break;
            }

            // The device stores the same mode through its own subscription, so the next Enable
            // uses it too.
            screenCaptureService.ChangeCameraDirection(theEvent.captureMode);
        }

        private void OnHostControlBeRequestedToLockSnapshotEvent(HostControlBeRequestedToLockSnapshotEvent inEvent)
        {
            Debug.Log("[ScreenCaptureTool::OnHostControlBeRequestedToLockSnapshotEvent] lock : " + inEvent.isLock);

            // Only a lock acts here; after an unlock the device's menu button has to create a new
            // tool.
            if (inEvent.isLock)
                OnDestroyCommand();
        }

        private void OnHandshakeSyncEvent(HandshakeSyncEvent inEvent)
        {
            // Only TouchEnd counts as enabled. Every other touch state turns the camera off and
            // sets the flag that keeps Update from turning it back on.
            bool isHandshakeEnabled = inEvent.touchState == TouchState.TouchEnd;
            isDisabledByHandshake = !isHandshakeEnabled;

            if (isHandshakeEnabled)
                Enable();
            else
                Disable(false);

            // The new state is sent over the network only when a multiplayer manager exists.
            if (VRMeetingMultiplayerManager.instance != null)
                VRMeetingMultiplayerManager.instance.SendEnableScreenCaptureMessage(isHandshakeEnabled);
        }
        #endregion

    }
}
