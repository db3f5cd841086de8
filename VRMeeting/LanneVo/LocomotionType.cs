/*
 * Picks how avatar movement is produced: by IK, by animation blending, or not at all.
 */
namespace LanneVo
{
    public enum LocomotionType
    {
        LanneVoIK = 0,
        AnimationBlend = 1,
        None = 2
    }
}
