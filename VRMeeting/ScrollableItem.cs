/*
 * Tracks whether an item's pivot lies inside the scroll view's rect, rechecking every LateUpdate
 * and calling SetItemVisible only when the result flips. Because isVisible starts true, the first
 * call a subclass gets is false, and only if the item starts outside. If no helper is given,
 * checking stays off.
 */
using UnityEngine;
using VRMeeting.NewLobby;

namespace VRMeeting
{
    /// <summary>
    /// An item of a scrolled list: it follows whether it lies inside the list's scroll view and tells its subclass
    /// when it scrolls in or out of sight (e.g. to turn its buttons off while hidden).
    /// </summary>
    public abstract class ScrollableItem : MonoBehaviour
    {
        protected bool isVisible = true;

        private RectTransform scrollView;

        public void InitializeItem(SingleContentRectScrollBarHelper inScrollBarHelper)
        {
            scrollView = null != inScrollBarHelper ? inScrollBarHelper.transform as RectTransform : null;
            UpdateVisible();
        }

        protected virtual void LateUpdate()
        {
            UpdateVisible();
        }

        private void UpdateVisible()
        {
            if (null == scrollView)
            {
                return;
            }
            // Only the pivot is tested, after converting it into the view's local space so it can
            // be compared with the view's rect.
            Vector3 localPos = scrollView.InverseTransformPoint(transform.position);
            bool visible = scrollView.rect.Contains(localPos);
            if (visible != isVisible)
            {
                isVisible = visible;
                SetItemVisible(visible);
            }
        }

        protected abstract void SetItemVisible(bool isVisible);
    }
}
