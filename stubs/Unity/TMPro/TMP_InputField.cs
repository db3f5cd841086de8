// Stand-in for TMPro.TMP_InputField (TextMesh Pro): an editable text, as UnityEngine.UI.InputField (setting text
// raises onValueChanged when it changes; ending the edit raises onEndEdit).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, ISubmitHandler
    {
        public enum ContentType
        {
            Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5,
            EmailAddress = 6, Password = 7, Pin = 8, Custom = 9
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SelectionEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";
        private bool m_Focused;

        public TMP_Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public ContentType contentType { get; set; } = ContentType.Standard;
        public char asteriskChar { get; set; } = '*';
        public int caretPosition { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SelectionEvent onSelect { get; set; } = new SelectionEvent();
        public SelectionEvent onDeselect { get; set; } = new SelectionEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        /// <summary>
        /// Keeps the value as given; TextMesh Pro's setter also cuts it to the character limit and
        /// drops characters its content type rejects.
        /// </summary>
        private void SetText(string value)
        {
            string v = value ?? "";
            if (v == m_Text) return;
            m_Text = v;
            caretPosition = Math.Min(caretPosition, m_Text.Length);
            if (textComponent != null) textComponent.text = contentType == ContentType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
            onValueChanged.Invoke(m_Text);
        }

        public void ActivateInputField()
        {
            // Focus takes effect at once in this stub; TextMesh Pro's ActivateInputField only
            // flags the field and activates it on its next update.
            if (!IsActive() || !IsInteractable() || m_Focused) return;
            m_Focused = true;
            onSelect.Invoke(m_Text);
        }

        public void DeactivateInputField() { DeactivateInputField(false); }

        public void DeactivateInputField(bool clearSelection)
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
            onDeselect.Invoke(m_Text);
        }

        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
    }
}
