/*
 * Holds a per-hand switch that starts enabled.
 */
namespace CommonComponent
{
    /// <summary>
    /// Whether one hand may hover an object.
    /// </summary>
    public class HoverHandInfo
    {
        public bool enabled = true;
    }
}
