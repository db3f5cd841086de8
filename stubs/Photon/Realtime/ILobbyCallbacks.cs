// Stand-in for Photon.Realtime.ILobbyCallbacks (lobby callbacks of a client).
using System.Collections.Generic;

namespace Photon.Realtime
{
    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnRoomListUpdate(List<RoomInfo> roomList);
    }
}
