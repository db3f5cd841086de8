/*
 * Listens on the event bus only while enabled. A create event destroys any current tool, then
 * instantiates the prefab from Resources under the chosen hand's controller object and records
 * that hand. The tool finds this device with FindObjectOfType and reads CurrentScreenCaptureMode
 * from it. Mode changes only update the stored mode, because the tool turns its own camera.
 * Disabling the device also destroys the tool.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.SyncMenu.Tool;

namespace VRMeeting.ScreenCapture
{
    /// <summary>
    /// The snapshot camera device of the meeting room, created by the online room state: it puts the camera tool
    /// (the ScreenCaptureTool prefab) in the hand the sync menu's camera button asks for and takes it away again; the
    /// capture tool and its option menu read the mode the camera takes pictures in.
    /// </summary>
    public class ScreenCaptureDevice : MonoBehaviour
    {
        public const string ToolPrefabPath = "ScreenCaptureTool";

        /// <summary>
        /// Outlives each tool, so a tool created later starts in the last chosen mode rather than
        /// in normal mode.
        /// </summary>
        public ScreenCaptureMode CurrentScreenCaptureMode { get; private set; } = ScreenCaptureMode.NormalMode;

        private ScreenCaptureTool tool;
        /// <summary>
        /// Kept after the tool is gone; the host-lock handler uses it to find which hand's menu
        /// button to put away.
        /// </summary>
        private Hand toolHand;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<CreateScreenCaptureToolEvent>(OnCreateScreenCaptureTool);
            EventBus.StartListeningEvent<DestroyScreenCaptureToolEvent>(OnDestroyScreenCaptureTool);
            EventBus.StartListeningEvent<ChangeScreenCaptureModeEvent>(OnScreenCaptureModeChanged);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockSnapshotEvent>(OnHostControlBeRequestedToLockSnapshot);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<CreateScreenCaptureToolEvent>(OnCreateScreenCaptureTool);
            EventBus.StopListeningEvent<DestroyScreenCaptureToolEvent>(OnDestroyScreenCaptureTool);
            EventBus.StopListeningEvent<ChangeScreenCaptureModeEvent>(OnScreenCaptureModeChanged);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockSnapshotEvent>(OnHostControlBeRequestedToLockSnapshot);
            // The tool is in the hand, which outlives the room: it goes with the device.
            OnDestroyScreenCaptureTool(null);
        }

        private void OnCreateScreenCaptureTool(CreateScreenCaptureToolEvent theEvent)
        {
            // Allows only one tool at a time, so asking for the other hand moves the camera there.
            // Unity removes the old object at the end of the frame.
            OnDestroyScreenCaptureTool(null);
            IControllerManager controller = theEvent.targetHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager;
            // The false argument keeps the prefab's local placement relative to the controller;
            // the tool's Start then sets its own local transform.
            tool = Instantiate(Resources.Load<GameObject>(ToolPrefabPath), controller.ControllerObj.transform, false).GetComponent<ScreenCaptureTool>();
            tool.CurrentHoldHand = theEvent.targetHand;
            toolHand = theEvent.targetHand;
        }

        private void OnDestroyScreenCaptureTool(DestroyScreenCaptureToolEvent theEvent)
        {
            // Unity's null check is also true once the tool object has been destroyed, so repeated
            // destroy calls do nothing.
            if (tool != null)
            {
                Destroy(tool.gameObject);
            }
        }

        private void OnHostControlBeRequestedToLockSnapshot(HostControlBeRequestedToLockSnapshotEvent theEvent)
        {
            // The tool takes itself away on the host's lock; the sync menu's button holding it puts it away too, so that
            // the button's next press after the unlock takes the camera again.
            if (theEvent.isLock)
            {
                PDSIToolButtonMenuController.PutAwayFrom<PDSCameraToolButtonMenuController>(toolHand);
            }
        }

        private void OnScreenCaptureModeChanged(ChangeScreenCaptureModeEvent theEvent)
        {
            CurrentScreenCaptureMode = theEvent.captureMode;
        }
    }
}
