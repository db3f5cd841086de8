// Stand-in for PUN's Photon.Pun.PhotonNetwork: the process-wide PUN client and its room's players, and the objects
// instantiated for the network: Instantiate makes the prefab here (owned by the local player) and, through the
// room (its cache keeps it for players who join later), on the other clients (owned there by this player); Destroy
// removes it here and there. A player's objects go with him when he leaves the room. Each client the
// process hands over as NetworkingClient gets the handler that makes the other players' objects.
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        internal const byte InstantiateEventCode = 202;
        internal const byte DestroyEventCode = 204;

        private static LoadBalancingClient networkingClient = WithHandler(new LoadBalancingClient());
        private static int lastViewNumber;

        public static LoadBalancingClient NetworkingClient
        {
            get { return networkingClient; }
            set { networkingClient = WithHandler(value); }
        }

        public static Player LocalPlayer
        {
            get
            {
                return NetworkingClient.LocalPlayer;
            }
        }

        /// <summary>Instantiates the prefab (from Resources) for the room: here owned by the local player, on the
        /// other clients of the room as this player's object with the same view id.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("[PhotonNetwork][Instantiate] prefab not found in Resources: " + prefabName);
                return null;
            }
            int actor = LocalPlayer != null ? LocalPlayer.ActorNumber : 0;
            int viewId = System.Math.Max(actor, 0) * 1000 + ++lastViewNumber;
            GameObject instance = PunEventHandler.Make(prefab, viewId, LocalPlayer, position, rotation);
            // Unlike PUN, which logs an error and returns null when the client is not in a room
            // (outside offline mode), this stub still makes the object here and only skips sending
            // the instantiate event.
            if (NetworkingClient.InRoom)
            {
                Hashtable content = new Hashtable { { "prefab", prefabName }, { "view", viewId }, { "position", position }, { "rotation", rotation } };
                NetworkingClient.OpRaiseEvent(InstantiateEventCode, content, new RaiseEventOptions { AddToRoomCache = true }, new SendOptions());
            }
            return instance;
        }

        /// <summary>Destroys a networked object of this client, here and on the other clients of the room.</summary>
        public static void Destroy(GameObject targetGo)
        {
            PhotonView view = targetGo != null ? targetGo.GetComponent<PhotonView>() : null;
            if (view != null && view.IsMine && NetworkingClient.InRoom)
            {
                PhotonServerStandIn.RemoveFromRoomCache(NetworkingClient, e => e.Code == InstantiateEventCode && (int)((Hashtable)e.CustomData)["view"] == view.ViewID);
                NetworkingClient.OpRaiseEvent(DestroyEventCode, new Hashtable { { "view", view.ViewID } }, new RaiseEventOptions(), new SendOptions());
            }
            // Unlike PUN, which refuses with an error to destroy another client's object or one
            // without a PhotonView, this stub always destroys it locally; only the cache removal
            // and the destroy event are skipped.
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

        private static LoadBalancingClient WithHandler(LoadBalancingClient client)
        {
            if (client != null)
            {
                client.AddCallbackTarget(PunEventHandler.For(client));
            }
            return client;
        }
    }
}
