/*
 * All nine values are readonly and set once; the shorter constructor chains to the longer one and
 * passes null for vrMenu.
 */
using VRMeeting.Dialog;
using VRMeeting.Menu;
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// Opens the non-VR common message dialog: title, message (and its localization key), which buttons it shows, the
    /// goal it is opened for, its check-box option, the button texts, and the VR menu it stands for (if any).
    /// </summary>
    public class OpenCommonMessageMenuEvent
    {
        /// <summary>
        /// Null when the dialog stands for no VR menu, which is what the shorter constructor sets.
        /// </summary>
        public readonly MenuController vrMenu;
        public readonly string Title;
        /// <summary>
        /// Shown text; MessageKey gives the localization key for the same message.
        /// </summary>
        public readonly string Message;
        public readonly string MessageKey;
        public readonly CommonMessageDlgCanvasController.DlgType DlgType;
        /// <summary>
        /// Kept so that confirm and cancel handlers know what the dialog was opened for;
        /// CloseCommonMessageMenuEvent can also close it by this goal.
        /// </summary>
        public readonly CommonMessageDlgCanvasController.DlgGoal DlgGoal;
        /// <summary>
        /// Picks the check-box option from the dialog manager's types.
        /// </summary>
        public readonly VRMeetingDialogManager.DialogType DialogOptionType;
        /// <summary>
        /// Localization keys for the button texts, not the texts themselves.
        /// </summary>
        public readonly string ConfirmButtonTextKey;
        public readonly string CancelButtonTextKey;

        /// <summary>
        /// For dialogs tied to no VR menu; the arguments are in the same order, minus the first.
        /// </summary>
        public OpenCommonMessageMenuEvent(string title, string message, string messageKey, CommonMessageDlgCanvasController.DlgType dlgType,
            CommonMessageDlgCanvasController.DlgGoal dlgGoal, VRMeetingDialogManager.DialogType dialogOptionType, string confirmButtonTextKey, string cancelButtonTextKey)
            : this(null, title, message, messageKey, dlgType, dlgGoal, dialogOptionType, confirmButtonTextKey, cancelButtonTextKey)
        {
        }

        public OpenCommonMessageMenuEvent(MenuController vrMenu, string title, string message, string messageKey, CommonMessageDlgCanvasController.DlgType dlgType,
            CommonMessageDlgCanvasController.DlgGoal dlgGoal, VRMeetingDialogManager.DialogType dialogOptionType, string confirmButtonTextKey, string cancelButtonTextKey)
        {
            this.vrMenu = vrMenu;
            Title = title;
            Message = message;
            MessageKey = messageKey;
            DlgType = dlgType;
            DlgGoal = dlgGoal;
            DialogOptionType = dialogOptionType;
            ConfirmButtonTextKey = confirmButtonTextKey;
            CancelButtonTextKey = cancelButtonTextKey;
        }
    }
}
