/*
 * Pairs the NetworkConnectionErrorCode of a failed join with a text message; the message is stored
 * as given and may be null or empty.
 */
using CommonComponent;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for a failed attempt to join a room.</summary>
    public class PlayerJoinRoomFailedEvent
    {
        public readonly NetworkConnectionErrorCode errorCode;
        public readonly string errorMessage;

        public PlayerJoinRoomFailedEvent(NetworkConnectionErrorCode errorCode, string errorMessage)
        {
            this.errorCode = errorCode;
            this.errorMessage = errorMessage;
        }
    }
}
