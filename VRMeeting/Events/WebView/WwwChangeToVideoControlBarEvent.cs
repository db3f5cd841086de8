namespace VRMeeting.Events.WebView
{
    /// <summary>
    /// The web preview shows the video control bar of the video being cast.
    /// </summary>
    public class WwwChangeToVideoControlBarEvent
    {
    }
}
