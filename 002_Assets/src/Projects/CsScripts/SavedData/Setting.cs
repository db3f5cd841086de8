using System;
using System.Collections.Generic;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// The user's settings on one device family, with their defaults.
    /// </summary>
    [Serializable]
    public class Setting
    {
        /// <summary>
        /// Visual quality for a device that never chose one: unset, the app picks it.
        /// </summary>
        public const int UnsetVisualQuality = 3;

        public string preferedLanguage = "";
        public string stickyLanguage = "en_US";
        public int preferedKeyboardLanguage = (int)KeyboardLanguageType.ENG;
        public int visualQuality = UnsetVisualQuality;
        public int screenshotResolution = (int)ScreenshotResolutionType._1080P;
        public int nameplateCard;
        public bool participantActivityNotification = true;
        public bool controllerHint = true;
        public bool facialTracking = true;
        public bool handTracking = true;
        public bool pod = true;
        public bool whiteboardHighSensitivity;
        public bool safeZone;
        public int safeZoneSizeType = (int)SafeZoneSizeType.Personal;
        public bool allowPermissionRequest = true;
        public bool agoraProxy;
        public bool viewerUiAlwaysOn;
        public int viewerPowerSavePeriod = 300;
        public bool alwaysAskVersionCheck = true;
        public bool alwaysAskWhenLeaveMeeting = true;
        public bool alwaysAskWhenQuittingApp = true;
        public bool alwaysAskWhenDetectDifferentHeight = true;
        public bool alwaysAskWhenClearWhiteboardCanvas = true;
        public bool alwaysAskWhenDeleteWhiteboard = true;
        public int environmentSoundVolume = 100;
        public bool environmentSoundMute;
        public int location = (int)LocationSettingOption.Pending;
        public bool demoMode;
        public bool alwaysShowTutorial;
        public bool viewerModeActionTutorial = true;
        public List<DialogSetting> dialogSettings = new List<DialogSetting>();

        public void ResetVisualQuality()
        {
            visualQuality = (int)VisualQuality.Mid;
        }

        public void ResetDialogSettings()
        {
            dialogSettings = new List<DialogSetting>();
        }
    }
}
