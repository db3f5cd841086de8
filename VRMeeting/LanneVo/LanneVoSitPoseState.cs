/*
 * Seated pose on the device inputs. Entering restores them, places the chair slot at the avatar
 * root with a computed seat height and creates the chair; exiting destroys it. Platform motion
 * moves the slot.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>Sitting on a chair that appears under the avatar, following the devices.</summary>
    public class LanneVoSitPoseState : LanneVoBasePoseState
    {
        protected override string AnimatorState => "SitDefault";

        public override void EnterState()
        {
            base.EnterState();
            PoseModifier.RestoreOriginTransforms();
            PlaceChair(PoseModifier);
            PoseModifier.ChairContainer.CreateChair();
        }

        public override void ExitState()
        {
            PoseModifier.ChairContainer.DestroyChair();
        }

        /// <summary>The chair stands at the avatar's root with its seat at the avatar's sit height less the pelvis margin.</summary>
        internal static void PlaceChair(LanneVoPoseModifier poseModifier)
        {
            var controller = poseModifier.AvatarController;
            var container = poseModifier.ChairContainer;
            container.ChairSlot.SetPositionAndRotation(controller.transform.position, controller.transform.rotation);
            // Example: sit head 1.2, spine 0.6, margin 0.05 gives 0.55; a negative result clamps
            // to 0.
            container.ChairHeight = Mathf.Max(0f, controller.AvatarData.HeadBoneSitHeight - controller.AvatarData.SpineLength - controller.AvatarData.ChairPelvisMargin);
        }

        /// <summary>A moving platform carries the chair along.</summary>
        public void AddPlatformMotion(Vector3 deltaPosition, Quaternion deltaRotation, Vector3 platformPivot)
        {
            Transform slot = PoseModifier.ChairContainer.ChairSlot;
            // The translation applies first, then rotation about the pivot: a 90° y turn about the
            // origin moves (1,0,0) to (0,0,-1).
            slot.position = platformPivot + deltaRotation * (slot.position + deltaPosition - platformPivot);
            slot.rotation = deltaRotation * slot.rotation;
        }
    }
}
