/*
 * Values follow declared order from 0, so a new kind is best added at the end.
 */
namespace VRMeeting.NewLobby.Events.UI
{
    /// <summary>
    /// What the version check overlay tells: the client must update, the server has a newer version, or an update hint.
    /// </summary>
    public enum VersionCheckOverlayDisplayType
    {
        ClientVersion,
        ServerVersion,
        IconHint
    }
}
