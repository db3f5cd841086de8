/*
 * Fills the blank sign-in, account, legal, lobby and office prefabs named by the project's prefab
 * settings with controllers, views and click wiring. Fill loads each settings asset through
 * Resources by a path built from the settings folder. It then adds components to the prefabs those
 * assets hold and hooks named buttons to controller handlers. FillLanding does the same on the
 * prefab manager's own language menu and landing menu, and builds a seven-day meeting list under
 * the landing. Every lookup by child name assumes that child already exists. FillWebView builds a
 * web view child and its holder for any holder type.
 */
using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.InitPrefabs;
using VRMeeting.LobbyPrefabs;
using VRMeeting.Menu;
using VRMeeting.NewLobby.Events.UI;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the sign-in, account, legal and personal office prefabs hold in the project's prefab sets: the menu scripts (view and
    /// controller) on the blank prefabs VRMeetingStart makes, and the legal web view (a web view holder over a SelteRen
    /// web view with its actions controller).
    /// </summary>
    public static class LoginPrefabs
    {
        /// <summary>
        /// Each path is the folder, the enum member's name and "Settings": with a folder of
        /// "Prefabs/", the lobby asset is read from "Prefabs/LobbyPrefabSettings". A missing asset
        /// makes Resources.Load return null, and the following member access throws, so every
        /// settings asset must exist before this runs.
        /// </summary>
        public static void Fill(string settingsFolder)
        {
            InitPrefabSettings init = Resources.Load<InitPrefabSettings>(settingsFolder + PrefabSourceType.InitPrefab + "Settings");
            // The legal web view gets a WebView child and an IWebViewController holder wired to
            // it; the returned holder is not needed here.
            FillWebView<IWebViewController>(init.WebviewPrefabsCategory.legalWebview);

            CommonPrefabSettings.MenuPrefabs common = Resources.Load<CommonPrefabSettings>(settingsFolder + PrefabSourceType.CommonPrefab + "Settings").MenuPrefabsCategory;
            // The confirm dialogs may already carry their controller (the dialog prefabs of the boot).
            FillConfirmMenu(common.confirmMessageMenuPrefab);
            FillConfirmMenu(common.confirmOrCancelMessageMenuPrefab);
            FillConfirmMenu(common.confirmOrCancelMessageMenuWithCheckBoxPrefab);
            // The controller is kept so its close handler can be bound; Buttons looks up
            // closeButton under the prefab, and WireClicks pairs that name with the handler.
            WebpageLegalInfoMenuController legalPage = common.webpageLegalInfoMenuPrefab.AddComponent<WebpageLegalInfoMenuController>();
            // The legal page's close button.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(common.webpageLegalInfoMenuPrefab, "closeButton"), ("closeButton", legalPage.OnCloseButtonClicked));
            common.thirdPartyLegalInfoMenuPrefab.AddComponent<ThirdPartyLegalInfoMenuController>();

            LobbyPrefabSettings.MenuPrefabs lobby = Resources.Load<LobbyPrefabSettings>(settingsFolder + PrefabSourceType.LobbyPrefab + "Settings").MenuPrefabsCategory;
            // View and controller both go on the login prefab itself. The lookups below use
            // Transform.Find, which returns null for a missing name, so each named child must be
            // present or the .gameObject access throws.
            lobby.viveportLoginMenuPrefab.AddComponent<ViveportUserLoginMenuView>();
            ViveportUserLoginMenuController login = lobby.viveportLoginMenuPrefab.AddComponent<ViveportUserLoginMenuController>();
            // The privacy, account terms and legal (EULA) buttons (their press part) open their pages.
            VRMeetingStart.Button(lobby.viveportLoginMenuPrefab.transform.Find("PrivacyInBtn").gameObject);
            VRMeetingStart.Button(lobby.viveportLoginMenuPrefab.transform.Find("AccountsTermAndConditionsBtn").gameObject);
            VRMeetingStart.Button(lobby.viveportLoginMenuPrefab.transform.Find("LegalBtn").gameObject);
            // Each tuple pairs a child name with the login controller's handler for it; the names
            // are the children just passed to Button.
            VRMeetingStart.WireClicks(lobby.viveportLoginMenuPrefab.transform, ("PrivacyInBtn", login.OnPrivacyBtnClicked),
                ("AccountsTermAndConditionsBtn", login.OnAccountTermsAndConditionsBtnClicked), ("LegalBtn", login.OnEULABtnClicked));
            // The mail and password fields (their press part) open the keyboard for them.
            VRMeetingStart.Button(lobby.viveportLoginMenuPrefab.transform.Find("UsernameField").gameObject);
            VRMeetingStart.Button(lobby.viveportLoginMenuPrefab.transform.Find("PasswordField").gameObject);
            VRMeetingStart.WireClicks(lobby.viveportLoginMenuPrefab.transform, ("UsernameField", login.OnViveportIdTextboxClicked), ("PasswordField", login.OnPasswordTextboxClicked));
            // The sign-in button signs in with the typed mail and password; the check box keeps the account signed in.
            VRMeetingStart.Button(lobby.viveportLoginMenuPrefab.transform.Find("SignInBtn").gameObject);
            VRMeetingStart.Button(lobby.viveportLoginMenuPrefab.transform.Find("KeepAccountCheckBox").gameObject);
            VRMeetingStart.WireClicks(lobby.viveportLoginMenuPrefab.transform, ("SignInBtn", login.OnConfirmClicked), ("KeepAccountCheckBox", login.OnKeepViveportIDCheckboxClicked));
            // The forget password button opens the account site and tells the user so (its OK closes the notice).
            VRMeetingStart.WireClicks(AvatarServices.Buttons(lobby.viveportLoginMenuPrefab, "ForgetPasswordBtn"), ("ForgetPasswordBtn", login.OnForgetPasswordClicked));
            // The need help button opens the upload-log menu (send log) at the menu's send log place.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(lobby.viveportLoginMenuPrefab, "NeedHelpBtn"), ("NeedHelpBtn", login.OnNeedHelpBtnClicked));
            // The create account button opens the account site and tells the user so, the terms of use button and the service
            // agreement text open their pages, the quit button quits the app.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(lobby.viveportLoginMenuPrefab, "CreateNewAccountBtn", "TermsOfUseBtn", "ServiceAgreementText", "QuitBtn"),
                ("CreateNewAccountBtn", login.OnCreateNewAccountClicked), ("TermsOfUseBtn", login.OnTermsOfUseBtnClicked),
                ("ServiceAgreementText", login.OnServiceAgreementTextClick), ("QuitBtn", login.OnApplicationQuitButtonClicked));
            // The account chooser's two buttons are found by Buttons and hooked to its controller
            // in one WireClicks call.
            SelectAccountMenuController account = lobby.selectAccountMenuPrefab.AddComponent<SelectAccountMenuController>();
            VRMeetingStart.WireClicks(AvatarServices.Buttons(lobby.selectAccountMenuPrefab, "viveportLoginButton", "anotherAccountButton"),
                ("viveportLoginButton", account.OnViveportLoginButtonClicked), ("anotherAccountButton", account.OnAnotherAccountButtonClicked));
            // A new child named userNameText is parented with worldPositionStays false, so it
            // keeps its default local offsets under the menu. Its text component is handed to the
            // controller's userNameText field.
            GameObject userName = new GameObject("userNameText");
            userName.transform.SetParent(lobby.selectAccountMenuPrefab.transform, false);
            VRMeetingStart.Wire(account, "userNameText", userName.AddComponent<TMPro.TextMeshProUGUI>());
            // The third-party legal confirm card: agree and decline go to handlers on its own
            // controller.
            ThirdPartyLegalConfirmMenuController legalConfirm = lobby.thirdPartyLegalConfirmMenuPrefab.AddComponent<ThirdPartyLegalConfirmMenuController>();
            VRMeetingStart.WireClicks(AvatarServices.Buttons(lobby.thirdPartyLegalConfirmMenuPrefab, "agreeButton", "declineButton"),
                ("agreeButton", legalConfirm.OnAgreeButtonClicked), ("declineButton", legalConfirm.OnDeclineButtonClicked));
            // These three prefabs only get a controller added; none of their fields or buttons are
            // wired here.
            lobby.loginMenuPrefab.AddComponent<LoginMenuController>();
            lobby.lobbySettingMenuPrefab.AddComponent<LobbySettingMenuController>();
            lobby.ftueMessageMenuPrefab.AddComponent<FtueMessageMenuController>();
            // The lobby settings are loaded again by the same path, for the new-lobby meeting
            // prefab and for the version check board that VersionCheckBoardPrefab fills.
            Resources.Load<LobbyPrefabSettings>(settingsFolder + PrefabSourceType.LobbyPrefab + "Settings").NewLobbyMenuPrefabsCategory.meetingPrefab.AddComponent<NewLobby.MeetingsController>();
            VersionCheckBoardPrefab.Fill(Resources.Load<LobbyPrefabSettings>(settingsFolder + PrefabSourceType.LobbyPrefab + "Settings").NewLobbyMenuPrefabsCategory.versionCheckBoard);

            // The prepare menu's controller is kept for its two buttons; the RTM ghost handler
            // prefab only receives its handler component.
            LobbyPrefabSettings.OfficePrefabs office = Resources.Load<LobbyPrefabSettings>(settingsFolder + PrefabSourceType.LobbyPrefab + "Settings").OfficePrefabsCategory;
            NewLobby.OfficePrepareMenuController prepare = office.officePreparePrefab.AddComponent<NewLobby.OfficePrepareMenuController>();
            // Its request button knocks on the office, its cancel button goes back to the lobby.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(office.officePreparePrefab, "requestButton", "cancelButton"), ("requestButton", prepare.OnRequestButtonClicked), ("cancelButton", prepare.OnCancelButtonClicked));
            office.officeRtmGhostHandlerPrefab.AddComponent<UserRole.UserRoleRtmGhostHandler>();
        }


        /// <summary>
        /// The lobby's landing menu (VRMeetingPrefabManager's own prefab): its view and controller, and under it the
        /// meeting list with a title and a holder for each of the seven days it shows.
        /// </summary>
        public static void FillLanding(VRMeetingPrefabManager prefabManager)
        {
            // The first-time user's language menu: a button per language hands its code to the menu.
            GameObject languageMenu = prefabManager.MenuPrefabsCategory.languageSelectionMenu;
            // Ten locale codes, each also the name of its button under the language menu. The menu
            // must already carry its NewLobbyLanguageSelectionMenuController, since the handler is
            // taken from GetComponent on every pass.
            foreach (string language in new[] { "en-US", "zh-TW", "zh-CN", "fr-FR", "de-DE", "ja-JP", "ko-KR", "ru-RU", "cs-CZ", "da-DK" })
            {
                // The code goes both in the name slot and as the value passed to the handler, so
                // the button named fr-FR calls OnLanguageButtonClicked with "fr-FR".
                VRMeetingStart.WireClick<string>(AvatarServices.Buttons(languageMenu, language).gameObject, language, languageMenu.GetComponent<NewLobby.NewLobbyLanguageSelectionMenuController>().OnLanguageButtonClicked, language);
            }
            GameObject landing = prefabManager.NewLobbyMenuPrefabsCategory.landingPrefab;
            // The view is kept because WireHidden and the button loop below bind to it; the
            // controller is added afterwards on the same object.
            NewLobby.NewLobbyLandingView landingView = landing.AddComponent<NewLobby.NewLobbyLandingView>();
            // The upsell panel and the room loading panel: hidden until the upsell button or a join shows them.
            VRMeetingStart.WireHidden(landingView, "upsellPanel", landing);
            VRMeetingStart.WireHidden(landingView, "roomLoadingPanel", landing);
            landing.AddComponent<NewLobby.NewLobbyLandingController>();
            // The landing's buttons the landing state acts on, each named for its button type.
            foreach (var type in new[] { NewLobbyLandingBtnType.SignOutBtn, NewLobbyLandingBtnType.SettingBtn, NewLobbyLandingBtnType.AvatarCreatorBtn,
                NewLobbyLandingBtnType.RecalibrateBtn, NewLobbyLandingBtnType.EditHeightBtn, NewLobbyLandingBtnType.AudioSettingBtn })
            {
                // An enum member's ToString is its name, so SettingBtn looks up the child
                // SettingBtn, names the hook SettingBtn and passes
                // NewLobbyLandingBtnType.SettingBtn to OnLandingBtnClicked.
                VRMeetingStart.WireClick(AvatarServices.Buttons(landing, type.ToString()).gameObject, type.ToString(), landingView.OnLandingBtnClicked, type);
            }
            // The landing's other information part: the warning icon, shown while the service is newer than the app, opens the update board.
            GameObject otherInfo = new GameObject("OtherInfo");
            otherInfo.transform.SetParent(landing.transform, false);
            NewLobby.NewLobbyOtherInfoController info = otherInfo.AddComponent<NewLobby.NewLobbyOtherInfoController>();
            VRMeetingStart.Button(otherInfo.transform.Find("versionWarningIcon").gameObject);
            VRMeetingStart.WireClicks(otherInfo.transform, ("versionWarningIcon", info.OnVersionWarningIconClicked));

            // The meeting list is a new child of the landing that holds seven Day objects, each
            // with a DayTitle text.
            GameObject list = new GameObject("MeetingList");
            list.transform.SetParent(landing.transform, false);
            NewLobby.NewLobbyMeetingListController listController = list.AddComponent<NewLobby.NewLobbyMeetingListController>();
            // Both arrays are indexed by day. For i = 2 the loop makes Day2 under MeetingList,
            // gives it a DayTitle child and stores that title's text in titles[2]. This keeps the
            // controller's titles and days paired by index.
            var titles = new NewLobby.NewLobbyMeetingListController.DayTitles[7];
            var days = new GameObject[7];
            for (int i = 0; i < days.Length; i++)
            {
                days[i] = new GameObject("Day" + i);
                days[i].transform.SetParent(list.transform, false);
                GameObject title = new GameObject("DayTitle");
                title.transform.SetParent(days[i].transform, false);
                titles[i] = new NewLobby.NewLobbyMeetingListController.DayTitles { daytitle = title.AddComponent<TMPro.TextMeshProUGUI>() };
            }
            // Wired only after the loop, so the controller receives fully filled arrays.
            VRMeetingStart.Wire(listController, "daysTitles", titles);
            VRMeetingStart.Wire(listController, "daysObjects", days);
        }

        /// <summary>
        /// Unity's == on a component also treats a destroyed one as null. Adding only when absent
        /// keeps a prefab from ending up with two controllers.
        /// </summary>
        private static void FillConfirmMenu(GameObject prefab)
        {
            if (prefab.GetComponent<CommonConfirmMessageMenuController>() == null)
            {
                prefab.AddComponent<CommonConfirmMessageMenuController>();
            }
        }

        /// <summary>
        /// Makes a WebView child under the prefab holding SelteRen.WebView and its actions
        /// controller. It then adds the holder T to the prefab root, wires the holder's webView
        /// field to the new web view and returns the holder. T must be a component type for
        /// AddComponent. Each call adds another WebView child, so two calls on one prefab leave
        /// two.
        /// </summary>
        internal static T FillWebView<T>(GameObject prefab) where T : IWebViewController
        {
            GameObject page = new GameObject("WebView");
            page.transform.SetParent(prefab.transform, false);
            SelteRen.WebView webView = page.AddComponent<SelteRen.WebView>();
            page.AddComponent<SelteRen.WebViewActionsController>();
            T holder = prefab.AddComponent<T>();
            VRMeetingStart.Wire(holder, "webView", webView);
            return holder;
        }
    }
}
