/*
 * Stores the caller's array of user ids itself, so later changes to its elements are visible to
 * listeners.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player having joined the lobby; holds the ids of the players in it.</summary>
    public class PlayerJoinedLobbyEvent
    {
        public readonly string[] usersId;

        public PlayerJoinedLobbyEvent(string[] usersId)
        {
            this.usersId = usersId;
        }
    }
}
