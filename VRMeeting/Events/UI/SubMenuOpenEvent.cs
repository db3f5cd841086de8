namespace VRMeeting.Events.UI
{
    // A sub menu (a tool held in the hand) is opened.
    public class SubMenuOpenEvent
    {
    }
}
