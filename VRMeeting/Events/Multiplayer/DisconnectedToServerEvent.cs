/*
 * Holds one readonly NetworkConnectionErrorCode; unlike ConnectedToServerEvent, it carries no
 * server id, so listeners cannot tell which server closed.
 */
using CommonComponent;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the connection to the multiplayer server having closed (Success when closed by the user).</summary>
    public class DisconnectedToServerEvent
    {
        public readonly NetworkConnectionErrorCode errorCode;

        public DisconnectedToServerEvent(NetworkConnectionErrorCode errorCode)
        {
            this.errorCode = errorCode;
        }
    }
}
