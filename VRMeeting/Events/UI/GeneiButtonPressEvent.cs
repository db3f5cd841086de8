/*
 * Pairs a genie button id with what happened to it; both are fixed at construction.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A button of the genie (the user's menu bar) was pressed: which button, and whether its tool is opened or
    /// cancelled.
    /// </summary>
    public class GeneiButtonPressEvent
    {
        /// <summary>
        /// Names the button with a string rather than an enum.
        /// </summary>
        public readonly string buttonId;
        public readonly BtnState btnState;

        public GeneiButtonPressEvent(string inButtonId, BtnState inBtnState)
        {
            buttonId = inButtonId;
            btnState = inBtnState;
        }
    }
}
