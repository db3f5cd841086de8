/*
 * Turns the model by the drag from its start pose, leaving the position and scale unchanged.
 */
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// The rotate handle of the gizmo: a sideways drag turns the model round its up axis, an up/down drag round its
    /// right axis (one metre of drag is a full turn).
    /// </summary>
    public class RotatePoint : TransformControl
    {
        public const float DegreesPerMetre = 360f;

        public override void ChangeTransform(Vector3 localDragged, Vector3 startGrabPos)
        {
            if (null == gizmoManager)
            {
                return;
            }
            // Example: a drag of 0.25 m to the right gives a -90° turn about up, and a drag of 0.1
            // m upward gives 36° about right. Multiplying on the right applies the turn in the
            // model's start frame.
            Quaternion turn = Quaternion.Euler(localDragged.y * DegreesPerMetre, -localDragged.x * DegreesPerMetre, 0f);
            gizmoManager.Drag(startObjectPosition, startObjectRotation * turn, startObjectScale);
        }
    }
}
