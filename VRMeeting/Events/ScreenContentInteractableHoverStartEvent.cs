/*
 * Signals that one hand's pointer began hovering interactable screen content.
 */
using CommonComponent;

namespace VRMeeting.Events
{
    /// <summary>A hand's pointer started hovering content on a screen it can interact with (the touchpad then swipes the content, not the view).</summary>
    public class ScreenContentInteractableHoverStartEvent
    {
        /// <summary>
        /// A public settable field with no constructor; the sender sets it after creating the
        /// event.
        /// </summary>
        public Hand hand;
    }
}
