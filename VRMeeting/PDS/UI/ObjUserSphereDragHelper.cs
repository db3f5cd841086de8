/*
 * Keeps the sphere's radius and the handle-to-target offset from press down. Each frame, Update
 * puts the handle at head plus the controller's forward direction times the radius, moves the
 * whole target by the same amount, and then yaws it to face the head. Only the pressing hand's
 * release, or StopDragging, ends the drag and runs the end callbacks.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Drags an object (a window, by its status bar) on a sphere round the user: pressing on it with a controller
    /// starts the drag, the object then follows where the controller points at the same distance from the head and
    /// keeps facing the user, releasing ends it
    /// </summary>
    public class ObjUserSphereDragHelper : MonoBehaviour
    {
        [SerializeField] private Transform dragTarget = null;

        public bool AllowDrag = true;
        public float MoveTowardDistanceWhenStartDragging = 0.0f;
        public Vector3 DragPositionOffset;

        private bool isDragging;
        private Hand currentDraggingHand = Hand.RIGHT;
        private Transform draggingController;
        private float radius = 1.0f;
        private readonly List<CallbackDefs.ObjDelegate> startDraggingCbs = new List<CallbackDefs.ObjDelegate>();
        private readonly List<CallbackDefs.ObjDelegate> endDraggingCbs = new List<CallbackDefs.ObjDelegate>();

        public bool IsDragging
        {
            get { return isDragging; }
        }

        public Hand CurrentDraggingHand
        {
            get { return currentDraggingHand; }
        }

        private Transform Target
        {
            get { return null != dragTarget ? dragTarget : transform; }
        }

        public void AddStartDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { startDraggingCbs.Add(inCb); }
        public void RemoveStartDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { startDraggingCbs.Remove(inCb); }
        public void AddEndDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { endDraggingCbs.Add(inCb); }
        public void RemoveEndDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { endDraggingCbs.Remove(inCb); }

        /// <summary>
        /// The head-to-object offset the drag keeps (its length is the sphere's radius)
        /// </summary>
        public void ResetPosition(Vector3 inCameraToWindowOffset)
        {
            radius = Mathf.Max(0.1f, inCameraToWindowOffset.magnitude);
        }

        public void OnPressDown(Hand hand, InputInfo info)
        {
            if (!AllowDrag || isDragging)
            {
                return;
            }

            var tempControl = Hand.LEFT == hand ? info.LeftControl : info.RightControl;
            if (null == tempControl || null == tempControl.controlManager || null == tempControl.controlManager.ControllerObj)
            {
                return;
            }

            draggingController = tempControl.controlManager.ControllerObj.transform;
            currentDraggingHand = hand;
            isDragging = true;
            Vector3 tempHead = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            // The radius is the current head distance less MoveTowardDistanceWhenStartDragging, at
            // least 0.1. E.g. 2.0 and 0.3 give 1.7, so the first Update pulls the object that much
            // closer.
            radius = Mathf.Max(0.1f, Vector3.Distance(tempHead, Target.position) - MoveTowardDistanceWhenStartDragging);
            // Offset from the target to this object, the handle; it is zero when no dragTarget is
            // set, as Target is then this transform. Update subtracts it so that the handle, not
            // the target's pivot, lands on the pointed spot.
            DragPositionOffset = transform.position - Target.position;

            for (int i = 0; i < startDraggingCbs.Count; i++)
            {
                startDraggingCbs[i](hand);
            }
        }

        public void OnPressUp(Hand hand, InputInfo info)
        {
            if (isDragging && hand == currentDraggingHand)
            {
                StopDragging(hand);
            }
        }

        public void StopDragging(Hand inHand)
        {
            // Does nothing when not dragging. It does not check the hand and passes inHand to the
            // callbacks as given.
            if (!isDragging)
            {
                return;
            }

            isDragging = false;
            draggingController = null;
            for (int i = 0; i < endDraggingCbs.Count; i++)
            {
                endDraggingCbs[i](inHand);
            }
        }

        private void Update()
        {
            if (!isDragging || null == draggingController)
            {
                return;
            }

            Vector3 tempHead = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            // The direction comes from the controller but the sphere is centered on the head, so
            // pointing straight ahead with radius 1.7 puts the handle 1.7 units in front of the
            // head.
            Vector3 tempPos = tempHead + draggingController.forward.normalized * radius;
            Target.position = tempPos - DragPositionOffset;
            Vector3 tempFacing = Target.position - tempHead;
            // Zeroing y keeps the object upright; with under 1 cm of horizontal facing, the old
            // rotation is kept.
            tempFacing.y = 0;
            if (tempFacing.sqrMagnitude > 0.0001f)
            {
                Target.rotation = Quaternion.LookRotation(tempFacing);
            }
        }
    }
}
