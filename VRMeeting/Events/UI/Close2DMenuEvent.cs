namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The desktop viewer's 2D menu closed.
    /// </summary>
    public class Close2DMenuEvent
    {
    }
}
