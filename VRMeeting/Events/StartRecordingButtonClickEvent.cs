namespace VRMeeting.Events
{
    /// <summary>The local user started recording the meeting.</summary>
    public class StartRecordingButtonClickEvent
    {
    }
}
