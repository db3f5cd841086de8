/*
 * Signals that one hand's pointer stopped hovering interactable screen content.
 */
using CommonComponent;

namespace VRMeeting.Events
{
    /// <summary>A hand's pointer stopped hovering content on a screen it can interact with.</summary>
    public class ScreenContentInteractableHoverEndEvent
    {
        /// <summary>
        /// A public settable field, with no constructor, so the sender fills it after new.
        /// </summary>
        public Hand hand;
    }
}
