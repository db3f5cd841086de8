/*
 * Seated idle pose that freezes the replaced inputs at the current pose and shows the chair.
 */
namespace LanneVo
{
    /// <summary>Sitting idle (no tracked input): on the chair, holding the last pose and playing the sitting idle animation.</summary>
    public class LanneVoSitIdlePoseState : LanneVoBasePoseState
    {
        protected override string AnimatorState => "SitIdle";
        public override bool IsApplyLeftArmConstraint => false;
        public override bool IsApplyRightArmConstraint => false;

        public override void EnterState()
        {
            // The freeze runs first, while the final transforms still hold the live pose.
            FreezeReplacedInputsAtCurrentPose();
            base.EnterState();
            PoseModifier.ReplaceTransforms();
            LanneVoSitPoseState.PlaceChair(PoseModifier);
            PoseModifier.ChairContainer.CreateChair();
        }

        /// <summary>
        /// Only the chair is removed here; restoring the device inputs is left to the next state.
        /// </summary>
        public override void ExitState()
        {
            PoseModifier.ChairContainer.DestroyChair();
        }
    }
}
