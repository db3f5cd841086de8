/*
 * Maps the three press phases one-to-one onto the callbacks given at construction. PressDown calls
 * pinchDown, Press calls pinch and PressUp calls pinchUp, each with the hand. Any callback may be
 * null, which silently skips that phase.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The pinch of a tracked hand for teleporting: hands the pinch's start, hold and end to the hand-tracking
    /// teleport controller.
    /// </summary>
    public class HandTrackingTeleportCommand : GestureCommand
    {
        private readonly Action<Hand> pinchDown;
        private readonly Action<Hand> pinch;
        private readonly Action<Hand> pinchUp;

        /// <summary>
        /// The parameter order matches the phases: pinch start, each held frame, pinch end.
        /// </summary>
        public HandTrackingTeleportCommand(Action<Hand> pinchDown, Action<Hand> pinch, Action<Hand> pinchUp)
        {
            this.pinchDown = pinchDown;
            this.pinch = pinch;
            this.pinchUp = pinchUp;
        }

        public override void PressDown(Hand handId)
        {
            pinchDown?.Invoke(handId);
        }

        public override void Press(Hand handId)
        {
            pinch?.Invoke(handId);
        }

        public override void PressUp(Hand handId)
        {
            pinchUp?.Invoke(handId);
        }
    }
}
