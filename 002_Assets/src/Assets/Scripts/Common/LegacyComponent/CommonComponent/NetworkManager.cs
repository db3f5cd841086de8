using CommonComponent.Multiplayer;
using Photon.Pun;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The app's network entry for components: whether the multiplayer connection is up, and objects instantiated
    /// for the network (a prefab from Resources, owned by the local player).
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        private static NetworkManager networkManager;

        public static NetworkManager instance
        {
            get
            {
                if (networkManager == null)
                {
                    networkManager = FindObjectOfType<NetworkManager>();
                }
                if (networkManager == null)
                {
                    GameObject managerObj = new GameObject("NetworkManager");
                    DontDestroyOnLoad(managerObj);
                    networkManager = managerObj.AddComponent<NetworkManager>();
                }
                return networkManager;
            }
        }

        private int lastViewId = 0;

        public bool IsConnected()
        {
            MultiplayerManager multiplayerManager = FindObjectOfType<MultiplayerManager>();
            return multiplayerManager != null && multiplayerManager.IsConnected();
        }

        /// <summary>
        /// Send the local player's information (name, mute, settings in its custom data...) to the players of the room.
        /// </summary>
        public void SetPlayerInfo(PlayerInfo inPlayerInfo)
        {
            if (inPlayerInfo == null || PhotonNetwork.LocalPlayer == null)
            {
                Debug.LogError("[NetworkManager][SetPlayerInfo] no player info or no local player");
                return;
            }

            PhotonNetwork.LocalPlayer.SetCustomProperties(PhotonNetworkUtility.CreatePlayerProperties(inPlayerInfo));
        }

        /// <summary>
        /// Instantiate the prefab of this name for the network; the local player owns it.
        /// </summary>
        public void InstantiateNetworkObject(string prefabName, out GameObject networkObject)
        {
            networkObject = null;
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("[NetworkManager][InstantiateNetworkObject] prefab not found: " + prefabName);
                return;
            }

            networkObject = Instantiate(prefab);
            PhotonView photonView = networkObject.GetComponent<PhotonView>();
            if (photonView != null)
            {
                photonView.ViewID = ++lastViewId;
                photonView.Owner = PhotonNetwork.LocalPlayer;
            }
        }
    }
}
