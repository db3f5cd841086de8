/*
 * Carries only the NetworkConnectionErrorCode cause, with no server id, fixed at construction.
 */
using CommonComponent;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for a failed connection to the multiplayer server.</summary>
    public class ConnectionFailEvent
    {
        public readonly NetworkConnectionErrorCode cause;

        public ConnectionFailEvent(NetworkConnectionErrorCode cause)
        {
            this.cause = cause;
        }
    }
}
