/*
 * Positions this object at a fixed distance along the headset's horizontal facing and at a fixed
 * world height, turned to face that same direction. SetupDistance stores the values and places it
 * once; with follow set, LateUpdate repeats the placement after each frame's movement.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Puts a menu in front of the user's head (at a distance and height), facing the user; when following, it keeps
    /// doing so every frame.
    /// </summary>
    public class FaceToCameraRig : MonoBehaviour
    {
        private float distance = 2.0f;
        private float height = 1.6f;
        private bool follow;

        public void SetupDistance(float distance, float height, bool follow)
        {
            this.distance = distance;
            this.height = height;
            this.follow = follow;
            PlaceInFront();
        }

        private void LateUpdate()
        {
            if (follow)
            {
                PlaceInFront();
            }
        }

        private void PlaceInFront()
        {
            // While the headset camera is unavailable nothing moves, so a menu set up without
            // follow in that state is never placed.
            if (VRSystem.instance == null || VRSystem.instance.HmdManager == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                return;
            }
            Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            Vector3 forward = head.forward;
            // Flattening drops the head's pitch. Looking straight up or down leaves a near-zero
            // vector, so world forward is used before normalising.
            forward.y = 0f;
            if (forward.sqrMagnitude < 0.0001f)
            {
                forward = Vector3.forward;
            }
            forward.Normalize();
            Vector3 position = head.position + forward * distance;
            // Height is absolute world y, not relative to the head: 1.6 by default.
            position.y = height;
            transform.position = position;
            transform.rotation = Quaternion.LookRotation(forward);
        }
    }
}
