// Stand-in for UnityEngine.UI.InputField (Unity UI): an editable text. Setting text (cut to characterLimit) raises
// onValueChanged when it changes, SetTextWithoutNotify does not; ending the edit (DeactivateInputField) raises
// onEndEdit. The label (textComponent) shows the text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, ISubmitHandler, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5,
            EmailAddress = 6, Password = 7, Pin = 8, Custom = 9
        }

        public enum InputType
        {
            Standard = 0,
            AutoCorrect = 1,
            Password = 2
        }

        public enum CharacterValidation
        {
            None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5
        }

        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";
        private int m_CharacterLimit;
        private bool m_Focused;

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public ContentType contentType { get; set; } = ContentType.Standard;
        public InputType inputType { get; set; } = InputType.Standard;
        public bool readOnly { get; set; }
        public char asteriskChar { get; set; } = '*';
        public bool wasCanceled { get; private set; }
        public int caretPosition { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public bool isFocused { get { return m_Focused; } }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                SetText(m_Text, true);
            }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        private void SetText(string value, bool sendCallback)
        {
            string v = value ?? "";
            if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
            if (v == m_Text) return;
            m_Text = v;
            caretPosition = Math.Min(caretPosition, m_Text.Length);
            UpdateLabel();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        private void UpdateLabel()
        {
            if (textComponent != null)
            {
                textComponent.text = contentType == ContentType.Password || inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            }
            if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Focused = true;
            wasCanceled = false;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            onSubmit.Invoke(m_Text);
            DeactivateInputField();
        }

        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }

        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
    }
}
