namespace VRMeeting.Events.UI
{
    /// <summary>The user took a posture on the posture menu (the menu closed).</summary>
    public class PostureSelectionCompleteEvent
    {
    }
}
