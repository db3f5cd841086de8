/*
 * A plain holder of connection settings filled in by its constructor. Its fields stay public and
 * can be changed afterwards.
 */
namespace CommonComponent
{
    /// <summary>
    /// Where and how to connect to the multiplayer server.
    /// The address and port are used by the local (self-hosted) server only; cloud servers are chosen by region.
    /// </summary>
    public class ConnectOptions
    {
        public ServerId serverId;
        public string serverAddress;
        /// <summary>
        /// Only meaningful together with serverAddress, so only for the local server.
        /// </summary>
        public int port;
        public bool isOfflineMode;
        public string appVersion;

        public ConnectOptions(ServerId serverId, string serverAddress, int port, bool isOfflineMode, string appVersion)
        {
            this.serverId = serverId;
            this.serverAddress = serverAddress;
            this.port = port;
            this.isOfflineMode = isOfflineMode;
            this.appVersion = appVersion;
        }
    }
}
