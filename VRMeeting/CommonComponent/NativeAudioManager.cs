/*
 * Picks and owns the phone's native audio plugin component and answers headset and call-mode
 * queries through it. Awake adds the Android or iOS component to the same GameObject and records
 * the platform. The query methods then test which concrete type is held, so every other platform
 * answers false.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The phone's native audio (routes, bluetooth headset, voice call mode) through the platform's native audio
    /// manager: FocusNativeAudioManager on Android, IOSNativeAudioManager on iOS. On the desktop there is no native
    /// audio manager: no bluetooth headset route and no voice call mode.
    /// </summary>
    public class NativeAudioManager : MonoBehaviour
    {
        private static NativeAudioManager _instance;

        /// <summary>
        /// Lazy lookup: Awake normally sets the instance, but before it runs the first such object
        /// found in the scene is used; the result is null when none exists, and no object is
        /// created.
        /// </summary>
        public static NativeAudioManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<NativeAudioManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Stays null unless Awake runs on Android or iOS; the query methods rely on the type
        /// checks below rather than on nativePlatform.
        /// </summary>
        private MonoBehaviour currentNativeAudioManager;
        private NativeAudioPlatform nativePlatform = NativeAudioPlatform.None;

        public NativeAudioPlatform NativePlatform
        {
            get { return nativePlatform; }
        }

        /// <summary>
        /// The platform's native audio manager (FocusNativeAudioManager or IOSNativeAudioManager); null on the desktop.
        /// </summary>
        public MonoBehaviour CurrentNativeAudioManager
        {
            get { return currentNativeAudioManager; }
        }

        /// <summary>
        /// Claims the static instance, even over one found earlier, and adds the plugin component
        /// for Android or iPhone; on any other platform nativePlatform stays None and no component
        /// is added.
        /// </summary>
        private void Awake()
        {
            _instance = this;
            if (Application.platform == RuntimePlatform.Android)
            {
                nativePlatform = NativeAudioPlatform.Android;
                currentNativeAudioManager = gameObject.AddComponent<FocusNativeAudioManager>();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                nativePlatform = NativeAudioPlatform.IOS;
                currentNativeAudioManager = gameObject.AddComponent<IOSNativeAudioManager>();
            }
        }

        /// <summary>
        /// The static is cleared only when it points at this object, so destroying a second copy
        /// does not orphan the live one.
        /// </summary>
        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Only the phones route the voice to a bluetooth headset.
        /// </summary>
        public bool IsSupportBluetoothHeadset()
        {
            return nativePlatform != NativeAudioPlatform.None;
        }

        public bool IsBluetoothHeadsetConnected()
        {
            // Android needs a headset that is on and also has a microphone; iOS reads one flag;
            // with no plugin held the answer is false.
            FocusNativeAudioManager focus = currentNativeAudioManager as FocusNativeAudioManager;
            if (focus != null)
            {
                return focus.IsHeadsetOn() && focus.IsHeadsetHasMic();
            }
            IOSNativeAudioManager ios = currentNativeAudioManager as IOSNativeAudioManager;
            return ios != null && ios.IsBluetoothHeadsetConnected;
        }

        /// <summary>
        /// True while the phone's audio is in voice call (communication) mode.
        /// </summary>
        public bool IsVoipMode()
        {
            // Android compares the plugin's audio mode with ModeInCommunication; iOS reads its
            // call-mode flag; with no plugin the answer is false.
            FocusNativeAudioManager focus = currentNativeAudioManager as FocusNativeAudioManager;
            if (focus != null)
            {
                return focus.GetMode() == FocusNativeAudioManager.AudioMode.ModeInCommunication;
            }
            IOSNativeAudioManager ios = currentNativeAudioManager as IOSNativeAudioManager;
            return ios != null && ios.IsConCallMode;
        }
    }
}
