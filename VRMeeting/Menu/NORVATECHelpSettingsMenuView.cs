/*
 * Refreshes the help settings menu's labels from the active localization and switches the look of
 * two toggle buttons. ChangeLanguage passes each key constant to
 * LanguageManager.Instance.GetTextValue and writes the result into the matching serialized
 * TextMeshPro label. A label keeps its current text when the lookup is null or empty, so the
 * method can be called again whenever the language changes. The toggle methods share no state with
 * the text refresh; each one flips a pair of GameObjects so that only the normal or only the
 * pressed look is shown. Every reference comes from the Unity inspector and is null-checked before
 * use.
 */
using System;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Derives from MenuView and handles only view state: no method here reads or stores settings,
    /// and each one changes nothing but its assigned labels and GameObjects.
    /// </summary>
    public class NORVATECHelpSettingsMenuView : MenuView
    {
        /// <summary>
        /// Keys for the How To section; each is passed unchanged to GetTextValue in ChangeLanguage,
        /// so renaming a key in the localization data means renaming it here too.
        /// </summary>
        private const string howToLocalizationKey = "STRING_SettingsMenu_Help_HowTo";
        private const string faqLocalizationKey = "STRING_SettingsMenu_Help_HowTo_FAQ";
        private const string userGuideLocalizationKey = "STRING_SettingsMenu_Help_HowTo_UserGuide";

        private const string feedbackLocalizationKey = "STRING_SettingsMenu_Help_Feedback";
        private const string reportAProblemLocalizationKey =
            "STRING_SettingsMenu_Help_Feedback_ReportAProblem";
        private const string supportEmailLocalizationKey =
            "STRING_SettingsMenu_Help_Feedback_SupportEmail";
        private const string suggestAFeatureLocalizationKey = "STRING_MessageMenu_Title";
        private const string questionnaireLocalizationKey =
            "STRING_MessageMenu_Title";
        private const string thirdPartyLocalizationKey =
            "STRING_SettingsMenu_Help_Feedback_ThirdParty";
        private const string privacyPolicyLocalizationKey =
            "STRING_SettingsMenu_Help_Feedback_PrivacyPolicy";
        private const string serviceAgreementLocalizationKey =
            "STRING_SettingsMenu_Help_Feedback_ServiceAgreement";
        private const string eulaLocalizationKey = "STRING_MessageMenu_Title";
        private const string resetLocalizationKey = "STRING_SettingsMenu_Help_Feedback_Button_Reset";

        /// <summary>
        /// Keys for the Tutorials and Guides section, given as paired title and detail keys for
        /// each entry.
        /// </summary>
        private const string tutorialsAndGuidesLocalizationKey =
            "STRING_SettingsMenu_Help_TutorialsAndGuides";
        private const string controllerHintLocalizationKey =
            "STRING_SettingsMenu_General_ControllerHint";
        private const string controllerHintDetailLocalizationKey =
            "STRING_SettingsMenu_General_ControllerHint_Detail";
        private const string guidedTutorialLocalizationKey =
            "STRING_SettingsMenu_Help_TutorialsAndGuides_GuidedTutorial";
        private const string guidedTutorialDetailLocalizationKey =
            "STRING_SettingsMenu_Help_TutorialsAndGuides_GuidedTutorial_Detail";

        private const string firstTimeTutorialCardsLocalizationKey = "STRING_SettingsMenu_Help_TutorialsAndGuides_FirstTimeTutorialCards";
        private const string firstTimeTutorialCardsDetailLocalizationKey = "STRING_SettingsMenu_Help_TutorialsAndGuides_FirstTimeTutorialCards_Detail";
        private const string EnableFirstTimeTutorialCardsLocalizationKey = "STRING_SettingsMenu_Help_Feedback_Button_Reset";


        /// <summary>
        /// Key for the send-log button caption, which is the last label ChangeLanguage refreshes.
        /// </summary>
        private const string sendLogButtonLocalizationKey =
            "STRING_SettingsMenu_Help_Feedback_Button_SendLog";

        /// <summary>
        /// Labels filled by ChangeLanguage; any left unassigned are skipped, so a prefab can omit
        /// some of them without errors.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI howToText;
        [SerializeField]
        private TextMeshProUGUI faqText;
        [SerializeField]
        private TextMeshProUGUI userGuideText;

        [SerializeField]
        private TextMeshProUGUI feedbackText;
        [SerializeField]
        private TextMeshProUGUI reportAProblemText;
        [SerializeField]
        private TextMeshProUGUI supportEmailText;
        [SerializeField]
        private TextMeshProUGUI suggestAFeatureText;
        [SerializeField]
        private TextMeshProUGUI thirdPartyText;
        [SerializeField]
        private TextMeshProUGUI privacyPolicyText;
        [SerializeField]
        private TextMeshProUGUI eulaText;
        [SerializeField]
        private TextMeshProUGUI serviceAgreementText;
        [SerializeField]
        private TextMeshProUGUI resetText;

        [SerializeField]
        private TextMeshProUGUI tutorialsAndGuidesText;
        [SerializeField]
        private TextMeshProUGUI controllerHintText;
        [SerializeField]
        private TextMeshProUGUI controllerHintDetailText;
        [SerializeField]
        private TextMeshProUGUI guidedTutorialText;
        [SerializeField]
        private TextMeshProUGUI guidedTutorialDetailText;
        [SerializeField]
        private TextMeshProUGUI firstTimeTutorialcardText;
        [SerializeField]
        private TextMeshProUGUI firstTimeTutorialcardDetailText;
        [SerializeField]
        private TextMeshProUGUI ebableFirstTimeTutorialcardText;
        [SerializeField]
        private TextMeshProUGUI sendLogButtonText;

        /// <summary>
        /// Each toggle is drawn by two alternative GameObjects, the normal button and its pressed
        /// look, and the toggle methods keep at most one of each pair active.
        /// </summary>
        [SerializeField]
        private GameObject controllerHintButton;
        [SerializeField]
        private GameObject controllerHintButtonPressed;
        [SerializeField]
        private GameObject guidedTutorialButton;
        [SerializeField]
        private GameObject guidedTutorialButtonPressed;

        /// <summary>
        /// Rebuilds every label from the current language. Each block looks up one key, then writes
        /// only if the label exists and the lookup gave a non-empty string. Otherwise the label
        /// keeps the text it already had, such as the text the prefab was built with on the first
        /// call. The locals share names with the label fields, so `this.` is what selects the
        /// label; dropping it would assign to the local string. The blocks are independent, and
        /// their order has no effect on the result.
        /// </summary>
        public void ChangeLanguage()
        {
            // Tutorial and guide
            string tutorialsAndGuidesText = LanguageManager.Instance.GetTextValue(
                tutorialsAndGuidesLocalizationKey);
            // The lookup runs before the label check, so it happens even when the label is
            // unassigned; only the write is skipped.
            if (this.tutorialsAndGuidesText != null)
            {
                this.tutorialsAndGuidesText.text = String.IsNullOrEmpty(tutorialsAndGuidesText) ?
                    this.tutorialsAndGuidesText.text : tutorialsAndGuidesText;
            }

            string controllerHintText = LanguageManager.Instance.GetTextValue(
                controllerHintLocalizationKey);
            if (this.controllerHintText != null)
            {
                this.controllerHintText.text = String.IsNullOrEmpty(controllerHintText) ?
                    this.controllerHintText.text : controllerHintText;
            }

            string controllerHintDetailText = LanguageManager.Instance.GetTextValue(
                controllerHintDetailLocalizationKey);
            if (this.controllerHintDetailText != null)
            {
                this.controllerHintDetailText.text = String.IsNullOrEmpty(controllerHintDetailText) ?
                    this.controllerHintDetailText.text : controllerHintDetailText;
            }

            string guidedTutorialText = LanguageManager.Instance.GetTextValue(
                guidedTutorialLocalizationKey);
            if (this.guidedTutorialText != null)
            {
                this.guidedTutorialText.text = String.IsNullOrEmpty(guidedTutorialText) ?
                    this.guidedTutorialText.text : guidedTutorialText;
            }

            string guidedTutorialDetailText = LanguageManager.Instance.GetTextValue(
                guidedTutorialDetailLocalizationKey);
            if (this.guidedTutorialDetailText != null)
            {
                this.guidedTutorialDetailText.text = String.IsNullOrEmpty(
                    guidedTutorialDetailText) ?
                    this.guidedTutorialDetailText.text : guidedTutorialDetailText;
            }

            // The first-time tutorial card title and detail labels follow the same keep-on-empty
            // rule as the blocks above.
            string firstTimeTutorialCardsText = LanguageManager.Instance.GetTextValue(
                firstTimeTutorialCardsLocalizationKey);
            if (this.firstTimeTutorialcardText != null)
            {
                this.firstTimeTutorialcardText.text = String.IsNullOrEmpty(firstTimeTutorialCardsText) ?
                    this.firstTimeTutorialcardText.text : firstTimeTutorialCardsText;
            }

            string firstTimeTutorialCardsDetailText = LanguageManager.Instance.GetTextValue(
    firstTimeTutorialCardsDetailLocalizationKey);
            if (this.firstTimeTutorialcardDetailText != null)
            {
                this.firstTimeTutorialcardDetailText.text = String.IsNullOrEmpty(firstTimeTutorialCardsDetailText) ?
                    this.firstTimeTutorialcardDetailText.text : firstTimeTutorialCardsDetailText;
            }

            string EnableFirstTimeTutorialCardsText = LanguageManager.Instance.GetTextValue(EnableFirstTimeTutorialCardsLocalizationKey);
            if (this.ebableFirstTimeTutorialcardText != null)
            {
                this.ebableFirstTimeTutorialcardText.text = String.IsNullOrEmpty(EnableFirstTimeTutorialCardsText) ?
                    this.ebableFirstTimeTutorialcardText.text : EnableFirstTimeTutorialCardsText;
            }


            // General help
            string howToText = LanguageManager.Instance.GetTextValue(howToLocalizationKey);
            if (this.howToText != null)
            {
                this.howToText.text = String.IsNullOrEmpty(howToText) ?
                    this.howToText.text : howToText;
            }
            string faqText = LanguageManager.Instance.GetTextValue(faqLocalizationKey);
            if (this.faqText != null)
            {
                this.faqText.text = String.IsNullOrEmpty(faqText) ?
                    this.faqText.text : faqText;
            }
            string userGuideText = LanguageManager.Instance.GetTextValue(userGuideLocalizationKey);
            if (this.userGuideText != null)
            {
                this.userGuideText.text = String.IsNullOrEmpty(userGuideText) ?
                    this.userGuideText.text : userGuideText;
            }

            string feedbackText = LanguageManager.Instance.GetTextValue(feedbackLocalizationKey);
            if (this.feedbackText != null)
            {
                this.feedbackText.text = String.IsNullOrEmpty(feedbackText) ?
                    this.feedbackText.text : feedbackText;
            }
            string reportAProblemText = LanguageManager.Instance.GetTextValue(
                reportAProblemLocalizationKey);
            if (this.reportAProblemText != null)
            {
                this.reportAProblemText.text = String.IsNullOrEmpty(reportAProblemText) ?
                    this.reportAProblemText.text : reportAProblemText;
            }
            string supportEmailText = LanguageManager.Instance.GetTextValue(
                supportEmailLocalizationKey);
            if (this.supportEmailText != null)
            {
                // The support e-mail, third-party, privacy policy and service agreement labels get
                // the found text wrapped in TextMeshPro <u> rich-text tags, which draw it
                // underlined; for example, a lookup result of "Support" becomes "<u>Support</u>".
                // Because the wrap is built from the fresh lookup and the fallback keeps the old
                // text untouched, repeated calls never double the tags.
                this.supportEmailText.text = String.IsNullOrEmpty(supportEmailText) ?
                    this.supportEmailText.text : "<u>" + supportEmailText + "</u>";
            }
            string suggestAFeatureText = LanguageManager.Instance.GetTextValue(
                suggestAFeatureLocalizationKey);
            if (this.suggestAFeatureText != null)
            {
                this.suggestAFeatureText.text = String.IsNullOrEmpty(suggestAFeatureText) ?
                    this.suggestAFeatureText.text : suggestAFeatureText;
            }
            string thirdPartyText = LanguageManager.Instance.GetTextValue(
                thirdPartyLocalizationKey);
            if (this.thirdPartyText != null)
            {
                this.thirdPartyText.text = String.IsNullOrEmpty(thirdPartyText) ?
                    this.thirdPartyText.text : "<u>" + thirdPartyText + "</u>";
            }
            string privacyPolicyText = LanguageManager.Instance.GetTextValue(
                privacyPolicyLocalizationKey);
            if (this.privacyPolicyText != null)
            {
                this.privacyPolicyText.text = String.IsNullOrEmpty(privacyPolicyText) ?
                    this.privacyPolicyText.text : "<u>" + privacyPolicyText + "</u>";
            }
            string serviceAgreementText = LanguageManager.Instance.GetTextValue(
                serviceAgreementLocalizationKey);
            if (this.serviceAgreementText != null)
            {
                this.serviceAgreementText.text = String.IsNullOrEmpty(serviceAgreementText) ?
                    this.serviceAgreementText.text : "<u>" + serviceAgreementText + "</u>";
            }
            string resetText = LanguageManager.Instance.GetTextValue(resetLocalizationKey);
            if (this.resetText != null)
            {
                this.resetText.text = String.IsNullOrEmpty(resetText) ?
                    this.resetText.text : resetText;
            }
            string sendLogButtonText = LanguageManager.Instance.GetTextValue(
                sendLogButtonLocalizationKey);
            if (this.sendLogButtonText != null)
            {
                this.sendLogButtonText.text = String.IsNullOrEmpty(sendLogButtonText) ?
                    this.sendLogButtonText.text : sendLogButtonText;
            }
        }

        public void CheckedQuestionnaire(bool check)
        {
        }

        /// <summary>
        /// Shows the pressed look when on is true and the normal button otherwise. With on = true,
        /// controllerHintButton is set inactive and controllerHintButtonPressed active; with on =
        /// false it is the reverse. Each object is null-checked on its own, so if one is unassigned
        /// the other still switches. Calling it twice with the same value leaves the state
        /// unchanged.
        /// </summary>
        public void ToggleControllerHint(bool on)
        {
            if (controllerHintButton != null)
            {
                controllerHintButton.SetActive(!on);
            }
            if (controllerHintButtonPressed != null)
            {
                controllerHintButtonPressed.SetActive(on);
            }
        }

        /// <summary>
        /// Uses the same pairing for the guided tutorial: when both are assigned, exactly one of
        /// guidedTutorialButton and guidedTutorialButtonPressed is active after the call. It only
        /// changes visuals; no tutorial state is started or stored here.
        /// </summary>
        public void ToggleGuidedTutorial(bool on)
        {
            if (guidedTutorialButton != null)
            {
                guidedTutorialButton.SetActive(!on);
            }
            if (guidedTutorialButtonPressed != null)
            {
                guidedTutorialButtonPressed.SetActive(on);
            }
        }

    }
}
