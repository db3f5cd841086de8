/*
 * Gestures sent as animator integers; Normal and Phone alias Default and HoldPhone with identical
 * values.
 */
namespace LanneVo
{
    public enum GestureType
    {
        Default = 0,
        Open = 1,
        Point = 2,
        Okay = 3,
        ThumbsUp = 4,
        Handshake = 5,
        HoldPhone = 6,
        // Names the VR meeting app uses.
        Normal = Default,
        Phone = HoldPhone,
    }
}
