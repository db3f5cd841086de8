/*
 * OpenKeyboard stores the limits and starting text, then shows the keyboard. After that,
 * InputString clips each new text to maxLength and reports it, and Enter reports the text only
 * once it reaches minLength. Close only notifies its listener; the keyboard stays shown until
 * CloseKeyboard runs. Each listener setter replaces the previous listener.
 */
using System;
using UnityEngine;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// Opens the VR keyboard for one text (placed in front of the user, with length limits) and tells its listeners
    /// when the text changes, when it is confirmed and when the keyboard asks to close. The keyboard's keys call
    /// InputString and Enter.
    /// </summary>
    public class KeyboardHelper : MonoBehaviour
    {
        [SerializeField]
        private GameObject keyboard;

        private Action<string> onInputStringChanged;
        private Action<string> onInputChecked;
        private Action onCloseKeyboard;
        private int maxLength;
        private int minLength;
        private string text = "";

        public bool IsOpen { get; private set; }

        public void OpenKeyboard(Vector3 position, Vector3 rotation, int maxLength, int minLength, string text, bool isPrivate)
        {
            this.maxLength = maxLength;
            this.minLength = minLength;
            // A null starting text becomes empty, so Enter can always read its length.
            this.text = text ?? "";
            keyboard.transform.position = position;
            keyboard.transform.eulerAngles = rotation;
            keyboard.SetActive(true);
            IsOpen = true;
        }

        public void CloseKeyboard()
        {
            keyboard.SetActive(false);
            IsOpen = false;
        }

        public void AddInputStringChangedListener(Action<string> listener)
        {
            onInputStringChanged = listener;
        }

        public void AddInputCheckedListener(Action<string> listener)
        {
            onInputChecked = listener;
        }

        public void AdddCloseKeyboardListener(Action listener)
        {
            onCloseKeyboard = listener;
        }

        public void InputString(string newText)
        {
            if (!IsOpen)
            {
                return;
            }
            // Example: with maxLength 10, a 12-character input is cut to its first 10 characters
            // before listeners see it, and that cut text is what Enter later confirms.
            text = newText.Length > maxLength ? newText.Substring(0, maxLength) : newText;
            onInputStringChanged?.Invoke(text);
        }

        public void Enter()
        {
            // Example: with minLength 3, Enter on "ab" does nothing and the keyboard stays open,
            // so a starting text shorter than minLength cannot be confirmed until it is edited.
            if (IsOpen && text.Length >= minLength)
            {
                onInputChecked?.Invoke(text);
            }
        }

        public void Close()
        {
            onCloseKeyboard?.Invoke();
        }
    }
}
