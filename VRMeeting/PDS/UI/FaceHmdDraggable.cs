/*
 * Holds one drag at a time. A press down records the controller, its position and the target's
 * offset from the head. Each frame, Update adds the controller's movement to that offset and
 * places the target at head plus offset; only the same hand's release ends the drag. Start and end
 * call the registered callbacks with the hand, then post the UI and PDS drag events.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Drags an object held at the offset it had from the head when the drag started, turned to face the head:
    /// pressing on it with a controller starts the drag, the object follows the head and the controller's movement,
    /// releasing ends it
    /// </summary>
    public class FaceHmdDraggable : MonoBehaviour
    {
        [SerializeField] private Transform dragTarget = null;

        /// <summary>
        /// Read only at press down, so clearing it leaves a running drag going.
        /// </summary>
        public bool AllowDrag = true;

        private bool isDragging;
        private Hand draggingHand = Hand.RIGHT;
        private Transform draggingController;
        private Vector3 lastControllerPos;
        /// <summary>
        /// World offset from the head to the target, taken at press down and grown by controller
        /// movement while dragging.
        /// </summary>
        private Vector3 windowToCameraOffset;
        private readonly List<CallbackDefs.ObjDelegate> startDraggingCbs = new List<CallbackDefs.ObjDelegate>();
        private readonly List<CallbackDefs.ObjDelegate> endDraggingCbs = new List<CallbackDefs.ObjDelegate>();

        private Transform Target
        {
            get { return null != dragTarget ? dragTarget : transform; }
        }

        public void AddStartDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { startDraggingCbs.Add(inCb); }
        public void RemoveStartDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { startDraggingCbs.Remove(inCb); }
        public void AddEndDraggingNotInPressDownWithHandCb(CallbackDefs.ObjDelegate inCb) { endDraggingCbs.Add(inCb); }
        public void RemoveEndDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { endDraggingCbs.Remove(inCb); }

        /// <summary>
        /// The head-to-object offset the drag keeps
        /// </summary>
        public void ResetPosition(Vector3 inCameraToWindowOffset)
        {
            windowToCameraOffset = -inCameraToWindowOffset;
        }

        public void OnPressDown(Hand hand, InputInfo info)
        {
            if (!AllowDrag || isDragging)
            {
                return;
            }

            // Picks the pressing hand's control. With no control, manager or controller object,
            // the press is ignored and no drag or event starts.
            var tempControl = Hand.LEFT == hand ? info.LeftControl : info.RightControl;
            if (null == tempControl || null == tempControl.controlManager || null == tempControl.controlManager.ControllerObj)
            {
                return;
            }

            draggingController = tempControl.controlManager.ControllerObj.transform;
            lastControllerPos = draggingController.position;
            windowToCameraOffset = Target.position - VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            draggingHand = hand;
            isDragging = true;
            for (int i = 0; i < startDraggingCbs.Count; i++)
            {
                // Callbacks get the hand as their object and run before the events are posted.
                startDraggingCbs[i](hand);
            }
            EventBus.TriggerEvent(new VRMeeting.Events.UI.UiStartDragEvent(hand, Target.gameObject));
            EventBus.TriggerEvent(new VRMeeting.Events.PDS.PDSStartDragUiEvent(hand));
        }

        // The drag ends when the press is released (not while it is still down)
        public void OnPressUp(Hand hand, InputInfo info)
        {
            // info is never read, which lets OnPressUpNoMatterHover pass null.
            if (!isDragging || hand != draggingHand)
            {
                return;
            }

            isDragging = false;
            draggingController = null;
            for (int i = 0; i < endDraggingCbs.Count; i++)
            {
                endDraggingCbs[i](hand);
            }
            EventBus.TriggerEvent(new VRMeeting.Events.UI.UiStopDragEvent(hand, Target.gameObject));
            EventBus.TriggerEvent(new VRMeeting.Events.PDS.PDSEndDragUiEvent(hand));
        }

        // The release of the trigger that pressed on the object, wherever its pointer is then (the pointer is hidden
        // while it drags: PDSStartDragUiEvent)
        public void OnPressUpNoMatterHover(Hand hand)
        {
            OnPressUp(hand, null);
        }

        private void Update()
        {
            if (!isDragging || null == draggingController)
            {
                return;
            }

            // Controller movement is added in world space, so moving the controller 0.2 units
            // right moves the object 0.2 units right of where it sat from the head. Moving the
            // head carries the object along; turning the head does not.
            windowToCameraOffset += draggingController.position - lastControllerPos;
            lastControllerPos = draggingController.position;
            Transform tempHead = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            Target.position = tempHead.position + windowToCameraOffset;
            Vector3 tempFacing = Target.position - tempHead.position;
            // Zeroing y means the object only turns about the vertical axis.
            tempFacing.y = 0;
            // When the object is almost straight above or below the head (under 1 cm across), the
            // old rotation is kept, as LookRotation has no direction from a zero vector.
            if (tempFacing.sqrMagnitude > 0.0001f)
            {
                Target.rotation = Quaternion.LookRotation(tempFacing);
            }
        }
    }
}
