/*
 * Runs the room login menu. Confirm trims both fields, then either shows a localized error and
 * stops when one is empty, or clears the error, saves the room data, reports keyboard entry and
 * calls ConfirmedCallback. The portrait button only calls PortraitClickedCallback, while the
 * settings and help buttons raise open events on the event bus for other listeners to handle.
 */
using System;
using CommonComponent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.UI;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The lobby's room login menu: the user enters a room id and password (kept as the session's meeting room by
    /// LoginMenuModel) and confirms; the portrait opens the avatar, settings and help buttons their menus.
    /// </summary>
    public class LoginMenuController : MenuController
    {
        [SerializeField] private TMP_InputField roomIdInputField;
        [SerializeField] private TMP_InputField passwordInputField;
        [SerializeField] private TextMeshProUGUI errorMessageText;
        [SerializeField] private RawImage avatarIcon;
        [SerializeField] private GameObject femaleIconFrame;
        [SerializeField] private InteractButton confirmButton;
        [SerializeField] private InteractButton portraitButton;
        [SerializeField] private InteractButton settingButton;
        [SerializeField] private InteractButton helpButton;

        private LoginMenuModel loginMenuModel;

        /// <summary>
        /// Set by whatever owns the menu; if it is null, confirming only saves the data and sends
        /// the report.
        /// </summary>
        public Action ConfirmedCallback { get; set; }

        public Action PortraitClickedCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
            loginMenuModel = new LoginMenuModel();
        }

        protected override void Awake()
        {
            base.Awake();
            confirmButton.OnPressedEvent.AddListener(OnConfirmButtonClicked);
            portraitButton.OnPressedEvent.AddListener(OnPortraitButtonClicked);
            settingButton.OnPressedEvent.AddListener(() => EventBus.TriggerEvent(new LobbySettingMenuOpenEvent()));
            helpButton.OnPressedEvent.AddListener(() => EventBus.TriggerEvent(new LobbyUploadLogMenuOpenEvent()));
            // Hidden at start; SetErrorMessageText shows it again only for a non-empty message.
            errorMessageText.gameObject.SetActive(false);
        }

        private void OnConfirmButtonClicked()
        {
            // Trimming first makes a field of only spaces count as empty, so "  " fails the check
            // below.
            loginMenuModel.RoomId = roomIdInputField.text.Trim();
            loginMenuModel.Password = passwordInputField.text.Trim();
            if (string.IsNullOrEmpty(loginMenuModel.RoomId) || string.IsNullOrEmpty(loginMenuModel.Password))
            {
                SetErrorMessageText(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_LoginMenu_Error_Invalid_RoomId_Password"));
                return;
            }
            // Hides any error left over from an earlier failed attempt before saving.
            SetErrorMessageText(string.Empty);
            loginMenuModel.SaveRoomData();
            // The room info was typed: the telemetry reports the room entry with it.
            EventBus.TriggerEvent(new TelemetryInputRoomInfoMethodEvent(TelemetryInputRoomInfoMethodEvent.InputRoomInfoMethod.Keyboard));
            ConfirmedCallback?.Invoke();
        }

        private void OnPortraitButtonClicked()
        {
            PortraitClickedCallback?.Invoke();
        }

        public void SetAvatarIcon(Texture2D avatarSnapshot, bool isFemale)
        {
            avatarIcon.texture = avatarSnapshot;
            // The frame is turned off for a non-female avatar, so every call sets it one way or
            // the other.
            femaleIconFrame.SetActive(isFemale);
        }

        public void SetErrorMessageText(string message)
        {
            errorMessageText.text = message;
            // An empty message hides the text, so the same method both shows and clears errors.
            errorMessageText.gameObject.SetActive(!string.IsNullOrEmpty(message));
        }
    }
}
