// Stand-in for TMPro.TMP_Dropdown (TextMesh Pro): a list of options and the chosen index, as UnityEngine.UI.Dropdown
// (setting value raises onValueChanged when it changes; SetValueWithoutNotify does not; Show/Hide open/close it).
// With a template, Show makes its list ("Dropdown List", a copy of the template) under the dropdown: a copy of the
// template's item (the object of its first Toggle) per option, showing the option's text, on for the chosen one;
// an item's toggle turned on chooses its option and closes the list.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable, ISubmitHandler, ICancelHandler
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
        private GameObject m_Dropdown;

        public RectTransform template { get; set; }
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
            // With no template this stub still reports the list as open and builds nothing;
            // TextMesh Pro's Show logs an error about the missing template and leaves the dropdown
            // closed.
            if (template == null || m_Dropdown != null) return;
            // No blocker is made in this stub, so a click outside the list does not close it;
            // TextMesh Pro's Show adds a full-screen blocker whose click calls Hide.
            m_Dropdown = Instantiate(template.gameObject, transform);
            m_Dropdown.name = "Dropdown List";
            m_Dropdown.SetActive(true);
            Toggle itemToggle = m_Dropdown.GetComponentInChildren<Toggle>(true);
            if (itemToggle == null) return;
            GameObject itemTemplate = itemToggle.gameObject;
            itemTemplate.SetActive(false);
            for (int i = 0; i < options.Count; i++)
            {
                GameObject item = Instantiate(itemTemplate, itemTemplate.transform.parent);
                item.name = "Item " + i + ": " + options[i].text;
                item.SetActive(true);
                TMP_Text text = item.GetComponentInChildren<TMP_Text>(true);
                if (text != null) text.text = options[i].text;
                Toggle toggle = item.GetComponent<Toggle>();
                toggle.SetIsOnWithoutNotify(i == m_Value);
                int index = i;
                toggle.onValueChanged.AddListener(on =>
                {
                    if (!on) return;
                    value = index;
                    Hide();
                });
            }
        }

        public void Hide()
        {
            m_Expanded = false;
            if (m_Dropdown != null)
            {
                // The list is destroyed at once in this stub; TextMesh Pro fades it out, destroys
                // it after a delay and also removes the blocker.
                Destroy(m_Dropdown);
                m_Dropdown = null;
            }
        }
    }
}
