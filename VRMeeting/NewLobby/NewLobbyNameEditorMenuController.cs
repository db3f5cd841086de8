/*
 * Lets the user edit their display name with a VR keyboard and saves it to the server. OnEnable
 * loads the current profile name into userName and the view. Keyboard callbacks then keep
 * userName, the displayed name and the confirm button in step. OnCheckBtnClick closes the keyboard
 * and hands userName to SaveUserName, which ends every path by calling the closed listener.
 * SetupKeyboard has to run before OpenKeyboard, since only it registers the keyboard listeners.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.SavedData;

namespace VRMeeting.NewLobby
{
    public class NewLobbyNameEditorMenuController : MenuController
    {
        private NewLobbyNameEditorMenuView nameEditorMenuView = null;

        [SerializeField]
        private KeyboardHelper keyboardHelper = null;

        private string userName;
        private Action onMenuClosedEvent = null;

        /// <summary>
        /// These name length limits are passed to the keyboard, and the upper one is checked again
        /// before saving.
        /// </summary>
        private static readonly int MaxUserNameLength = 16;
        private static readonly int MinUserNameLength = 1;

        protected override void SetMenuView(MenuView view)
        {
            nameEditorMenuView = view as NewLobbyNameEditorMenuView;
        }

        protected override void CreateMenuModel() { }

        private void OnEnable()
        {
            EventBus.TriggerEvent(new VRMeeting.Events.UI.MenuFocusEvent(gameObject.name));
            VRMeeting.Users.User user = VRMeetingDataManager.instance.UsersData.Me;
            userName = user.Profile.Name;
            nameEditorMenuView.SetUserName(userName);
        }

        private void OnDisable()
        {
            EventBus.TriggerEvent(new VRMeeting.Events.UI.MenuLeaveFocusEvent(gameObject.name));
        }

        public void SetupKeyboard()
        {
            // The keyboard opens at the headset's position projected to a y of 0, with no
            // rotation, and is pre-filled with the current name.
            Vector3 adjustedVector = CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            adjustedVector.y = 0f;
            Vector3 adjustedRotation = Vector3.zero;
            keyboardHelper.OpenKeyboard(adjustedVector, adjustedRotation, MaxUserNameLength, MinUserNameLength, userName, false);

            keyboardHelper.AddInputStringChangedListener(OnInputStringChanged);
            keyboardHelper.AddInputCheckedListener(OnInputChecked);
            keyboardHelper.AdddCloseKeyboardListener(OnCloseKeyboard);
        }

        public void OpenKeyboard()
        {
            Vector3 adjustedVector = CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            adjustedVector.y = 0f;
            Vector3 adjustedRotation = Vector3.zero;
            keyboardHelper.OpenKeyboard(adjustedVector, adjustedRotation, MaxUserNameLength, MinUserNameLength, userName, false);
        }

        /// <summary>
        /// Only one listener is held; a later call replaces it.
        /// </summary>
        public void AddMenuClosedListener(Action actionEvent)
        {
            onMenuClosedEvent = actionEvent;
        }

        public void OnCheckBtnClick()
        {
            keyboardHelper.CloseKeyboard();
            SaveUserName();
        }

        private void SetCheckBtnEnabled(bool enabled)
        {
            nameEditorMenuView.SetCheckBtnEnabled(enabled);
        }

        private void OnCloseKeyboard()
        {
            keyboardHelper.CloseKeyboard();
        }

        private void OnInputStringChanged(string newStr)
        {
            // An empty entry disables the confirm button, so an empty name cannot be confirmed
            // through it.
            if (string.IsNullOrEmpty(newStr))
            {
                SetCheckBtnEnabled(false);
            }
            else
            {
                SetCheckBtnEnabled(true);
            }

            userName = newStr;
            nameEditorMenuView.SetUserName(userName);
        }

        private void OnInputChecked(string newStr)
        {
            userName = newStr;
            nameEditorMenuView.SetUserName(userName);
            if (string.IsNullOrEmpty(newStr))
            {
                Debug.Log("[NewLobbyNameEditorMenuController]: Current string is null, disable confirm button.");
                SetCheckBtnEnabled(false);
            }
            else
            {
                Debug.Log("[NewLobbyNameEditorMenuController]: Current string is null, enable confirm button.");
                SetCheckBtnEnabled(true);
            }
        }

        private void SaveUserName()
        {
            // An unchanged name skips the server round trip and closes the menu at once.
            if (VRMeetingDataManager.instance.UsersData.Me.Profile.Name.Equals(userName))
            {
                Debug.Log("[SaveUserName] User name not changed:" + userName);
                onMenuClosedEvent();
                return;
            }

            // Empty names and names over 16 characters are refused. For example, a 17-character
            // name logs an error and closes the menu without saving.
            if (string.IsNullOrEmpty(userName) || userName.Length > MaxUserNameLength)
            {
                Debug.LogError("[SaveUserName] Failed to save user name. User name: " + userName);
                onMenuClosedEvent();
                return;
            }

            // The new name is written into every saved personal data entry before the upload.
            foreach (var data in VRMeetingDataManager.instance.PersonalSavedData.TotalData.data)
            {
                data.Value.personalData.userName = userName;
            }

            // The callback runs when the upload finishes. Success commits the name to the profile,
            // failure restores userName from the profile, and both close the menu.
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer((isSuccess) =>
            {
                if (isSuccess)
                {
                    VRMeetingDataManager.instance.UsersData.Me.Profile.Name = userName;
                }
                else
                {
                    Debug.LogError("[SaveUserName] Failed to save data to server.");
                    userName = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
                }

                onMenuClosedEvent();
            });
        }
    }
}
