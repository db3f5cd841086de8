//using AvatarSystem.Common;
//using ViewerAvatarDefine;
using UnityEngine;
//using Valve.VR;
//using AvatarSystem;
using CommonComponent;
//using HTC.UnityPlugin.Vive;

namespace VRMeeting
{
    /// <summary>
    /// Extend functions for non-vr player mode
    /// </summary>
    public static class NoneVRPlayerUtils
    {
        public static bool isSelfAvatarForceIdle = true;

        /// <summary>
        /// Normal viewer mode runs at 30 frames per second and power-save mode at 10, both applied
        /// through Application.targetFrameRate.
        /// </summary>
        private static readonly int VIEWER_MODE_TARGET_FRAME_RATE = 30;
        private static readonly int VIEWER_MODE_POWERSAVE_TARGET_FRAME_RATE = 10;

        /// <summary>
        /// Check if headset device is valid for None-vr player.
        /// </summary>
        /// <returns></returns>
        public static bool IsNoneVRDevice(CommonComponent.VRHeadSetDevice headSetDevice)
        {
            bool bIsNoneVRDevice = false;
            // Only the four Pure device values count as non-VR; every other headset value returns
            // false.
            if ((headSetDevice == CommonComponent.VRHeadSetDevice.PurePc) ||
                (headSetDevice == CommonComponent.VRHeadSetDevice.PureIos) ||
                (headSetDevice == CommonComponent.VRHeadSetDevice.PureAndroid) ||
                (headSetDevice == CommonComponent.VRHeadSetDevice.PureMacOS))
            {
                bIsNoneVRDevice = true;
            }
            return bIsNoneVRDevice;
        }

        public static bool IsNeedToDisplayAvatar(CommonComponent.VRHeadSetDevice headSetDevice)
        {
            // Returns true for every device; the argument is not examined.
            bool bIsNeedToDisplayAvatar = true;
            return bIsNeedToDisplayAvatar;
        }

        public static bool IsCustomizeUserSnapshot(int avatarIndex)
        {
            // A negative avatar index marks a customized snapshot, so -1 gives true while 0 and
            // above give false.
            if (avatarIndex < 0)
            {
                return true;
            }
            return false;
        }

        public static void SetTargetFrameRateForViewerMode()
        {
            Debug.Log("[NoneVRPlayerUtils::SetTargetFrameRateForViewerMode] Set target frame rate to 30");
            // vSyncCount is set to 0 because Unity ignores targetFrameRate while vSync is on, so
            // the cap of 30 would otherwise not apply.
            UnityEngine.QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = VIEWER_MODE_TARGET_FRAME_RATE;
        }

        /// <summary>
        /// Check if OS is Win, macOS, macOSX
        /// </summary>
        /// <returns></returns>
        public static bool IsPcMode()
        {
            var isPcMode = false;
            var currentHMDDevice = CommonComponent.VRSystem.instance.CurrentHeadSetDevice;
            switch (currentHMDDevice)
            {
                // PurePc and PureMacOS count as PC; the mobile values and anything else give
                // false.
                case VRHeadSetDevice.PurePc:
                case VRHeadSetDevice.PureMacOS:
                    isPcMode = true;
                    break;
                case VRHeadSetDevice.PureAndroid:
                case VRHeadSetDevice.PureIos:
                default:
                    isPcMode = false;
                    break;
            }
            return isPcMode;
        }

        public static bool IsNonVrMobileMode()
        {
            var isMobileMode = false;
       
            // Returns false before VRSystem has an instance, so the device is not read before
            // VRSystem exists.
            if (CommonComponent.VRSystem.instance == null)
            {
                return false;
            }
            var currentHMDDevice = CommonComponent.VRSystem.instance.CurrentHeadSetDevice;
            switch (currentHMDDevice)
            {
                case VRHeadSetDevice.PureAndroid:
                case VRHeadSetDevice.PureIos:
                    isMobileMode = true;
                    break;
                default:
                    isMobileMode = false;
                    break;
            }
			
            return isMobileMode;
        }

        public static void SetPowerSaveModeActive(bool isPowerSaveMode)
        {
            Debug.Log("[NoneVRPlayerUtils::SetPowerSaveModeActive] isPowerSaveMode:" + isPowerSaveMode);
            // Leaving power-save restores 30 fps and entering it drops to 10; both paths pass the
            // flag on to SetApplicationBrightness.
            if (!isPowerSaveMode)
            {
                Application.targetFrameRate = VIEWER_MODE_TARGET_FRAME_RATE;
                SetApplicationBrightness(isPowerSaveMode);
                return;
            }
            
            Application.targetFrameRate = VIEWER_MODE_POWERSAVE_TARGET_FRAME_RATE;

            SetApplicationBrightness(isPowerSaveMode);
        }
        
        public static bool IsInstallFromGoogleStore()
        {
            // Always returns false, whatever the install source.
            return false;
        }

        private static void SetApplicationBrightness(bool isPowerSaveMode)
        {
            // Only logs a warning; brightness is not changed for either flag value.
            Debug.LogWarning("[NoneVRPlayerUtils::SetApplicationBrightness] Unexpect platform. Do nothing.");
        }
    }
}
