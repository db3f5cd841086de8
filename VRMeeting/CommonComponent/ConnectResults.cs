/*
 * Pairs a server id with the error code of the connection; both are public fields set by the
 * constructor.
 */
namespace CommonComponent
{
    /// <summary>
    /// Result of a connection to a multiplayer server.
    /// </summary>
    public class ConnectResults
    {
        public ServerId connectedServerId;
        public NetworkConnectionErrorCode connectResult;

        public ConnectResults(ServerId connectedServerId, NetworkConnectionErrorCode connectResult)
        {
            this.connectedServerId = connectedServerId;
            this.connectResult = connectResult;
        }
    }
}
