/*
 * Adds nothing to MenuFocusEvent but its type, which lets listeners tell overlay menus apart.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>A menu drawn over everything else took the pointer focus.</summary>
    public class OverlayMenuFocusEvent : MenuFocusEvent
    {
        public OverlayMenuFocusEvent(string menuName) : base(menuName)
        {
        }
    }
}
