/*
 * Holds only the joining player's user id, exactly as given to the constructor.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for another player having joined the lobby.</summary>
    public class OtherPlayerJoinedLobbyEvent
    {
        public readonly string userId;

        public OtherPlayerJoinedLobbyEvent(string userId)
        {
            this.userId = userId;
        }
    }
}
