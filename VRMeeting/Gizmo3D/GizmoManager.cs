/*
 * Links the gizmo to the ModelControl. StartDrag, Drag and EndDrag each raise their event, and
 * ModelControl's handlers copy the stored pose onto the model and send the final pose when the
 * drag ends. SetPositionAndRotation works the other way: it moves the gizmo onto the model and
 * resets the stored pose to match. IsDragging stays true from StartDrag to EndDrag, and
 * ModelControl reads it to skip its headset-inside test during a drag.
 */
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The gizmo box round a model: follows the model's pose, holds the pose the user drags it to (position,
    /// rotation, uniform scale) and tells the model control when a drag starts, moves and ends. Its handles are the
    /// TransformControl children.
    /// </summary>
    public class GizmoManager : MonoBehaviour
    {
        public delegate void GizmoEvent(GizmoManager gizmoManager);

        public event GizmoEvent OnStartDrag;
        public event GizmoEvent OnDragging;
        public event GizmoEvent OnEndDrag;

        [System.NonSerialized]
        public ModelControl modelControl;
        /// <summary>
        /// ModelControl reads this every frame and rebuilds its boxes when it changes. When true,
        /// the gizmo stays axis-aligned.
        /// </summary>
        [System.NonSerialized]
        public bool isUseWorldSpace = false;
        [System.NonSerialized]
        public bool isSpanToGrid = false;
        /// <summary>
        /// Set by ModelControl when a model is attached, scaled or reset, and by Drag. It is the
        /// uniform scale returned by ObjectScale.
        /// </summary>
        [System.NonSerialized]
        public float objectScale = 1f;

        private Vector3 objectPosition;
        private Quaternion objectRotation = Quaternion.identity;
        private bool isDragging = false;
        private bool isHandlesFlipped = false;

        public bool IsHoverd { get; set; }

        public bool IsDragging
        {
            get { return isDragging; }
        }

        /// <summary>True while a hand is closed on one of the handles.</summary>
        public bool IsHandCloseHandle
        {
            // Scans every child handle on each read.
            get
            {
                foreach (TransformControl tc in GetComponentsInChildren<TransformControl>())
                {
                    if (tc.IsMoving)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Vector3 ObjectPosition
        {
            get { return objectPosition; }
        }

        public Quaternion ObjectRotation
        {
            get { return objectRotation; }
        }

        public float ObjectScale
        {
            get { return objectScale; }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            objectPosition = position;
            objectRotation = rotation;
            transform.position = position;
            // In world-space mode the stored rotation still follows the model, but the gizmo
            // itself stays unrotated.
            transform.rotation = isUseWorldSpace ? Quaternion.identity : rotation;
        }

        /// <summary>The headset is inside the box: the scale handles point inwards.</summary>
        public void SetHandlesFlip(bool flip)
        {
            isHandlesFlipped = flip;
        }

        /// <summary>A handle starts moving the model.</summary>
        public void StartDrag()
        {
            isDragging = true;
            if (null != OnStartDrag)
            {
                OnStartDrag(this);
            }
        }

        /// <summary>A handle moved the model to a new pose (snapped to the grid when snapping is on).</summary>
        public void Drag(Vector3 position, Quaternion rotation, float scale)
        {
            if (isSpanToGrid)
            {
                // Snapping rounds position to 0.1 m and each Euler angle to 15°: 1.234 becomes
                // 1.2, and 37° becomes 30° (37 / 15 = 2.47, rounded to 2). Only poses passed
                // through Drag are snapped, and scale is never snapped.
                position = new Vector3(Mathf.Round(position.x * 10f) / 10f, Mathf.Round(position.y * 10f) / 10f, Mathf.Round(position.z * 10f) / 10f);
                Vector3 euler = rotation.eulerAngles;
                rotation = Quaternion.Euler(Mathf.Round(euler.x / 15f) * 15f, Mathf.Round(euler.y / 15f) * 15f, Mathf.Round(euler.z / 15f) * 15f);
            }
            // The pose is stored before the event fires, so OnDragging handlers read the new
            // values through ObjectPosition, ObjectRotation and ObjectScale.
            objectPosition = position;
            objectRotation = rotation;
            objectScale = scale;
            if (null != OnDragging)
            {
                OnDragging(this);
            }
        }

        public void EndDrag()
        {
            isDragging = false;
            if (null != OnEndDrag)
            {
                OnEndDrag(this);
            }
        }
    }
}
