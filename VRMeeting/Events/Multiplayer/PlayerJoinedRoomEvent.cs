/*
 * Keeps the caller's id array by reference; readonly prevents replacing the array but not changing
 * its entries.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player having joined the room; holds the ids of every player in it.</summary>
    public class PlayerJoinedRoomEvent
    {
        public readonly string[] usersId;

        public PlayerJoinedRoomEvent(string[] usersId)
        {
            this.usersId = usersId;
        }
    }
}
