namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// Every sub layer of the menu is closed.
    /// </summary>
    public class AllSubLayerClosedEvent
    {
    }
}
