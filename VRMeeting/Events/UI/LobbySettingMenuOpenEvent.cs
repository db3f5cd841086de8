namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The lobby's settings menu is to open (over the room login menu).
    /// </summary>
    public class LobbySettingMenuOpenEvent
    {
    }
}
