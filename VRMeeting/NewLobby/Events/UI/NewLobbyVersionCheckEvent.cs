/*
 * Bundles what the overlay shows, whether to open or close it, and which overlays the event is
 * for. The target may be left out, in which case it defaults to All, the only target there is; the
 * fields stay writable after construction.
 */
namespace VRMeeting.NewLobby.Events.UI
{
    /// <summary>
    /// The version check overlay (client too old, server newer, update hint) is to open or close.
    /// </summary>
    public class NewLobbyVersionCheckEvent
    {
        public VersionCheckOverlayDisplayType overlayDisplayType;
        public VersionCheckOverlayDisplayMethod overlayDisplayMethod;
        public VersionCheckOverlayTarget overlayTarget;

        public NewLobbyVersionCheckEvent(VersionCheckOverlayDisplayType displayType, VersionCheckOverlayDisplayMethod displayMethod, VersionCheckOverlayTarget target = VersionCheckOverlayTarget.All)
        {
            overlayDisplayType = displayType;
            overlayDisplayMethod = displayMethod;
            overlayTarget = target;
        }
    }
}
