/*
 * Picks the inverse kinematics solver for the avatar, or None, numbered zero to three.
 */
namespace LanneVo
{
    public enum IKType
    {
        VRIK = 0,
        VRMachineLearningIK = 1,
        LanneVoIK = 2,
        None = 3,
    }
}
