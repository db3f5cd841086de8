/*
 * Names the menu taking focus; OverlayMenuFocusEvent derives from this class.
 */
namespace VRMeeting.Events.UI
{
    /// <summary>A menu took the pointer focus (the laser pointers aim at menus while any has it).</summary>
    public class MenuFocusEvent
    {
        /// <summary>
        /// Names the menu.
        /// </summary>
        public readonly string menuName;

        public MenuFocusEvent(string menuName)
        {
            this.menuName = menuName;
        }
    }
}
