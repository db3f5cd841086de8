namespace VRMeeting.Events.MeetingMinutes
{
    /// <summary>
    /// The host asked everyone in the room to start recording the meeting minutes.
    /// </summary>
    public class MeetingMinutesBeRequestToStartRecordingEvent
    {
    }
}
