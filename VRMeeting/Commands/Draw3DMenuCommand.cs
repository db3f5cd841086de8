/*
 * Invokes MenuPressDownCallback on every menu press-down and ignores which hand pressed. While the
 * callback is unset, the press does nothing.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The menu button while the 3D drawing device is on: turns drawing on and off.
    /// </summary>
    public class Draw3DMenuCommand : Command
    {
        public Action MenuPressDownCallback;

        public override void PressDown(Hand handId)
        {
            MenuPressDownCallback?.Invoke();
        }
    }
}
