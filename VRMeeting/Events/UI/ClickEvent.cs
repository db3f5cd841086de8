namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A button of a menu or window bar was clicked (the click sound plays on it).
    /// </summary>
    public class ClickEvent
    {
    }
}
