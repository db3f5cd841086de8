/*
 * Bit flags for the LOD models to load. Bits 1 to 3 mark LOD1 to LOD3 and are combined by sum;
 * None loads the part's AvatarLod.None model.
 */
namespace LanneVo.AvatarCreator
{
    public enum AvatarGenerateLod
    {
        None = 0,

        Lod1 = 1 << 1, //2

        Lod2 = 1 << 2, //4

        Lod3 = 1 << 3, //8

        Lod1_2 = (1 << 1) + (1 << 2), //6

        Lod1_3 = (1 << 1) + (1 << 3), //10

        Lod2_3 = (1 << 2) + (1 << 3), //12

        Lod1_2_3 = (1 << 1) + (1 << 2) + (1 << 3), //14
        // Name the VR meeting app uses.
        Preview = Lod1,
    }
}
