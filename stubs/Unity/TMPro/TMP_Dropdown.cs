// Stand-in for TMPro.TMP_Dropdown (TextMesh Pro): a list of options and the chosen index, as UnityEngine.UI.Dropdown
// (setting value raises onValueChanged when it changes; SetValueWithoutNotify does not; Show/Hide open/close it).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        [Serializable]
        public class OptionDataList
        {
            public List<OptionData> options { get; set; } = new List<OptionData>();
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        private OptionDataList m_Options = new OptionDataList();
        private int m_Value;
        private bool m_Expanded;

        public TMP_Text captionText { get; set; }
        public Image captionImage { get; set; }
        public Graphic placeholder { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options.options; }
            set { m_Options.options = value; RefreshShownValue(); }
        }

        public int value
        {
            get { return m_Value; }
            set { SetValue(value, true); }
        }

        public bool IsExpanded { get { return m_Expanded; } }

        public void SetValueWithoutNotify(int input) { SetValue(input, false); }

        private void SetValue(int input, bool sendCallback)
        {
            if (Application.isPlaying && (input == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData data = options.Count > 0 && m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (captionText != null) captionText.text = data.text ?? "";
            if (captionImage != null)
            {
                captionImage.sprite = data.image;
                captionImage.enabled = data.image != null;
            }
            if (placeholder != null) placeholder.enabled = options.Count == 0;
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) this.options.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_Expanded = true;
        }

        public void Hide() { m_Expanded = false; }

        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
    }
}
