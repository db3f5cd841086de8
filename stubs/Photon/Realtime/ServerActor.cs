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
        /// <summary>When the actor became inactive (Time.realtimeSinceStartup), for the room's player TTL.</summary>
        public float InactiveSince;
        public Hashtable Properties = new Hashtable();
    }
}
