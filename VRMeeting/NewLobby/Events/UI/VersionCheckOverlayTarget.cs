/*
 * All is the only value, so every event targets every overlay.
 */
namespace VRMeeting.NewLobby.Events.UI
{
    /// <summary>
    /// Which overlays the version check event is for.
    /// </summary>
    public enum VersionCheckOverlayTarget
    {
        All
    }
}
