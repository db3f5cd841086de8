using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CommonComponent
{
    /// <summary>
    /// An object a pointer or a hand can hover: raises its enter events when the first pointer (and each) comes in, its
    /// stay events each frame a pointer is on it (single or both hands), and its exit events when each (and the last) leaves.
    /// </summary>
    public class HoverInteractable : MonoBehaviour
    {
        public UnityEvent onHoverEnter = new UnityEvent();
        public UnityEvent onHoverExit = new UnityEvent();

        /// <summary>Whether the object is hovered by a pointer ray (Raycast) or touched by a hand (ColliderTrigger).</summary>
        public UserSelectedControlWay userControlWay = UserSelectedControlWay.Raycast;

        public HoverHandInfo leftInfo = new HoverHandInfo();
        public HoverHandInfo rightInfo = new HoverHandInfo();

        public HoverEvent everySingleHandHoverEnterEvents = new HoverEvent();
        public HoverEvent everySingleHandHoverStayEvents = new HoverEvent();
        public HoverEvent everySingleHandHoverExitEvents = new HoverEvent();
        public HoverEvent firstHandHoverEnterEvents = new HoverEvent();
        public HoverEvent lastHandHoverEnterEvents = new HoverEvent();
        public HoverEvent singleHandHoverStayEvents = new HoverEvent();
        public BothHoverEvent bothHandHoverStayEvents = new BothHoverEvent();
        public HoverEvent firstHandHoverExitEvents = new HoverEvent();
        public HoverEvent lastHandHoverExitEvents = new HoverEvent();

        private readonly HashSet<Hand> hoveringHands = new HashSet<Hand>();

        /// <summary>The hand's pointer came onto the object.</summary>
        public void HoverEnter(Hand hand, InputInfo info)
        {
            if (!hoveringHands.Add(hand))
            {
                return;
            }
            everySingleHandHoverEnterEvents.Invoke(hand, info);
            if (hoveringHands.Count == 1)
            {
                onHoverEnter.Invoke();
                firstHandHoverEnterEvents.Invoke(hand, info);
            }
        }

        /// <summary>The hand's pointer is still on the object (each frame), with where it hits now.</summary>
        public void HoverStay(Hand hand, InputInfo info)
        {
            if (hoveringHands.Contains(hand))
            {
                everySingleHandHoverStayEvents.Invoke(hand, info);
                if (hoveringHands.Count == 1)
                {
                    singleHandHoverStayEvents.Invoke(hand, info);
                }
                else
                {
                    bothHandHoverStayEvents.Invoke(info);
                }
            }
        }

        /// <summary>The hand's pointer left the object.</summary>
        public void HoverExit(Hand hand, InputInfo info)
        {
            if (!hoveringHands.Remove(hand))
            {
                return;
            }
            everySingleHandHoverExitEvents.Invoke(hand, info);
            if (hoveringHands.Count == 0)
            {
                onHoverExit.Invoke();
                lastHandHoverExitEvents.Invoke(hand, info);
            }
        }
    }
}
