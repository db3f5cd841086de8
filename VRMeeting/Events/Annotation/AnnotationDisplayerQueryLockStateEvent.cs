namespace VRMeeting.Events.Annotation
{
    // The annotation file displayer asks the annotation device whether team notes are locked.
    public class AnnotationDisplayerQueryLockStateEvent
    {
    }
}
