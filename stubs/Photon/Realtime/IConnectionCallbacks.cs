// Stand-in for Photon.Realtime.IConnectionCallbacks (connection callbacks of a client).
namespace Photon.Realtime
{
    public interface IConnectionCallbacks
    {
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
    }
}
