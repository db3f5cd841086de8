/*
 * Says whether a version check event opens the overlay or closes it.
 */
namespace VRMeeting.NewLobby.Events.UI
{
    public enum VersionCheckOverlayDisplayMethod
    {
        Open,
        Close
    }
}
