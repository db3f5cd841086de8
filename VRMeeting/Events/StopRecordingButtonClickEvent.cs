namespace VRMeeting.Events
{
    /// <summary>The local user stopped recording the meeting.</summary>
    public class StopRecordingButtonClickEvent
    {
    }
}
