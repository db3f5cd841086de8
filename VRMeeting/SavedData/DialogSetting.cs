/*
 * Records, per dialog id, whether the user asked not to see it again and which option they picked.
 */
using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// "Don't show again" answer (and the option chosen) a user gave to one dialog.
    /// </summary>
    [Serializable]
    public class DialogSetting
    {
        public string dialogId;
        public bool dontShowAgain;
        public string option;
    }
}
