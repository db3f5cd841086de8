/*
 * Skeleton kinds male, female and VRM, with explicit values zero to two.
 */
namespace LanneVo
{
    public enum SkeletonType
    {
        Male = 0,
        Female = 1,
        Vrm = 2,
    }
}
