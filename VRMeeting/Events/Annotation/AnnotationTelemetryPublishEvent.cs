namespace VRMeeting.Events.Annotation
{
    /// <summary>
    /// A team note (annotation) was published.
    /// </summary>
    public class AnnotationTelemetryPublishEvent
    {
    }
}
