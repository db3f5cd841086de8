using RootMotion.FinalIK;
using UnityEngine;

namespace LanneVo
{
    /// <summary>The avatar's VR IK with the SDK's default settings per skeleton.</summary>
    public class LanneVoIK : VRIK
    {
        /// <summary>Palm axes of the skeletons: the SDK's male/female rigs point the palm down the bone's -y, VRM rigs along -x/+x.</summary>
        public void SetupDefaultParams(SkeletonType skeletonType)
        {
            if (skeletonType == SkeletonType.Vrm)
            {
                solver.leftArm.wristToPalmAxis = Vector3.left;
                solver.rightArm.wristToPalmAxis = Vector3.right;
            }
            else
            {
                solver.leftArm.wristToPalmAxis = Vector3.down;
                solver.rightArm.wristToPalmAxis = Vector3.down;
            }
        }
    }
}
