/*
 * Keeps the avatar's root horizontally under the tracked head every update.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Moves the avatar's root under the tracked head, keeping the root's height.</summary>
    public class LanneVoIKLocomotionController : BaseLocomotionController
    {
        public override void Initialize()
        {
        }

        public override void UpdateController()
        {
            Vector3 head = AvatarController.FinalHmd.position;
            // Example: head at (1, 1.6, 2), root at height 0, gives root (1, 0, 2).
            transform.position = new Vector3(head.x, transform.position.y, head.z);
        }

        public override void Deinitialize()
        {
        }
    }
}
