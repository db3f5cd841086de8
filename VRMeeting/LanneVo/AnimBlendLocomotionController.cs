/*
 * Drives a walk blend each frame from how far the tracked head moved since the last frame,
 * ignoring height. Initialize must run before the first UpdateController; otherwise the first
 * delta is measured from the origin. AddPlatformMotion moves the stored head position along with a
 * moving platform, so being carried is not read as walking.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Walks by blending animations: the horizontal speed of the head is given to the animator as "Speed".</summary>
    public class AnimBlendLocomotionController : BaseLocomotionController
    {
        private Vector3 lastHeadPosition;

        public override void Initialize()
        {
            lastHeadPosition = AvatarController.FinalHmd.position;
        }

        public override void UpdateController()
        {
            Vector3 head = AvatarController.FinalHmd.position;
            Vector3 delta = head - lastHeadPosition;
            // Dropping y keeps crouching or standing up from counting as speed. For example, 0.03
            // m moved in a 0.02 s frame gives a Speed of 1.5.
            delta.y = 0f;
            lastHeadPosition = head;
            // The head position is stored even with no animator. A zero deltaTime, as when the
            // game is paused, skips the division.
            if (AvatarController.Animator != null && Time.deltaTime > 0f)
            {
                AvatarController.Animator.SetFloat("Speed", delta.magnitude / Time.deltaTime);
            }
        }

        public override void Deinitialize()
        {
        }

        public override void AddPlatformMotion(Vector3 deltaPosition, Quaternion deltaRotation, Vector3 platformPivot)
        {
            // Adds the platform's translation to the old head point, then rotates that point about
            // the pivot. The next frame's delta therefore excludes the carried motion.
            lastHeadPosition = platformPivot + deltaRotation * (lastHeadPosition + deltaPosition - platformPivot);
        }
    }
}
