namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The left sub layer of the menu opened.
    /// </summary>
    public class LeftSubLayerOpenEvent
    {
    }
}
