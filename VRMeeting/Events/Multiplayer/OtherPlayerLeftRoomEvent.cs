/*
 * Like the lobby variant, this holds the User reference of the player who left instead of a bare
 * id.
 */
using VRMeeting.Users;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for another player having left the room.</summary>
    public class OtherPlayerLeftRoomEvent
    {
        public readonly User user;

        public OtherPlayerLeftRoomEvent(User user)
        {
            this.user = user;
        }
    }
}
