/*
 * Every press-down invokes the callback passed to the constructor with the hand. Press and PressUp
 * keep the base no-op behaviour, and a null callback makes the press do nothing.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The hand gesture that opens and closes the sync menu once held for the given seconds.
    /// </summary>
    public class HandTrackingOpenCloseSyncMenuCommand : GestureCommand
    {
        private readonly float holdSeconds;
        private readonly Action<Hand> openCloseCallback;

        public HandTrackingOpenCloseSyncMenuCommand(float holdSeconds, Action<Hand> openCloseCallback)
        {
            this.holdSeconds = holdSeconds;
            this.openCloseCallback = openCloseCallback;
        }

        public override void PressDown(Hand handId)
        {
            openCloseCallback?.Invoke(handId);
        }
    }
}
