/*
 * Re-raises button press and release as OnPressDown and OnPressUp events that carry the hand. A
 * listener can grab on the press and let go on the release by the same hand.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The trigger (or pinch) that grabs a gizmo handle while pressed and lets it go when released.
    /// </summary>
    public class Gizmo3DGrabCommand : Command
    {
        public event Action<Hand> OnPressDown;
        public event Action<Hand> OnPressUp;

        public override void PressDown(Hand handId)
        {
            OnPressDown?.Invoke(handId);
        }

        public override void PressUp(Hand handId)
        {
            OnPressUp?.Invoke(handId);
        }
    }
}
