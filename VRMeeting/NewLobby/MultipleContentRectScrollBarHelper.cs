/*
 * RefreshScrollBar has to be called again whenever the content heights or their visibility change.
 * In one pass it sums the heights of the active contents, compares the total with the visible
 * height, and sets the scroll rect and bar to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The scroll bar of a scroll view holding several content rects one under the other (the dresses menu's outfit
    /// and feet grids): shown only while they are together taller than the view, its handle as long as the visible
    /// share of them.
    /// </summary>
    public class MultipleContentRectScrollBarHelper : MonoBehaviour
    {
        [SerializeField]
        private ScrollRect scrollRect = null;
        [SerializeField]
        private Scrollbar scrollBar = null;
        [SerializeField]
        private RectTransform[] contents = new RectTransform[0];

        public void RefreshScrollBar()
        {
            float contentHeight = 0f;
            foreach (RectTransform content in contents)
            {
                // Inactive or unassigned contents add nothing, so hiding a grid shrinks the scroll
                // range; only each content's own active flag is read.
                if (content != null && content.gameObject.activeSelf)
                {
                    contentHeight += content.rect.height;
                }
            }
            // When the scroll rect has no viewport, its own rect is taken as the visible area.
            RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            float viewHeight = view.rect.height;
            bool scrollable = contentHeight > viewHeight;
            scrollRect.vertical = scrollable;
            // Example: 1200 of content in a 400-high view gives a handle one third of the bar's
            // length.
            scrollBar.size = scrollable ? viewHeight / contentHeight : 1f;
            scrollBar.gameObject.SetActive(scrollable);
            if (!scrollable)
            {
                // 1 is the top, so a list that no longer scrolls snaps back to its start.
                scrollRect.verticalNormalizedPosition = 1f;
            }
        }
    }
}
