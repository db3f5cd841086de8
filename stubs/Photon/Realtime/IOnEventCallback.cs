// Stand-in for Photon.Realtime.IOnEventCallback (events raised by players of the room).
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public interface IOnEventCallback
    {
        void OnEvent(EventData photonEvent);
    }
}
