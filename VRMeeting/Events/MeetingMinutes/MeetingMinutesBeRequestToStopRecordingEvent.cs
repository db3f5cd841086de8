namespace VRMeeting.Events.MeetingMinutes
{
    /// <summary>
    /// The host asked everyone in the room to stop recording the meeting minutes.
    /// </summary>
    public class MeetingMinutesBeRequestToStopRecordingEvent
    {
    }
}
