// Stand-in for Photon.Realtime.IInRoomCallbacks (callbacks about the other players of the room).
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged);
        void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps);
        void OnMasterClientSwitched(Player newMasterClient);
    }
}
