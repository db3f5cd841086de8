/*
 * Gives the language selection canvas's id a name, so callers compare against the constant rather
 * than a bare number.
 */
namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// Ids of the viewer-mode canvases (ViewerModeCanvasController.uiId), as the canvases number themselves.
    /// </summary>
    public static class ViewerModeUiId
    {
        public const int LanguageSelection = 7;
    }
}
