/*
 * Event carrying whether the controller manager's input is now in focus.
 */
namespace VRMeeting
{
    public class ControllerManagerInputFocusChangedEvent
    {
        public readonly bool inFocus;

        public ControllerManagerInputFocusChangedEvent(bool inFocus)
        {
            this.inFocus = inFocus;
        }
    }
}
