/*
 * Reports a confirm on the common message dialog and carries only that dialog's controller.
 */
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The confirm button of the non-VR common message dialog was clicked; the dialog tells which goal it was opened for.
    /// </summary>
    public class CommonConfirmMenuClickedEvent
    {
        /// <summary>
        /// Listeners ask this controller for the goal, so they know how to act on the confirm.
        /// </summary>
        public readonly CommonMessageDlgCanvasController menuController;

        public CommonConfirmMenuClickedEvent(CommonMessageDlgCanvasController menuController)
        {
            this.menuController = menuController;
        }
    }
}
