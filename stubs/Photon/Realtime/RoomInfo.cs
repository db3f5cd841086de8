// Stand-in for Photon.Realtime.RoomInfo (a room as listed in the lobby).
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    public class RoomInfo
    {
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public int MaxPlayers { get; internal set; }
        public bool IsOpen { get; internal set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    }
}
