/*
 * Two server choices. OfficialServer is the zero member and so the default value.
 */
namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Multiplayer server a meeting room uses: the local (self-hosted) server or the official cloud servers.
    /// </summary>
    public enum MultiplayerServer
    {
        OfficialServer,
        LocalYellowZoneServer
    }
}
