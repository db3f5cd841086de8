/*
 * Sets which keyboard control buttons are shown, hidden, enabled or disabled, based on where the
 * keyboard is being used. The preset methods at the bottom first store that place in
 * currentKeyboardPlace and then call the per-button setters. Because the voice and language
 * setters read that stored place, it has to be assigned before they run. Clicking the close button
 * invokes a multicast callback that other code adds to and removes from. Private mode swaps the
 * clear-text button for the pair of visibility toggle buttons.
 */
using System;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;


namespace VRMeeting.Menu
{
    public class KeyboardControlBtnController : MonoBehaviour
    {
        [SerializeField]
        private InteractButton changeLanguageBtn;
        [SerializeField]
        private InteractButton settingBtn;
        [SerializeField]
        private InteractButton voiceBtn;
        [SerializeField]
        private InteractButton closeBtn;
        [SerializeField]
        private InteractButton clearStringBtn;
        [SerializeField]
        private InteractButton visibleBtn;
        [SerializeField]
        private InteractButton inVisibleBtn;
        [SerializeField]
        private InteractButton escBtn;
        [SerializeField]
        private GameObject visibleBtnRoot;

        /// <summary>
        /// Built up by the add and remove methods below, and null when nothing is subscribed.
        /// </summary>
        private Action OnCloseKeyboardEvent;
        /// <summary>
        /// Holds default(CurrentKeyboardPlace) until a preset method assigns it, and decides how
        /// the voice and language setters treat their argument.
        /// </summary>
        private CurrentKeyboardPlace currentKeyboardPlace;

        public void SetSettingBtnEnabled(bool active)
        {
            // Returning early lets this button be left unassigned in the inspector; the clear,
            // visibility and ESC setters have no such check.
            if (settingBtn == null)
            {
                return;
            }
            settingBtn.SetBtnEnable(active);
        }

        public void SetVoiceBtnEnabled(bool active)
        {
            if (voiceBtn == null)
            {
                return;
            }

            // In Lobby and CreateMeetingDescription the argument is ignored and the button is
            // disabled; in Room and VirtualDesktop the argument is passed through. Any other value
            // leaves the button unchanged, so SetVoiceBtnEnabled(true) in Lobby still gives
            // SetBtnEnable(false).
            switch (currentKeyboardPlace)
            {
                case CurrentKeyboardPlace.Lobby:
                    voiceBtn.SetBtnEnable(false);
                    break;
                case CurrentKeyboardPlace.CreateMeetingDescription:
                    voiceBtn.SetBtnEnable(false);
                    break;
                case CurrentKeyboardPlace.Room:
                    voiceBtn.SetBtnEnable(active);
                    break;
                case CurrentKeyboardPlace.VirtualDesktop:
                    voiceBtn.SetBtnEnable(active);
                    break;
                default:
                    break;
            }
        }

        public void SetChangeLanguageBtnEnabled(bool active)
        {
            if (changeLanguageBtn == null)
            {
                return;
            }
            // An EN keyboard language forces the value to false, so with EN and true passed in
            // Room the button is still disabled. Lobby disables it whatever the language is.
            if (NORVATECSettingsUtils.GetKeyboardLanguage() == KeyboardController.KeyboardLanguageType.EN)
            {
                active = false;
            }
            switch (currentKeyboardPlace)
            {
                case CurrentKeyboardPlace.Lobby:
                    changeLanguageBtn.SetBtnEnable(false);
                    break;
                case CurrentKeyboardPlace.CreateMeetingDescription:
                case CurrentKeyboardPlace.Room:
                case CurrentKeyboardPlace.VirtualDesktop:
                    changeLanguageBtn.SetBtnEnable(active);
                    break;
                default:
                    break;
            }
        }

        public void SetVisible(bool isVisible)
        {
            Debug.Log(String.Format("KeyboardControlBtnController::SetVisible: Private button:{0}",isVisible));
            // Exactly one of the two visibility buttons is active at any time.
            inVisibleBtn.gameObject.SetActive(!isVisible);
            visibleBtn.gameObject.SetActive(isVisible);
        }

        public void SetPrivateMode(bool isPrivateMode)
        {
            Debug.Log(String.Format("KeyboardControlBtnController::SetPrivateMode: {0}", isPrivateMode));
            // Private mode shows the visibility toggles and hides the clear button, and turning it
            // off reverses both.
            visibleBtnRoot.SetActive(isPrivateMode);
            clearStringBtn.gameObject.SetActive(!isPrivateMode);
        }

        public void OnCloseBtnClicked()
        {
            // Runs every subscribed callback in the order they were added, and does nothing when
            // there are none.
            OnCloseKeyboardEvent?.Invoke();
        }

        public void AddOnCloseBtnClickedCallback(Action callback)
        {
            OnCloseKeyboardEvent += callback;
        }

        public void RemoveOnCloseBtnClickedCallback(Action callback)
        {
            OnCloseKeyboardEvent -= callback;
        }

        public void ClearOnCloseBtnClickedCallback()
        {
            // Removes every subscriber at once, including callbacks added by other callers.
            OnCloseKeyboardEvent = null;
        }

        public void SetClearStringBtnActive(bool active)
        {
            clearStringBtn.gameObject.SetActive(active);
        }

        public void SetClearStringBtnEnabled(bool isEmpty)
        {
            // The argument means the text is empty, so true disables the button and false enables
            // it.
            clearStringBtn.SetBtnEnable(!isEmpty);
        }

        public void SetESCBtnActive(bool active)
        {
            escBtn.gameObject.SetActive(active);
        }

        public void SetCreateRoomDescriptionKeyboardControlBtn()
        {
            // The place is set first so that the language and voice calls below branch on
            // CreateMeetingDescription, which keeps voice disabled.
            currentKeyboardPlace = CurrentKeyboardPlace.CreateMeetingDescription;
            SetClearStringBtnActive(true);
            SetChangeLanguageBtnEnabled(true);
            SetSettingBtnEnabled(true);
            SetVoiceBtnEnabled(false);
            SetESCBtnActive(false);
        }

        public void SetInRoomKeyboardControlBtn()
        {
            currentKeyboardPlace = CurrentKeyboardPlace.Room;
            SetChangeLanguageBtnEnabled(true);
            SetSettingBtnEnabled(true);
            SetVoiceBtnEnabled(true);
            SetClearStringBtnActive(true);
            SetChangeLanguageBtnEnabled(true);
            SetESCBtnActive(false);
        }

        public void SetVirtualDesktopKeyboardControlBtn()
        {
            currentKeyboardPlace = CurrentKeyboardPlace.Room;
            SetChangeLanguageBtnEnabled(true);
            SetSettingBtnEnabled(true);
            SetVoiceBtnEnabled(true);
            SetClearStringBtnActive(true);
            SetChangeLanguageBtnEnabled(true);
            SetESCBtnActive(true);
        }

        public void SetLobbyKeyboardControlBtn()
        {
            // Here the language, settings and voice buttons end up disabled, and the clear button
            // stays active.
            currentKeyboardPlace = CurrentKeyboardPlace.Lobby;
            SetClearStringBtnActive(true);
            SetChangeLanguageBtnEnabled(false);
            SetSettingBtnEnabled(false);
            SetVoiceBtnEnabled(false);
            SetESCBtnActive(false);
        }
    }
}
