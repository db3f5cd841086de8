/*
 * Snaps the camera rig's height to the first non-trigger collider on the default raycast layers
 * under the user's head, leaving x and z alone. IsFallingOrAscending tells whether the latest call
 * moved the rig.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Teleport
{
    /// <summary>
    /// Keeps the camera rig standing on the ground below it: where the floor under the user is higher or lower
    /// (stairs, a stage) the rig moves to it; while it moves the screen fades.
    /// The ground is what the user can stand on: trigger colliders (another avatar's body and hands) are not.
    /// </summary>
    public class CameraRigPosAdjuster
    {
        private const float MaxGroundDistance = 5f;
        private const float Tolerance = 0.01f;

        private bool isFallingOrAscending;

        /// <summary>True while the rig is moving to the ground below it.</summary>
        public bool IsFallingOrAscending
        {
            get { return isFallingOrAscending; }
        }

        public void UpdateCameraRigPositionToGround()
        {
            if (VRSystem.instance == null || VRSystem.instance.CameraRigRoot == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                isFallingOrAscending = false;
                return;
            }
            Transform rig = VRSystem.instance.CameraRigRoot.transform;
            Vector3 head = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            RaycastHit hit;
            // The ray starts 1 m above the rig at the head's x and z. It finds a floor up to 1 m
            // higher and, with its 5 m range, down to 4 m lower. No hit leaves the rig in place.
            if (!Physics.Raycast(new Vector3(head.x, rig.position.y + 1f, head.z), Vector3.down, out hit, MaxGroundDistance, Physics.DefaultRaycastLayers, QueryTriggerInteraction.Ignore))
            {
                isFallingOrAscending = false;
                return;
            }
            // Example: a rig at y 0 over a hit at 0.3 moves to 0.3, while a 0.005 gap is within
            // tolerance and leaves the rig where it is.
            isFallingOrAscending = Mathf.Abs(hit.point.y - rig.position.y) > Tolerance;
            if (isFallingOrAscending)
            {
                rig.position = new Vector3(rig.position.x, hit.point.y, rig.position.z);
            }
        }
    }
}
