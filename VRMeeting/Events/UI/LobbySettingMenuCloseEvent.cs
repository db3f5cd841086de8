namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The lobby's settings menu closed: the room login menu comes back.
    /// </summary>
    public class LobbySettingMenuCloseEvent
    {
    }
}
