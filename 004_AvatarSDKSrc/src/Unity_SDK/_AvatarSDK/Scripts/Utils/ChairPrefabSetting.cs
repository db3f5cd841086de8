using UnityEngine;

namespace LanneVo
{
    /// <summary>One selectable chair: its prefab and the effects played when it appears and disappears.</summary>
    [System.Serializable]
    public class ChairPrefabSetting
    {
        public GameObject chairPrefab;
        public GameObject chairAppearVFXPrefab;
        public GameObject chairDisappearVFXPrefab;
    }
}
