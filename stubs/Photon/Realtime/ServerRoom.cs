// Part of the Photon server stand-in: a room on the in-process server.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Realtime
{
    internal class ServerRoom
    {
        public string Name;
        public int MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
        public int PlayerTtl;
        public int MasterActor;
        public int NextActor = 1;
        public Hashtable Properties = new Hashtable();
        public SortedDictionary<int, ServerActor> Actors = new SortedDictionary<int, ServerActor>();
        /// <summary>Events kept for the players who join later (the room cache), in the order they were raised.</summary>
        public List<EventData> Cache = new List<EventData>();

        public int ActiveCount
        {
            get
            {
                int count = 0;
                foreach (ServerActor actor in Actors.Values)
                {
                    if (!actor.Inactive)
                    {
                        count++;
                    }
                }
                return count;
            }
        }
    }
}
