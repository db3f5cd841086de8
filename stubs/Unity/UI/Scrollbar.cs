// Stand-in for UnityEngine.UI.Scrollbar (Unity UI): a 0..1 value (stepped when numberOfSteps > 1) and handle size;
// setting value raises onValueChanged when it changes.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        private float m_Value;
        private float m_Size = 0.2f;
        /// <summary>
        /// Nothing here sets this, so it stays 0 and value is never stepped; Unity exposes it as
        /// numberOfSteps.
        /// </summary>
        private int m_NumberOfSteps;

        /// <summary>
        /// The handle is never placed or resized here; Unity sets it from value and size.
        /// </summary>
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; } = Direction.LeftToRight;
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

        public float value
        {
            get
            {
                float v = m_Value;
                if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return v;
            }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        private void Set(float input, bool sendCallback)
        {
            float currentValue = m_Value;
            m_Value = Mathf.Clamp01(input);
            if (currentValue == value) return;
            if (sendCallback) onValueChanged.Invoke(value);
        }
    }
}
