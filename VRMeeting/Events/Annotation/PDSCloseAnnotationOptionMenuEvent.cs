namespace VRMeeting.Events.Annotation
{
    // The sticky note option menu is closed.
    public class PDSCloseAnnotationOptionMenuEvent
    {
    }
}
