// Stand-in for Photon.Realtime.EnterRoomParams (what to join or create).
namespace Photon.Realtime
{
    public class EnterRoomParams
    {
        public string RoomName;
        public RoomOptions RoomOptions;
    }
}
