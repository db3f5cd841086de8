// Stand-in for Photon.Realtime.ClientState (the client's connection state).
namespace Photon.Realtime
{
    public enum ClientState
    {
        PeerCreated,
        ConnectingToMasterServer,
        ConnectedToMasterServer,
        JoiningLobby,
        JoinedLobby,
        Joining,
        Joined,
        Leaving,
        Disconnecting,
        Disconnected
    }
}
