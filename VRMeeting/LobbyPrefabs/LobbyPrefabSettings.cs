/*
 * An asset that groups lobby prefab references into three serializable categories: menus, the
 * newer lobby menu, and office preparation. Each category is created by its field initializer, so
 * code that reads a category always finds an object. The individual prefab fields inside it may
 * still be unassigned.
 */
using System;
using UnityEngine;

namespace VRMeeting.LobbyPrefabs
{
    /// <summary>The prefabs of the lobby (PrefabSourceType.LobbyPrefab).</summary>
    public class LobbyPrefabSettings : ScriptableObject
    {
        [Serializable]
        public class MenuPrefabs
        {
            public GameObject ftueMessageMenuPrefab;
            public GameObject lobbySettingMenuPrefab;
            public GameObject loginMenuPrefab;
            public GameObject selectAccountMenuPrefab;
            public GameObject thirdPartyLegalConfirmMenuPrefab;
            public GameObject viveportLoginMenuPrefab;
        }

        [Serializable]
        public class NewLobbyMenuPrefabs
        {
            public GameObject meetingPrefab;
            public GameObject versionCheckBoard;
        }

        [Serializable]
        public class OfficePrefabs
        {
            public GameObject officePreparePrefab;
            public GameObject officeRtmGhostHandlerPrefab;
        }

        public MenuPrefabs MenuPrefabsCategory = new MenuPrefabs();
        public NewLobbyMenuPrefabs NewLobbyMenuPrefabsCategory = new NewLobbyMenuPrefabs();
        public OfficePrefabs OfficePrefabsCategory = new OfficePrefabs();
    }
}
