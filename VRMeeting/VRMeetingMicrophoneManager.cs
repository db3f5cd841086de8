/*
 * Keeps one scene-wide instance that records whether the microphone is on in the app and which
 * microphone source is chosen, and it announces source changes over the EventBus. Awake registers
 * the instance. The accessor searches the scene if it is read before Awake or after the instance
 * is destroyed.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.MobileNative;

namespace VRMeeting
{
    /// <summary>
    /// Whether the app may use the microphone: switched on at start (settings state).
    /// </summary>
    public class VRMeetingMicrophoneManager : MonoBehaviour
    {
        private static VRMeetingMicrophoneManager _instance;

        public static VRMeetingMicrophoneManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingMicrophoneManager>();
                }
                return _instance;
            }
        }

        private bool isMicrophoneEnabledInApplication;
        private bool isBluetoothHeadsetMicrophone;

        private void Awake()
        {
            // Awake overwrites without checking, so the last copy to wake becomes the instance.
            _instance = this;
        }

        private void OnDestroy()
        {
            // The shared reference is cleared only if it still points here, so destroying some
            // other copy keeps the registered one.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void EnableMicrophoneInApplication()
        {
            isMicrophoneEnabledInApplication = true;
            Debug.Log("[VRMeetingMicrophoneManager] Microphone enabled in the application: " + string.Join(", ", Microphone.devices));
        }

        /// <summary>
        /// Takes the voice from the bluetooth headset's microphone (true) or from the device's own (false) and tells
        /// the listeners which one is active.
        /// </summary>
        public void SetMicrophoneDevice(bool isBluetoothHeadset)
        {
            isBluetoothHeadsetMicrophone = isBluetoothHeadset;
            Debug.Log("[VRMeetingMicrophoneManager] Bluetooth headset microphone: " + isBluetoothHeadsetMicrophone);
            // The event is sent on every call, even when the value has not changed.
            EventBus.TriggerEvent(new BluetoothHeadsetActiveEvent { isActive = isBluetoothHeadsetMicrophone });
        }
    }
}
