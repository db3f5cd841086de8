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
        public bool viewerModeActionTutorial = true;
        public bool alwaysShowTutorial;
        public bool environmentSoundMute;
        public float environmentSoundVolume = 1.0f;
        public List<DialogSetting> dialogSettings = new List<DialogSetting>();

        public void ResetVisualQuality()
        {
            visualQuality = DefaultVisualQuality;
        }

        public void ResetDialogSettings()
        {
            dialogSettings = new List<DialogSetting>();
        }
    }
}
