namespace VRMeeting.Events.Annotation
{
    /// <summary>
    /// An annotation started recording speech: the keyboard's dictation button is disabled meanwhile.
    /// </summary>
    public class AnnotationStartRecordingEvent
    {
    }
}
