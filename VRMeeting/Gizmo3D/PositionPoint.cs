/*
 * Moves the model by the drag from the pose captured at the grab, while the rotation and scale
 * stay as they were.
 */
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The move handle of the gizmo: the model follows the drag.
    /// </summary>
    public class PositionPoint : TransformControl
    {
        public override void ChangeTransform(Vector3 localDragged, Vector3 startGrabPos)
        {
            if (null == gizmoManager)
            {
                return;
            }
            // In gizmo space the drag is turned by the start rotation into world space first.
            Vector3 worldDragged = gizmoManager.isUseWorldSpace ? localDragged : startObjectRotation * localDragged;
            gizmoManager.Drag(startObjectPosition + worldDragged, startObjectRotation, startObjectScale);
        }
    }
}
