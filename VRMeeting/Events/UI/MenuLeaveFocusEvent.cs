/*
 * Names the menu giving focus back; OverlayMenuLeaveFocusEvent derives from this class.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>A menu gave the pointer focus back.</summary>
    public class MenuLeaveFocusEvent
    {
        public readonly string menuName;

        public MenuLeaveFocusEvent(string menuName)
        {
            this.menuName = menuName;
        }
    }
}
