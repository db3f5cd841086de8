using UnityEngine;
using UnityEngine.Events;

namespace CommonComponent
{
    /// <summary>
    /// An object a pointer or a hand can hover: raises its enter event when the first pointer comes in and its exit
    /// event when the last one leaves.
    /// </summary>
    public class HoverInteractable : MonoBehaviour
    {
        public UnityEvent onHoverEnter = new UnityEvent();
        public UnityEvent onHoverExit = new UnityEvent();

        private int hoveringCount;

        public void HoverEnter()
        {
            hoveringCount++;
            if (hoveringCount == 1) {
                onHoverEnter.Invoke();
            }
        }

        public void HoverExit()
        {
            if (hoveringCount == 0) {
                return;
            }
            hoveringCount--;
            if (hoveringCount == 0) {
                onHoverExit.Invoke();
            }
        }
    }
}
