/*
 * On press-down, runs the action given at construction and discards which hand pressed. A null
 * action makes the press do nothing.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The camera tool's button command that closes the camera tool (the app menu button).
    /// </summary>
    public class ScreenCaptureDestroyCommand : Command
    {
        private readonly Action onPressDown;

        public ScreenCaptureDestroyCommand(Action onPressDown)
        {
            this.onPressDown = onPressDown;
        }

        public override void PressDown(Hand handId)
        {
            onPressDown?.Invoke();
        }
    }
}
