/*
 * An immutable event message: the focus state is fixed in the constructor and read through a
 * readonly field.
 */
namespace VRMeeting
{
    /// <summary>
    /// The app got or lost the input focus of the headset (its dashboard opened or closed).
    /// </summary>
    public class InputFocusChangedEvent
    {
        public readonly bool inFocus;

        public InputFocusChangedEvent(bool inFocus)
        {
            this.inFocus = inFocus;
        }
    }
}
