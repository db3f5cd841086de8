/*
 * Standing pose that crossfades to StandDefault and returns the avatar to the device transforms.
 */
namespace LanneVo
{
    /// <summary>Standing, following the headset and both controllers.</summary>
    public class LanneVoFreePoseState : LanneVoBasePoseState
    {
        protected override string AnimatorState => "StandDefault";

        public override void EnterState()
        {
            base.EnterState();
            // Runs after the crossfade starts, switching the body back from any replaced inputs.
            PoseModifier.RestoreOriginTransforms();
        }
    }
}
