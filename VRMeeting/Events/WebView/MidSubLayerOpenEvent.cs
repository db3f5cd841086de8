namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The middle sub layer of the menu opened.
    /// </summary>
    public class MidSubLayerOpenEvent
    {
    }
}
