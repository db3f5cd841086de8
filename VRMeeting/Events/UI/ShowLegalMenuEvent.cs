namespace VRMeeting.Events.UI
{
    /// <summary>
    /// Asks the load-personal-resource canvas to show the legal information menu.
    /// </summary>
    public class ShowLegalMenuEvent
    {
    }
}
