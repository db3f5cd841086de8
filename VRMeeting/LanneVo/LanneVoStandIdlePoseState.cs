/*
 * Plays the standing idle animator state with both arm constraints off, holding the head and hand
 * inputs at the pose they had on entry.
 */
namespace LanneVo
{
    /// <summary>Standing idle (no tracked input): the avatar holds its last head and hand pose and plays the idle animation.</summary>
    public class LanneVoStandIdlePoseState : LanneVoBasePoseState
    {
        protected override string AnimatorState => "StandIdle";
        public override bool IsApplyLeftArmConstraint => false;
        public override bool IsApplyRightArmConstraint => false;

        public override void EnterState()
        {
            // Inputs are frozen before the base entry and the transform replacement, so both of
            // those steps see the held pose.
            FreezeReplacedInputsAtCurrentPose();
            base.EnterState();
            PoseModifier.ReplaceTransforms();
        }
    }
}
