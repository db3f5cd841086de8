/*
 * Raises Callback on each press-down, whichever hand pressed. Holding or releasing the button does
 * nothing.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The touch pad's lower half pressed: scrolls down what registered the command.
    /// </summary>
    public class ScrollBarScrollDownByControllerButtonCommand : Command
    {
        public event Action Callback;

        public override void PressDown(Hand handId)
        {
            Callback?.Invoke();
        }
    }
}
