namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The web preview's back button was clicked (the preview closes).
    /// </summary>
    public class WwwPreviewBackClickedEvent
    {
    }
}
