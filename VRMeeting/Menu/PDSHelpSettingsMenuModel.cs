/*
 * Supplies the help menu with link strings and a few flags. The FAQ and user guide links are
 * constants here. The terms-of-use, third-party and contact links come from UrlUtils, one getter
 * per language. ControllerHint and the two tutorial-passed flags read and save through
 * PDSSettingsUtils on every access. Questionnaire lives only in this instance.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.SavedData;

namespace VRMeeting.Menu
{
    public class PDSHelpSettingsMenuModel
    {
        private const string FaqUrl = @"https://help.example/sections/faq";
        private const string UserGuideUrl = @"https://help.example/articles/user-guide";

        /// <summary>
        /// Kept in memory only and false on each new instance; unlike the flags below, it is never
        /// saved.
        /// </summary>
        private bool questionnaire = false;

        public bool Questionnaire
        {
            get
            {
                return questionnaire;
            }
            set
            {
                questionnaire = value;
            }
        }

        public PDSHelpSettingsMenuModel()
        {
        }

        ~PDSHelpSettingsMenuModel()
        {
        }

        /// <summary>
        /// Returns the fixed constant; no language variant exists for the FAQ or the user guide.
        /// </summary>
        public string GetFaqUrl()
        {
            return FaqUrl;
        }

        public string GetUserGuideUrl()
        {
            return UserGuideUrl;
        }
 
        /// <summary>
        /// Each language has its own getter, and the caller chooses which one to call; nothing here
        /// picks by current language or falls back.
        /// </summary>
        public string GetServiceAgreementUrl()
        {
            return UrlUtils.VRTermsOfUseEN;
        }

        public string GetServiceAgreementUrlZH()
        {
            return UrlUtils.VRTermsOfUseCHT;
        }

        public string GetServiceAgreementUrlZHCN()
        {
            return UrlUtils.VRTermsOfUseCHS;
        }

        public string GetThirdPartyLicenseUrl()
        {
            return UrlUtils.ThirdPartyInfoUrl;
        }

        public string GetContactUsUrlEN()
        {
            return UrlUtils.AltatroContactUsUrlEN;
        }

        public string GetContactUsUrlCHT()
        {
            return UrlUtils.AltatroContactUsUrlCHT;
        }

        public string GetContactUsUrlCHS()
        {
            return UrlUtils.AltatroContactUsUrlCHS;
        }

        public string GetContactUsUrlJP()
        {
            return UrlUtils.AltatroContactUsUrlJP;
        }

        public bool ControllerHint
        {
            get
            {
                return PDSSettingsUtils.GetControllerHint();
            }
            set
            {
                PDSSettingsUtils.SaveControllerHint(value, true);
            }
        }

        /// <summary>
        /// Tracked apart from the personal-space tutorial flag below, so passing one tutorial does
        /// not mark the other.
        /// </summary>
        public bool SurvivalGuideTutorialPassed
        {
            get
            {
                return PDSSettingsUtils.GetSurvivalGuideTutorialPassed();
            }
            set
            {
                PDSSettingsUtils.SaveSurvivalGuideTutorialPassed(value, true);
            }
        }

        public bool SurvivalGuideTutorialForPersonalSpacePassed
        {
            get
            {
                return PDSSettingsUtils.GetSurvivalGuideTutorialForPersonalSpacePassed();
            }
            set
            {
                PDSSettingsUtils.SaveSurvivalGuideTutorialForPersonalSpacePassed(value, true);
            }
        }
    }
}
