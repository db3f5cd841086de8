namespace VRMeeting.PDS.UI.ContentWindow
{
    // A 3D model window: the stack device creates and stacks it like the other content windows when a model file is
    // opened from the file browser (PDSCreateModelFileWindowEvent).
    public class PDSContentWindowModelMenuController : PDSContentWindowBaseController
    {
    }
}
