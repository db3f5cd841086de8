/*
 * A serializable settings record whose field initializers give the defaults for a newly made
 * Setting. Enum-valued options such as screenshot resolution, safe-zone size and location are kept
 * as their int values, so each stored number depends on the member order of its enum. The two
 * reset methods each restore one group and leave every other field as it is.
 */
using System;
using System.Collections.Generic;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// A user's settings on one device family.
    /// </summary>
    [Serializable]
    public class Setting
    {
        // VisualQuality.High
        private const int DefaultVisualQuality = 2;

        public string preferedLanguage = "";
        public int preferedKeyboardLanguage;
        public int visualQuality = DefaultVisualQuality;
        public bool demoMode;
        public bool safeZone = true;
        public bool facialTracking = true;
        public bool viewerModeActionTutorial;
        public bool alwaysShowTutorial;
        public bool environmentSoundMute;
        public float environmentSoundVolume = 100f;
        public List<DialogSetting> dialogSettings = new List<DialogSetting>();
        public string stickyLanguage = "en_US";
        /// <summary>
        /// Stored as the enum's int, so _1080P is 0, _2K is 1 and _4K is 2; the capture tool turns
        /// these into pixel sizes.
        /// </summary>
        public int screenshotResolution = (int)ScreenshotResolutionType._1080P;
        public int nameplateCard;
        public bool participantActivityNotification = true;
        public bool controllerHint = true;
        public bool handTracking = true;
        public bool pod = true;
        public bool whiteboardHighSensitivity;
        public int safeZoneSizeType = (int)SafeZoneSizeType.Personal;
        public bool allowPermissionRequest = true;
        public bool agoraProxy;
        public bool viewerUiAlwaysOn;
        public int viewerPowerSavePeriod = 300;
        public bool alwaysAskVersionCheck = true;
        public bool alwaysAskWhenLeaveMeeting = true;
        public bool alwaysAskWhenDeleteWhiteboard = true;
        public int location = (int)LocationSettingOption.Pending;

        public void ResetVisualQuality()
        {
            visualQuality = DefaultVisualQuality;
        }

        public void ResetDialogSettings()
        {
            // Replaces the list rather than clearing it, so code still holding the old list keeps
            // its entries.
            dialogSettings = new List<DialogSetting>();
        }
    }
}
