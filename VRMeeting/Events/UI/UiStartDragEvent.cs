/*
 * Pairs the dragging hand with the dragged object; UiStopDragEvent carries the same pair when the
 * drag ends.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events.UI
{
    // Raised when a hand starts dragging a UI object (a content window bar, a panel).
    public class UiStartDragEvent
    {
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public Hand Hand { get; private set; }
        public GameObject DragGo { get; private set; }

        public UiStartDragEvent(Hand inHand, GameObject inDragGo)
        {
            Hand = inHand;
            DragGo = inDragGo;
        }
    }
}
