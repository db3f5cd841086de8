/*
 * Holds a transform at a fixed offset from the camera rig. SetWorldPosition places the transform
 * and records its offset from the rig's current position. LateUpdate then re-applies that offset
 * each frame, after other movement, so the transform follows the rig.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Keeps a menu (the target transform) where it was put relative to the camera rig: when the rig moves, e.g. on
    /// a teleport, the menu moves along.
    /// </summary>
    public class CameraRigTracker : MonoBehaviour
    {
        private Transform targetTransform;
        private Vector3 offsetFromRig;

        private void Awake()
        {
            // Defaults to this object's own transform until SetTargetTransform picks another one.
            targetTransform = transform;
        }

        public void SetTargetTransform(Transform target)
        {
            targetTransform = target;
        }

        public void SetWorldPosition(Vector3 worldPosition)
        {
            offsetFromRig = worldPosition - RigPosition();
            targetTransform.position = worldPosition;
        }

        private void LateUpdate()
        {
            targetTransform.position = RigPosition() + offsetFromRig;
        }

        private static Vector3 RigPosition()
        {
            // With no VRSystem or rig root the rig counts as the origin, so the offset then acts
            // as an absolute position.
            if (VRSystem.instance != null && VRSystem.instance.CameraRigRoot != null)
            {
                return VRSystem.instance.CameraRigRoot.transform.position;
            }
            return Vector3.zero;
        }
    }
}
