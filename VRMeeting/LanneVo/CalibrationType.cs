/*
 * Ways of calibrating the avatar skeleton, with None placed last at two.
 */
namespace LanneVo
{
    public enum CalibrationType
    {
        AvatarSkeletonAdjustment = 0,
        UniformScale = 1,
        None = 2
    }
}
