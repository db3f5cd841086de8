// Stand-in for Photon.Realtime.RoomOptions (settings of a room to create).
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsVisible = true;
        public bool IsOpen = true;
        public int PlayerTtl;
        public bool PublishUserId;
        public Hashtable CustomRoomProperties;
    }
}
