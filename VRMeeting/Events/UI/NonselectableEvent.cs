namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A button that cannot be used now was clicked (the click-refused sound plays).
    /// </summary>
    public class NonselectableEvent
    {
    }
}
