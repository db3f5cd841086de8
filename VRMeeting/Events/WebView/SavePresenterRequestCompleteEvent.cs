namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The meeting web service saved the presenter of a big screen.
    /// </summary>
    public class SavePresenterRequestCompleteEvent
    {
    }
}
