/*
 * Drives the login options menu outside VR by toggling a root object and its overlay together and
 * relaying every button click to one callback as an OptionsMenuButtons value. The base
 * MenuController hands over the view through SetMenuView. Each time the object is enabled, it
 * picks which buttons show from VRSystem's non-VR flag and refreshes the view's text for the
 * current language.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.NoneVR
{
    public class LoginOptionsMenuController : VRMeeting.Menu.MenuController
    {
        [SerializeField]
        private GameObject root = null;
        [SerializeField]
        private GameObject overlayObj = null;

        /// <summary>
        /// Set only in SetMenuView and stays null if the view given there is not a
        /// LoginOptionsMenuView; OnEnable then skips the button setup, and OnLanguageChange logs a
        /// warning.
        /// </summary>
        private LoginOptionsMenuView loginOptionsMenuView;
        /// <summary>
        /// One subscriber receives which button was pressed; every click handler does nothing while
        /// this is unassigned.
        /// </summary>
        public System.Action<OptionsMenuButtons> callback;

        protected override void CreateMenuModel()
        {
        }

        protected override void SetMenuView(VRMeeting.Menu.MenuView view)
        {
            loginOptionsMenuView = view as LoginOptionsMenuView;
        }

        private void OnEnable()
        {
            if (loginOptionsMenuView != null && VRSystem.instance != null)
            {
                // In non-VR mode the avatar select and settings buttons show and send-log hides;
                // in VR mode it is the reverse.
                loginOptionsMenuView.SetAvatarSelectButtonVisible(VRSystem.instance.IsNonVRMode);
                loginOptionsMenuView.SetSettingButtonVisible(VRSystem.instance.IsNonVRMode);
                loginOptionsMenuView.SetSendLogButtonVisible(!VRSystem.instance.IsNonVRMode);
            }
            OnLanguageChange();
        }

        private void OnDisable()
        {
        }

        public bool IsVisible()
        {
            // Reads activeSelf, so a root that is active under an inactive parent still counts as
            // visible; an unassigned root reports false.
            return root != null && root.activeSelf;
        }

        public void SetVisible(bool value)
        {
            Debug.Log("[LoginOptionsMenuController::SetVisible] value:" + value);
            SetGameObjectActive(root, value);
            SetGameObjectActive(overlayObj, value);
        }

        public void OnCloseButtonClick()
        {
            callback?.Invoke(OptionsMenuButtons.Close);
        }

        public void OnAvatarSelectButtonClick()
        {
            callback?.Invoke(OptionsMenuButtons.AvatarSelect);
        }

        public void OnSettingsButtonClick()
        {
            callback?.Invoke(OptionsMenuButtons.Settings);
        }

        public void OnQuitButtonClick()
        {
            callback?.Invoke(OptionsMenuButtons.Quit);
        }

        public void OnSendLogClick()
        {
            callback?.Invoke(OptionsMenuButtons.SendLog);
        }

        public void OnLanguageChange()
        {
            if (loginOptionsMenuView != null)
            {
                loginOptionsMenuView.OnLanguageChange();
            }
            else
            {
                Debug.LogWarning("[LoginOptionsMenuController::OnLanguageChange] Can't find view.");
            }
        }

        private void SetGameObjectActive(GameObject obj, bool value)
        {
            // Skips unassigned objects and objects already in the wanted state, so SetActive runs
            // only on a real change.
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
    }
}
