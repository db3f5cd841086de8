/*
 * Passes trigger presses and releases for a hand to the press-down and press-up callbacks; either
 * does nothing when unset, and isEraserModeOn is only stored here for others to read.
 */
using System;
using CommonComponent;
using VRMeeting.Commands;

namespace Draw3D
{
    /// <summary>
    /// What the trigger of the drawing hand does: draw, or erase while the eraser is on; the drawing device hears the
    /// trigger pressed and let go through the callbacks.
    /// </summary>
    public class Draw3DTriggerCommand : Command
    {
        public bool isEraserModeOn = false;
        public Action<Hand> TriggerPressDownCallback;
        public Action<Hand> TriggerPressUpCallback;

        public override void PressDown(Hand handId)
        {
            TriggerPressDownCallback?.Invoke(handId);
        }

        public override void PressUp(Hand handId)
        {
            TriggerPressUpCallback?.Invoke(handId);
        }
    }
}
