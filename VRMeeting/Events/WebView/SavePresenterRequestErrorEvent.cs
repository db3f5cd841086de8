namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The meeting web service failed to save the presenter of a big screen.
    /// </summary>
    public class SavePresenterRequestErrorEvent
    {
    }
}
