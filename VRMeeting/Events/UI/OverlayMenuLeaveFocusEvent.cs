/*
 * Adds nothing to MenuLeaveFocusEvent but its type, so overlay menus can be told apart.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>A menu drawn over everything else gave the pointer focus back.</summary>
    public class OverlayMenuLeaveFocusEvent : MenuLeaveFocusEvent
    {
        public OverlayMenuLeaveFocusEvent(string menuName) : base(menuName)
        {
        }
    }
}
