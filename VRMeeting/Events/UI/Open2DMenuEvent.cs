namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The desktop viewer's 2D menu opened.
    /// </summary>
    public class Open2DMenuEvent
    {
    }
}
