/*
 * Holds the departing player's User object itself, rather than an id string.
 */
using VRMeeting.Users;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for another player having left the lobby.</summary>
    public class OtherPlayerLeftLobbyEvent
    {
        public readonly User user;

        public OtherPlayerLeftLobbyEvent(User user)
        {
            this.user = user;
        }
    }
}
