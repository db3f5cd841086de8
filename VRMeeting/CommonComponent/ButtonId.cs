/*
 * Physical controller buttons, named by their VR input role.
 */
namespace CommonComponent
{
    public enum ButtonId
    {
        TRIGGER,
        GRIP,
        TOUCH_PAD,
        APPLICATION_MENU,
    }
}
