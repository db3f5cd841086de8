/*
 * Direction of a touchpad input, with NONE for no direction.
 */
namespace CommonComponent
{
    public enum TouchPadDirection
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT,
    }
}
