/*
 * The shared state is the Setting object reached through CurrentSetting. It is looked up again on
 * every call, so once Reset swaps in a new object, all later reads and writes go to that object.
 * Every Save* method keeps the same order: write the field, call Saved, then call Changed for the
 * settings that others react to. Three of the always-ask answers have no field of their own; they
 * are entries in the setting's dialog settings list, written by SaveDialogSettings and read back
 * through the dialog manager's don't-show-again lookup. The two tutorial flags live on the total
 * data, not on the setting.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Dialog;
using VRMeeting.Events.PDS;
using VRMeeting.Menu;
using VRMeeting.SavedData;

namespace VRMeeting
{
    /// <summary>
    /// The user's settings, kept in the personal saved data of the current device. Each Save* stores the value, tells the
    /// app about settings other parts follow (PDSSettingsChangedEvent) and, when asked, saves the data to the server.
    /// </summary>
    public static class PDSSettingsUtils
    {
        /// <summary>
        /// No reference is cached. Every access walks the singleton to the current data, so it
        /// always reflects the object stored there now, including the one Reset creates.
        /// </summary>
        private static Setting CurrentSetting
        {
            get { return VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting; }
        }

        /// <summary>
        /// There are three outcomes. A server save asked for with no signed-in id sends nothing and
        /// reports false. A server save with an id hands the callback to SaveDataToServer, which
        /// reports the result. No server save reports true at once. The public Save* methods pass
        /// no callback, so only callers of SaveDialogSettings can learn the result.
        /// </summary>
        private static void Saved(bool saveToServer, Action<bool> onSaveDataCompletedCallback = null)
        {
            // Me may be null before the users are loaded; the null-conditional turns that into a
            // null id, which counts the same as an empty one.
            if (saveToServer && string.IsNullOrEmpty(VRMeetingDataManager.instance.UsersData.Me?.Profile.ViveportId))
            {
                // Before sign-in (the boot's settings) there is no account to save under: the setting stays in memory.
                Debug.Log("[PDSSettingsUtils] No user signed in yet: setting kept in memory only");
                if (onSaveDataCompletedCallback != null)
                {
                    onSaveDataCompletedCallback(false);
                }
            }
            else if (saveToServer)
            {
                // The whole personal saved data is sent, not only the field that just changed.
                VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(onSaveDataCompletedCallback);
            }
            else if (onSaveDataCompletedCallback != null)
            {
                // Memory is already updated, so the callback gets true synchronously, before this
                // method returns.
                onSaveDataCompletedCallback(true);
            }
        }

        /// <summary>
        /// The event carries the value boxed as object, typed as the caller passed it. SaveLanguage
        /// sends a string, SaveVisualQuality sends the VisualQuality enum rather than its stored
        /// int, and the bool settings send a bool, so listeners must unbox according to the id.
        /// </summary>
        private static void Changed(SettingsItemId id, object value)
        {
            EventBus.TriggerEvent<PDSSettingsChangedEvent>(new PDSSettingsChangedEvent(id, value));
        }

        #region Language
        public static string GetLanguage()
        {
            return CurrentSetting.preferedLanguage;
        }

        public static void SaveLanguage(string value, bool saveToServer)
        {
            CurrentSetting.preferedLanguage = value;
            // Saved runs before Changed, so listeners already see the new value in CurrentSetting;
            // when they run, a server save has only been started.
            Saved(saveToServer);
            Changed(SettingsItemId.Language, value);
        }

        public static string GetStickyLanguage()
        {
            return CurrentSetting.stickyLanguage;
        }

        public static void SaveStickyLanguage(string value, bool saveToServer)
        {
            // Unlike the preferred language, this value raises no change event, so readers must
            // call GetStickyLanguage themselves.
            CurrentSetting.stickyLanguage = value;
            Saved(saveToServer);
        }

        /// <summary>
        /// A bit set of KeyboardLanguageType values, changed only by the two methods below.
        /// </summary>
        public static int GetKeyboardLanguage()
        {
            return CurrentSetting.preferedKeyboardLanguage;
        }

        public static void AddKeyboardLanguage(KeyboardLanguageType language, bool saveToServer)
        {
            // OR sets the language's bits and leaves the others alone: a stored 5 and a language
            // of value 2 give 7, and adding 2 again keeps 7.
            CurrentSetting.preferedKeyboardLanguage |= (int)language;
            Saved(saveToServer);
        }

        public static void RemoveKeyboardLanguage(KeyboardLanguageType language, bool saveToServer)
        {
            // AND with the complement clears only that language's bits: 7 with language 2 removed
            // gives 5, and removing a language that is not set leaves the value as it was.
            CurrentSetting.preferedKeyboardLanguage &= ~(int)language;
            Saved(saveToServer);
        }
        #endregion

        #region General
        public static VisualQuality GetVisualQuality()
        {
            // Enum settings are stored as ints and cast back without a range check, so renumbering
            // an enum changes how already saved data reads.
            return (VisualQuality)CurrentSetting.visualQuality;
        }

        public static void SaveVisualQuality(VisualQuality value, bool saveToServer)
        {
            CurrentSetting.visualQuality = (int)value;
            Saved(saveToServer);
            Changed(SettingsItemId.VisualQuality, value);
        }

        public static ScreenshotResolutionType GetScreenshotResolution()
        {
            return (ScreenshotResolutionType)CurrentSetting.screenshotResolution;
        }

        public static void SaveScreenshotResolution(ScreenshotResolutionType value, bool saveToServer)
        {
            // The int is stored first; the event then sends the enum value, not this int.
            CurrentSetting.screenshotResolution = (int)value;
            Saved(saveToServer);
            Changed(SettingsItemId.ScreenshotResolution, value);
        }

        public static NameCardController.VisibilityMode GetNameplateCard()
        {
            return (NameCardController.VisibilityMode)CurrentSetting.nameplateCard;
        }

        public static void SaveNameplateCard(NameCardController.VisibilityMode value, bool saveToServer)
        {
            // Stored without a change event, like the bool settings below except whiteboard
            // sensitivity.
            CurrentSetting.nameplateCard = (int)value;
            Saved(saveToServer);
        }

        public static bool GetParticipantActivityNotification()
        {
            return CurrentSetting.participantActivityNotification;
        }

        public static void SaveParticipantActivityNotification(bool value, bool saveToServer)
        {
            CurrentSetting.participantActivityNotification = value;
            Saved(saveToServer);
        }

        public static bool GetControllerHint()
        {
            return CurrentSetting.controllerHint;
        }

        public static void SaveControllerHint(bool value, bool saveToServer)
        {
            CurrentSetting.controllerHint = value;
            Saved(saveToServer);
        }

        public static bool GetFacialTracking()
        {
            return CurrentSetting.facialTracking;
        }

        public static void SaveFacialTracking(bool value, bool saveToServer)
        {
            CurrentSetting.facialTracking = value;
            Saved(saveToServer);
        }

        public static bool GetHandTracking()
        {
            return CurrentSetting.handTracking;
        }

        public static void SaveHandTracking(bool value, bool saveToServer)
        {
            CurrentSetting.handTracking = value;
            Saved(saveToServer);
        }

        public static bool GetPod()
        {
            return CurrentSetting.pod;
        }

        public static void SavePod(bool value, bool saveToServer)
        {
            CurrentSetting.pod = value;
            Saved(saveToServer);
        }

        public static bool GetWhiteboardHighSensitivity()
        {
            return CurrentSetting.whiteboardHighSensitivity;
        }

        public static void SaveWhiteboardHighSensitivity(bool value, bool saveToServer)
        {
            CurrentSetting.whiteboardHighSensitivity = value;
            Saved(saveToServer);
            // In this region only visual quality, screenshot resolution and this value notify
            // listeners at once.
            Changed(SettingsItemId.WhiteboardSensitivity, value);
        }

        public static bool GetSafeZone()
        {
            return CurrentSetting.safeZone;
        }

        public static SafeZoneSizeType GetSafeZoneSizeType()
        {
            return (SafeZoneSizeType)CurrentSetting.safeZoneSizeType;
        }

        public static bool GetAllowPermissionRequest()
        {
            return CurrentSetting.allowPermissionRequest;
        }

        public static bool GetAgoraProxy()
        {
            return CurrentSetting.agoraProxy;
        }

        public static bool GetViewerUiAlwaysOn()
        {
            return CurrentSetting.viewerUiAlwaysOn;
        }

        public static int GetViewerPowerSavePeriod()
        {
            return CurrentSetting.viewerPowerSavePeriod;
        }
        #endregion

        #region Always ask
        public static bool GetAlwaysAskVersionCheck()
        {
            return CurrentSetting.alwaysAskVersionCheck;
        }

        public static void SaveAlwaysAskVersionCheck(bool value, bool saveToServer)
        {
            CurrentSetting.alwaysAskVersionCheck = value;
            Saved(saveToServer);
            Changed(SettingsItemId.VersionCheck, value);
        }

        public static bool GetAlwaysAskWhenLeaveMeeting()
        {
            return CurrentSetting.alwaysAskWhenLeaveMeeting;
        }

        public static void SaveAlwaysAskWhenLeaveMeeting(bool value, bool saveToServer)
        {
            CurrentSetting.alwaysAskWhenLeaveMeeting = value;
            Saved(saveToServer);
            Changed(SettingsItemId.AlwaysAskWhenLeaveMeeting, value);
        }

        // Kept as the don't-show-again answer of the sign-out dialog, which that dialog's check box sets.
        public static bool GetAlwaysAskWhenQuittingApp()
        {
            string option;
            // Always-ask is the inverse of the stored don't-show-again answer; the stored option
            // text is read out but not used here.
            return !VRMeetingDialogManager.instance.GetDontShowAgain(VRMeetingDialogManager.DialogIdQuitAppAndSignOut, out option);
        }

        public static void SaveAlwaysAskWhenQuittingApp(bool value, bool saveToServer)
        {
            // Always stores an empty option, so no preset answer is kept. It then notifies
            // listeners, which the other two dialog-backed settings do not.
            SaveDialogSettings(VRMeetingDialogManager.DialogIdQuitAppAndSignOut, value, "", saveToServer, null);
            Changed(SettingsItemId.AlwaysAskWhenQuittingApp, value);
        }

        // Kept as the don't-show-again answer of the height change dialog, which that dialog reads.
        public static bool GetAlwaysAskWhenDetectDifferentHeight()
        {
            string option;
            return !VRMeetingDialogManager.instance.GetDontShowAgain(VRMeetingDialogManager.DialogIdDetectDifferentHeight, out option);
        }

        // Turned off here, the height change dialog is not shown and the check goes on as confirmed.
        public static void SaveAlwaysAskWhenDetectDifferentHeight(bool value, bool saveToServer)
        {
            // Asking again clears the stored option; turning asking off records the OK option as
            // the answer to use.
            SaveDialogSettings(VRMeetingDialogManager.DialogIdDetectDifferentHeight, value, value ? "" : VRMeetingDialogManager.DialogOptionOk, saveToServer, null);
        }

        // Kept as the don't-show-again answer of the whiteboard's clear dialog, which that dialog reads.
        public static bool GetAlwaysAskWhenClearWhiteboardCanvas()
        {
            string option;
            return !VRMeetingDialogManager.instance.GetDontShowAgain(VRMeetingDialogManager.DialogIdClearWhiteboardCanvas, out option);
        }

        public static void SaveAlwaysAskWhenClearWhiteboardCanvas(bool value, bool saveToServer)
        {
            SaveDialogSettings(VRMeetingDialogManager.DialogIdClearWhiteboardCanvas, value, "", saveToServer, null);
        }

        public static bool GetAlwaysAskWhenDeleteWhiteboard()
        {
            // Unlike the clear-canvas answer, this one is a plain field of the setting, not a
            // dialog settings entry.
            return CurrentSetting.alwaysAskWhenDeleteWhiteboard;
        }

        public static void SaveAlwaysAskWhenDeleteWhiteboard(bool value, bool saveToServer)
        {
            CurrentSetting.alwaysAskWhenDeleteWhiteboard = value;
            Saved(saveToServer);
        }

        /// <summary>
        /// Find-or-create by dialogId keeps at most one entry per dialog, as long as entries are
        /// added only here. Example: on an empty list, a call with alwaysAsk false and the OK
        /// option adds an entry with dontShowAgain true and that option. A later call with
        /// alwaysAsk true updates the same entry to dontShowAgain false and overwrites the option.
        /// The callback goes straight to Saved, so it reports false when a server save is asked for
        /// before sign-in.
        /// </summary>
        public static void SaveDialogSettings(string dialogId, bool alwaysAsk, string option, bool saveToServer, Action<bool> onSaveDataCompletedCallback)
        {
            var dialogSettings = CurrentSetting.dialogSettings;
            var dialogSetting = dialogSettings.Find(setting => setting.dialogId == dialogId);
            if (dialogSetting == null)
            {
                // The new entry is added to the live list inside the setting, so it is part of the
                // next server save.
                dialogSetting = new DialogSetting();
                dialogSetting.dialogId = dialogId;
                dialogSettings.Add(dialogSetting);
            }
            dialogSetting.dontShowAgain = !alwaysAsk;
            dialogSetting.option = option;
            Saved(saveToServer, onSaveDataCompletedCallback);
        }
        #endregion

        #region Audio
        /// <summary>
        /// Volume of the environment sound in percent (kept so, as the audio page's slider gives it to the mixer).
        /// </summary>
        public static int GetEnvironmentSoundVolume()
        {
            // The stored value is rounded to the nearest whole percent, with halves going to the
            // even neighbour: 12.5 gives 12 and 13.5 gives 14.
            return (int)Math.Round(CurrentSetting.environmentSoundVolume);
        }

        public static void SaveEnvironmentSoundVolume(int value, bool saveToServer)
        {
            // An int is stored, so any value saved here comes back exactly through the getter.
            CurrentSetting.environmentSoundVolume = value;
            Saved(saveToServer);
        }

        public static bool GetEnvironmentSoundMute()
        {
            return CurrentSetting.environmentSoundMute;
        }

        public static void SaveEnvironmentSoundMute(bool value, bool saveToServer)
        {
            CurrentSetting.environmentSoundMute = value;
            Saved(saveToServer);
        }
        #endregion

        #region Privacy
        public static LocationSettingOption GetLocation()
        {
            // The same int-to-enum cast as the other enum settings, with no range check.
            return (LocationSettingOption)CurrentSetting.location;
        }

        public static void SaveLocation(LocationSettingOption value, bool saveToServer)
        {
            CurrentSetting.location = (int)value;
            Saved(saveToServer);
        }
        #endregion

        #region Tutorials
        public static bool GetSurvivalGuideTutorialPassed()
        {
            // Kept on the total data rather than the setting, so Reset leaves the tutorial flags
            // as they are.
            return VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed;
        }

        public static void SaveSurvivalGuideTutorialPassed(bool value, bool saveToServer)
        {
            // Goes through the same Saved path, so before sign-in the flag stays in memory only.
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed = value;
            Saved(saveToServer);
        }

        public static bool GetSurvivalGuideTutorialForPersonalSpacePassed()
        {
            return VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialForPersonalSpacePassed;
        }

        public static void SaveSurvivalGuideTutorialForPersonalSpacePassed(bool value, bool saveToServer)
        {
            VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialForPersonalSpacePassed = value;
            Saved(saveToServer);
        }

        /// <summary>
        /// Shows the first-time tutorial cards of the meeting again: their progress is cleared.
        /// </summary>
        public static void ResetFirstTimeTutorialCard(bool saveToServer)
        {
            // Clears only the in-meeting safe-zone card flag in the current data's progress; the
            // rest of the progress and the setting object are untouched.
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone = false;
            Saved(saveToServer);
        }
        #endregion

        /// <summary>
        /// Puts every setting of this device back to its default.
        /// </summary>
        public static void Reset(bool saveToServer)
        {
            Debug.Log("[PDSSettingsUtils][Reset]");
            // A fresh Setting holds only its own defaults, which also drops every dialog settings
            // entry and the keyboard language bits. The total data and the progress are kept, and
            // no PDSSettingsChangedEvent is raised here.
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting = new Setting();
            Saved(saveToServer);
        }
    }
}
