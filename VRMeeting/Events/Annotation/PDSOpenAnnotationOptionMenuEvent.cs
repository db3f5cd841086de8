namespace VRMeeting.Events.Annotation
{
    // The sticky note option menu is opened.
    public class PDSOpenAnnotationOptionMenuEvent
    {
    }
}
