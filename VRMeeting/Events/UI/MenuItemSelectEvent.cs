namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A menu item was pressed (menus play their select sound on it).
    /// </summary>
    public class MenuItemSelectEvent
    {
    }
}
