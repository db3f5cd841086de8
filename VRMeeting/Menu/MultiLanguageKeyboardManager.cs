/*
 * Keeps one keyboard object and hands it from menu to menu. The keyboard is created on first need,
 * under this manager. A menu opens it with its owner id, placement, place and callbacks, and only
 * the current owner can close it. When another menu opens it while it is owned, the previous
 * owner's close callback runs first, so that menu can drop its typing state. The setters reach the
 * keyboard through GetKeyboard, which builds it hidden if it doesn't exist yet. The place picks
 * which control buttons show, and the close button routes back through CloseKeyboard for the
 * current owner.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.MultiLanguageKeyboard;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The app's one virtual keyboard: opened for a menu (its owner) at a place, typed into, and closed again.
    /// </summary>
    public class MultiLanguageKeyboardManager : ManagerComponent<MultiLanguageKeyboardManager>
    {
        private const int KeyboardMaxTextLength = 128;
        private const string KeyboardPrefabPath = "Menu/MultiLanguageKeyboard";

        /// <summary>
        /// Built lazily by CreateOrReOpenKeyboard or GetKeyboard and kept from then on; null until
        /// then.
        /// </summary>
        private MultiLanguageKeyboardBaseController keyboard = null;
        /// <summary>
        /// Id of the menu that opened the keyboard last. 0 means no owner, which the takeover check
        /// in CreateOrReOpenKeyboard relies on.
        /// </summary>
        private int keyboardOwnerId = 0;
        /// <summary>
        /// The current owner's close callback. It runs when another owner takes the keyboard or the
        /// close button is clicked, and is cleared on close.
        /// </summary>
        private Action closeKeyboardCallback = null;
        /// <summary>
        /// Language last set. SetKeyboardLanguage compares against it, so a switch event fires only
        /// on a real change.
        /// </summary>
        private KeyboardLanguageType keyboardLanguage = KeyboardLanguageType.ENG;
        private CurrentKeyboardPlace keyboardPlace = CurrentKeyboardPlace.Lobby;

        public MultiLanguageKeyboardBaseController Keyboard
        {
            get { return keyboard; }
        }

        public void CreateOrReOpenKeyboard(int ownerId, Vector3 position, Vector3 scale, Vector3 eulerAngles, CurrentKeyboardPlace place,
            bool isResetInput, Action closeCallback, Action<MultiLanguageKeyboardBaseController.KeyType, string> keyPressCallback, Action<bool> inputDirtyCallback)
        {
            if (keyboard == null)
            {
                keyboard = CreateKeyboard();
            }

            // This check runs before the new owner's fields are stored, so the callback reached is
            // the old owner's. Reopening by the same owner, or with no current owner, calls
            // nothing. The keyboard is not closed in between, since it is reopened right below.
            if (keyboardOwnerId != 0 && keyboardOwnerId != ownerId && closeKeyboardCallback != null)
            {
                // the keyboard is taken over by another menu
                closeKeyboardCallback();
            }

            keyboardOwnerId = ownerId;
            keyboardPlace = place;
            closeKeyboardCallback = closeCallback;
            // Placement is applied on every open, so each owner sets where the keyboard appears
            // for it.
            keyboard.transform.position = position;
            keyboard.transform.localScale = scale;
            keyboard.transform.eulerAngles = eulerAngles;
            keyboard.SetKeyPressCallback(keyPressCallback);
            keyboard.SetInputDirtyCallback(inputDirtyCallback);
            keyboard.Open();
            // Control buttons are set after Open, for the new place. With isResetInput false the
            // previous text stays in the keyboard.
            SetControlBtns(place);
            if (isResetInput)
            {
                keyboard.ClearInputString();
            }
            Debug.Log("[MultiLanguageKeyboardManager][CreateOrReOpenKeyboard] owner: " + ownerId + ", place: " + place);
        }

        public void CloseKeyboard(int ownerId)
        {
            // Calls from a menu that no longer owns the keyboard are ignored, so a menu that was
            // taken over can't close the new owner's keyboard.
            if (keyboard == null || ownerId != keyboardOwnerId)
            {
                return;
            }

            keyboard.Close();
            keyboardOwnerId = 0;
            closeKeyboardCallback = null;
        }

        public void SetKeyboardLanguage(KeyboardLanguageType language)
        {
            // The event carries the old and new language together with the cursor, private mode,
            // dirty flag, private-text visibility and white-space button state, so its listener
            // can carry them across. With no keyboard yet, only the stored language changes.
            if (keyboard != null && language != keyboardLanguage)
            {
                EventBus.TriggerEvent(new SwitchKeyboardLanguageEvent(keyboardLanguage, language, keyboard.GetCursorPosition(),
                    keyboard.GetIsPrivate(), keyboard.IsDirty, keyboard.IsShowPrivateText(), keyboard.IsWhiteSpaceButtonEnabled()));
            }
            keyboardLanguage = language;
        }

        public void SetWhiteSpaceButtonEnabled(bool enabled)
        {
            GetKeyboard().SetWhiteSpaceButtonEnabled(enabled);
        }

        public void SetPrivate(bool isPrivate)
        {
            // The control buttons, when the keyboard has them, follow the keyboard's private mode.
            GetKeyboard().SetPrivate(isPrivate);
            GetControlBtns()?.SetPrivateMode(isPrivate);
        }

        public void SetPrivateTextVisible(bool visible)
        {
            GetKeyboard().SetIsShowPrivateText(visible);
            GetControlBtns()?.SetVisible(visible);
        }

        public void SetKeyPressedCallback(Action<MultiLanguageKeyboardBaseController.KeyType, string> keyPressCallback)
        {
            GetKeyboard().SetKeyPressCallback(keyPressCallback);
        }

        public void SetInputStringChangedCallback(Action<string> inputStringChangedCallback)
        {
            GetKeyboard().SetInputStringChangedCallback(inputStringChangedCallback);
        }

        public void SetText(string text)
        {
            GetKeyboard().CurrentInputString = text;
        }

        public string GetText()
        {
            return GetKeyboard().GetCurrentText();
        }

        public void ClearInputString()
        {
            GetKeyboard().ClearInputString();
        }

        public void SetEnterKeyPressed(bool pressed)
        {
            GetKeyboard().SetKeyboardEnterPressed(pressed);
        }

        // The keyboard's own buttons (its prefab's KeyboardControlBtnController): those the place allows, and the close
        // button, which closes the keyboard for its owner.
        private KeyboardControlBtnController GetControlBtns()
        {
            // This is null for the bare keyboard CreateKeyboard builds when the prefab is missing,
            // since that keyboard gets no KeyboardControlBtnController; callers check for it.
            return GetKeyboard().GetComponent<KeyboardControlBtnController>();
        }

        private void SetControlBtns(CurrentKeyboardPlace place)
        {
            KeyboardControlBtnController controlBtns = GetControlBtns();
            if (controlBtns == null)
            {
                return;
            }
            // A place with no case here leaves the buttons' layout as it was, but the close and
            // clear wiring below still runs.
            switch (place)
            {
                case CurrentKeyboardPlace.Lobby:
                    controlBtns.SetLobbyKeyboardControlBtn();
                    break;
                case CurrentKeyboardPlace.CreateMeetingDescription:
                    controlBtns.SetCreateRoomDescriptionKeyboardControlBtn();
                    break;
                case CurrentKeyboardPlace.Room:
                    controlBtns.SetInRoomKeyboardControlBtn();
                    break;
                case CurrentKeyboardPlace.VirtualDesktop:
                    controlBtns.SetVirtualDesktopKeyboardControlBtn();
                    break;
            }
            // The handler is cleared before it is added, so opening the keyboard many times leaves
            // one close handler, not one per open.
            controlBtns.ClearOnCloseBtnClickedCallback();
            controlBtns.AddOnCloseBtnClickedCallback(OnCloseBtnClicked);
            // The clear button is on while there is text to clear.
            GetKeyboard().SetCurrentInputEmptyCallback(controlBtns.SetClearStringBtnEnabled);
        }

        private void OnCloseBtnClicked()
        {
            // The callback is taken before CloseKeyboard clears the field, then run once the
            // keyboard is closed and unowned.
            Action callback = closeKeyboardCallback;
            CloseKeyboard(keyboardOwnerId);
            callback?.Invoke();
        }

        private MultiLanguageKeyboardBaseController GetKeyboard()
        {
            // Created hidden, so setters used before the first open configure the keyboard without
            // showing it.
            if (keyboard == null)
            {
                keyboard = CreateKeyboard();
                keyboard.gameObject.SetActive(false);
            }
            return keyboard;
        }

        private MultiLanguageKeyboardBaseController CreateKeyboard()
        {
            // The keyboard prefab the app ships (with voice typing); a bare keyboard without it.
            GameObject prefab = Resources.Load<GameObject>(KeyboardPrefabPath);
            if (prefab != null)
            {
                // Parented under this manager's transform, like the bare keyboard below.
                MultiLanguageKeyboardBaseController prefabController = Instantiate(prefab, transform).GetComponent<MultiLanguageKeyboardBaseController>();
                prefabController.MaxStringLength = KeyboardMaxTextLength;
                return prefabController;
            }

            GameObject keyboardObj = new GameObject("MultiLanguageKeyboard");
            keyboardObj.transform.SetParent(transform);
            GameObject viewObj = new GameObject("MultiLanguageKeyboardView");
            viewObj.transform.SetParent(keyboardObj.transform);
            viewObj.AddComponent<MultiLanguageKeyboardBaseView>();
            MultiLanguageKeyboardBaseController controller = keyboardObj.AddComponent<MultiLanguageKeyboardBaseController>();
            // As the keyboard prefab sets it: long enough for an account mail, a password or a room id.
            controller.MaxStringLength = KeyboardMaxTextLength;
            return controller;
        }
    }
}
