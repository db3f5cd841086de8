namespace VRMeeting.Events.Annotation
{
    /// <summary>
    /// An annotation stopped recording speech: the keyboard's dictation button is enabled again.
    /// </summary>
    public class AnnotationStopRecordingEvent
    {
    }
}
