/*
 * Part kinds that key AvatarBase's worn-part table. Upperbody and Lowerbody are aliases with the
 * same keys.
 */
namespace LanneVo.AvatarCreator
{
    public enum AvatarPartsType
    {
        Head = 0,
        Hand = 10,
        UpperBody = 20,
        LowerBody = 30,
        Feet = 40,
        Other = 50,
        Glasses = 50 + 1,
        Hair = 50 + 2,
        Upperbody = UpperBody,
        Lowerbody = LowerBody
    }
}
