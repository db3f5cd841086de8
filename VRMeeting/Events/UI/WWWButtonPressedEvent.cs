namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The web browser button was pressed.
    /// </summary>
    public class WWWButtonPressedEvent
    {
    }
}
