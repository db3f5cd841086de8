/*
 * Base of the button and gesture commands. Subclasses must implement PressDown, while Press and
 * PressUp do nothing by default, so a command that reacts only to the press needs to override just
 * one method. CurrentTriggerHand records which hands may trigger the command and starts at Either.
 */
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// What a controller button (or hand gesture) does when VRMeetingControllerHotKeyManager sees it pressed by a hand
    /// the command is registered for.
    /// </summary>
    public abstract class Command
    {
        public enum TriggerHand
        {
            LEFT,
            RIGHT,
            Either,
            LeftOnly,
            RightOnly,
        }

        public TriggerHand CurrentTriggerHand { get; set; } = TriggerHand.Either;

        /// <summary>
        /// The button was pressed down by handId.
        /// </summary>
        public abstract void PressDown(Hand handId);

        /// <summary>
        /// The button is held by handId (each frame after PressDown).
        /// </summary>
        public virtual void Press(Hand handId)
        {
        }

        /// <summary>
        /// The button was let go by handId.
        /// </summary>
        public virtual void PressUp(Hand handId)
        {
        }
    }
}
