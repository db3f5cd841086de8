/*
 * Fills the facial tracker dialog: labels and result words are looked up from localization keys,
 * the three result words are stored, and each tracking result picks one of them for its line.
 * SetTrackingResultText must run before the result setters. A result line copies the stored word
 * at the moment it is set and is not refreshed later.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The message dialog telling how the facial tracker started: the common confirm (or confirm/cancel) dialog
    /// with a line for the eye tracking and one for the lip tracking, each showing working, failed or not detected.
    /// </summary>
    public class SRanipalConfirmMessageMenuController : CommonConfirmMessageMenuController
    {
        public enum SRanipalInitResult
        {
            Succeed,
            Failed,
            NotSupport,
        }

        [SerializeField]
        private TextMeshProUGUI eyeLabelText;
        [SerializeField]
        private TextMeshProUGUI lipLabelText;
        [SerializeField]
        private TextMeshProUGUI eyeResultText;
        [SerializeField]
        private TextMeshProUGUI lipResultText;

        /// <summary>
        /// Hold the words from the last SetTrackingResultText call.
        /// </summary>
        private string workingText = "";
        private string failedText = "";
        private string notDetectedText = "";

        /// <summary>
        /// When the table has no text for a key, the key itself is shown, so a missing entry is
        /// visible rather than blank.
        /// </summary>
        private static string Localized(string key)
        {
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            return string.IsNullOrEmpty(text) ? key : text;
        }

        public void SetEyeLabelText(string localizationKey)
        {
            eyeLabelText.text = Localized(localizationKey);
        }

        public void SetLipLabelText(string localizationKey)
        {
            lipLabelText.text = Localized(localizationKey);
        }

        // The words the two result lines show.
        public void SetTrackingResultText(string workingKey, string failedKey, string notDetectedKey)
        {
            workingText = Localized(workingKey);
            failedText = Localized(failedKey);
            notDetectedText = Localized(notDetectedKey);
        }

        public void SetEyeTrackingResult(SRanipalInitResult result)
        {
            eyeResultText.text = ResultText(result);
        }

        public void SetLipTrackingResult(SRanipalInitResult result)
        {
            lipResultText.text = ResultText(result);
        }

        /// <summary>
        /// Succeed maps to the working word and Failed to the failed word; NotSupport and any other
        /// value map to the not-detected word.
        /// </summary>
        private string ResultText(SRanipalInitResult result)
        {
            switch (result)
            {
                case SRanipalInitResult.Succeed:
                    return workingText;
                case SRanipalInitResult.Failed:
                    return failedText;
                default:
                    return notDetectedText;
            }
        }
    }
}
