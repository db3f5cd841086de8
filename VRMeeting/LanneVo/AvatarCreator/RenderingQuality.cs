/*
 * Lists the quality levels at which an avatar can be rendered.
 */
namespace LanneVo.AvatarCreator
{
    /// <summary>
    /// The rendering quality of the avatar
    /// </summary>
    public enum RenderingQuality
    {
        Standard,
        LowQuality,
        Lv1_SD_Phone
    }
}
