/*
 * Holds the left hand at a frozen position, free of its arm constraint, each update.
 */
namespace LanneVo
{
    /// <summary>One-controller mode: the right hand and head follow the devices, the left hand rests beside the pelvis.</summary>
    public class LanneVoLeftHandFreezeState : LanneVoBasePoseState
    {
        protected override string AnimatorState => "StandDefault";
        public override bool IsApplyLeftArmConstraint => false;

        public override void EnterState()
        {
            base.EnterState();
            PoseModifier.ReplaceLeftHandTransform();
            // Called again in UpdateState so the hand keeps its place as the body moves.
            PoseModifier.SetLeftHandFreezedPosition();
        }

        public override void UpdateState()
        {
            PoseModifier.SetLeftHandFreezedPosition();
        }
    }
}
