/*
 * Lists the ways to draw a laser pointer; only one style is defined.
 */
namespace CommonComponent
{
    /// <summary>
    /// How a controller's laser pointer is drawn.
    /// </summary>
    public enum LaserPointerStyle
    {
        CustomizedStyle1,
    }
}
