// Stand-in for UnityEngine.UI.ScrollRect (Unity UI): a scroll view. The scroll position is kept as normalized
// positions (0..1, 1 = top/left start); drags and scroll-wheel events move it by their delta over the content's
// scrollable size, move the content and update the scrollbars, and raise onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        /// <summary>
        /// The position is stored, so moving or resizing the content directly leaves it stale;
        /// Unity reads it back from the content bounds.
        /// </summary>
        private Vector2 m_Normalized = new Vector2(0f, 1f);
        private bool m_Dragging;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float scrollSensitivity { get; set; } = 1f;
        /// <summary>
        /// Moving this scrollbar never scrolls the view here; Unity listens to both scrollbars.
        /// </summary>
        public Scrollbar horizontalScrollbar { get; set; }
        private Scrollbar m_VerticalScrollbar;

        /// <summary>The vertical scrollbar: while the view is enabled, moving it scrolls the view.</summary>
        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                OnDisable();
                m_VerticalScrollbar = value;
                if (isActiveAndEnabled) OnEnable();
            }
        }

        private void OnEnable()
        {
            OnDisable();
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
        }

        private void OnDisable()
        {
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
        }

        private void SetVerticalNormalizedPosition(float value) { verticalNormalizedPosition = value; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        /// <summary>
        /// Drags never set this here, so there is no inertia after a drag, unlike Unity.
        /// </summary>
        public Vector2 velocity { get; set; }

        private RectTransform ViewRect { get { return viewport != null ? viewport : transform as RectTransform; } }

        /// <summary>How far the content can move (content size minus view size, at least 1 to avoid division by 0).</summary>
        private Vector2 ScrollRange
        {
            get
            {
                Vector2 c = content != null ? content.rect.size : Vector2.zero;
                Vector2 v = ViewRect != null ? ViewRect.rect.size : Vector2.zero;
                return new Vector2(Mathf.Max(1f, c.x - v.x), Mathf.Max(1f, c.y - v.y));
            }
        }

        public float verticalNormalizedPosition
        {
            get { return m_Normalized.y; }
            set { SetNormalized(new Vector2(m_Normalized.x, value), true); }
        }

        private void SetNormalized(Vector2 value, bool notify)
        {
            // Elastic clamps at once here as Clamped does; in Unity, Elastic lets the content
            // overshoot while it is dragged and then springs back.
            if (movementType != MovementType.Unrestricted) value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
            if (value == m_Normalized) return;
            m_Normalized = value;
            if (content != null)
            {
                Vector2 range = ScrollRange;
                Vector2 p = content.anchoredPosition;
                if (horizontal) p.x = -m_Normalized.x * range.x;
                if (vertical) p.y = (1f - m_Normalized.y) * range.y;
                content.anchoredPosition = p;
            }
            if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(m_Normalized.x);
            if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(m_Normalized.y);
            if (notify) onValueChanged.Invoke(m_Normalized);
        }

        private void MoveBy(Vector2 delta)
        {
            Vector2 range = ScrollRange;
            Vector2 n = m_Normalized;
            if (horizontal) n.x -= delta.x / range.x;
            if (vertical) n.y += delta.y / range.y;
            SetNormalized(n, true);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            // This moves by the screen-space delta; Unity maps the pointer into the view's local
            // space, so canvas scaling changes the amount there.
            MoveBy(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            m_Dragging = false;
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1;
            if (vertical && !horizontal && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
            if (horizontal && !vertical && Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
            MoveBy(-delta * scrollSensitivity);
        }
    }
}
