/*
 * Runs the hand-held camera tool. Start creates the capture service, turns it on, places the tool,
 * binds the app menu button to closing the tool and the trigger to taking a picture, and announces
 * the tool. OnDestroy undoes these steps in turn. A picture turns capture off until a screenshot
 * note is saved or closed, and overlay menus, a handshake or a host lock can turn capture off or
 * close the tool. Enable and Disable have no effect when the service is already in the wanted
 * state.
 */
using System.Collections;
using UnityEngine;
//using VRMeeting.Utility;
using VRMeeting.Events.HostControl;
using VRMeeting.ScreenCapture;
using VRMeeting.Commands;
using VRMeeting.Events.UI;
using VRMeeting.Multiplayer;
using VRMeeting.AvatarCollider;
using VRMeeting.Events.Handshake;
using VRMeeting.Events.ScreenCapture;
//using VRMeeting.Events.Highlighting;
using VRMeeting.Events.Note;
//using VRMeeting.Highlighting;

namespace VRMeeting.Menu
{
    public class ScreenCaptureController : SubMenuController
    {
        private ScreenCaptureView   screenCaptureView;
        private ScreenCaptureService screenCaptureService;

        /// <summary>
        /// Local pose of the tool relative to its parent, applied in Start and sent with the spawn
        /// event.
        /// </summary>
        private Vector3 transformInitPosition = new Vector3(0f, -0.043f, 0.25f);
        private Vector3 transformInitRotation = new Vector3(61.445f, 0.55f, -0.384f);

        private ScreenCaptureDestroyCommand destroyCommand;
        private ScreenCaptureTakePictureCommand pictureCommand;

        /// <summary>
        /// Whether capture was on when the first overlay menu took focus, so it can be restored
        /// once all overlays have left.
        /// </summary>
        private bool isEnableWhenOverlayMenuFocused;
        /// <summary>
        /// Number of overlay menus currently focused; focus and leave events must arrive in pairs.
        /// </summary>
        private int  overlayMenuCount = 0;
        /// <summary>
        /// False before Start has created the service.
        /// </summary>
        public bool IsEnable { get { return (screenCaptureService == null) ? false : screenCaptureService.IsEnable; } }

        //
        // Menu MVC functions
        //
        protected override void CreateMenuModel() { }

        protected override void SetMenuView(MenuView view)
        {
            screenCaptureView = view as ScreenCaptureView;
        }

        //
        // MonoBehaviour functions
        //
        private void OnEnable()
        {
            // The host lock listener follows enable and disable, while the other listeners last
            // from Start to OnDestroy.
            CommonComponent.EventBus.StartListeningEvent<HostControlBeRequestedToLockSnapshotEvent>(OnHostControlBeRequestedToLockSnapshotEvent);
        }

        private void Start()
        {
            screenCaptureService = new ScreenCaptureService();
            // Needs the view set through SetMenuView, because Enable reads its camera placement
            // and render texture.
            Enable();

            transform.localPosition = transformInitPosition;
            transform.localRotation = Quaternion.Euler(transformInitRotation);

            destroyCommand = new ScreenCaptureDestroyCommand(OnDestroyCommand);
            pictureCommand = new ScreenCaptureTakePictureCommand(OnTakePictureCommand);

            // Either hand's app menu button closes the tool, and either trigger takes a picture.
            VRMeetingControllerHotKeyManager.instance.RegisterAppMenuButtonCommand(destroyCommand, Commands.Command.TriggerHand.Either);
            VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(pictureCommand, Commands.Command.TriggerHand.Either);

            CommonComponent.EventBus.StartListeningEvent<ScreenCaptureNoteSaveEvent>(OnScreenCapNoteSaved);
            CommonComponent.EventBus.StartListeningEvent<ScreenCaptureNoteCloseEvent>(OnScreenCapNoteClosed);

            CommonComponent.EventBus.StartListeningEvent<OverlayMenuFocusEvent>(OnOverlayMenuFocus);
            CommonComponent.EventBus.StartListeningEvent<OverlayMenuLeaveFocusEvent>(OnOverlayMenuLeaveFocus);
            CommonComponent.EventBus.StartListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);

            CommonComponent.EventBus.TriggerEvent(new ScreenCaptureObjectSpawnEvent(hand, transformInitPosition, transformInitRotation));
            CommonComponent.EventBus.TriggerEvent(new SubMenuOpenEvent());

            VRMeetingControllerModelManager.instance.SwitchModelMode(ControllerModel.Mode.CameraTool, true);
        }

        private void OnDisable()
        {
            // Skipped when the commands were never created or the hot key manager instance is
            // null.
            if (destroyCommand != null && VRMeetingControllerHotKeyManager.instance != null)
            {
                VRMeetingControllerHotKeyManager.instance.UnregisterAppMenuButtonCommand(destroyCommand, Commands.Command.TriggerHand.Either);
            }
            if (pictureCommand != null && VRMeetingControllerHotKeyManager.instance != null)
            {
                VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(pictureCommand, Commands.Command.TriggerHand.Either);
            }

            CommonComponent.EventBus.StopListeningEvent<HostControlBeRequestedToLockSnapshotEvent>(OnHostControlBeRequestedToLockSnapshotEvent);
        }

        protected override void OnDestroy()
        {
            CommonComponent.EventBus.StopListeningEvent<ScreenCaptureNoteSaveEvent>(OnScreenCapNoteSaved);
            CommonComponent.EventBus.StopListeningEvent<ScreenCaptureNoteCloseEvent>(OnScreenCapNoteClosed);

            CommonComponent.EventBus.StopListeningEvent<OverlayMenuFocusEvent>(OnOverlayMenuFocus);
            CommonComponent.EventBus.StopListeningEvent<OverlayMenuLeaveFocusEvent>(OnOverlayMenuLeaveFocus);
            CommonComponent.EventBus.StopListeningEvent<HandshakeSyncEvent>(OnHandshakeSyncEvent);

            // Turns capture off with the close animation before the service is destroyed below.
            Disable(true);
            CommonComponent.EventBus.TriggerEvent(new SubMenuCloseEvent());
            CommonComponent.EventBus.TriggerEvent(new ScreenCaptureObjectDestroyEvent());

            VRMeetingControllerModelManager.instance.SwitchModelMode(ControllerModel.Mode.CameraTool, false);

            // Destroyed after Disable, which still uses the service.
            screenCaptureService.Destroy();

            base.OnDestroy();
        }

        //
        // SubMenuController functions
        //
        protected override void OnHandAssigned(CommonComponent.Hand assignedHand)
        {
            CommonComponent.EventBus.TriggerEvent(new ScreenCaptureHandAssignedEvent(assignedHand));
        }

        //
        // ScreenCaptureController functions
        //
        public void Enable()
        {
            if (screenCaptureService.IsEnable == false)
            {
                // Always starts the service in normal mode.
                screenCaptureService.Enable(screenCaptureView.CameraParentTransform, screenCaptureView.CameraLocalPosition, screenCaptureView.CameraLocalQuaternion, ScreenCaptureMode.NormalMode);

                // The view shows the service's render texture as the live preview; Disable clears
                // it again.
                screenCaptureView.DisplayRenderTexture = screenCaptureService.CameraRenderTexture;
                screenCaptureView.OpenCaptureScreen();

                // Announced for both hands, whichever hand holds the tool.
                CommonComponent.EventBus.TriggerEvent(new EnableScreenCaptureEvent(CommonComponent.Hand.LEFT));
                CommonComponent.EventBus.TriggerEvent(new EnableScreenCaptureEvent(CommonComponent.Hand.RIGHT));
            }
        }

        public void Disable(bool isEnableCloseAnim = true)
        {
            if (screenCaptureService.IsEnable == true)
            {
                screenCaptureView.CloseCaptureScreen(isEnableCloseAnim);

                screenCaptureView.DisplayRenderTexture = null;
                screenCaptureService.Disable();

                CommonComponent.EventBus.TriggerEvent(new DisableScreenCaptureEvent(CommonComponent.Hand.LEFT));
                CommonComponent.EventBus.TriggerEvent(new DisableScreenCaptureEvent(CommonComponent.Hand.RIGHT));
            }
        }

        public void Capture()
        {
            if (screenCaptureService.IsEnable == true)
            {
                // After a picture, capture stays off until a note save or close event turns it
                // back on at the end of a frame.
                screenCaptureService.Capture();

                Disable(true);
            }
        }

        //
        // Command
        //
        private void OnDestroyCommand()
        {
            // Destroying the GameObject runs OnDisable and OnDestroy, which unregister the
            // commands and listeners and release the service.
            Destroy(gameObject);
        }

        private void OnTakePictureCommand()
        {
            Capture();
        }

        private void OnScreenCapNoteClosed(ScreenCaptureNoteCloseEvent closeEvent)
        {
            StartCoroutine(LateEnable());
        }

        private void OnScreenCapNoteSaved(ScreenCaptureNoteSaveEvent saveEvent)
        {
            StartCoroutine(LateEnable());
        }

        IEnumerator LateEnable()
        {
            yield return new WaitForEndOfFrame();

            Enable();
        }

        //
        // Overlay menu Event
        //
        private void OnOverlayMenuFocus(OverlayMenuFocusEvent theEvent)
        {
            overlayMenuCount++;
            Debug.Log("[ScreenCaptureController::OnOverlayMenuFocus] " + theEvent.menuName + " (Overlay Menu Count: " + overlayMenuCount + ")");

            // Only the first overlay records the prior state; later overlays would see capture
            // already off.
            if (overlayMenuCount == 1)
            {
                isEnableWhenOverlayMenuFocused = IsEnable;
            }
            if (overlayMenuCount > 0 && IsEnable == true)
            {
                Disable(false);
            }
        }

        /// <summary>
        /// Example: with capture on, overlays A and then B take focus, so the count goes to 1 and
        /// then 2 and capture is off. After both leave, the count is 0 and Enable runs, because the
        /// state recorded at A was on.
        /// </summary>
        private void OnOverlayMenuLeaveFocus(OverlayMenuLeaveFocusEvent theEvent)
        {
            overlayMenuCount--;
            Debug.Log("[ScreenCaptureController::OnOverlayMenuLeaveFocus] " + theEvent.menuName + " (Overlay Menu Count: " + overlayMenuCount + ")");
            // A negative count means a leave without a matching focus; it is logged, and capture
            // is not restored.
            if (overlayMenuCount < 0)
            {
                Debug.LogError("[ScreenCaptureController::OnOverlayMenuLeaveFocus] Closing " + theEvent.menuName + " make the overlay menu number in the scene become " + overlayMenuCount + ". You need to check because something's wrong.");
            }
            else if (overlayMenuCount == 0 && IsEnable == false && isEnableWhenOverlayMenuFocused == true)
            {
                Enable();
            }
        }

        //
        // Event Handler - OnHostControlBeRequestedToLockSnapshotEvent
        //
        private void OnHostControlBeRequestedToLockSnapshotEvent(HostControlBeRequestedToLockSnapshotEvent inEvent)
        {
            Debug.Log("[ScreenCaptureController][OnHostControlBeRequestedToLockSnapshotEvent] lock : " + inEvent.isLock);
            // Unlocking is ignored; a lock closes the tool the same way as the app menu button.
            if (inEvent.isLock == true)
            {
                OnDestroyCommand();
            }
        }

        //
        // Event Handler - OnHandshakeSyncEvent
        //
        private void OnHandshakeSyncEvent(HandshakeSyncEvent inEvent)
        {
            // Capture is on only when the touch has ended; any other touch state turns it off
            // without the close animation.
            bool bIsScreenCaptureEnable = (inEvent.touchState == AvatarCollider.TouchState.TouchEnd);
            if (bIsScreenCaptureEnable == true)
            {
                Enable();
            }
            else 
            {
                Disable(false);
            }

            if (VRMeetingMultiplayerManager.instance != null)
            {
                // The resulting state is also sent to the other players when the multiplayer
                // manager exists.
                VRMeetingMultiplayerManager.instance.SendEnableScreenCaptureMessage(bIsScreenCaptureEnable);
            }
        }
    }
}
