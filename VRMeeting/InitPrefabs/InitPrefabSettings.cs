/*
 * A ScriptableObject asset of prefab references split into four serializable nested groups:
 * boards, menus, visual effects and web views. Each group field is created at its declaration, so
 * a new asset never holds a null group, and each group shows as its own section in the inspector.
 */
using System;
using UnityEngine;

namespace VRMeeting.InitPrefabs
{
    /// <summary>The prefabs the app needs from its start (PrefabSourceType.InitPrefab).</summary>
    public class InitPrefabSettings : ScriptableObject
    {
        [Serializable]
        public class DynamicBoardPrefabs
        {
            public GameObject commonMsgBoard;
        }

        [Serializable]
        public class MenuPrefabs
        {
            public GameObject desktopViewer2DMenu;
            public GameObject sranipalConfirmMessageMenuPrefab;
            public GameObject sranipalConfirmOrCancelMessageMenuPrefab;
        }

        [Serializable]
        public class VFXPrefabs
        {
            public GameObject avatarAppearVFXPrefab;
            public GameObject chairAppearVFXPrefab;
            public GameObject chairDisappearVFXPrefab;
        }

        [Serializable]
        public class WebviewPrefabs
        {
            public GameObject legalWebview;
        }

        /// <summary>
        /// The initializers only guarantee non-null groups on new instances. Unity serialization
        /// then fills their prefab fields from the saved asset.
        /// </summary>
        public DynamicBoardPrefabs DynamicBoardCategory = new DynamicBoardPrefabs();
        public MenuPrefabs MenuPrefabsCategory = new MenuPrefabs();
        public VFXPrefabs VFXPrefabsCategory = new VFXPrefabs();
        public WebviewPrefabs WebviewPrefabsCategory = new WebviewPrefabs();
    }
}
