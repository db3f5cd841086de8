/*
 * Runs the account side of the lobby: the login and select-account menus, sign-in through
 * SocialManager, token refresh, the paid-type query, device registration and the notice dialogs.
 * It reports progress through the public Action callbacks. Menus are built lazily from
 * VRMeetingPrefabManager prefabs the first time any path needs them, and kept for reuse. Sign-in
 * goes from a menu or the external account to a SocialManager sign-in, then a public id query,
 * then AfterSignIn, which stores the profile and arms a half-hourly refresh. Boolean flags and two
 * long-lived coroutines carry retry, refresh and registration state between the asynchronous
 * callbacks.
 */
using CommonComponent;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
//using static VRMeeting.SyncProxy;
using VRMeeting.Menu;
using VRMeeting.Dialog;
using VRMeeting.Events.UerLoginEvent;
using VRMeeting.Events.UI;
//using VRMeeting.RoomList;
using VRMeeting.Multiplayer;

namespace VRMeeting
{
    /// <summary>
    /// One active instance is expected in the scene. The instance property finds it lazily and logs
    /// an error when there is none.
    /// </summary>
    public class VRMeetingUserLoginManager : MonoBehaviour
    {
        private enum ReturnVal { Success = 0, Failed_TokenExpired = 1 }

        /// <summary>
        /// This transform is the parent of both the login menu and the select-account menu.
        /// </summary>
        [SerializeField] private Transform LoginMenuTrans = null;
        [SerializeField] private Transform LogoutMenuTrans = null;
        [SerializeField] private Transform UpSellMenuTrans = null;
        /// <summary>
        /// This transform is the parent of the shared confirm dialog, the kick-device dialog and
        /// the register-warning dialog.
        /// </summary>
        public Transform CommonCofirmMenuTrans = null;
        /// <summary>
        /// When set, every token refresh takes the failure path even if SocialManager reports
        /// success.
        /// </summary>
        [SerializeField] private bool debugToken = false;
        /// <summary>
        /// When set, the stored login is treated as expired, so the login or select-account menu
        /// always opens.
        /// </summary>
        [SerializeField] private bool debugAccount = false;

        private GameObject loginMenu;
        private ViveportUserLoginMenuController viveportLoginMenuController;
        private GameObject logoutMenu;
        private CommonConfirmMessageMenuController confirmOrCancelMessageMenuController;
        private GameObject upSellMenu;
        private CommonConfirmMessageMenuController upSellMenuController;
        private GameObject kickMultipleMenu;
        private CommonConfirmMessageMenuController kickMultipleMenuController;
        private GameObject registerWarningMenu;
        private CommonConfirmMessageMenuController registerWarningMenuController;
        private GameObject commonConfirmMenu;
        private CommonConfirmMessageMenuController confirmMessageMenuController;
        private GameObject selectAccountMenu;
        private SelectAccountMenuController selectAccountMenuController;
        private GameObject waitMenu;

        /// <summary>
        /// Generic sign-in failures retry while loginRetryCount is below this. With 3, counts 0, 1
        /// and 2 each schedule a retry, and at 3 the network error is shown, so a failing login is
        /// tried four times. OnPause can raise the count to this value to end a retry run.
        /// </summary>
        private int loginMaxRetryCount = 3;
        private int loginRetryCount = 0;
        /// <summary>
        /// With 2 and the greater-than test in OnGetUserPaidType, an Unkown result is requested
        /// again at counts 0, 1 and 2. That makes four requests before Unkown is stored.
        /// </summary>
        private readonly int MAX_RETRY_PAID_COUNT = 2;
        private int getPaidTypeRetryCount = 0;
        /// <summary>
        /// These are upper bounds on requests for registering a device and for listing devices. The
        /// recursive retries stop once the pre-incremented count reaches them, so each request is
        /// sent at most twice.
        /// </summary>
        private readonly int MAX_REGISTER_DEVICE_COUNT = 2;
        private readonly int MAX_GET_REGISTER_DEVICE_COUNT = 2;
        /// <summary>
        /// These completion flags are set by SocialManager callbacks or by closing the kick dialog.
        /// DoDeviceRegisterCoroutine resets them at its start and polls them every frame.
        /// </summary>
        bool isGetDeviceRegisterComplete = false;
        bool isRegisterDeviceComplete = false;
        bool isRegisterDeviceSuccess = false;
        bool isKickDeviceMenuClosed = false;
        /// <summary>
        /// Holds the last device list fetched from SocialManager. A failed fetch or a null result
        /// leaves it as it was, and DeleteRegisterDevice empties it.
        /// </summary>
        List<RegisterDeviceData> regDevicesList;
        /// <summary>
        /// Holds this device's record, built in Start. Its SN is the key compared against
        /// regDevicesList and passed to the delete request.
        /// </summary>
        private RegisterDeviceData userDeviceData;

        /// <summary>
        /// Cached waits reused by the two polling loops: 2 s between login retries and 1800 s, half
        /// an hour, between token refreshes.
        /// </summary>
        private WaitForSeconds waitTwoSeconds = new WaitForSeconds(2.0f);
        private WaitForSeconds waitHalfHour = new WaitForSeconds(1800f);
        /// <summary>
        /// Becomes true once a login check starts. OnPause does nothing while it is false, and
        /// choosing another account clears it again.
        /// </summary>
        private bool IsCheckLogin = false;
        private static VRMeetingUserLoginManager loginManager = null;

        public static VRMeetingUserLoginManager instance
        {
            get
            {
                if (!loginManager)
                {
                    loginManager = FindObjectOfType(typeof(VRMeetingUserLoginManager)) as VRMeetingUserLoginManager;

                    if (!loginManager)
                    {
                        Debug.LogError("There need to be one active UserLoginManager script on a GameObject in your scene.");
                    }
                }

                return loginManager;
            }
        }

        // Use this for initialization
        void Start()
        {
            // Pause and quit handlers are registered under the UserLoginManager priority;
            // OnDestroy unregisters them.
            IsCheckLogin = false;
            if (VRMeetingAppLifeCycleManager.instance != null)
            {
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.UserLoginManager, OnPause);
                VRMeetingAppLifeCycleManager.instance.RegisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.UserLoginManager, OnQuit);
            }

            // The refresh-failed listener is removed in DestroyConfirmMenu and the external-login
            // listener in OnDestroy.
            EventBus.StartListeningEvent<RefreshTokenFailedDialogConfirmedEvent>(OnRefreshTokenFailedDialogConfirmed);
            EventBus.StartListeningEvent<UserExternalViveportLoginEvent>(OnUserExternalViveportLoginEvent);

            // The device record must exist before any registration, delete or quit path runs,
            // because those read userDeviceData.SN.
            userDeviceData = new RegisterDeviceData();
            userDeviceData.SN = BusinessProfileUtils.devId;
            userDeviceData.Name = BusinessProfileUtils.devName;
            userDeviceData.Type = BusinessProfileUtils.devType;
        }

        /// <summary>
        /// The menu and its controller are guarded separately, so each is created and wired only
        /// once. The controller is closed right after creation, keeping the menu hidden until
        /// OpenLoginMenu. Most paths that use viveportLoginMenuController call this first, so the
        /// controller exists when they use it.
        /// </summary>
        private void InstantiateLoginMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::Instantiate Login Menu]");

            if (loginMenu == null)
            {
                loginMenu = Instantiate(VRMeetingPrefabManager.instance.LobbyPrefab.MenuPrefabsCategory.viveportLoginMenuPrefab, LoginMenuTrans);
            }

            if (viveportLoginMenuController == null)
            {
                viveportLoginMenuController = loginMenu.GetComponent<ViveportUserLoginMenuController>();
                viveportLoginMenuController.ConfirmedCallback += OnConfirmedButtonClicked;
                viveportLoginMenuController.Close();
            }
        }

        /// <summary>
        /// Builds the select-account menu once, the same way as the login menu. Its two buttons
        /// lead to OnViveportLoginButtonClicked and OnChangeLoginAccountClicked.
        /// </summary>
        private void InstantiateSelectAccountMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::Instantiate Select Account Menu]");

            if (selectAccountMenu == null)
            {
                selectAccountMenu = Instantiate(VRMeetingPrefabManager.instance.LobbyPrefab.MenuPrefabsCategory.selectAccountMenuPrefab, LoginMenuTrans);
            }

            if (selectAccountMenuController == null)
            {
                selectAccountMenuController = selectAccountMenu.GetComponent<SelectAccountMenuController>();
                selectAccountMenuController.ViveportLoginCallback += OnViveportLoginButtonClicked;
                selectAccountMenuController.AnotherAccountLoginCallback += OnChangeLoginAccountClicked;
                selectAccountMenuController.Close();
            }
        }

        /// <summary>
        /// Builds the sign-out confirm/cancel dialog with a checkbox once. Confirming runs
        /// LogoutUser and cancelling closes the dialog. The text arguments are localization keys,
        /// not display text.
        /// </summary>
        private void InstantiateLogoutMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::Instantiate Logout Menu]");

            if (logoutMenu == null)
            {
                logoutMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuWithCheckBoxPrefab, LogoutMenuTrans);
            }

            if (confirmOrCancelMessageMenuController == null)
            {
                confirmOrCancelMessageMenuController = logoutMenu.GetComponent<CommonConfirmMessageMenuController>();
                confirmOrCancelMessageMenuController.SetDialogId("QuitAppAndSignOutDialog");
                confirmOrCancelMessageMenuController.SetDialogType(VRMeetingDialogManager.DialogType.ConfirmCancelWithCheckBox);
                confirmOrCancelMessageMenuController.SetApplyCheckboxValueImmediately(true);
                confirmOrCancelMessageMenuController.SetTitle("STRING_MessageMenu_Title_SignOut");
                confirmOrCancelMessageMenuController.SetMessage("STRING_MessageMenu_Message_SignOut", "");
                confirmOrCancelMessageMenuController.SetConfirmButtonText("STRING_BtnHint_SignOut");
                confirmOrCancelMessageMenuController.SetConfirmedCallback(LogoutUser);
                confirmOrCancelMessageMenuController.SetWaitSaveCompleted(true);
                confirmOrCancelMessageMenuController.SetCanceledCallback(CloseLogoutMenu);
                confirmOrCancelMessageMenuController.SetApplyCheckboxValueImmediately(false);
                confirmOrCancelMessageMenuController.Close();
            }
        }

        /// <summary>
        /// The dialog is built once, in one of two forms chosen by platform at that moment. Later
        /// opens reuse whichever form was made.
        /// </summary>
        private void InstantiateUpsellMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::Instantiate Upsell Menu]");

            if (upSellMenu == null)
            {
                // Only confirm to dismiss dialog on VR mobile platforms
                if (VRSystem.instance.CurrentPlatform == VRSystem.VRPlatform.WaveVR || 
                    VRSystem.instance.CurrentPlatform == VRSystem.VRPlatform.OculusVRMobile)
                {
                    upSellMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab, UpSellMenuTrans);
                    upSellMenu.transform.localPosition = Vector3.zero;
                    upSellMenuController = upSellMenu.GetComponent<CommonConfirmMessageMenuController>();
                    upSellMenuController.SetDialogType(VRMeetingDialogManager.DialogType.Confirm);
                    upSellMenuController.SetTitle("STRING_Business_Menu_Title_UpgradeAIO");
                    upSellMenuController.SetMessage("STRING_Business_Menu_Content_UpgradeAIO", "");
                    upSellMenuController.SetConfirmedCallback(CloseUpSellMenu);
                    upSellMenuController.Close();
                }
                else
                {
                    // On the other platforms, confirming opens BusinessProfileUtils.PricingPageUrl
                    // and then closes the dialog; cancelling only closes it.
                    upSellMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuPrefab, UpSellMenuTrans);
                    upSellMenu.transform.localPosition = Vector3.zero;
                    upSellMenuController = upSellMenu.GetComponent<CommonConfirmMessageMenuController>();
                    upSellMenuController.SetDialogType(VRMeetingDialogManager.DialogType.ConfirmCancel);
                    upSellMenuController.SetTitle("STRING_Business_Menu_Title_Upgrade");
                    upSellMenuController.SetMessage("STRING_Business_Menu_Content_Upgrade", "");
                    upSellMenuController.SetConfirmButtonText("STRING_FTUE_LoginMenu_Button_Upgrade");
                    upSellMenuController.SetCancelButtonText("STRING_MessageMenu_Btn_NotRightNow");
                    upSellMenuController.SetConfirmedCallback(new Action(() =>
                    {
                        Application.OpenURL(BusinessProfileUtils.PricingPageUrl);
                        CloseUpSellMenu();
                    }));
                    upSellMenuController.SetCanceledCallback(CloseUpSellMenu);
                    upSellMenuController.Close();
                }
            }
        }

        /// <summary>
        /// Builds the confirm-only dialog shown when another device is registered. Its confirm
        /// closes it, which raises isKickDeviceMenuClosed and lets DoDeviceRegisterCoroutine go on
        /// to register this device.
        /// </summary>
        private void InstantiateKickMultipleMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::Instantiate Kick Multiple Menu]");
            if (kickMultipleMenu == null)
            {
                kickMultipleMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab, CommonCofirmMenuTrans);
                kickMultipleMenuController = kickMultipleMenu.GetComponent<CommonConfirmMessageMenuController>();
                kickMultipleMenuController.SetTitle("STRING_Business_Menu_Title_KickOtherDevice");
                kickMultipleMenuController.SetMessage("STRING_Business_Menu_Content_KickOtherDevice", "");
                kickMultipleMenuController.AlwaysFollowUser(false, Vector3.zero);
                kickMultipleMenuController.SetConfirmedCallback(() =>
                {
                    CloseKickMultipleDeviceMenu();
                });
                kickMultipleMenu.transform.localPosition = Vector3.zero;
                kickMultipleMenuController.Close();
            }
        }

        /// <summary>
        /// Builds a confirm-only dialog whose confirm closes it and then quits the application.
        /// </summary>
        private void InstantiateRegisterWarningMenu()
        {

            Debug.LogFormat("[VRMeetingUserLoginManager::Instantiate Register Warning Menu]");
            if (registerWarningMenu == null)
            {
                registerWarningMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab, CommonCofirmMenuTrans);
                registerWarningMenu.transform.localPosition = Vector3.zero;
                registerWarningMenuController = registerWarningMenu.GetComponent<CommonConfirmMessageMenuController>();
                registerWarningMenuController.SetTitle("STRING_Business_Menu_Title_RegisterDeviceFail");
                registerWarningMenuController.SetMessage("STRING_Business_Menu_Content_RegisterDeviceFail", "");
                registerWarningMenuController.SetConfirmedCallback(() =>
                {
                    CloseRegisterWarningMenu();
                    Application.Quit();
                });
                registerWarningMenuController.Close();
            }
        }

        /// <summary>
        /// One shared dialog serves every notice. OpenConfirmMenu overwrites its title, message and
        /// callback each time, so only the latest notice's callback stays attached.
        /// </summary>
        private void InstantiateConfirmMessageMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::Instantiate Common Confirm Menu]");

            if (commonConfirmMenu == null)
            {
                commonConfirmMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab, CommonCofirmMenuTrans);
            }

            if (confirmMessageMenuController == null)
            {
                confirmMessageMenuController = commonConfirmMenu.GetComponent<CommonConfirmMessageMenuController>();
                confirmMessageMenuController.Close();
            }
        }

        private void OpenConfirmMenu(string localizationTitle, string localizationMsg, System.Action confirmedCB)
        {
            InstantiateConfirmMessageMenu();
            // GetComponent gives null when the prefab lacks the controller, and then no notice
            // opens.
            if (null == confirmMessageMenuController)
            {
                Debug.LogErrorFormat("[VRMeetingUserLoginManager:OpenConfirmMenu] confirmMessageMenuController is null");
                return;
            }
            confirmMessageMenuController.SetTitle(localizationTitle);
            confirmMessageMenuController.SetMessage(localizationMsg, "");
            confirmMessageMenuController.SetConfirmedCallback(confirmedCB);
            confirmMessageMenuController.Open();
        }

        private void OnDestroy()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OnDestory]");

            // This is raised first, so the polling loops and a pending RetryGetUserPaidType stop
            // at their next check.
            IsDestroy = true;

            EventBus.StopListeningEvent<UserExternalViveportLoginEvent>(OnUserExternalViveportLoginEvent);
            // DestroyConfirmMenu also removes the RefreshTokenFailedDialogConfirmedEvent listener
            // added in Start.
            DestroyConfirmMenu();
            DestroyLogoutMenu();

            // Stopping the coroutines here ends them at once rather than at their next IsDestroy
            // check.
            if (null != refreshTokenPeriodCoroutine)
            {
                StopCoroutine(refreshTokenPeriodCoroutine);
                refreshTokenPeriodCoroutine = null;
            }

            if (null != retryLoginPeriodCoroutine)
            {
                StopCoroutine(retryLoginPeriodCoroutine);
                retryLoginPeriodCoroutine = null;
            }

            if (viveportLoginMenuController != null)
            {
                viveportLoginMenuController.ConfirmedCallback -= OnConfirmedButtonClicked;
                viveportLoginMenuController.Close();
                Destroy(viveportLoginMenuController);
                viveportLoginMenuController = null;
            }
            
            if (selectAccountMenuController != null)
            {
                selectAccountMenuController.ViveportLoginCallback -= OnViveportLoginButtonClicked;
                selectAccountMenuController.Close();
                Destroy(selectAccountMenu);
                selectAccountMenuController = null;
            }

            if (VRMeetingAppLifeCycleManager.instance != null)
            {
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationPauseCallback(VRMeetingAppLifeCyclePriority.UserLoginManager, OnPause);
                VRMeetingAppLifeCycleManager.instance.UnregisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.UserLoginManager, OnQuit);
            }
        }

        /// <summary>
        /// The menu counts as closed when it was never built.
        /// </summary>
        private bool IsSelectAccountActive()
        {
            if (selectAccountMenu == null) return false;
            return selectAccountMenu.activeInHierarchy;
        }

        private bool IsLoginMenuActive()
        {
            if (loginMenu == null) return false;
            return loginMenu.activeInHierarchy;
        }

        private void OnPause(bool isPause)
        {
            // Return if user doesn't login. Will Get token when login
            // For VR Headset
            if (!IsCheckLogin)
            {
                Debug.LogFormat("[VRMeetingUserLoginManager::OnPause] Doesn't login, skip refresh token");
                return;
            }

            if (!isPause)
            {
                // On resume, a visible select-account menu, a visible login menu or a missing
                // access token means no one is signed in. With a token present and no menu
                // showing, the token is refreshed at once, because pausing stopped the refresh
                // loop.
                Debug.LogFormat("[VRMeetingUserLoginManager::OnPause] Resume");
                //For Direct Boot
                if (IsSelectAccountActive() || IsLoginMenuActive() || SocialManager.instance.GetAccessToken() == null)
                {
                    Debug.LogFormat("[VRMeetingUserLoginManager::OnPause] Doesn't detect access token, stop retry login if need.");
                    // Raising the count to the maximum makes the next sign-in failure show its
                    // error instead of scheduling another retry.
                    if (loginRetryCount > 0)
                    {
                        loginRetryCount = loginMaxRetryCount;
                        return;
                    }
                }
                else
                {
                    Debug.LogFormat("[VRMeetingUserLoginManager::OnPause] Access token not null, will RefreshToken");
                    RefreshToken();
                }
            }
            else
            {
                Debug.LogFormat("[VRMeetingUserLoginManager::OnPause] Pause");
                // Pausing stops both loops and nulls their fields, so the next AddScheduleTask
                // call starts a fresh loop. The schedule flags are left as they are.
                if (null != refreshTokenPeriodCoroutine)
                {
                    StopCoroutine(refreshTokenPeriodCoroutine);
                    refreshTokenPeriodCoroutine = null;
                }

                if (null != retryLoginPeriodCoroutine)
                {
                    StopCoroutine(retryLoginPeriodCoroutine);
                    retryLoginPeriodCoroutine = null;
                }
            }
        }

        private void OnQuit()
        {
            Debug.Log("[VRMeetingUserLoginManager::OnQuit]");
            // This device's registration is removed on quit, as on logout. The request is sent
            // without waiting for its result.
            DeleteRegisterDevice();
        }

        #region Login Menu Events
        private void OnConfirmedButtonClicked(string id, string password, bool isKeepId)
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OnConfirmedButtonClicked]");
            InstantiateLoginMenu();

            if (viveportLoginMenuController == null)
            {
                Debug.LogError("[VRMeetingUserLoginManager::OnConfirmedButtonClicked] viveportLoginMenuController as null");
                return;
            }

            // A button press starts a new retry run at zero. The credentials are read from the
            // menu's model inside InternalLoginUser, not from these arguments.
            loginRetryCount = 0;

            InternalLoginUser();
        }

        /// <summary>
        /// Reached both from the select-account button and from the external login event.
        /// </summary>
        private void OnViveportLoginButtonClicked()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OnViveportLoginButtonClicked]");
            InstantiateSelectAccountMenu();

            if (selectAccountMenuController == null)
            {
                Debug.LogError("[VRMeetingUserLoginManager::OnViveportLoginButtonClicked] selectAccountMenuController as null");
                return;
            }

            loginRetryCount = 0;
            ExternalViveportLoginUser();
        }

        // The viewer's select-account canvas (SelectAccountStateController) raises its Viveport account button.
        private void OnUserExternalViveportLoginEvent(UserExternalViveportLoginEvent theEvent)
        {
            OnViveportLoginButtonClicked();
        }

        private void OnChangeLoginAccountClicked()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OnChangeLoginAccountClicked]");
            CloseSelectAccountMenu();
            // Cleared so that OnPause ignores pause and resume until the next login check sets it
            // again.
            IsCheckLogin = false;
            ChangeLoginAccountCallback?.Invoke();
        }

        private void OpenLoginMenu(string viveportId = null)
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OpenLoginMenu]");
            // Listeners hear of the login menu, with the id if one was given, before it opens.
            EventBus.TriggerEvent(new LoginSocialMsgMenuOpenEvent(viveportId));
            InstantiateLoginMenu();

            if (viveportLoginMenuController != null)
            {
                viveportLoginMenuController.Open();
                // SendStopTransitionIntent runs only when a controller exists to open the menu.
                AndroidIntentUtils.SendStopTransitionIntent();
            }

            // A non-empty id is prefilled and keep-id is switched on; otherwise keep-id is
            // switched off.
            if (!string.IsNullOrEmpty(viveportId))
            {
                viveportLoginMenuController.SetViveportId(viveportId);
                viveportLoginMenuController.SetKeepViveportID(true);
            }
            else
            {
                viveportLoginMenuController.SetKeepViveportID(false);
            }
        }

        private void OpenSelectAccountMenu(string viveportId = null)
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OpenSelectAccountMenu]");
            InstantiateSelectAccountMenu();

            if (selectAccountMenuController != null)
            {
                // SetUserName receives null when no name was passed.
                selectAccountMenuController.SetUserName(viveportId);
                selectAccountMenuController.Open();
            }
        }

        private void CloseLoginMenu()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::CloseLoginMenu]");
            // Building first means that closing a menu that was never opened creates it hidden
            // instead of failing on a null controller.
            InstantiateLoginMenu();

            if (viveportLoginMenuController != null)
            {
                viveportLoginMenuController.Close();
            }
        }

        public void OpenWaitMenuLogo()
        {
            StartCoroutine(OpenWaitMenuCoroutine());
        }

        public void CloseWaitMenuLogo()
        {
            // Does nothing when the wait menu was never built.
            if (waitMenu == null) return;

            waitMenu.SetActive(false);
        }

        IEnumerator OpenWaitMenuCoroutine()
        {
            if (waitMenu == null)
            {
                // The wait menu is built once, at a fixed world position, turned 180 degrees about
                // the up axis.
                waitMenu = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.TBDPrefabsCategory.waitMenuPrefab, new Vector3(0, 0, -2.827f), Quaternion.Euler(180.0f * Vector3.up)) as GameObject;
            }

            // Activation comes one frame after OpenWaitMenuLogo, so CloseWaitMenuLogo only hides
            // the menu once that frame has passed.
            yield return null;
            waitMenu.SetActive(true);
        }

        public void CloseSelectAccountMenu()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::CloseSelectAccountMenu]");
            InstantiateSelectAccountMenu();

            if (selectAccountMenuController != null)
            {
                selectAccountMenuController.Close();
            }
        }

        /// <summary>
        /// Each callback is invoked with a null check, so a flow whose callback is unset ends
        /// without notice. ConfirmedLoginCallback follows sign-in, ConfirmedLogoutCallback follows
        /// sign-out and ChangeLoginAccountCallback follows choosing another account.
        /// GetUserPaidTypeCallback follows storing the paid type, and RegisterDeviceCallback
        /// follows device registration whether it succeeded or not.
        /// </summary>
        public Action ConfirmedLoginCallback { set; get; } = null;
        public Action ConfirmedLogoutCallback { set; get; } = null;
        public Action ChangeLoginAccountCallback { set; get; } = null;
        public Action GetUserPaidTypeCallback { set; get; } = null;
        public Action RegisterDeviceCallback { set; get; } = null;
        public Action UpSellCloseButtonCallback { set; get; } = null;
        /// <summary>
        /// Only opens the login menu. Sign-in starts when its confirm button fires
        /// OnConfirmedButtonClicked.
        /// </summary>
        public void LoginUser(string viveportId = null)
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::LoginUser]");
            OpenLoginMenu(viveportId);
        }

        /// <summary>
        /// Only opens the select-account menu. Sign-in starts from its account button.
        /// </summary>
        public void LoginViveportUser(string viveportId = null)
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::LoginViveportUser]");
            OpenSelectAccountMenu(viveportId);
        }

        public void RefreshToken()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::RefreshToken]");
            // The flag is cleared before the request, so a pending half-hour wait does not refresh
            // a second time. OnRefreshToken arms it again on success, which repeats the refresh
            // every 1800 s.
            ScheduleRefreshToken = false;
            SocialManager.instance.RefreshAccessTokenAsync(OnRefreshToken);
        }

        public void LoginUserIfExpired()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::LoginUserIfExpired]");

            AccountProfile socialMsgAccountProfile = null;
            // The log call below reads KeepInfo from the out profile, so this path expects
            // IsLastLoginExpired to return a profile.
            bool isAuthExpired = SocialManager.instance.IsLastLoginExpired(out socialMsgAccountProfile);
            Debug.LogFormat("[VRMeetingWaitLoginState::LoginUserIfExpired] LoginExpired:{0} debugAccount:{1} AccoutKeepInfo:{2}",
                isAuthExpired, debugAccount, socialMsgAccountProfile.KeepInfo);
            // Set before either branch, so OnPause acts from here on.
            IsCheckLogin = true;
            // An expired login, or any login while debugAccount is set, opens the login menu,
            // prefilled with the stored mail when KeepInfo is on. A valid login skips the menu and
            // goes through AfterSignIn with an immediate token refresh.
            if (isAuthExpired || debugAccount)
            {
                // Double-confirm the keepInfo setting to prevent account were keep already
                if (socialMsgAccountProfile.KeepInfo)
                {
                    LoginUser(socialMsgAccountProfile.Mail);
                }
                else
                {
                    LoginUser();
                }
            }
            else
            {
                AfterSignIn(socialMsgAccountProfile, true);
            }
        }

        public void LoginViveportUserIfNotChanged()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::LoginViveportUserIfNotChanged]");

            List<AccountProfile> viveportAccountProfileList = new List<AccountProfile>();
            AccountProfile viveportAccountProfile = null;
            bool viveportAccountIsNotChanged = false;
            // Only the expiry result and the single profile decide the path below.
            bool isAuthExpired = SocialManager.instance.IsLastLoginExpired(out viveportAccountProfileList, out viveportAccountProfile, out viveportAccountIsNotChanged);
            Debug.LogFormat("[VRMeetingWaitLoginState::LoginViveportUserIfNotChanged] LoginExpired:{0} debugAccount:{1}",
                    isAuthExpired, debugAccount);
            IsCheckLogin = true;
            // Determine Login type via Access token expire, if Token expired, do launch flow as logout status.
            if (isAuthExpired || debugAccount)
            {
                // When the login has expired or debugAccount is set, the select-account menu shows
                // the stored public name if a profile came back. Otherwise sign-in goes straight
                // to the external account.
                if (viveportAccountProfile != null)
                {
                    LoginViveportUser(viveportAccountProfile.PublicName);
                }
                else
                {
                    LoginViveportUser();
                }
            }
            else
            {
                // verify to see if new account used in system login
                ExternalViveportLoginUser();
            }
        }

        public void OpenLogoutMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OpenLogoutMenu]");
            InstantiateLogoutMenu();

            if (confirmOrCancelMessageMenuController != null)
            {
                // The backdrop is shown before the dialog opens and hidden again in
                // CloseLogoutMenu.
                BackdropUiManager.instance.ShowBackdropUi(3079);
                confirmOrCancelMessageMenuController.Open();
            }
        }

        private void CloseLogoutMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::CloseLogoutMenu]");
            InstantiateLogoutMenu();

            if (confirmOrCancelMessageMenuController != null)
            {
                BackdropUiManager.instance.HideBackdropUi();
                confirmOrCancelMessageMenuController.Close();
            }
        }

        public void LogoutUser()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::LogoutUser]");
            // Stops a pending periodic refresh from firing after sign-out.
            ScheduleRefreshToken = false;
            DeleteRegisterDevice();
            SocialManager.instance.AccountSignOut();

            string sysLanguageTagForLocalization;
            // Switches SmartLocalization back to the system language tag as part of sign-out.
            LanguageUtils.GetSystemLanguage(out sysLanguageTagForLocalization);
            SmartLocalization.LanguageManager.Instance.ChangeLanguage(sysLanguageTagForLocalization);

            CloseLogoutMenu();
            ConfirmedLogoutCallback?.Invoke();
        }
        #endregion

        #region Upsell and other dialog
        public void OpenUpSellMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OpenUpSellMenu]");
            InstantiateUpsellMenu();

            if (upSellMenuController != null)
            {
                upSellMenuController.Open();
            }
        }

        private void CloseUpSellMenu()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::CloseUpSellMenu]");
            InstantiateUpsellMenu();

            // Closes only a built and visible dialog, so a second close does nothing.
            if (upSellMenuController && upSellMenuController.gameObject.activeInHierarchy)
            {
                upSellMenuController.Close();
            }
        }

        private void OpenKickMultipleDeviceMenu()
        {
            Debug.Log("[VRMeetingUserLoginManager::OpenKickMultipleDeviceMenu]");
            InstantiateKickMultipleMenu();

            // Lowered before opening. The registration coroutine waits on this flag, and only
            // CloseKickMultipleDeviceMenu raises it.
            isKickDeviceMenuClosed = false;

            if (kickMultipleMenuController != null)
            {
                kickMultipleMenuController.Open();
                Debug.Log("[VRMeetingUserLoginManager::OpenKickMultipleDeviceMenu] pos: " + kickMultipleMenuController.transform.localPosition.ToString());
            }
        }

        private void CloseKickMultipleDeviceMenu()
        {
            Debug.Log("[VRMeetingUserLoginManager::CloseKickMultipleDeviceMenu]");
            InstantiateKickMultipleMenu();
            // Raised even when the dialog was not visible, so any close releases the registration
            // wait.
            isKickDeviceMenuClosed = true;

            if (kickMultipleMenuController && kickMultipleMenuController.gameObject.activeInHierarchy)
            {
                kickMultipleMenuController.Close();
            }
        }

        public void OpenRegisterWarningMenu()
        {
            Debug.Log("[VRMeetingUserLoginManager::OpenRegisterWarningMenu]");
            InstantiateRegisterWarningMenu();

            if (registerWarningMenuController != null)
            {
                registerWarningMenuController.Open();
            }
        }

        private void CloseRegisterWarningMenu()
        {
            Debug.Log("[VRMeetingUserLoginManager::CloseRegisterWarningMenu]");
            InstantiateRegisterWarningMenu();

            if (registerWarningMenuController && registerWarningMenuController.gameObject.activeInHierarchy)
            {
                registerWarningMenuController.Close();
            }
        }

        #endregion

        #region Assigne UserInfo to VRMeetingDataManager
        /// <summary>
        /// These setters write into the local user's profile in VRMeetingDataManager. OnGetPublicId
        /// and OnViveportLoginGetPublicId later read those fields back to build a full profile.
        /// </summary>
        private void AssignToken(string token)
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::AssignToken]");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken = token;
        }

        private void AssignPublicId(string id)
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::AssignPublicId]");
            VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId = id;
        }

        private void AssignPublicName(string name)
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::AssignPublicName]");
            // The name goes through NameUtils.RemoveParentheses, so the stored name can differ
            // from the account's PublicName.
            VRMeetingDataManager.instance.UsersData.Me.Profile.Name = NameUtils.RemoveParentheses(name);
        }

        private void AssignLocation(string location)
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::AssignLocation]");
            VRMeetingDataManager.instance.UsersData.Me.Profile.Location = location;
        }

        /// <summary>
        /// Writes all four fields; AfterSignIn and AfterViveportSignIn use it once a full profile
        /// is known.
        /// </summary>
        private void AssignUserInfo(AccountProfile accountProfile)
        {
            AssignToken(accountProfile.AccessToken);
            AssignPublicId(accountProfile.PublicId);
            AssignPublicName(accountProfile.PublicName);
            AssignLocation(accountProfile.Location);
        }
        #endregion

        #region Login and callback
        private void OnSignin(AccountBaseResult accountBaseResult)
        {
            // Makes sure the controller exists before the error branches use it.
            InstantiateLoginMenu();
            Debug.LogFormat("[VRMeetingUserLoginManager::OnSignin] ResultCode:{0} Message:{1}", accountBaseResult.nResultCode, accountBaseResult.szMsg);
            if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess)
            {
                Debug.LogFormat("[VRMeetingUserLoginManager::OnSignin] Success");

                // The public id is not taken from this profile but fetched separately, and
                // OnGetPublicId then finishes the sign-in.
                AccountProfile accountProfile = accountBaseResult.GetResultObject() as AccountProfile;
                AssignToken(accountProfile.AccessToken);
                AssignPublicName(accountProfile.PublicName);
                AssignLocation(accountProfile.Location);
                SocialManager.instance.GetPublicIdAsync(OnGetPublicId);
            }
            else if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeAccountSuspended)
            {
                // A suspended account closes the menu and shows a notice whose confirm quits the
                // application.
                CloseLoginMenu();
                OpenAccountSuspendedNotice();
            }
            else if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.LoginCheckFailed_EmailError)
            {
                // wrong mail format
                if (IsLoginMenuActive())
                {
                    viveportLoginMenuController.SetErrorMessageText("STRING_ErrorHandling_UserLogin_LoginFailedEmail", accountBaseResult.nResultCode);
                }
            }
            else if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.LoginCheckFailed_PhoneNumberError)
            {
                // wrong phone number format
                if (IsLoginMenuActive())
                {
                    viveportLoginMenuController.SetErrorMessageText("STRING_ErrorHandling_UserLogin_InvalidPhoneNumber", accountBaseResult.nResultCode);
                    viveportLoginMenuController.SetDefaultColorToError();
                    viveportLoginMenuController.SetUserNameInputBorderNormal();
                }
            }
            else
            {
                Debug.LogFormat("[VRMeetingUserLoginManager::OnSignin] Failed, retryCount:{0}", loginRetryCount);
                // Other failures retry after 2 s while retries remain. Each scheduled retry raises
                // loginRetryCount, and once it reaches loginMaxRetryCount the network error is
                // shown on a visible menu.
                if (loginRetryCount < loginMaxRetryCount)
                {
                    AddScheduleTaskForRetryLogin();
                }
                else
                {
                    if (IsLoginMenuActive())
                    {
                        viveportLoginMenuController.SetErrorMessageText("STRING_ErrorHandling_Network_Exception", accountBaseResult.nResultCode);
                    }
                }
            }
        }

        private void OnViveportSignin(AccountBaseResult accountBaseResult)
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::OnSignin] ResultCode:{0} Message:{1}", accountBaseResult.nResultCode, accountBaseResult.szMsg);
            // Unlike sign-in from the menu, this path has no retry. Any failure shows the
            // refresh-token-failed notice, whose confirm quits the application.
            if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess)
            {
                Debug.LogFormat("[VRMeetingUserLoginManager::OnViveportSignin] Success");

                AccountProfile accountProfile = accountBaseResult.GetResultObject() as AccountProfile;
                AssignToken(accountProfile.AccessToken);
                AssignPublicName(accountProfile.PublicName);
                AssignLocation(accountProfile.Location);
                SocialManager.instance.GetPublicIdAsync(OnViveportLoginGetPublicId);
            }
            else
            {
                OpenRefreshTokenFailedNotice();
            }
        }

        /// <summary>
        /// Set in OnDestroy and read by every polling loop and by RetryGetUserPaidType.
        /// </summary>
        private bool IsDestroy = false;
        /// <summary>
        /// Raised by AddScheduleTaskForRetryLogin and cleared whenever a sign-in starts. A sign-in
        /// started during the 2 s wait therefore cancels the scheduled one.
        /// </summary>
        private bool ScheduleRetryLogin = false;
        private Coroutine retryLoginPeriodCoroutine = null;
        /// <summary>
        /// Runs for the life of the component, idling one frame at a time. When a retry is
        /// scheduled it waits 2 s, checks the flag again and signs in, which clears the flag until
        /// the next failure.
        /// </summary>
        private IEnumerator doRetryLoginPeriod()
        {
            while (!IsDestroy)
            {
                yield return null;

                if (ScheduleRetryLogin)
                {
                    yield return waitTwoSeconds;

                    // To prevent that a login event occur when waiting.
                    if (ScheduleRetryLogin)
                    {
                        InternalLoginUser();
                    }
                }
            }
        }

        /// <summary>
        /// Counts the retry, then starts the loop only if none is running. OnPause and OnDestroy
        /// null the field when they stop the loop.
        /// </summary>
        private void AddScheduleTaskForRetryLogin()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::AddScheduleTaskForRetryLogin]");
            loginRetryCount++;
            ScheduleRetryLogin = true;

            if (null == retryLoginPeriodCoroutine)
            {
                retryLoginPeriodCoroutine = StartCoroutine(doRetryLoginPeriod());
            }
        }

        private void InternalLoginUser()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::InternalLoginUser]");
            InstantiateLoginMenu();

            ScheduleRetryLogin = false;

            // The credentials come from the menu's model, so a scheduled retry sends whatever the
            // menu holds when the retry fires.
            ViveportLoginMenuModel model = viveportLoginMenuController.GetLoginModel();
            SocialManager.instance.SigninByMailAsync(model.ViveportId, model.Password, OnSignin, model.IsKeepViveportId);
        }

        /// <summary>
        /// Clears any scheduled mail retry, then signs in through
        /// SocialManager.SigninByViveportUser, with OnViveportSignin handling the result.
        /// </summary>
        private void ExternalViveportLoginUser()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::ExternalViveportLoginUser]");

            ScheduleRetryLogin = false;

            SocialManager.instance.SigninByViveportUser(OnViveportSignin);
        }

        private void OnGetPublicId(AccountBaseResult accountBaseResult)
        {
            InstantiateLoginMenu();

            string publicId = accountBaseResult.GetResultObject() as string;
            Debug.LogFormat("[VRMeetingUserLoginManager::OnGetPublicId] ResultCode: {0}, ResultObj: {1}"
                    , accountBaseResult.nResultCode
                    , publicId);

            if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess)
            {
                // Rebuilds the profile from the values OnSignin stored, adding the new public id.
                // AfterSignIn then writes all of them back.
                AccountProfile accountProfile = new AccountProfile();
                accountProfile.AccessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
                accountProfile.PublicName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                accountProfile.PublicId = publicId;
                accountProfile.Location = VRMeetingDataManager.instance.UsersData.Me.Profile.Location;

                CloseLoginMenu();
                AfterSignIn(accountProfile);
            }
            else
            {
                // On failure the menu stays open with an error when visible, and no refresh is
                // scheduled.
                if (IsLoginMenuActive())
                {
                    viveportLoginMenuController.SetErrorMessageText("STRING_ErrorHandling_UserLogin_LoginFailedEmail", accountBaseResult.nResultCode);
                }
            }
        }

        private void OnViveportLoginGetPublicId(AccountBaseResult accountBaseResult)
        {
            string publicId = accountBaseResult.GetResultObject() as string;
            Debug.LogFormat("[VRMeetingUserLoginManager::OnGetPublicId] ResultCode: {0}, ResultObj: {1}"
                    , accountBaseResult.nResultCode
                    , publicId);

            if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess)
            {
                AccountProfile accountProfile = new AccountProfile();
                accountProfile.AccessToken = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportToken;
                accountProfile.PublicName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                accountProfile.PublicId = publicId;
                accountProfile.Location = VRMeetingDataManager.instance.UsersData.Me.Profile.Location;

                CloseSelectAccountMenu();
                AfterViveportSignIn(accountProfile);
            }
            else
            {
                // Unlike OnGetPublicId, a failure here shows the refresh-token-failed notice
                // rather than an error text.
                OpenRefreshTokenFailedNotice();
            }
        }

        private void AfterSignIn(AccountProfile accountProfile, bool ImmediatelyRefreshToken = false)
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::AfterSignIn] ImmediatelyRefreshToken: {0}", ImmediatelyRefreshToken);

            // Profile data is stored before ConfirmedLoginCallback runs, so the callback sees the
            // signed-in user.
            AssignUserInfo(accountProfile);
            ConfirmedLoginCallback?.Invoke();
            // True only from LoginUserIfExpired, where a stored login is reused and its token is
            // refreshed at once. Fresh sign-ins wait the full 1800 s before the first refresh.
            if (ImmediatelyRefreshToken)
            {
                RefreshToken();
            }
            else
            {
                AddScheduleTaskForRefreshToken();
            }
        }

        /// <summary>
        /// Does the same steps as AfterSignIn for the external-account path. Its only caller uses
        /// the default, so it always schedules the refresh.
        /// </summary>
        private void AfterViveportSignIn(AccountProfile accountProfile, bool ImmediatelyRefreshToken = false)
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::AfterViveportSignIn] ImmediatelyRefreshToken: {0}", ImmediatelyRefreshToken);

            AssignUserInfo(accountProfile);
            ConfirmedLoginCallback?.Invoke();
            if (ImmediatelyRefreshToken)
            {
                RefreshToken();
            }
            else
            {
                AddScheduleTaskForRefreshToken();
            }
        }
        #endregion

        #region Refresh Token and callback
        /// <summary>
        /// Armed by AddScheduleTaskForRefreshToken and cleared by RefreshToken and LogoutUser.
        /// </summary>
        private bool ScheduleRefreshToken = false;
        private Coroutine refreshTokenPeriodCoroutine = null;
        /// <summary>
        /// Has the same shape as the retry loop, with a 1800 s wait. A refresh or logout during the
        /// wait lowers the flag, so the wait ends without a second refresh.
        /// </summary>
        private IEnumerator doRefreshTokenPeriod()
        {
            while (!IsDestroy)
            {
                yield return null;

                if (ScheduleRefreshToken)
                {
                    yield return waitHalfHour;

                    // To prevent that a login event occur when waiting.
                    if (ScheduleRefreshToken)
                    {
                        RefreshToken();
                    }
                }
            }
        }

        private void AddScheduleTaskForRefreshToken()
        {
            Debug.LogFormat("[VRMeetingUserLoginManager::AddScheduleTaskForRefreshToken]");
            ScheduleRefreshToken = true;

            if (null == refreshTokenPeriodCoroutine)
            {
                refreshTokenPeriodCoroutine = StartCoroutine(doRefreshTokenPeriod());
            }
        }

        private void OnRefreshToken(AccountBaseResult accountBaseResult)
        {
            InstantiateLoginMenu();

            string refreshToken = accountBaseResult.GetResultObject() as string;
            // The token itself is kept out of the log; only whether it was empty is written.
            Debug.LogFormat("[VRMeetingUserLoginManager::OnRefreshToken] ResultCode:{0}, ResultObj:{1} debugToken:{2}"
                    , accountBaseResult.nResultCode
                    , string.IsNullOrEmpty(refreshToken) ? "<empty>" : "<redacted>"
                    , debugToken);

            // debugToken forces the failure branch even when the request succeeded.
            if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess && !debugToken)
            {
                // The new token replaces the stored one, and the next half-hour refresh is armed.
                AssignToken(accountBaseResult.GetResultObject() as string);
                AddScheduleTaskForRefreshToken();
            }
            else
            {
                Debug.LogFormat("[VRMeetingWaitLoginState::OnRefreshToken] SocialManager Get token failed:{0}",
                                accountBaseResult.nResultCode);

                // Failure is reported according to where the user is. A visible login menu shows
                // an error text, and in a multiplayer room a RefreshTokenFailedEvent is raised.
                // Otherwise the notice dialog opens, and its confirm quits the application.
                if (IsLoginMenuActive())
                {
                    viveportLoginMenuController.SetErrorMessageText("STRING_ErrorHandling_UserLogin_LoginFailedEmail", accountBaseResult.nResultCode);
                }
                else if (VRMeetingMultiplayerManager.instance.IsInRoom())
                {
                    EventBus.TriggerEvent(new RefreshTokenFailedEvent());
                }
                else
                {
                    OpenRefreshTokenFailedNotice();
                }
            }
        }

        /// <summary>
        /// Confirming the in-room failure dialog ends the same way as the notice: the application
        /// quits.
        /// </summary>
        private void OnRefreshTokenFailedDialogConfirmed(RefreshTokenFailedDialogConfirmedEvent eventArg)
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::OnRefreshTokenFailedDialogConfirmed]");
            GoToReturnViveportLoginState();
        }
        #endregion

        #region GetUserPaidType
        public void GerUserPaidType()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::GerUserPaidType]");
            // Resets the retry count for a fresh query.
            getPaidTypeRetryCount = 0;
            SocialManager.instance.GetUserPaidTypeAsync(OnGetUserPaidType);
        }

        private void OnGetUserPaidType(AccountBaseResult accountBaseResult)
        {
            Debug.Log("[VRMeetingUserLoginManager::OnGetUserPaidType] ResultCode:" + accountBaseResult.nResultCode.ToString());
            // Any non-success result leaves pType as Unkown, which leads to a retry below.
            ESyncPaidType pType = ESyncPaidType.Unkown;
            if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess)
            {
                if (accountBaseResult.GetResultObject() != null)
                {
                    pType = (ESyncPaidType)accountBaseResult.GetResultObject();
                }
                else
                {
                    Debug.LogError("[VRMeetingUserLoginManager::OnGetUserPaidType] Unexpect case, result obj is null");
                    pType = ESyncPaidType.Unkown;
                }
            }

            // The type is stored once it is known, or once retries run out. For example, with
            // repeated Unkown results the count goes 0, 1, 2, 3 across four requests, and at 3 the
            // Unkown type is stored and the callback runs.
            if (getPaidTypeRetryCount > MAX_RETRY_PAID_COUNT || pType != ESyncPaidType.Unkown)
            {
                VRMeetingDataManager.instance.UsersData.Me.UserPaidType = pType;
                GetUserPaidTypeCallback?.Invoke();
            }
            else
            {
                Debug.Log("[VRMeetingUserLoginManager::OnGetUserPaidType] Unexpect case, retry get paid type again.");
                getPaidTypeRetryCount++;
                // Invoke finds the method by name, so RetryGetUserPaidType must keep that exact
                // name.
                Invoke("RetryGetUserPaidType", 1.0f);
            }
        }

        private void RetryGetUserPaidType()
        {
            // A retry that falls due after destruction is dropped.
            if (!IsDestroy)
            {
                Debug.Log("[VRMeetingUserLoginManager::RetryGetUserPaidType] Count:" + getPaidTypeRetryCount.ToString());
                SocialManager.instance.GetUserPaidTypeAsync(OnGetUserPaidType);
            }
        }
        #endregion

        #region GetRegisteredDevice
        public void DoDeviceRegister()
        {
            Debug.Log("[VRMeetingUserLoginManager::DoDeviceRegister]");
            StartCoroutine(DoDeviceRegisterCoroutine());
        }

        IEnumerator DoDeviceRegisterCoroutine()
        {
            // The flags are reset so a repeated run waits only for its own callbacks.
            isGetDeviceRegisterComplete = false;
            isRegisterDeviceComplete = false;
            isRegisterDeviceSuccess = false;
            isKickDeviceMenuClosed = false;

            yield return null;

            GetRegisterDevices();

            // Polls every frame until the list fetch finishes, whether it succeeded or gave up, or
            // until the component is destroyed.
            while (!IsDestroy && !isGetDeviceRegisterComplete)
            {
                yield return null;
            }

            Debug.Log("[VRMeetingUserLoginManager::DoDeviceRegisterCoroutine] Get registerd device list complete.");

            if (!IsDestroy)
            {
                // An already registered device reports completion and skips registration.
                if (IsCurrentDeviceRegisted())
                {
                    Debug.Log("[VRMeetingUserLoginManager::DoDeviceRegisterCoroutine] Detect same device, skip register flow.");
                    RegisterDeviceCallback?.Invoke();
                    yield break;
                }

                // Reached only when this SN is absent, so any listed entry counts as another
                // device. Registration waits until the kick dialog is closed.
                if (IsOtherDeviceRegister())
                {
                    Debug.Log("[VRMeetingUserLoginManager::DoDeviceRegisterCoroutine] Detect multiple device, pop-up warning dialog");
                    OpenKickMultipleDeviceMenu();
                    while (!IsDestroy && !isKickDeviceMenuClosed)
                    {
                        yield return null;
                    }
                }

                // With no list, a failed fetch or an empty list, registration runs without a
                // prompt.
                RegisterCurrentDevice();

                while (!IsDestroy && !isRegisterDeviceComplete)
                {
                    yield return null;
                }

                Debug.Log("[VRMeetingUserLoginManager::DoDeviceRegisterCoroutine] Register current device complete.");

                // RegisterDeviceCallback runs whether registration succeeded or not; only the log
                // differs.
                if (isRegisterDeviceSuccess)
                {
                    RegisterDeviceCallback?.Invoke();
                }
                else
                {
                    Debug.LogError("[VRMeetingUserLoginManager::DoDeviceRegisterCoroutine] Can't register device.");
                    RegisterDeviceCallback?.Invoke();
                }
            }
        }

        private void GetRegisterDevices(int retryCount = 0)
        {
            Debug.Log("[VRMeetingUserLoginManager::GetRegisterDevices] retryCount:" + retryCount.ToString());
            SocialManager.instance.GetRegisterDeviceListAsync(accountBaseResult =>
            {
                Debug.Log("[VRMeetingUserLoginManager::GetRegisterDevices] get device result:" + accountBaseResult.nResultCode.ToString());

                if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess)
                {
                    // Completion is marked before the list is read. A null result object keeps the
                    // previous list.
                    isGetDeviceRegisterComplete = true;
                    if (accountBaseResult.GetResultObject() != null)
                    {
                        regDevicesList = accountBaseResult.GetResultObject() as List<RegisterDeviceData>;
                    }
                }
                else
                {
                    // With MAX_GET_REGISTER_DEVICE_COUNT at 2, a first failure raises retryCount
                    // to 1 and fetches again with 1. A second failure raises it to 2 and marks the
                    // fetch complete without touching regDevicesList.
                    if (++retryCount >= MAX_GET_REGISTER_DEVICE_COUNT)
                    {
                        isGetDeviceRegisterComplete = true;
                    }
                    else
                    {
                        GetRegisterDevices(retryCount++);
                    }
                }
            });
        }

        private void RegisterCurrentDevice(int retryCount = 0)
        {
            Debug.Log("[VRMeetingUserLoginManager::RegisterCurrentDevice] retryCount:" + retryCount.ToString());
            SocialManager.instance.RegisterDeviceAsync(userDeviceData, accountBaseResult =>
            {
                Debug.Log("[VRMeetingUserLoginManager::RegisterCurrentDevice] register device result:" + accountBaseResult.nResultCode.ToString());

                if (accountBaseResult.nResultCode == (int)SocialManager.ReturnCode.ReturnCodeSuccess)
                {
                    isRegisterDeviceComplete = true;
                    isRegisterDeviceSuccess = true;
                }
                else
                {
                    // The same two-request limit applies as for the list fetch. Giving up marks
                    // completion but not success.
                    if (++retryCount >= MAX_REGISTER_DEVICE_COUNT)
                    {
                        isRegisterDeviceComplete = true;
                    }
                    else
                    {
                        RegisterCurrentDevice(retryCount++);
                    }
                }
            });
        }

        /// <summary>
        /// Matches on SN only, and returns false when no list is held.
        /// </summary>
        private bool IsCurrentDeviceRegisted()
        {
            if (regDevicesList != null)
            {
                for (int i = 0; i < regDevicesList.Count; i++)
                {
                    if (userDeviceData.SN == regDevicesList[i].SN)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when any entry has a different SN, even if this device is also listed.
        /// </summary>
        private bool IsOtherDeviceRegister()
        {
            if (regDevicesList != null)
            {
                for (int i = 0; i < regDevicesList.Count; i++)
                {
                    if (userDeviceData.SN != regDevicesList[i].SN)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void DeleteRegisterDevice()
        {
            Debug.Log("[VRMeetingUserLoginManager::DeleteRegisterDevice]");
            // The delete is not waited on; OnDeleteRegisterDeviceCallback only logs its result.
            SocialManager.instance.DeleteDeviceAsync(userDeviceData.SN, OnDeleteRegisterDeviceCallback);
            if (regDevicesList != null)
            {
                // The local list is emptied at once, so a later IsCurrentDeviceRegisted returns
                // false even before the server answers.
                regDevicesList.Clear();
            }
        }

        private void OnDeleteRegisterDeviceCallback(AccountBaseResult accountBaseResult)
        {
            Debug.Log("[VRMeetingUserLoginManager::DeleteDeviceAsync] ResultCode:" + accountBaseResult.nResultCode.ToString());
        }
        #endregion

        #region Notice menus
        /// <summary>
        /// Closes the shared confirm dialog and quits the application. It is the confirm action of
        /// the suspended-account and refresh-failed notices.
        /// </summary>
        private void GoToReturnViveportLoginState()
        {
            Debug.LogWarning("[VRMeetingUserLoginManager:GoToReturnViveportLoginState] Application Quit!");
            InstantiateConfirmMessageMenu();
            confirmMessageMenuController.Close();
            Application.Quit();
        }

        private void OpenAccountSuspendedNotice()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::OpenAccountSuspendedNotice]");
            InstantiateConfirmMessageMenu();
            // The local transform is reset, so the notice sits at CommonCofirmMenuTrans's origin
            // with unit scale and no rotation.
            commonConfirmMenu.transform.localPosition = Vector3.zero;
            commonConfirmMenu.transform.localRotation = Quaternion.identity;
            commonConfirmMenu.transform.localScale = Vector3.one;
            OpenConfirmMenu(string.Empty, "STRING_ErrorHandling_UserLogin_AccountSuspended",  GoToReturnViveportLoginState);
        }

        private void OpenRefreshTokenFailedNotice()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::OpenRefreshTokenFailedNotice]");

            InstantiateConfirmMessageMenu();
            // The dialog is placed at the head position plus the offset from
            // GetPlayerFrontRelativePosition(1f), and set to follow the user.
            Vector3 relativePosition = MenuUtil.GetPlayerFrontRelativePosition(1f);
            Vector3 playerHeadPosition = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            confirmMessageMenuController.AlwaysFollowUser(
                true,
                playerHeadPosition + relativePosition
            );
            OpenConfirmMenu(string.Empty, "STRING_ErrorHandling_UserLogin_RefreshTokenFailed", GoToReturnViveportLoginState);
        }

        /// <summary>
        /// Removes the event listener registered in Start, nulls the controller reference and
        /// destroys the dialog object, so a later notice builds a new one.
        /// </summary>
        private void DestroyConfirmMenu()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::DestroyRefreshTokenFailedNotice]");
            EventBus.StopListeningEvent<RefreshTokenFailedDialogConfirmedEvent>(OnRefreshTokenFailedDialogConfirmed);
            if (confirmMessageMenuController != null) confirmMessageMenuController = null;
            if (commonConfirmMenu != null) { Destroy(commonConfirmMenu); commonConfirmMenu = null; }
        }

        private void DestroyLogoutMenu()
        {
            Debug.LogFormat("[VRMeetingWaitLoginState::DestroyLogoutMenu]");
            if (confirmOrCancelMessageMenuController != null) confirmOrCancelMessageMenuController = null;
            if (logoutMenu != null) { Destroy(logoutMenu); logoutMenu = null; }
        }
        #endregion
    }
}
