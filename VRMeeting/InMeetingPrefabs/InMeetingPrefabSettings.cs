/*
 * A ScriptableObject asset of prefab references, grouped in a serializable nested class so the
 * inspector shows them under one category field.
 */
using System;
using UnityEngine;

namespace VRMeeting.InMeetingPrefabs
{
    /// <summary>The prefabs of a meeting room (PrefabSourceType.InMeetingPrefab).</summary>
    public class InMeetingPrefabSettings : ScriptableObject
    {
        [Serializable]
        public class MenuPrefabs
        {
            public GameObject waitingRequest3DModelControlUiPrefab;
            public GameObject waitingRequestWindowControlUiPrefab;
        }

        public MenuPrefabs MenuPrefabsCategory = new MenuPrefabs();
    }
}
