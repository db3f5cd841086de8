/*
 * Each level of detail is a distinct bit: Lod1 is 2, Lod2 is 4 and Lod3 is 8.
 */
namespace LanneVo.AvatarCreator
{
    public enum AvatarLod
    {
        None = 0,
        Lod1 = 1 << 1,
        Lod2 = 1 << 2,
        Lod3 = 1 << 3
    }
}
