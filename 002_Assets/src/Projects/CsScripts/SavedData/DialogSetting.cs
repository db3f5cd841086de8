using System;

namespace VRMeeting.SavedData
{
    /// <summary>
    /// The user's answer to a dialog's "don't show again" and its option.
    /// </summary>
    [Serializable]
    public class DialogSetting
    {
        public string dialogId;
        public bool dontShowAgain;
        public string option;
    }
}
