/*
 * Holds the id of the player who joined the room, readonly after construction.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for another player having joined the room.</summary>
    public class OtherPlayerJoinedRoomEvent
    {
        public readonly string userId;

        public OtherPlayerJoinedRoomEvent(string userId)
        {
            this.userId = userId;
        }
    }
}
