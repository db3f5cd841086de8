//using ApplicationConstant;
using CommonComponent;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace VRMeeting.NoneVR.UICanvas
{
    public class LoadPersonalResourceStateCanvasController : MenuController
    {
        /// <summary>
        /// Root of the legal menu UI. OnShowLegalMenu activates it together with overlayBackground.
        /// </summary>
        public GameObject UIRoot;
        /// <summary>
        /// Static, so it is shared by all instances and keeps its value after this controller is
        /// destroyed. The code here sets it only to true.
        /// </summary>
        public static bool IsUIShow = false;

        [SerializeField] GameObject overlayBackground;

        private LoadPersonalResourceStateCanvasView loadPersonalResourceStateCanvasView;

        protected override void SetMenuView(MenuView view)
        {
            // as yields null for any other view type, and OnEnable then throws when it calls into
            // the view.
            loadPersonalResourceStateCanvasView = view as LoadPersonalResourceStateCanvasView;
        }
        protected override void CreateMenuModel() { }

        private void OnEnable()
        {
            loadPersonalResourceStateCanvasView.OnLanguageChange();
        }

        private void Start()
        {
            // Subscribed in Start and dropped in OnDestroy, not in OnEnable and OnDisable, so the
            // listener stays registered while this object is inactive.
            EventBus.StartListeningEvent<ShowLegalMenuEvent>(OnShowLegalMenu);
        }

        private void OnDestroy()
        {
            // Undoes the SetMsgTextEmpty(true) made when the legal menu opened.
            VRMeeting2DMenuManager.instance.SetMsgTextEmpty(false);
            EventBus.StopListeningEvent<ShowLegalMenuEvent>(OnShowLegalMenu);
        }

        public void OnShowLegalMenu(ShowLegalMenuEvent nowEvent)
        {
            IsUIShow = true;
            VRMeeting2DMenuManager.instance.SetMsgTextEmpty(true);
            VRMeeting2DMenuManager.instance.ShowSyncLogo(false);
            SetGameObjectActive(overlayBackground, true);
            SetGameObjectActive(UIRoot, true);
        }

        public void OnAgreeClick()
        {
            Debug.Log("[LoadPersonalResourceStateCanvasController::OnAgreeClick]");
            // The choice is only sent out as a LegalAgreeClickEvent; this controller does not hide
            // the menu itself.
            EventBus.TriggerEvent<LegalAgreeClickEvent>(new LegalAgreeClickEvent(true));
        }

        public void OnDisagreeClick()
        {
            Debug.Log("[LoadPersonalResourceStateCanvasController::OnDisagreeClick]");
            EventBus.TriggerEvent<LegalAgreeClickEvent>(new LegalAgreeClickEvent(false));
        }

        public void OnUrlClick(string url)
        {
            Application.OpenURL(url);
        }

        public void OnPrivacyPolicyTextClick()
        {
            Debug.Log("[LoadPersonalResourceStateCanvasController::OnPrivacyPolicyTextClick]");
            // Uses the system language, not the loaded localization culture, to pick the English,
            // simplified Chinese or traditional Chinese variant.
            string url = UrlUtils.PrivacyEN;

            // The simplified check must come first. IsLanguageChinese is also true for
            // ChineseSimplified, so with the order swapped, simplified Chinese systems would get
            // the traditional variant.
            if (IsLanguageChineseSimplified())
            {
                url = UrlUtils.PrivacyCHS;
            }
            else if (IsLanguageChinese())
            {
                url = UrlUtils.PrivacyCHT;
            }

            Application.OpenURL(url);
        }

        public void OnServiceAgreementTextClick()
        {
            Debug.Log("[LoadPersonalResourceStateCanvasController::OnServiceAgreementTextClick]");
            string url = UrlUtils.ViewerTermsOfUseEN;

            if (IsLanguageChineseSimplified())
            {
                url = UrlUtils.ViewerTermsOfUseCHS;
            }
            else if (IsLanguageChinese())
            {
                url = UrlUtils.ViewerTermsOfUseCHT;
            }

            Application.OpenURL(url);
        }

        public void OnHtcPrivacyPolicyTextClick()
        {
            Debug.Log("[LoadPersonalResourceStateCanvasController::OnHtcPrivacyPolicyTextClick]");
            string url = UrlUtils.PrivacyEN;

            if (IsLanguageChineseSimplified())
            {
                url = UrlUtils.PrivacyCHS;
            }
            else if (IsLanguageChinese())
            {
                url = UrlUtils.PrivacyCHT;
            }

            Application.OpenURL(url);
        }

        private bool IsLanguageChinese()
        {
            return Application.systemLanguage == SystemLanguage.Chinese ||
                Application.systemLanguage == SystemLanguage.ChineseTraditional ||
                Application.systemLanguage == SystemLanguage.ChineseSimplified;
        }

        private bool IsLanguageChineseSimplified()
        {
            return Application.systemLanguage == SystemLanguage.ChineseSimplified;
        }

        private void SetGameObjectActive(GameObject obj, bool value)
        {
            // Null objects are ignored, and SetActive is skipped when the object is already in the
            // wanted state.
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
    }
}
