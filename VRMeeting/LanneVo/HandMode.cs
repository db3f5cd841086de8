/*
 * Which controllers are tracked; the aliases share values with Both, Right and Left.
 */
namespace LanneVo
{
    public enum HandMode
    {
        Both = 0,
        Right = 1,
        Left = 2,
        // Names the VR meeting app uses.
        Default = Both,
        OnlyRightController = Right,
        OnlyLeftController = Left,
    }
}
