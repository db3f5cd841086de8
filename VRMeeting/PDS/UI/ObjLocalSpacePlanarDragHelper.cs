/*
 * Keeps one drag at a time for the hand that pressed, moving the target each frame by the
 * controller's movement projected onto its right and up axes. A start pushes the target by
 * MoveTowardDistanceWhenStartDragging against its forward axis, and every end moves it back by the
 * same amount, so its depth is restored. Callbacks get the hand at both ends.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// Drags an object in its own plane: pressing on it with a controller starts the drag, the object follows the
    /// controller's movement along its local x and y (pulled toward the user by MoveTowardDistanceWhenStartDragging
    /// while dragged, e.g. out of a stack), releasing ends it
    /// </summary>
    public class ObjLocalSpacePlanarDragHelper : MonoBehaviour
    {
        [SerializeField] private Transform dragTarget = null;

        public float MoveTowardDistanceWhenStartDragging = 0.0f;

        private bool allowDrag = true;
        private bool isDragging;
        private Hand draggingHand = Hand.RIGHT;
        private Transform draggingController;
        private Vector3 lastControllerPos;
        private readonly List<CallbackDefs.ObjDelegate> startDraggingCbs = new List<CallbackDefs.ObjDelegate>();
        private readonly List<CallbackDefs.ObjDelegate> endDraggingCbs = new List<CallbackDefs.ObjDelegate>();

        private Transform Target
        {
            get { return null != dragTarget ? dragTarget : transform; }
        }

        public void AddStartDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { startDraggingCbs.Add(inCb); }
        public void RemoveStartDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { startDraggingCbs.Remove(inCb); }
        public void AddEndDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { endDraggingCbs.Add(inCb); }
        public void RemoveEndDraggingWithHandCb(CallbackDefs.ObjDelegate inCb) { endDraggingCbs.Remove(inCb); }

        public void SetAllowDrag(bool inAllow)
        {
            allowDrag = inAllow;
            // Turning drag off mid-drag ends it at once, running the end callbacks and restoring
            // the depth.
            if (!allowDrag && isDragging)
            {
                EndDragging();
            }
        }

        public void OnPressDown(Hand hand, InputInfo info)
        {
            // A second press while dragging is ignored, whichever hand makes it.
            if (!allowDrag || isDragging)
            {
                return;
            }

            var tempControl = Hand.LEFT == hand ? info.LeftControl : info.RightControl;
            if (null == tempControl || null == tempControl.controlManager || null == tempControl.controlManager.ControllerObj)
            {
                return;
            }

            draggingController = tempControl.controlManager.ControllerObj.transform;
            lastControllerPos = draggingController.position;
            draggingHand = hand;
            isDragging = true;
            // Moves against Target.forward; with a positive distance and forward pointing away
            // from the user, this is toward them.
            Target.position = Target.position - Target.forward * MoveTowardDistanceWhenStartDragging;

            for (int i = 0; i < startDraggingCbs.Count; i++)
            {
                startDraggingCbs[i](hand);
            }
        }

        public void OnPressUp(Hand hand, InputInfo info)
        {
            if (isDragging && hand == draggingHand)
            {
                EndDragging();
            }
        }

        private void EndDragging()
        {
            isDragging = false;
            draggingController = null;
            // Undoes the start offset. The drag never rotates the target, so the object returns to
            // its original depth.
            Target.position = Target.position + Target.forward * MoveTowardDistanceWhenStartDragging;
            for (int i = 0; i < endDraggingCbs.Count; i++)
            {
                // draggingHand stays set after the drag, so callbacks get the hand that started
                // it, also when SetAllowDrag ends it.
                endDraggingCbs[i](draggingHand);
            }
        }

        private void Update()
        {
            if (!isDragging || null == draggingController)
            {
                return;
            }

            Vector3 tempMove = draggingController.position - lastControllerPos;
            lastControllerPos = draggingController.position;
            // The forward part of the movement is dropped. E.g. with the target's axes matching
            // the world, a controller move of (0.1, 0.05, 0.3) moves it by (0.1, 0.05, 0).
            Target.position = Target.position + Target.right * Vector3.Dot(tempMove, Target.right) + Target.up * Vector3.Dot(tempMove, Target.up);
        }
    }
}
