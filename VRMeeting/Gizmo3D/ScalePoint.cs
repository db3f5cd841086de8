/*
 * Scales the model evenly from its start scale by the sum of the drag's three axes.
 */
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The scale handle of the gizmo (the model is rebuilt and its bounds measured again when it is let go).
    /// </summary>
    public class ScalePoint : TransformControl
    {
        public const float MinScale = 0.01f;

        /// <summary>Dragging away from the model (up/right/out in gizmo space) grows it, towards it shrinks it.</summary>
        public override void ChangeTransform(Vector3 localDragged, Vector3 startGrabPos)
        {
            if (null == gizmoManager)
            {
                return;
            }
            float amount = localDragged.x + localDragged.y + localDragged.z;
            // Example: from scale 2, a drag of (0.1, 0.2, 0) gives 2 × 1.3 = 2.6. A total drag of
            // -1 or less would give zero or a negative scale, so the result is clamped to 0.01.
            float scale = Mathf.Max(MinScale, startObjectScale * (1f + amount));
            gizmoManager.Drag(startObjectPosition, startObjectRotation, scale);
        }
    }
}
