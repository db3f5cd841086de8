namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The genie's main menu was closed.
    /// </summary>
    public class CloseMainMenuEvent
    {
    }
}
