/*
 * Avatar gender with default enum numbering: Female is zero and Male is one.
 */
namespace LanneVo.AvatarCreator
{
    public enum AvatarGender
    {
        Female,

        Male
    }
}
