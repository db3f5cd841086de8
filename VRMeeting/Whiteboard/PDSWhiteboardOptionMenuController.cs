/*
 * Turns the pen option menu's UI actions into whiteboard events: a colour choice goes out as
 * SelectWhiteboardPenColorEvent, and the eraser button flips a local flag and broadcasts its new
 * value.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Whiteboard;
using VRMeeting.Menu;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// The whiteboard pen's options menu: the pen colour it opens with (picking another colour sets the pen's) and
    /// the eraser switch.
    /// </summary>
    public class PDSWhiteboardOptionMenuController : MenuController
    {
        private bool isEraserOn;

        /// <summary>
        /// Lets other code set the flag that OnEraserBtnClick flips, so the next click sends the
        /// opposite of the value set here.
        /// </summary>
        public bool IsEraserOn
        {
            set { isEraserOn = value; }
        }

        public void InitialMenuStatus(Color penColor)
        {
        }

        public void OnColorSelected(Color color)
        {
            EventBus.TriggerEvent(new SelectWhiteboardPenColorEvent(color));
        }

        public void OnEraserBtnClick()
        {
            isEraserOn = !isEraserOn;
            EventBus.TriggerEvent(new WhiteboardEraserEnableEvent(isEraserOn));
        }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }
    }
}
