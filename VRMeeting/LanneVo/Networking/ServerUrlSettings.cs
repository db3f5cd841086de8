/*
 * Reads service base addresses from a JSON text asset and exposes them as properties that parse
 * lazily. The first read of any empty address parses the whole asset and fills all five fields at
 * once. The subclass picks which asset is parsed from an inspector-set server option before the
 * base parse runs.
 */
using UnityEngine;
using ItSeez3D.SimpleJSON;

namespace LanneVo.Networking
{
    using JSONObject = ItSeez3D.SimpleJSON.JSONObject;
    /// <summary>
    /// Define server url
    /// </summary>
    public class ServerUrlSettings : MonoBehaviour
    {
        /// <summary>
        /// JSON keys read by Reload, one for each of the five address fields.
        /// </summary>
        protected const string KEY_URL_AVATAR_DATA_API_BASE = "url_avatar_data_api_base";
        protected const string KEY_URL_ACCOUNT = "url_account";
        protected const string KEY_URL_ACCOUNT_VIVEPORT = "url_account_viveport";

        protected const string KEY_URL_PROFILE = "url_profile";

        protected const string KEY_URL_ENTERPRISE = "url_enterprise";

        /// <summary>
        /// Last parsed settings object; only Reload writes it.
        /// </summary>
        protected ItSeez3D.SimpleJSON.JSONObject urlJSON;

        public TextAsset urlSettings;

        protected string m_AccountDomain = "";
        public string AccountDomain
        {
            get
            {
                ReloadIfNeeded(ref m_AccountDomain);
                return m_AccountDomain;
            }
        }

        protected string m_AccountViveportDomain = "";

        protected string m_EnterpriseDomain = "";

        protected string m_ProfileDomain = "";

        public string ProfileDomain
        {
            get
            {
                ReloadIfNeeded(ref m_ProfileDomain);
                return m_ProfileDomain;
            }
        }

        protected string m_AvatarDataApiBase = "";
        public string AvatarDataApiBase
        {
            get
            {
                ReloadIfNeeded(ref m_AvatarDataApiBase);
                return m_AvatarDataApiBase;
            }
        }

        public string AccountViveportDomain
        {
            get
            {
                ReloadIfNeeded(ref m_AccountViveportDomain);
                return m_AccountViveportDomain;
            }
        }
        public string EnterpriseDomain
        {
            get
            {
                ReloadIfNeeded(ref m_EnterpriseDomain);
                return m_EnterpriseDomain;
            }
        }

        private void ReloadIfNeeded(ref string url)
        {
            // Empty counts as not loaded, so a key that is absent or empty in the JSON makes every
            // read of that property parse the asset again.
            if (string.IsNullOrEmpty(url))
            {
                Reload();
            }
        }

        public virtual void Reload()
        {
            // All five fields are replaced on every call, so one reload also refreshes addresses
            // that were read before.
            urlJSON = (JSON.Parse(urlSettings.text)).AsObject;
            m_AccountDomain = (string)urlJSON[KEY_URL_ACCOUNT];
            m_AccountViveportDomain = (string)urlJSON[KEY_URL_ACCOUNT_VIVEPORT];
            m_EnterpriseDomain = (string)urlJSON[KEY_URL_ENTERPRISE];
            m_ProfileDomain = (string)urlJSON[KEY_URL_PROFILE];
            m_AvatarDataApiBase = (string)urlJSON[KEY_URL_AVATAR_DATA_API_BASE];
        }
    }

    /// <summary>
    /// Chooses between two settings assets; PRODUCTION shares the value of Production, so both
    /// names select the production asset.
    /// </summary>
    public class ServerUrlSettingsWithSelection : ServerUrlSettings
    {
        public enum ServerOption
        {
            Production,
            Stage,
            PRODUCTION = Production,
        }

        public ServerOption serverOption;

        public TextAsset urlSettingsProduction;

        public TextAsset urlSettingsStage;

        /// <summary>
        /// Overwrites urlSettings on every reload, so the chosen option always decides the parsed
        /// asset. A changed serverOption takes effect only at the next Reload, which the property
        /// getters trigger only while their field is empty.
        /// </summary>
        public override void Reload()
        {
            switch (serverOption)
            {
                case ServerOption.Production:
                    urlSettings = urlSettingsProduction;
                    break;
                case ServerOption.Stage:
                    urlSettings = urlSettingsStage;
                    break;
            }

            base.Reload();
        }
    }
}
