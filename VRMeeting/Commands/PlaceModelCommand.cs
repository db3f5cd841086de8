/*
 * Raises OnPressDown with the pressing hand on each press-down. Holding or releasing the button
 * does nothing here.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The trigger (or pinch) that places the model being placed where the pointer shows.
    /// </summary>
    public class PlaceModelCommand : Command
    {
        public event Action<Hand> OnPressDown;

        public override void PressDown(Hand handId)
        {
            OnPressDown?.Invoke(handId);
        }
    }
}
