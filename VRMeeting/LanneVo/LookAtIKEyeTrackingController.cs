/*
 * Turns the avatar's look-at IK on when initialized and does nothing on each update;
 * deinitializing leaves the component enabled with its weight at zero.
 */
namespace LanneVo
{
    /// <summary>Eyes follow a focus point through the look-at IK (the focus is set through EyeFocusPosition/Weight).</summary>
    public class LookAtIKEyeTrackingController : BaseEyeTrackingController
    {
        public override void Initialize()
        {
            AvatarController.VrLookAtIK.enabled = true;
        }

        public override void UpdateController()
        {
        }

        public override void Deinitialize()
        {
            if (AvatarController.VrLookAtIK != null)
            {
                // With zero weight the solver no longer moves the bones.
                AvatarController.VrLookAtIK.solver.IKPositionWeight = 0f;
            }
        }
    }
}
