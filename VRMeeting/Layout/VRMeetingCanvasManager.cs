/*
 * Holds constant ids for viewer-mode canvases. Only the first-time call-out toast's id, 15, is
 * defined here.
 */
namespace VRMeeting.Layout
{
    /// <summary>
    /// The viewer-mode canvases the states show and hide by id (ViewerModeCanvasDisplayEvent.uiId), in their order.
    /// </summary>
    public static class VRMeetingCanvasManager
    {
        public static class CanvasOrder
        {
            /// <summary>The toast telling a first-time user to click (the call-out) while the language is chosen.</summary>
            public const int FirstTimeCallOutToast = 15;
        }
    }
}
