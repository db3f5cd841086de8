/*
 * Lists the four kinds of texture map that an avatar body part can carry.
 */
namespace LanneVo.AvatarCreator
{
    /// <summary>
    /// The texture type of the avatar body part
    /// </summary>
    public enum AvatarBodyPartTextureType
    {
        AlbedoMap,
        SkinMask,
        ColorMask,
        PatternAlbedoMap
    }
}
