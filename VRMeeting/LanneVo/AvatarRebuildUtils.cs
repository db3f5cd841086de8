/*
 * Both public rebuild methods end in the same Animator.Rebind call; the skeleton type only shows
 * in the error logged when the animator is missing.
 */
using System.Collections;
using UnityEngine;

namespace LanneVo
{
    /// <summary>After calibration moved the bones, the animator is bound again so it animates the new bone layout.</summary>
    public static class AvatarRebuildUtils
    {
        public static void RebuildMaleAvatar(GameObject avatarObject, Animator animator)
        {
            Rebuild(avatarObject, animator, SkeletonType.Male);
        }

        public static void RebuildFemaleAvatar(GameObject avatarObject, Animator animator)
        {
            Rebuild(avatarObject, animator, SkeletonType.Female);
        }

        private static void Rebuild(GameObject avatarObject, Animator animator, SkeletonType skeletonType)
        {
            if (animator == null)
            {
                // A missing animator is only logged; avatarObject must still be non-null, since
                // its name is read.
                Debug.LogError("[AvatarRebuildUtils] " + avatarObject.name + " has no animator to rebuild (" + skeletonType + ")");
                return;
            }
            // Rebind makes the Animator re-read its bone transforms, so it has to run after all
            // bone positions and scales are final.
            animator.Rebind();
        }

        /// <summary>Loads the calibration tables of both skeletons ahead of the first calibration.</summary>
        public static IEnumerator LoadDataAsync()
        {
            foreach (string name in new[] { "MaleAvatarCalibrationData", "FemaleAvatarCalibrationData", "MaleAvatarCalibrationData_V2", "FemaleAvatarCalibrationData_V2" })
            {
                Resources.Load("AvatarSettings\\Calibration\\" + name);
                // Yielding after each load spreads the four loads over four frames when run as a
                // coroutine.
                yield return null;
            }
        }
    }
}
