/*
 * RefreshScrollBar reads the content and view heights and uses them to set whether the view
 * scrolls, the handle size and whether the bar is shown. Call it again whenever the content's
 * height changes. SetEnable locks or unlocks scrolling, and its lock lasts through later
 * refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The scroll bar of a scroll view holding one content rect: shown only while the content is taller than the view,
    /// its handle as long as the visible share of the content.
    /// </summary>
    public class SingleContentRectScrollBarHelper : MonoBehaviour
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Scrollbar scrollBar;

        private bool isEnable = true;

        public bool IsScrollBarEnable { get; private set; }

        public void RefreshScrollBar()
        {
            RectTransform content = scrollRect.content;
            // Without a viewport, the scroll rect's own rect is the visible area.
            RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            float contentHeight = content != null ? content.rect.height : 0f;
            float viewHeight = view.rect.height;

            IsScrollBarEnable = contentHeight > viewHeight;
            scrollRect.vertical = IsScrollBarEnable;
            // The handle is the visible share of the content; for example, a 400-high view over
            // 1000-high content gives 0.4. The division runs only when the content is taller than
            // the view.
            scrollBar.size = IsScrollBarEnable ? viewHeight / contentHeight : 1f;
            scrollBar.gameObject.SetActive(IsScrollBarEnable);
            // Both flags must be true, so neither SetEnable(true) nor a refresh alone can make the
            // bar interactive while the other condition is off.
            scrollBar.interactable = isEnable && IsScrollBarEnable;
            if (!IsScrollBarEnable)
            {
                // Content that now fits is moved back to the top (1 is the top), so it is not left
                // partly scrolled.
                scrollRect.verticalNormalizedPosition = 1f;
            }
        }

        public void SetEnable(bool isEnable)
        {
            this.isEnable = isEnable;
            scrollRect.enabled = isEnable;
            scrollBar.interactable = isEnable && IsScrollBarEnable;
        }

        /// <summary>
        /// Sets the view and the bar to the same value, from 0 (bottom) to 1 (top), so they agree.
        /// </summary>
        public void SetScrollValue(float value)
        {
            scrollRect.verticalNormalizedPosition = value;
            scrollBar.value = value;
        }
    }
}
