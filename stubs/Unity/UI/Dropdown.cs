// Stand-in for UnityEngine.UI.Dropdown (Unity UI): a list of options and the chosen index; setting value (clamped to
// the options) shows the option in the caption and raises onValueChanged when it changes.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// No option list opens on click or submit here, unlike Unity.
    /// </summary>
    public class Dropdown : Selectable, ISubmitHandler, ICancelHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }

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

        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options.options; }
            set { m_Options.options = value; RefreshShownValue(); }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        private void Set(int input, bool sendCallback)
        {
            if (Application.isPlaying && (input == m_Value || options.Count == 0)) return;
            m_Value = Mathf.Clamp(input, 0, options.Count - 1);
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            // An index outside the options shows an empty caption here; Unity clamps it and shows
            // the nearest option.
            OptionData data = options.Count > 0 && m_Value >= 0 && m_Value < options.Count ? options[m_Value] : new OptionData();
            if (captionText != null) captionText.text = data.text ?? "";
            if (captionImage != null)
            {
                captionImage.sprite = data.image;
                captionImage.enabled = data.image != null;
            }
        }
    }
}
