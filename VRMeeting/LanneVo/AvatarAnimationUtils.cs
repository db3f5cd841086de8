/*
 * Loads animator controllers from Resources by a path built from the skeleton and hand-mode names,
 * and caches them by that path. An animator is given a controller only when the load succeeded;
 * otherwise a warning is logged.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanneVo
{
    /// <summary>The animator controllers of the avatar skeletons (Resources/AvatarSettings/Animation/{skeleton}_{hand}), cached.</summary>
    public static class AvatarAnimationUtils
    {
        private static readonly Dictionary<string, RuntimeAnimatorController> cache = new Dictionary<string, RuntimeAnimatorController>();

        public static RuntimeAnimatorController GetAnimatorController(SkeletonType skeletonType, HandMode handMode)
        {
            // Enums format as their member names, so renaming a SkeletonType or HandMode member
            // changes the resource path that is looked up.
            string path = "AvatarSettings/Animation/" + skeletonType + "_" + handMode;
            // A cached null, left by a missing asset, fails the second test and triggers a new
            // load on every call. A missing controller is therefore retried, not remembered.
            if (!cache.TryGetValue(path, out RuntimeAnimatorController controller) || controller == null)
            {
                controller = Resources.Load<RuntimeAnimatorController>(path);
                cache[path] = controller;
            }
            return controller;
        }

        /// <summary>Gives the animator the controller of the skeleton and hand mode (the current one stays when there is none).</summary>
        public static void LoadAnimatorControllerIntoAnimator(Animator animator, SkeletonType skeletonType, HandMode handMode)
        {
            var controller = GetAnimatorController(skeletonType, handMode);
            if (controller != null)
            {
                // animator must be non-null. When no controller loads, the animator keeps the
                // controller it already had.
                animator.runtimeAnimatorController = controller;
            }
            else
            {
                Debug.LogWarning("[AvatarAnimationUtils] No animator controller for " + skeletonType + " " + handMode);
            }
        }
    }
}
