// Part of the PUN stand-in (Photon.Pun): what PUN does with the instantiate and destroy events one client of the room
// receives from another: makes the sender's object (the prefab from Resources, its PhotonView owned by the sender as
// this client sees him) or destroys it; the objects of a player who leaves the room (not only inactive) go with him, and all of them when this client leaves.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    internal class PunEventHandler : IOnEventCallback, IInRoomCallbacks, IMatchmakingCallbacks
    {
        private static readonly Dictionary<LoadBalancingClient, PunEventHandler> handlers = new Dictionary<LoadBalancingClient, PunEventHandler>();

        private readonly LoadBalancingClient client;
        private readonly List<GameObject> others = new List<GameObject>();

        private PunEventHandler(LoadBalancingClient client)
        {
            this.client = client;
        }

        public static PunEventHandler For(LoadBalancingClient client)
        {
            PunEventHandler handler;
            if (!handlers.TryGetValue(client, out handler))
            {
                handler = new PunEventHandler(client);
                handlers.Add(client, handler);
            }
            return handler;
        }

        public static GameObject Make(GameObject prefab, int viewId, Player owner, Vector3 position, Quaternion rotation)
        {
            GameObject instance = Object.Instantiate(prefab, position, rotation);
            PhotonView view = instance.GetComponent<PhotonView>();
            if (view != null)
            {
                view.ViewID = viewId;
                view.Owner = owner;
            }
            return instance;
        }

        public void OnEvent(EventData photonEvent)
        {
            Hashtable content = photonEvent.CustomData as Hashtable;
            if (content == null || client.CurrentRoom == null)
            {
                return;
            }
            int viewId = (int)content["view"];
            if (photonEvent.Code == PhotonNetwork.InstantiateEventCode)
            {
                Player owner;
                GameObject prefab = Resources.Load<GameObject>((string)content["prefab"]);
                if (prefab != null && client.CurrentRoom.Players.TryGetValue(photonEvent.Sender, out owner))
                {
                    others.Add(Make(prefab, viewId, owner, (Vector3)content["position"], (Quaternion)content["rotation"]));
                }
            }
            else if (photonEvent.Code == PhotonNetwork.DestroyEventCode)
            {
                DestroyOthers(photonEvent.Sender, viewId);
            }
        }

        public void OnPlayerLeftRoom(Player otherPlayer)
        {
            // The leaver's objects always go with him here, whatever the room's settings; in PUN
            // this depends on the room's CleanupCacheOnLeave, which is on by default.
            if (!otherPlayer.IsInactive)
            {
                DestroyOthers(otherPlayer.ActorNumber, null);
            }
        }

        public void OnLeftRoom()
        {
            // Only objects made for other players are destroyed; PUN, which by default cleans up
            // every networked object on leaving, also destroys this client's own.
            foreach (GameObject other in others)
            {
                if (other != null)
                {
                    Object.Destroy(other);
                }
            }
            others.Clear();
        }

        public void OnJoinedRoom()
        {
        }

        public void OnJoinRoomFailed(short returnCode, string message)
        {
        }

        public void OnCreateRoomFailed(short returnCode, string message)
        {
        }

        public void OnPlayerEnteredRoom(Player newPlayer)
        {
        }

        public void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
        {
        }

        public void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps)
        {
        }

        public void OnMasterClientSwitched(Player newMasterClient)
        {
        }

        /// <summary>Destroys the objects of this player here (one view, or all of them).</summary>
        private void DestroyOthers(int ownerActor, int? viewId)
        {
            others.RemoveAll(o => o == null);
            foreach (GameObject other in others.ToArray())
            {
                PhotonView view = other.GetComponent<PhotonView>();
                if (view != null && view.Owner != null && view.Owner.ActorNumber == ownerActor && (viewId == null || view.ViewID == viewId))
                {
                    others.Remove(other);
                    Object.Destroy(other);
                }
            }
        }
    }
}
