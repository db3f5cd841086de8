/*
 * Drives drawing from the active hand's trigger once per frame. Update first sends any pending
 * pen-state change and switches the controller model. Then, unless draw mode is off, paused or
 * locked by the host, it reads the trigger and either erases the line under the nib or lets the
 * subclass's Draw and Stop build the stroke. Property setters only mark the state dirty, so
 * several changes in one frame produce a single state message. Pausing hides draw and eraser mode
 * through the getters without touching the stored flags, so resuming restores them.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting;

namespace Draw3D
{
    /// <summary>
    /// A drawing tool in the hand: while draw mode is on, the trigger (from pressed down until let go, on the drawing hand) draws
    /// with the pen nib (a little in front of the controller), or erases the line the nib touches while the eraser is
    /// on. What a stroke becomes (a 3D line, a whiteboard line) is the subclass's; pen state changes go to the others.
    /// </summary>
    public abstract class DrawingDevice : MonoBehaviour
    {
        public float fecthPointDistanceStep = 0.01f;
        public float smoothPointSegmentLength = 0.01f;
        public float simplifiedTolerence = 0.01f;
        public float drawingFetchTime = 0.033f;
        public float nibOffset = 0.05f;
        /// <summary>
        /// How far from the nib EraseLineAtNib looks for a line; the eraser component keeps its own
        /// radius.
        /// </summary>
        public float eraserRadius = 0.03f;
        public PDSDrawTool myDrawTool = new PDSDrawTool();

        [SerializeField] protected Color initColor = Color.white;
        [SerializeField] protected PDSDraw3DDeviceHelper deviceHelper;

        protected int pointingUIMask;
        protected Color currentColor = Color.white;
        protected Hand currentActivedHand = Hand.RIGHT;
        // The hand whose controller shows this device's tool model
        private Hand modelHand = Hand.RIGHT;
        protected Vector3? prePosition = null;
        protected float drawingFetchStunElapse = 0f;
        protected float flushDrawingLineTime = 0f;
        protected float flushDrawingLineInterval = 0.5f;
        protected bool isTriggerOn = false;
        protected bool isClearing = false;
        protected bool isGettingWhenClearing = false;
        protected bool isHostControlLockDraw = false;
        protected bool isEraserModeOn = false;

        private bool isDrawModeOn = false;
        private bool isDrawing = false;
        private bool isPauseState = false;
        private bool isDrawToolsDirty = false;
        private PDSDrawLinesHelper linesForErasing;

        // Drawing now (the pen in the hand shows it)
        public bool IsDrawing
        {
            get { return isDrawing; }
            protected set
            {
                isDrawing = value;
                myDrawTool.Pen.isDrawing = value;
            }
        }

        public bool IsDrawModeOn
        {
            get { return isDrawModeOn && !isPauseState; }
            set
            {
                DirtyDrawTools();
                isDrawModeOn = value;
                if (!isDrawModeOn)
                {
                    // Dropping the trigger when draw mode turns off means a press held through the
                    // switch draws nothing after the mode comes back on; a new press is needed.
                    isTriggerOn = false;
                }
            }
        }

        public bool IsEraserModeOn
        {
            get { return isEraserModeOn && !isPauseState; }
            set
            {
                DirtyDrawTools();
                isEraserModeOn = value;
                // Mirrored into the trigger command, so code that holds only the command sees the
                // same erase flag.
                myDrawTool.draw3DTriggerCommand.isEraserModeOn = value;
            }
        }

        public Color PenColor
        {
            get { return currentColor; }
            set
            {
                DirtyDrawTools();
                currentColor = value;
                myDrawTool.Pen.penColor = value;
            }
        }

        protected virtual void SendPenStateMessage(bool isOn, bool useEraser)
        {
        }

        /// <summary>
        /// By default, drawing and erasing need only the held trigger; subclasses may add
        /// conditions.
        /// </summary>
        protected virtual bool IsAllowDrawing()
        {
            return isTriggerOn;
        }

        protected virtual bool IsAllowErasing()
        {
            return isTriggerOn;
        }

        protected virtual void OnPause(bool pauseState)
        {
        }

        protected abstract void Draw();

        protected abstract void Stop();

        protected abstract void EraseLine(Draw3DLine line);

        /// <summary>
        /// Unregister with the same priority used here; both methods do nothing while the lifecycle
        /// manager instance is absent.
        /// </summary>
        protected void RegisterCallback(VRMeetingAppLifeCyclePriority priority)
        {
            if (VRMeetingAppLifeCycleManager.instance != null)
            {
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(priority, OnApplicationPauseChanged);
            }
        }

        protected void UnregisterCallback(VRMeetingAppLifeCyclePriority priority)
        {
            if (VRMeetingAppLifeCycleManager.instance != null)
            {
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(priority, OnApplicationPauseChanged);
            }
        }

        // The pen state goes to the others on the next frame
        protected void DirtyDrawTools()
        {
            isDrawToolsDirty = true;
        }

        protected void PlayDrawingSound()
        {
            Debug.Log("[DrawingDevice] drawing starts");
        }

        protected void StopDrawingSound()
        {
            Debug.Log("[DrawingDevice] drawing stops");
        }

        // The drawing hand's controller
        private IControllerManager GetActiveController()
        {
            // Expects VRSystem.instance to be non-null; both callers check it first.
            return currentActivedHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager;
        }

        // The pen nib of the drawing hand, or null without a controller
        protected Vector3? GetCurrentPoint()
        {
            if (VRSystem.instance == null)
            {
                return null;
            }
            IControllerManager controller = GetActiveController();
            if (controller == null || controller.ControllerObj == null)
            {
                return null;
            }
            Transform hand = controller.ControllerObj.transform;
            return hand.position + hand.forward * nibOffset;
        }

        private void OnApplicationPauseChanged(bool pauseState)
        {
            // Only the pause flag changes; the stored mode flags survive, so the getters report
            // them again on resume.
            isPauseState = pauseState;
            DirtyDrawTools();
            OnPause(pauseState);
        }

        protected virtual void Update()
        {
            if (isDrawToolsDirty)
            {
                // Cleared before sending, so a change made during SendPenStateMessage or
                // ShowToolModel is picked up next frame.
                isDrawToolsDirty = false;
                SendPenStateMessage(IsDrawModeOn, IsEraserModeOn);
                ShowToolModel();
            }

            if (!IsDrawModeOn || isHostControlLockDraw)
            {
                // A stroke in progress ends as soon as drawing stops being possible, and the
                // trigger is not read on this path.
                if (IsDrawing)
                {
                    Stop();
                }
                return;
            }

            ReadTrigger();
            if (IsEraserModeOn)
            {
                // Switching to the eraser mid-stroke ends the stroke before any erasing.
                if (IsDrawing)
                {
                    Stop();
                }
                if (IsAllowErasing())
                {
                    // Runs every frame the trigger is held, erasing at most one line per frame.
                    EraseLineAtNib();
                }
            }
            else if (IsAllowDrawing())
            {
                Draw();
            }
            else if (IsDrawing)
            {
                // A stroke is still open but the trigger was let go or drawing is no longer
                // allowed, so the subclass ends it.
                Stop();
            }
        }

        // The drawing hand's controller holds the pen, or the eraser, while drawing is on
        private void ShowToolModel()
        {
            if (VRMeetingControllerModelManager.instance == null)
            {
                return;
            }
            // When the active hand changes, both tool models on the old hand are turned off first,
            // so only one hand shows a tool.
            if (modelHand != currentActivedHand)
            {
                // The tool has left the hand it was shown in
                VRMeetingControllerModelManager.instance.SwitchModelModeStatus(modelHand != Hand.LEFT, ControllerModel.Mode.DrawingPen, false);
                VRMeetingControllerModelManager.instance.SwitchModelModeStatus(modelHand != Hand.LEFT, ControllerModel.Mode.DrawingEraser, false);
                modelHand = currentActivedHand;
            }
            // Any hand other than LEFT counts as right. The pen shows only when draw mode is on
            // without the eraser, and the eraser only when both are on.
            bool isRight = currentActivedHand != Hand.LEFT;
            VRMeetingControllerModelManager.instance.SwitchModelModeStatus(isRight, ControllerModel.Mode.DrawingPen, IsDrawModeOn && !IsEraserModeOn);
            VRMeetingControllerModelManager.instance.SwitchModelModeStatus(isRight, ControllerModel.Mode.DrawingEraser, IsDrawModeOn && IsEraserModeOn);
        }

        private void ReadTrigger()
        {
            if (VRSystem.instance == null || VRSystem.instance.Input == null)
            {
                return;
            }
            // Only a fresh press can set isTriggerOn; a press that later moves over UI keeps
            // drawing until it is let go.
            if (VRSystem.instance.Input.GetPressDown(ButtonId.TRIGGER, currentActivedHand))
            {
                // A press while the hand's laser pointer is on a button (maybe the one that turned the pen on, in this very
                // frame) presses the button, not the pen: it starts no line
                IControllerManager controller = GetActiveController();
                // With no controller or pointer, the press counts as drawing. Example: pressing
                // while hovering a button leaves isTriggerOn false until a later press is made
                // away from UI.
                isTriggerOn = controller == null || controller.Pointer == null || controller.Pointer.Hovered == null;
            }
            else if (isTriggerOn && !VRSystem.instance.Input.GetPress(ButtonId.TRIGGER, currentActivedHand))
            {
                // Let go (or the input was taken away)
                isTriggerOn = false;
            }
        }

        private void EraseLineAtNib()
        {
            Vector3? nib = GetCurrentPoint();
            if (nib == null)
            {
                return;
            }
            if (linesForErasing == null)
            {
                // Looked up once among this object's children, inactive ones included, and cached;
                // while none is found, every frame searches again.
                linesForErasing = GetComponentInChildren<PDSDrawLinesHelper>(true);
            }
            Draw3DLine line = linesForErasing != null ? linesForErasing.GetLineNear(nib.Value, eraserRadius) : null;
            if (line != null && !line.IsDeleting)
            {
                // Marked before EraseLine, so GetLineNear skips it on later frames and the same
                // line is not erased again while the trigger is held. The mark also hides the
                // line, and OnDeletingFailed clears it.
                line.IsDeleting = true;
                EraseLine(line);
            }
        }
    }
}
