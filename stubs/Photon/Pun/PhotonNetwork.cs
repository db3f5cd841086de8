// Stand-in for PUN's Photon.Pun.PhotonNetwork: the process-wide PUN client and its room's players.
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        public static LoadBalancingClient NetworkingClient { get; set; } = new LoadBalancingClient();

        public static Player LocalPlayer
        {
            get
            {
                return NetworkingClient.LocalPlayer;
            }
        }

        /// <summary>Destroys a networked object of this client.</summary>
        public static void Destroy(GameObject targetGo)
        {
            Object.Destroy(targetGo);
        }

        public static Player[] PlayerList
        {
            get
            {
                if (NetworkingClient.CurrentRoom == null)
                {
                    return new Player[0];
                }
                return NetworkingClient.CurrentRoom.Players.Values.Where(p => !p.IsInactive).OrderBy(p => p.ActorNumber).ToArray();
            }
        }
    }
}
