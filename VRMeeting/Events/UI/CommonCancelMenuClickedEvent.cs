/*
 * Reports a cancel on the common message dialog and carries that dialog's controller itself.
 */
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The cancel button of the non-VR common message dialog was clicked (or the dialog was dismissed).
    /// </summary>
    public class CommonCancelMenuClickedEvent
    {
        /// <summary>
        /// Lets a listener tell which dialog instance was cancelled.
        /// </summary>
        public readonly CommonMessageDlgCanvasController menuController;

        public CommonCancelMenuClickedEvent(CommonMessageDlgCanvasController menuController)
        {
            this.menuController = menuController;
        }
    }
}
