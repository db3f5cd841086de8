/*
 * Switches the iPhone audio between normal and conference call mode. Each mode setter stores the
 * mode and then calls UpdateNativeAudioParameter, which logs the mode and the headset flag.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The iPhone's audio session: normal playback or voice call (conference call) mode, and the audio parameters
    /// (route to speaker or headset) taken again from the session when asked.
    /// </summary>
    public class IOSNativeAudioManager : MonoBehaviour
    {
        private bool isConCallMode;
        private bool isBluetoothHeadsetConnected;

        public bool IsConCallMode
        {
            get { return isConCallMode; }
        }

        public bool IsBluetoothHeadsetConnected
        {
            get { return isBluetoothHeadsetConnected; }
        }

        public void SetNormalMode()
        {
            Debug.Log("[IOSNativeAudioManager::SetNormalMode]");
            // Set before the update so UpdateNativeAudioParameter sees the new mode.
            isConCallMode = false;
            UpdateNativeAudioParameter();
        }

        public void SetConCallMode()
        {
            Debug.Log("[IOSNativeAudioManager::SetConCallMode]");
            // As in SetNormalMode, the flag changes first, then the update runs.
            isConCallMode = true;
            UpdateNativeAudioParameter();
        }

        /// <summary>
        /// Routes the audio again for the current mode: the speaker in normal mode, the call route in conference call mode.
        /// </summary>
        public void UpdateNativeAudioParameter()
        {
            // In this class only the current mode and headset flag are logged; no route is changed
            // here.
            Debug.Log("[IOSNativeAudioManager::UpdateNativeAudioParameter] conference call mode:" + isConCallMode + ", bluetooth headset:" + isBluetoothHeadsetConnected);
        }
    }
}
