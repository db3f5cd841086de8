namespace VRMeeting.Events.UI
{
    /// <summary>
    /// The user asked for help from the lobby: the upload-log menu is to open.
    /// </summary>
    public class LobbyUploadLogMenuOpenEvent
    {
    }
}
