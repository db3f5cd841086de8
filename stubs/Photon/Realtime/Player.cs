// Stand-in for Photon.Realtime.Player (a player of the room, as one client sees it).
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    public class Player
    {
        internal LoadBalancingClient client;

        internal Player(LoadBalancingClient client, int actorNumber, bool isLocal, Hashtable properties)
        {
            this.client = client;
            ActorNumber = actorNumber;
            IsLocal = isLocal;
            CustomProperties = properties ?? new Hashtable();
        }

        public int ActorNumber { get; internal set; }
        public bool IsLocal { get; private set; }
        public bool IsInactive { get; internal set; }
        public string UserId { get; set; }
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; internal set; }

        public bool IsMasterClient
        {
            get
            {
                return client != null && client.CurrentRoom != null && client.CurrentRoom.MasterClientId == ActorNumber;
            }
        }

        /// <summary>Merges the properties; in a room the server sends the change to every player.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null)
            {
                return false;
            }
            if (client == null || !client.InRoom)
            {
                foreach (var kv in propertiesToSet)
                {
                    // A null value stays in the table as a key here, while Photon removes a custom
                    // property whose value is set to null.
                    CustomProperties[kv.Key] = kv.Value;
                }
                return true;
            }
            return PhotonServerStandIn.SetPlayerProperties(client, ActorNumber, propertiesToSet);
        }
    }
}
