/*
 * Each frame reads the vertical touch pad axis of both hands and, once past a small dead zone,
 * moves the assigned scroll bar through its helper, which clamps the value into range.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Menu.HostControl
{
    /// <summary>
    /// Scrolls the assigned scroll bar with the controllers' touch pads (up / down) while its menu is open.
    /// </summary>
    public class SpchToTextScrollBarControllerButtonScroller : MonoBehaviour
    {
        /// <summary>
        /// Scroll value per second for each unit of axis: at 0.5 with one pad fully up (y = 1), the
        /// value drops 0.5 a second, so going from bottom to top takes two seconds.
        /// </summary>
        [SerializeField]
        private float scrollSpeed = 0.5f;

        private SpchToTextScrollBarHelper scrollBar;

        public void AssignScrollBar(SpchToTextScrollBarHelper inScrollBar)
        {
            scrollBar = inScrollBar;
        }

        private void Update()
        {
            if (null == scrollBar || null == VRSystem.instance || null == VRSystem.instance.Input)
            {
                return;
            }
            float tempAxis = VRSystem.instance.Input.GetTouchPadAxis(Hand.RIGHT).y + VRSystem.instance.Input.GetTouchPadAxis(Hand.LEFT).y;
            // The two pads add, so both fully up give 2 and double the speed; sums within 0.1 of
            // zero, such as resting thumbs or opposite pushes, are ignored.
            if (Mathf.Abs(tempAxis) > 0.1f)
            {
                // Pushing up scrolls towards the top of the list.
                scrollBar.SetScrollValue(scrollBar.ScrollValue - tempAxis * scrollSpeed * Time.deltaTime);
            }
        }
    }
}
