namespace VRMeeting.Events.UI
{
    // A menu button was clicked (the click sound is played on it).
    public class ClickEvent
    {
    }
}
