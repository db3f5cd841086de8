// Part of the Photon server stand-in: one actor (player slot) of a room on the in-process server.
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    internal class ServerActor
    {
        public int ActorNumber;
        public string UserId;
        public LoadBalancingClient Client;
        public bool Inactive;
        public Hashtable Properties = new Hashtable();
    }
}
