/*
 * Left or right hand; LEFT is zero, so it is the default of an unset field.
 */
namespace CommonComponent
{
    public enum Hand
    {
        LEFT,
        RIGHT,
    }
}
