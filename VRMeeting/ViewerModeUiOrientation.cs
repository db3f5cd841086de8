/*
 * LANDSCAPE and Landspace alias Landscape at value 1; the default value is Unknown, 0.
 */
namespace VRMeeting
{
    /// <summary>
    /// The orientation of the viewer-mode (2D) UI, from the screen's width/height ratio.
    /// </summary>
    public enum ViewerModeUiOrientation
    {
        Unknown,
        Landscape,
        Portrait,
        LANDSCAPE = Landscape,
        Landspace = Landscape,
    }
}
