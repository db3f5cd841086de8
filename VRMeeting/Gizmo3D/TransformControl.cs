/*
 * A gizmo handle's drag lifecycle. StartMove(hand) snapshots the model's pose from the
 * GizmoManager, starts the gizmo's drag, posts a start event and raises OnStartMove. While
 * dragging, subclasses' ChangeTransform build the new pose from that snapshot plus the drag.
 * StopMove ends the gizmo's drag, posts the end event for the dragging hand, resets state and
 * raises OnEndMove. StartMove(hand) must come before ChangeTransform so the snapshot is the
 * current one.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Gizmo3D;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// One handle of the gizmo (move, rotate or scale): tells the model control when the user starts and stops moving it.
    /// </summary>
    public class TransformControl : MonoBehaviour
    {
        public delegate void TransformControlEvent(TransformControl transformControl);

        public event TransformControlEvent OnStartMove;
        public event TransformControlEvent OnEndMove;

        private bool isMoving = false;

        public bool IsMoving
        {
            get { return isMoving; }
        }

        /// <summary>
        /// This overload only sets the flag and raises OnStartMove; it takes no pose snapshot and
        /// starts no gizmo drag, so a later ChangeTransform works from the last snapshot taken.
        /// </summary>
        public void StartMove()
        {
            isMoving = true;
            if (null != OnStartMove)
            {
                OnStartMove(this);
            }
        }

        public void StopMove()
        {
            // EndDrag runs only when this handle was moving and the gizmo is still dragging, so
            // calling StopMove twice does not end a drag twice.
            if (isMoving && null != gizmoManager && gizmoManager.IsDragging)
            {
                gizmoManager.EndDrag();
            }
            // The end event is posted only if StartMove(WhichHand) recorded a hand.
            if (WhichHand.None != currentDragHand)
            {
                EventBus.TriggerEvent(new EndDragGizmoHandleEvent((Hand)currentDragHand));
            }
            // State is reset before OnEndMove fires, so listeners already see no drag hand and
            // IsMoving false.
            currentDragHand = WhichHand.None;
            isMoving = false;
            if (null != OnEndMove)
            {
                OnEndMove(this);
            }
        }

        private GizmoManager manager;
        private WhichHand currentDragHand = WhichHand.None;

        // The model's pose on the gizmo when the drag started.
        protected Vector3 startObjectPosition;
        protected Quaternion startObjectRotation = Quaternion.identity;
        protected float startObjectScale = 1f;

        /// <summary>The gizmo this handle belongs to.</summary>
        public GizmoManager gizmoManager
        {
            get
            {
                // The manager is found lazily and then cached. While no GizmoManager exists among
                // the parents, every access searches again and returns null.
                if (null == manager)
                {
                    manager = GetComponentInParent<GizmoManager>();
                }
                return manager;
            }
        }

        /// <summary>Whether the drag is done with a pointer ray (else with the hand on the handle).</summary>
        public bool IsDraggingByPointer { get; set; }

        public WhichHand CurrentDragHand
        {
            get { return currentDragHand; }
        }

        /// <summary>The hand starts dragging the handle: the gizmo starts dragging the model from its pose now.</summary>
        public void StartMove(WhichHand hand)
        {
            currentDragHand = hand;
            if (null != gizmoManager)
            {
                // The pose is captured before StartDrag so that the subclasses measure the drag
                // from where the model was at the grab.
                startObjectPosition = gizmoManager.ObjectPosition;
                startObjectRotation = gizmoManager.ObjectRotation;
                startObjectScale = gizmoManager.ObjectScale;
                gizmoManager.StartDrag();
            }
            // The event is posted before StartMove raises OnStartMove.
            EventBus.TriggerEvent(new StartDragGizmoHandleEvent((Hand)hand));
            StartMove();
        }

        /// <summary>A drag in the world turned into the gizmo's space (the world's when the gizmo uses it).</summary>
        public virtual Vector3 ConvertMoveDirection(Vector3 worldMove)
        {
            // Without a gizmo, the world drag is returned unchanged.
            if (null == gizmoManager || gizmoManager.isUseWorldSpace)
            {
                return worldMove;
            }
            // The inverse rotation maps world axes into model axes: for a model turned 90° about
            // up, a world +X drag becomes local +Z.
            return Quaternion.Inverse(gizmoManager.ObjectRotation) * worldMove;
        }

        /// <summary>
        /// The handle was dragged by localDragged (gizmo space) since the grab at startGrabPos: the gizmo moves the
        /// model to the pose this handle makes of it (a move, rotate or scale handle).
        /// </summary>
        public virtual void ChangeTransform(Vector3 localDragged, Vector3 startGrabPos)
        {
        }
    }
}
