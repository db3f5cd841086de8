// Stand-in for Photon.Realtime.Room (the room a client is in, with its players).
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    public class Room : RoomInfo
    {
        internal LoadBalancingClient client;

        internal Room(LoadBalancingClient client, string name)
        {
            this.client = client;
            Name = name;
        }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int MasterClientId { get; internal set; }
        public int PlayerTtl { get; internal set; }

        public new int PlayerCount
        {
            get
            {
                return Players.Count;
            }
        }

        public new bool IsOpen
        {
            get
            {
                return base.IsOpen;
            }
            set
            {
                PhotonServerStandIn.SetRoomOpen(client, value);
            }
        }

        /// <summary>Merges the properties; the server sends the change to every player of the room.</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null)
            {
                return false;
            }
            return PhotonServerStandIn.SetRoomProperties(client, propertiesToSet);
        }
    }
}
