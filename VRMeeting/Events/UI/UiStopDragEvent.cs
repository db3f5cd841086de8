/*
 * Pairs the hand and object whose drag ended, mirroring UiStartDragEvent field for field.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Events.UI
{
    // Raised when a hand stops dragging a UI object (a content window bar, a panel).
    public class UiStopDragEvent
    {
        /// <summary>
        /// Setters are private, so only the constructor sets these.
        /// </summary>
        public Hand Hand { get; private set; }
        public GameObject DragGo { get; private set; }

        public UiStopDragEvent(Hand inHand, GameObject inDragGo)
        {
            Hand = inHand;
            DragGo = inDragGo;
        }
    }
}
