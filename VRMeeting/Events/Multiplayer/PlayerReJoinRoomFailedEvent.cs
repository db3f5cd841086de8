/*
 * Carries the NetworkConnectionErrorCode that made the rejoin fail, set once at construction.
 */
using CommonComponent;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player having failed to rejoin the room.</summary>
    public class PlayerReJoinRoomFailedEvent
    {
        public readonly NetworkConnectionErrorCode cause;

        public PlayerReJoinRoomFailedEvent(NetworkConnectionErrorCode cause)
        {
            this.cause = cause;
        }
    }
}
