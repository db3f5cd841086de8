/*
 * Drives the visuals of the general settings panel. ChangeLanguage looks up each label's string
 * through the SmartLocalization LanguageManager and writes it into the matching TextMeshPro field.
 * The Toggle methods switch each option between a normal and a pressed GameObject.
 * EnableDeviceSpecificSettings turns on the rows for one headset type and then schedules a scroll
 * reset for the end of the frame. Every reference comes from a serialized field and is
 * null-checked before use, so a prefab may leave any of them unassigned. The class stores no
 * setting values: callers pass in the on/off state each time, and the methods can be called in any
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using CommonComponent;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The methods in this class only change objects it was given through serialized fields. The
    /// class holds no other state.
    /// </summary>
    public class PDSGeneralSettingsMenuView : MenuView
    {
        /// <summary>
        /// These are lookup keys for LanguageManager.GetTextValue. ChangeLanguage pairs each key
        /// with the text field that has the same stem, so nameplateCardLocalizationKey fills
        /// nameplateCardText. A key and its field must be renamed together, or a label silently
        /// keeps its old text.
        /// </summary>
        const string nameplateCardLocalizationKey = "STRING_SettingsMenu_General_NameCard";
        const string nameplateCardDetailLocalizationKey = "STRING_SettingsMenu_General_NameCard_Detail";
        
        const string controllerHintLocalizationKey = "STRING_SettingsMenu_General_ControllerHint";

        /// <summary>
        /// This key follows a different naming pattern from the others, so its string must exist
        /// under exactly this name in the localization data.
        /// </summary>
        const string visualQualityLocalizationKey = "STRING_Setting_Label_VisualQuality";

        const string screenshotResolutionLocalizationKey = "STRING_SettingsMenu_General_ScreenshotResolution";
        const string screenshotResolutionDetailLocalizationKey = "STRING_SettingsMenu_General_ScreenshotResolution_desc";

        const string generalLocalizationKey = "STRING_SettingsMenu_General_General";
        const string participantActivityNotificationLocalizationKey = "STRING_SettingsMenu_General_ParticipantActivity";
        const string alwaysAskWhenLeaveMeetingLocalizationKey = "STRING_SettingsMenu_General_AlwaysAskLeaveMeeting";
        const string alwaysAskWhenQuittingAppLocalizationKey = "STRING_SettingsMenu_General_AlwaysAskSignOut";

        const string alwaysAskWhenDetectDifferentHeightLocalizationKey = "STRING_SettingsMenu_General_AlwaysAskHeightChange";

        const string alwaysLocalizationKey = "STRING_SettingsMenu_General_NameCard_AlwaysDisplay";
        const string dynamicLocalizationKey = "STRING_SettingsMenu_General_NameCard_Dynamic";
        const string hideLocalizationKey = "STRING_SettingsMenu_General_NameCard_Hide";

        const string avatarLocalizationKey = "STRING_SettingsMenu_General_Avatar";
        const string facialTrackingLocalizationKey = "STRING_SettingsMenu_General_FacialTracking";
        const string facialTrackingDetailLocalizationKey = "STRING_SettingsMenu_General_FacialTracking_Detail";
        
        const string alwaysAskUpdateVersionLocalizationKey = "STRING_SettingsMenu_General_AlwaysAskUpdateVersion";

        const string whiteboardLocalizationKey = "STRING_SettingsMenu_General_Whiteboard";
        const string alwaysAskWhenClearWhiteboardCanvasLocalizationKey = "STRING_SettingsMenu_General_AlwaysAskWhenClearWhiteboardCanvas";
        const string alwaysAskWhenDeleteWhiteboardLocalizationKey = "STRING_SettingsMenu_General_AlwaysAskWhenDeleteWhiteboard";

        const string whiteboardSensitivityLocalizationKey = "STRING_SettingsMenu_General_Whiteboard_Sensitivity";

        const string handTrackingCategoryLocalizationKey = "STRING_SettingsMenu_General_HandTracking_Category";
        const string handTrackingLocalizationKey = "STRING_SettingsMenu_General_HandTracking";
        const string handTrackingDetailLocalizationKey = "STRING_SettingsMenu_General_HandTracking_Detail";


        const string uiCategoryLocalizationKey = "STRING_SettingsMenu_General_Visuals_Category";
        const string environmentLocalizationKey = "STRING_SettingsMenu_General_Environment";
        const string podLocalizationKey = "STRING_SettingsMenu_General_Pod";
        const string podDetailLocalizationKey = "STRING_SettingsMenu_General_Pod_Details";

        /// <summary>
        /// These labels are rewritten by ChangeLanguage. Any of them may be left empty in the
        /// Inspector, because every write is guarded by a null check.
        /// </summary>
        [SerializeField]
        TextMeshProUGUI nameplateCardText;
        [SerializeField]
        TextMeshProUGUI nameplateCardDetailText;

        [SerializeField]
        TextMeshProUGUI controllerHintText;

        [SerializeField]
        TextMeshProUGUI visualQualityText;

        [SerializeField]
        TextMeshProUGUI screenshotResolutionText;
        [SerializeField]
        TextMeshProUGUI screenshotResolutionDetailText;

        [SerializeField]
        TextMeshProUGUI generalText;
        [SerializeField]
        TextMeshProUGUI participantActivityNotificationText;
        [SerializeField]
        TextMeshProUGUI alwaysAskWhenLeaveMeetingText;
        [SerializeField]
        TextMeshProUGUI alwaysAskWhenQuittingAppText;

        [SerializeField]
        TextMeshProUGUI avatarText;
        [SerializeField]
        TextMeshProUGUI alwaysAskWhenDetectDifferentHeightText;


        [SerializeField]
        TextMeshProUGUI facialTrackingText;
        [SerializeField]
        TextMeshProUGUI facialTrackingDetailText;
        
        [SerializeField]
        TextMeshProUGUI alwaysAskUpdateVersionText;

        [SerializeField]
        TextMeshProUGUI whiteboardText;
        [SerializeField]
        TextMeshProUGUI alwaysAskWhenClearWhiteboardCanvasText;
        [SerializeField]
        TextMeshProUGUI alwaysAskWhenDeleteWhiteboardText;

        [SerializeField]
        TextMeshProUGUI whiteboardSensitivityText;

        [SerializeField]
        TextMeshProUGUI handTrackingCategoryText;
        [SerializeField]
        TextMeshProUGUI handTrackingText;
        [SerializeField]
        TextMeshProUGUI handTrackingDetailText;


        [SerializeField]
        TextMeshProUGUI uiCategoryText;
        [SerializeField]
        TextMeshProUGUI environmentText;
        [SerializeField]
        TextMeshProUGUI podText;
        [SerializeField]
        TextMeshProUGUI podDetailText;



        /// <summary>
        /// Each option has a pair of objects: the normal look of its button and the pressed look.
        /// The matching Toggle method activates one and deactivates the other, so exactly one of
        /// the pair is visible when both are assigned.
        /// </summary>
        [SerializeField]
        GameObject participantActivityNotificationButton;
        [SerializeField]
        GameObject participantActivityNotificationButtonPressed;
        [SerializeField]
        GameObject alwaysAskWhenLeaveMeetingButton;
        [SerializeField]
        GameObject alwaysAskWhenLeaveMeetingButtonPressed;
        [SerializeField]
        GameObject alwaysAskWhenQuittingAppButton;
        [SerializeField]
        GameObject alwaysAskWhenQuittingAppButtonPressed;

        [SerializeField]
        GameObject alwaysAskWhenDetectDifferentHeightButton;
        [SerializeField]
        GameObject alwaysAskWhenDetectDifferentHeightButtonPressed;

        [SerializeField]
        GameObject facialTrackingButton;
        [SerializeField]
        GameObject facialTrackingButtonPressed;
        
        [SerializeField]
        GameObject alwaysAskVersionCheckButton;
        [SerializeField]
        GameObject alwaysAskVersionCheckButtonPressed;

        [SerializeField]
        GameObject alwaysAskWhenClearWhiteboardCanvasButton;
        [SerializeField]
        GameObject alwaysAskWhenClearWhiteboardCanvasButtonPressed;
        [SerializeField]
        GameObject alwaysAskWhenDeleteWhiteboardButton;
        [SerializeField]
        GameObject alwaysAskWhenDeleteWhiteboardButtonPressed;

        [SerializeField]
        GameObject handTrackingButton;
        [SerializeField]
        GameObject handTrackingButtonPressed;
        

        [SerializeField]
        GameObject podButton;
        [SerializeField]
        GameObject podButtonPressed;


        /// <summary>
        /// Each array holds objects meant for one VRHeadSetDevice value.
        /// EnableDeviceSpecificSettings activates the whole array for the device it is given.
        /// Nothing in this class ever deactivates these objects again.
        /// </summary>
        [SerializeField]
        GameObject[] deviceSpecificSettingsVIVEPro;
        [SerializeField]
        GameObject[] deviceSpecificSettingsVIVEPro2;
        [SerializeField]
        GameObject[] deviceSpecificSettingsSUE;
        [SerializeField]
        GameObject[] deviceSpecificSettingsHUE;


        /// <summary>
        /// ResetScrollBarValue sets scrollBar after device-specific rows appear.
        /// GoToScreenshotResolutionSection moves scrollRect directly, with no delay.
        /// </summary>
        [SerializeField]
        Scrollbar scrollBar;
        [SerializeField]
        ScrollRect scrollRect;

        /// <summary>
        /// Re-reads every label from the LanguageManager's current language. If a lookup returns
        /// null or empty, the label is assigned its own current text, so a missing translation
        /// leaves whatever was last shown (the prefab text or the previous language) instead of
        /// blanking the label. Calling it twice in a row gives the same result.
        /// </summary>
        public void ChangeLanguage()
        {
            // For example, if the active language has a string for nameplateCardLocalizationKey,
            // nameplateCardText shows it. If the lookup returns an empty string,
            // nameplateCardText.text is assigned to itself and does not change.
            var locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(nameplateCardLocalizationKey);
            if (nameplateCardText != null) nameplateCardText.text = string.IsNullOrEmpty(locaLizedText) ? nameplateCardText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(nameplateCardDetailLocalizationKey);
            if (nameplateCardDetailText != null) nameplateCardDetailText.text = string.IsNullOrEmpty(locaLizedText) ? nameplateCardDetailText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(controllerHintLocalizationKey);
            if (controllerHintText != null) controllerHintText.text = string.IsNullOrEmpty(locaLizedText) ? controllerHintText.text : locaLizedText;

            // This label uses the same keep-on-empty rule as the rest, so it works only if the key
            // exists in the loaded language.
            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(visualQualityLocalizationKey);
            if (visualQualityText != null) visualQualityText.text = string.IsNullOrEmpty(locaLizedText) ? visualQualityText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(screenshotResolutionLocalizationKey);
            if (screenshotResolutionText != null) screenshotResolutionText.text = string.IsNullOrEmpty(locaLizedText) ? screenshotResolutionText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(screenshotResolutionDetailLocalizationKey);
            if (screenshotResolutionDetailText != null) screenshotResolutionDetailText.text = string.IsNullOrEmpty(locaLizedText) ? screenshotResolutionDetailText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(generalLocalizationKey);
            if (generalText != null) generalText.text = string.IsNullOrEmpty(locaLizedText) ? generalText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(participantActivityNotificationLocalizationKey);
            {
                if (participantActivityNotificationText != null) participantActivityNotificationText.text = string.IsNullOrEmpty(locaLizedText) ? participantActivityNotificationText.text : locaLizedText;
            }

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(alwaysAskWhenLeaveMeetingLocalizationKey);
            if (alwaysAskWhenLeaveMeetingText != null) alwaysAskWhenLeaveMeetingText.text = string.IsNullOrEmpty(locaLizedText) ? alwaysAskWhenLeaveMeetingText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(alwaysAskWhenQuittingAppLocalizationKey);
            if (alwaysAskWhenQuittingAppText != null) alwaysAskWhenQuittingAppText.text = string.IsNullOrEmpty(locaLizedText) ? alwaysAskWhenQuittingAppText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(avatarLocalizationKey);
            if (avatarText != null) avatarText.text = string.IsNullOrEmpty(locaLizedText) ? avatarText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(alwaysAskWhenDetectDifferentHeightLocalizationKey);
            if (alwaysAskWhenDetectDifferentHeightText != null) alwaysAskWhenDetectDifferentHeightText.text = string.IsNullOrEmpty(locaLizedText) ? alwaysAskWhenDetectDifferentHeightText.text : locaLizedText;


            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(facialTrackingLocalizationKey);
            if (facialTrackingText != null) facialTrackingText.text = string.IsNullOrEmpty(locaLizedText) ? facialTrackingText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(facialTrackingDetailLocalizationKey);
            if (facialTrackingDetailText != null) facialTrackingDetailText.text = string.IsNullOrEmpty(locaLizedText) ? facialTrackingDetailText.text : locaLizedText;
            
            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(alwaysAskUpdateVersionLocalizationKey);
            if (alwaysAskUpdateVersionText != null) alwaysAskUpdateVersionText.text = string.IsNullOrEmpty(locaLizedText) ? alwaysAskUpdateVersionText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(whiteboardLocalizationKey);
            if (whiteboardText != null) whiteboardText.text = string.IsNullOrEmpty(locaLizedText) ? whiteboardText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(alwaysAskWhenClearWhiteboardCanvasLocalizationKey);
            if (alwaysAskWhenClearWhiteboardCanvasText != null) alwaysAskWhenClearWhiteboardCanvasText.text = string.IsNullOrEmpty(locaLizedText) ? alwaysAskWhenClearWhiteboardCanvasText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(alwaysAskWhenDeleteWhiteboardLocalizationKey);
            if (alwaysAskWhenDeleteWhiteboardText != null) alwaysAskWhenDeleteWhiteboardText.text = string.IsNullOrEmpty(locaLizedText) ? alwaysAskWhenDeleteWhiteboardText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(whiteboardSensitivityLocalizationKey);
            if (whiteboardSensitivityText != null) whiteboardSensitivityText.text = string.IsNullOrEmpty(locaLizedText) ? whiteboardSensitivityText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(handTrackingCategoryLocalizationKey);
            if (handTrackingCategoryText != null) handTrackingCategoryText.text = string.IsNullOrEmpty(locaLizedText) ? handTrackingCategoryText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(handTrackingLocalizationKey);
            if (handTrackingText != null) handTrackingText.text = string.IsNullOrEmpty(locaLizedText) ? handTrackingText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(handTrackingDetailLocalizationKey);
            if (handTrackingDetailText != null) handTrackingDetailText.text = string.IsNullOrEmpty(locaLizedText) ? handTrackingDetailText.text : locaLizedText;


            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(uiCategoryLocalizationKey);
            if (uiCategoryText != null) uiCategoryText.text = string.IsNullOrEmpty(locaLizedText) ? uiCategoryText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(environmentLocalizationKey);
            if (environmentText != null) environmentText.text = string.IsNullOrEmpty(locaLizedText) ? environmentText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(podLocalizationKey);
            if (podText != null) podText.text = string.IsNullOrEmpty(locaLizedText) ? podText.text : locaLizedText;

            locaLizedText = SmartLocalization.LanguageManager.Instance.GetTextValue(podDetailLocalizationKey);
            if (podDetailText != null) podDetailText.text = string.IsNullOrEmpty(locaLizedText) ? podDetailText.text : locaLizedText;
        }

        /// <summary>
        /// This is the pattern shared by every Toggle method. When on is true, the normal object is
        /// hidden and the pressed object is shown; when on is false, the reverse happens. For
        /// example, ToggleParticipantActivityNotification(true) deactivates
        /// participantActivityNotificationButton and activates
        /// participantActivityNotificationButtonPressed. A missing object is skipped, and the other
        /// one of the pair is still set.
        /// </summary>
        public void ToggleParticipantActivityNotification(bool on)
        {
            if (participantActivityNotificationButton != null) participantActivityNotificationButton.SetActive(!on);
            if (participantActivityNotificationButtonPressed != null) participantActivityNotificationButtonPressed.SetActive(on);
        }

        /// <summary>
        /// This changes only the button's look. Whether the leave-meeting prompt appears is decided
        /// by whoever calls this method.
        /// </summary>
        public void ToggleAlwaysAskWhenLeaveMeeting(bool on)
        {
            if (alwaysAskWhenLeaveMeetingButton != null) alwaysAskWhenLeaveMeetingButton.SetActive(!on);
            if (alwaysAskWhenLeaveMeetingButtonPressed != null) alwaysAskWhenLeaveMeetingButtonPressed.SetActive(on);
        }

        public void ToggleAlwaysAskWhenQuittingApp(bool on)
        {
            if (alwaysAskWhenQuittingAppButton != null) alwaysAskWhenQuittingAppButton.SetActive(!on);
            if (alwaysAskWhenQuittingAppButtonPressed != null) alwaysAskWhenQuittingAppButtonPressed.SetActive(on);
        }

        /// <summary>
        /// This uses the same two-object swap as the other Toggle methods. If both objects are
        /// assigned, calling it with the same value repeatedly has no further effect.
        /// </summary>
        public void ToggleAlwaysAskWhenDetectDifferentHeight(bool on)
        {
            if (alwaysAskWhenDetectDifferentHeightButton != null) alwaysAskWhenDetectDifferentHeightButton.SetActive(!on);
            if (alwaysAskWhenDetectDifferentHeightButtonPressed != null) alwaysAskWhenDetectDifferentHeightButtonPressed.SetActive(on);
        }


        /// <summary>
        /// This changes only the facial tracking button's look, with the same normal/pressed swap
        /// as the other options.
        /// </summary>
        public void ToggleFacialTracking(bool on)
        {
            if (facialTrackingButton != null) facialTrackingButton.SetActive(!on);
            if (facialTrackingButtonPressed != null) facialTrackingButtonPressed.SetActive(on);
        }

        /// <summary>
        /// Activates every object in the array that matches headsetDevice, then starts
        /// ResetScrollBarValue, because newly shown rows change the height of the scrolled content.
        /// Calls add to each other: calling with VivePro and later with Sunrise leaves both sets
        /// visible.
        /// </summary>
        public void EnableDeviceSpecificSettings(VRHeadSetDevice headsetDevice)
        {
            // Only these four enum cases are handled. Any other value makes the method return
            // before the scroll reset starts.
            switch (headsetDevice)
            {
                case VRHeadSetDevice.VivePro:
                    // An unassigned array is skipped, but the break still leads to the scroll
                    // reset below.
                    if (deviceSpecificSettingsVIVEPro != null)
                    {
                        for (int i = 0; i < deviceSpecificSettingsVIVEPro.Length; i++)
                        {
                            deviceSpecificSettingsVIVEPro[i].SetActive(true);
                        }
                    }
                    break;
                case VRHeadSetDevice.VivePro2:
                    if (deviceSpecificSettingsVIVEPro2 != null)
                    {
                        for (int i = 0; i < deviceSpecificSettingsVIVEPro2.Length; i++)
                        {
                            deviceSpecificSettingsVIVEPro2[i].SetActive(true);
                        }
                    }
                    break;
                case VRHeadSetDevice.Sunrise:
                    if (deviceSpecificSettingsSUE != null)
                    {
                        for (int i = 0; i < deviceSpecificSettingsSUE.Length; i++)
                        {
                            deviceSpecificSettingsSUE[i].SetActive(true);
                        }
                    }
                    break;
                case VRHeadSetDevice.Hubble:
                    if (deviceSpecificSettingsHUE != null)
                    {
                        for (int i = 0; i < deviceSpecificSettingsHUE.Length; i++)
                        {
                            deviceSpecificSettingsHUE[i].SetActive(true);
                        }
                    }
                    break;
                // Any other device value exits here, so the scroll bar is left unchanged and no
                // coroutine is started.
                default:
                    return;
            }
            // The coroutine runs on this MonoBehaviour, so it stops if the object is disabled or
            // destroyed before the frame ends.
            StartCoroutine(ResetScrollBarValue());
        }

        /// <summary>
        /// The pressed object shows that the version-check prompt option is on; the normal object
        /// shows that it is off.
        /// </summary>
        public void ToggleAlwaysAskVersionCheck(bool on)
        {
            if (alwaysAskVersionCheckButton != null) alwaysAskVersionCheckButton.SetActive(!on);
            if (alwaysAskVersionCheckButtonPressed != null) alwaysAskVersionCheckButtonPressed.SetActive(on);
        }
        
        /// <summary>
        /// This follows the same normal/pressed swap for the option about clearing the whiteboard
        /// canvas.
        /// </summary>
        public void ToggleAlwaysAskWhenClearWhiteboardCanvas(bool on)
        {
            if (alwaysAskWhenClearWhiteboardCanvasButton != null) alwaysAskWhenClearWhiteboardCanvasButton.SetActive(!on);
            if (alwaysAskWhenClearWhiteboardCanvasButtonPressed != null) alwaysAskWhenClearWhiteboardCanvasButtonPressed.SetActive(on);
        }

        /// <summary>
        /// This follows the same normal/pressed swap for the option about deleting a whiteboard.
        /// </summary>
        public void ToggleAlwaysAskWhenDeleteWhiteboard(bool on)
        {
            if (alwaysAskWhenDeleteWhiteboardButton != null) alwaysAskWhenDeleteWhiteboardButton.SetActive(!on);
            if (alwaysAskWhenDeleteWhiteboardButtonPressed != null) alwaysAskWhenDeleteWhiteboardButtonPressed.SetActive(on);
        }

        /// <summary>
        /// Like the other toggles, this changes only the visuals. The caller owns the actual
        /// hand-tracking state.
        /// </summary>
        public void ToggleHandTracking(bool on)
        {
            if (handTrackingButton != null) handTrackingButton.SetActive(!on);
            if (handTrackingButtonPressed != null) handTrackingButtonPressed.SetActive(on);
        }

        /// <summary>
        /// Waits until the end of the current frame before setting the bar. That way the value is
        /// applied after the layout has taken in the rows just activated by
        /// EnableDeviceSpecificSettings, and is not replaced when the content size is recalculated.
        /// </summary>
        IEnumerator ResetScrollBarValue()
        {
            yield return new WaitForEndOfFrame();
            // 1 is the maximum of a Unity Scrollbar's value range. Nothing happens if scrollBar is
            // unassigned.
            if (scrollBar != null) scrollBar.value = 1;
        }

        /// <summary>
        /// This does not look up where the screenshot section is. It moves the scroll view to the
        /// top of its content right away, so it lands on that section only when the section sits at
        /// the top.
        /// </summary>
        public void GoToScreenshotResolutionSection()
        {
            // In a Unity ScrollRect, a vertical normalized position of 1 means the top of the
            // content and 0 means the bottom.
            if (scrollRect != null) scrollRect.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Shows or hides the whole detail text object. ChangeLanguage still updates its text while
        /// it is hidden, so the text is current when it is shown again.
        /// </summary>
        public void DisplayScreenshotResolutionDetailText(bool display)
        {
            if (screenshotResolutionDetailText != null) screenshotResolutionDetailText.gameObject.SetActive(display);
        }

        /// <summary>
        /// This uses the same normal/pressed swap as the other options, applied to the pod button.
        /// </summary>
        public void TogglePod(bool on)
        {
            if (podButton != null) podButton.SetActive(!on);
            if (podButtonPressed != null) podButtonPressed.SetActive(on);
        }
    }
}
