/*
 * Drives the avatar's IK solver through the controller lifecycle. Initialize sets its position
 * weight to full, each UpdateController call moves its target to the final HMD position, and
 * Deinitialize sets the weight back to zero.
 */
namespace LanneVo
{
    /// <summary>Body IK driven by the tracked head: the avatar's IK aims its head at the final HMD each frame.</summary>
    public class VRIKController : BaseIKController
    {
        public override void Initialize()
        {
            AvatarController.LanneVoIK.solver.IKPositionWeight = 1f;
        }

        public override void UpdateController()
        {
            AvatarController.LanneVoIK.solver.IKPosition = AvatarController.FinalHmd.position;
        }

        public override void Deinitialize()
        {
            if (AvatarController.LanneVoIK != null)
            {
                AvatarController.LanneVoIK.solver.IKPositionWeight = 0f;
            }
        }
    }
}
