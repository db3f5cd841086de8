/*
 * Keeps a scroll bar and a scroll rect in step from one clamped value, with the bar's
 * top-to-bottom value turned into the rect's bottom-to-top position.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.Menu.HostControl
{
    /// <summary>
    /// The scroll bar of a list: sets its value (0 = top, 1 = bottom) and moves the list's scroll rect with it.
    /// </summary>
    public class SpchToTextScrollBarHelper : MonoBehaviour
    {
        [SerializeField]
        private Scrollbar scrollbar = default;

        [SerializeField]
        private ScrollRect scrollRect = default;

        public float ScrollValue
        {
            // Reads 0 (top) when no scroll bar is assigned, so the next scroll step starts from
            // there.
            get { return null != scrollbar ? scrollbar.value : 0.0f; }
        }

        public void SetScrollValue(float inValue)
        {
            // Out-of-range input is clamped, e.g. 1.2 becomes 1 (bottom), which gives the scroll
            // rect position 0.
            float tempValue = Mathf.Clamp01(inValue);
            if (null != scrollbar)
            {
                scrollbar.value = tempValue;
            }
            if (null != scrollRect)
            {
                // The scroll rect's vertical position runs from the bottom (0) to the top (1).
                scrollRect.verticalNormalizedPosition = 1.0f - tempValue;
            }
        }
    }
}
