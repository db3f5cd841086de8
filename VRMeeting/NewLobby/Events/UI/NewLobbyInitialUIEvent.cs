namespace VRMeeting.NewLobby.Events.UI
{
    /// <summary>
    /// The lobby's landing menus are to show their first page.
    /// </summary>
    public class NewLobbyInitialUIEvent
    {
    }
}
