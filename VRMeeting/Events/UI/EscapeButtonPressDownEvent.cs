namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The escape key was pressed down (closes the open 2D canvas).
    /// </summary>
    public class EscapeButtonPressDownEvent
    {
    }
}
