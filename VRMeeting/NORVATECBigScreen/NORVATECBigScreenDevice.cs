/*
 * On Awake, maps each NORVATECBigScreenController beneath this object, inactive ones included,
 * from its screen index to its game object, then announces the device on the event bus so the big
 * screen manager takes it as the active device. Lookups return null for an unknown index instead
 * of throwing.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.NORVATECBigScreen;

namespace VRMeeting.NORVATECBigScreen
{
    /// <summary> The big screens of a room: the big screen controllers under it, by their screen index. </summary>
    public class NORVATECBigScreenDevice : MonoBehaviour
    {
        private Dictionary<int, GameObject> bigScreenObjectDict = new Dictionary<int, GameObject>();

        private void Awake()
        {
            foreach (NORVATECBigScreenController controller in GetComponentsInChildren<NORVATECBigScreenController>(true))
            {
                // When an index repeats, the first screen found keeps it; the later one is logged
                // and left out, so it can never be looked up.
                if (bigScreenObjectDict.ContainsKey(controller.ScreenIndex))
                {
                    Debug.LogError($"[{GetType().Name}::Awake] The big screen with index {controller.ScreenIndex} already registered. Please check the index.");
                    continue;
                }
                bigScreenObjectDict.Add(controller.ScreenIndex, controller.gameObject);
            }

            // Sent only after the map is filled, so a listener that queries right away sees every
            // screen.
            EventBus.TriggerEvent(new RegisterBigScreenDeviceEvent(this));
        }

        public int GetBigScreenNumber()
        {
            return bigScreenObjectDict.Count;
        }

        public GameObject GetBigScreenObject(int screenIndex)
        {
            GameObject bigScreenObject = null;
            bigScreenObjectDict.TryGetValue(screenIndex, out bigScreenObject);
            return bigScreenObject;
        }

        public Transform GetBigScreenTransform(int screenIndex)
        {
            GameObject bigScreenObject = GetBigScreenObject(screenIndex);
            return bigScreenObject != null ? bigScreenObject.transform : null;
        }
    }
}
