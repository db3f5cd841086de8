namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// A request saving the presenter of a big screen to the meeting web service was sent.
    /// </summary>
    public class SavePresenterRequestEvent
    {
    }
}
