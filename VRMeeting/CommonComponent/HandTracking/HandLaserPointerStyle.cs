/*
 * Names the drawing styles a tracked hand's laser pointer can take.
 */
namespace CommonComponent.HandTracking
{
    /// <summary>
    /// How a tracked hand's laser pointer is drawn.
    /// </summary>
    public enum HandLaserPointerStyle
    {
        CustomizedStyle1,
    }
}
