/*
 * Reports a check box change on the common message dialog, with the dialog and the new state.
 */
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The check box of the non-VR common message dialog was ticked or cleared.
    /// </summary>
    public class CommonCheckBoxSelectedEvent
    {
        /// <summary>
        /// The dialog the box belongs to.
        /// </summary>
        public readonly CommonMessageDlgCanvasController menuController;
        /// <summary>
        /// True when ticked, false when cleared.
        /// </summary>
        public readonly bool isChecked;

        public CommonCheckBoxSelectedEvent(CommonMessageDlgCanvasController menuController, bool isChecked)
        {
            this.menuController = menuController;
            this.isChecked = isChecked;
        }
    }
}
