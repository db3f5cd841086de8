/*
 * Asset holding the prefabs shared by lobby and meetings, grouped into serializable categories so
 * the inspector shows each group as its own foldout; code reaches a prefab through its category
 * field, e.g. MenuPrefabsCategory.nameCardPrefab.
 */
using System;
using UnityEngine;

namespace VRMeeting.CommonPrefabs
{
    /// <summary>The prefabs used both in the lobby and in meetings (PrefabSourceType.CommonPrefab).</summary>
    public class CommonPrefabSettings : ScriptableObject
    {
        /// <summary>
        /// [Serializable] lets Unity store these nested groups inside the asset; without it their
        /// fields would not be saved or shown.
        /// </summary>
        [Serializable]
        public class BtnPrefabs
        {
            public GameObject btnHintPrefab;
        }

        [Serializable]
        public class MenuPrefabs
        {
            public GameObject confirmMessageMenuPrefab;
            public GameObject confirmMessageMenuWithCheckBoxPrefab;
            public GameObject confirmOrCancelMessageMenuPrefab;
            public GameObject confirmOrCancelMessageMenuWithCheckBoxPrefab;
            public GameObject nameCardPrefab;
            public GameObject postureMenuPrefab;
            public GameObject teleportHubPrefab;
            public GameObject thirdPartyLegalInfoMenuPrefab;
            public GameObject uploadLogMenuPrefab;
            public GameObject webpageLegalInfoMenuPrefab;
        }

        [Serializable]
        public class TBDPrefabs
        {
            public GameObject avatarLoadingMenuPrefab;
            public GameObject avatarSetupWayMenuPrefab;
            public GameObject modelLoadingMenuPrefab;
            public GameObject waitMenuPrefab;
        }

        [Serializable]
        public class VFXPrefabs
        {
            public GameObject avatarShadowVFXPrefab;
        }

        /// <summary>
        /// Each category is created at declaration so it is not null on a freshly made asset before
        /// anything is assigned in the inspector.
        /// </summary>
        public BtnPrefabs BtnPrefabsCategory = new BtnPrefabs();
        public MenuPrefabs MenuPrefabsCategory = new MenuPrefabs();
        public TBDPrefabs TBDPrefabsCategory = new TBDPrefabs();
        public VFXPrefabs VFXPrefabsCategory = new VFXPrefabs();
    }
}
