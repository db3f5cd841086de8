/*
 * Gives components one persistent entry point to the multiplayer layer: a connection check
 * delegated to MultiplayerManager, network instantiation of Resources prefabs through PUN,
 * publishing the local player's info as Photon custom properties, and rewriting the two-column app
 * id file that PhotonNetworkUtility reads.
 */
using CommonComponent.Multiplayer;
using System.IO;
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

        /// <summary>
        /// Finds an existing manager, or creates one on a new GameObject that survives scene loads,
        /// so callers get a manager even when the scene has none.
        /// </summary>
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

        public bool IsConnected()
        {
            // Searches the scene on every call; false when no MultiplayerManager exists.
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

            // Sends the full property set every time;
            // PhotonNetworkUtility.CreatePlayerDiffProperties builds a table of changed keys only.
            PhotonNetwork.LocalPlayer.SetCustomProperties(PhotonNetworkUtility.CreatePlayerProperties(inPlayerInfo));
        }

        /// <summary>
        /// Instantiate the prefab of this name for the network; the local player owns it, the other players of the room
        /// get it as this player's object.
        /// </summary>
        public void InstantiateNetworkObject(string prefabName, out GameObject networkObject)
        {
            networkObject = null;
            // The Resources load only checks that the prefab exists, so a missing name fails with
            // a log and a null object; PhotonNetwork.Instantiate then loads it by the same name,
            // at the origin with no rotation, owned by the local player.
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                Debug.LogError("[NetworkManager][InstantiateNetworkObject] prefab not found: " + prefabName);
                return;
            }

            networkObject = PhotonNetwork.Instantiate(prefabName, Vector3.zero, Quaternion.identity);
        }

        /// <summary>
        /// The Photon app id to connect with from now on (the room's, decrypted): written to the app id file the
        /// multiplayer manager reads when it connects (first column; the voice app id stays).
        /// </summary>
        public void ReAssignAppId(string appId)
        {
            WriteAppIdFile(appId, 0);
        }

        /// <summary>The Photon Voice app id to connect with from now on: the second column of the app id file.</summary>
        public void ReAssignVoiceAppId(string voiceAppId)
        {
            WriteAppIdFile(voiceAppId, 1);
        }

        /// <summary>
        /// Read-modify-write of the app id file: both columns are read, one is replaced, and both
        /// are written back as a single "app,voice" line. With a file holding P,V,
        /// ReAssignVoiceAppId(X) writes P,X; with no file both columns read as empty, so
        /// ReAssignAppId(A) writes "A,".
        /// </summary>
        private void WriteAppIdFile(string appId, int column)
        {
            if (string.IsNullOrEmpty(appId))
            {
                Debug.LogError("[NetworkManager][ReAssignAppId] empty app id, the app id file is kept");
                return;
            }
            string[] ids = new string[2];
            PhotonNetworkUtility.ReadAppIdFromFile(out ids[0], out ids[1]);
            ids[column] = appId;
            // The folder is created first because File.WriteAllText does not create directories;
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(PhotonNetworkUtility.GetUserDataFolder());
            File.WriteAllText(PhotonNetworkUtility.GetUserDataFolder() + PhotonNetworkUtility.photonAppIdFileName, ids[0] + "," + ids[1]);
            Debug.Log("[NetworkManager][ReAssignAppId] " + (column == 0 ? "app id" : "voice app id") + " reassigned");
        }
    }
}
