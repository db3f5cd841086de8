// Stand-in for PUN's Photon.Pun.PhotonView: the network identity of an object, owned by a player of the room.
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        public int ViewID { get; set; }

        public Player Owner { get; set; }

        public bool IsMine
        {
            get
            {
                // An ownerless view counts as mine on every client in this stub, while PUN gives
                // control of an ownerless scene view to the master client only.
                return Owner == null || Owner.IsLocal;
            }
        }
    }
}
