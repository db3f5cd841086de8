/*
 * Tells the common message dialog to close, picked either by its goal or by the VR menu it stands
 * for.
 */
using VRMeeting.Menu;
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.Events.UI
{
    /// <summary>
    /// Closes the non-VR common message dialog opened for a goal (None: whatever it shows), or the one standing for a VR menu.
    /// </summary>
    public class CloseCommonMessageMenuEvent
    {
        public readonly CommonMessageDlgCanvasController.DlgGoal DlgGoal;
        public readonly MenuController vrMenu;

        /// <summary>
        /// vrMenu defaults to null, so callers that close by goal alone can leave it out.
        /// </summary>
        public CloseCommonMessageMenuEvent(CommonMessageDlgCanvasController.DlgGoal dlgGoal, MenuController vrMenu = null)
        {
            DlgGoal = dlgGoal;
            this.vrMenu = vrMenu;
        }
    }
}
