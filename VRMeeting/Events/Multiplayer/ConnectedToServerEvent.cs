/*
 * Pairs a server id with the NetworkConnectionErrorCode outcome of connecting, so a single event
 * type can carry any of that enum's result codes.
 */
using CommonComponent;

namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the result of connecting to the multiplayer server.</summary>
    public class ConnectedToServerEvent
    {
        public readonly int serverId;
        public readonly NetworkConnectionErrorCode result;

        public ConnectedToServerEvent(int serverId, NetworkConnectionErrorCode result)
        {
            this.serverId = serverId;
            this.result = result;
        }
    }
}
