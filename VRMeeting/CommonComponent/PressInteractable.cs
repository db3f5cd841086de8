/*
 * Turns a hand's trigger and grip input into press events on this object while its pointer hovers,
 * and follows each trigger pressed here until it is released. OnHoverStay is called per hovering
 * hand; it checks the buttons and records in a shared list the hands that pressed the trigger.
 * Update then watches only those hands each frame, raises the hover-independent release once and
 * removes the hand.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace CommonComponent
{
    /// <summary>
    /// Beside a HoverInteractable (its hover stay wired to OnHoverStay): raises the press events of a hand's trigger and
    /// grip while that hand's pointer is on the object, with the pointer's input (the trigger's also each frame it is held
    /// there), and the release of a trigger pressed on the object wherever the pointer is then.
    /// </summary>
    public class PressInteractable : MonoBehaviour
    {
        public HoverEvent triggerPressDownEvents = new HoverEvent();
        public HoverEvent triggerPressStayEvents = new HoverEvent();
        public HoverEvent triggerPressUpEvents = new HoverEvent();
        public HoverEvent gripPressDownEvents = new HoverEvent();
        public HoverEvent gripPressUpEvents = new HoverEvent();
        public UnityEvent<Hand> triggerPressUpNoMatterHoverEvents = new UnityEvent<Hand>();

        /// <summary>
        /// Hands whose trigger went down while hovering here and has not yet been released; only
        /// these get triggerPressUpNoMatterHoverEvents.
        /// </summary>
        private readonly List<Hand> triggerPressedHands = new List<Hand>();

        public void OnHoverStay(Hand hand, InputInfo info)
        {
            // The checks are independent, so one call can raise several events. A trigger released
            // while hovering raises triggerPressUpEvents here as well as the hover-independent
            // release in Update.
            if (VRSystem.instance.Input.GetPressDown(ButtonId.TRIGGER, hand))
            {
                triggerPressDownEvents.Invoke(hand, info);
                triggerPressedHands.Add(hand);
            }
            if (VRSystem.instance.Input.GetPress(ButtonId.TRIGGER, hand))
            {
                triggerPressStayEvents.Invoke(hand, info);
            }
            if (VRSystem.instance.Input.GetPressUp(ButtonId.TRIGGER, hand))
            {
                triggerPressUpEvents.Invoke(hand, info);
            }
            if (VRSystem.instance.Input.GetPressDown(ButtonId.GRIP, hand))
            {
                gripPressDownEvents.Invoke(hand, info);
            }
            if (VRSystem.instance.Input.GetPressUp(ButtonId.GRIP, hand))
            {
                gripPressUpEvents.Invoke(hand, info);
            }
        }

        private void Update()
        {
            // Walks backwards so that RemoveAt does not shift a not-yet-visited hand into the
            // current index.
            for (int i = triggerPressedHands.Count - 1; i >= 0; i--)
            {
                Hand hand = triggerPressedHands[i];
                if (VRSystem.instance.Input.GetPressUp(ButtonId.TRIGGER, hand))
                {
                    triggerPressedHands.RemoveAt(i);
                    triggerPressUpNoMatterHoverEvents.Invoke(hand);
                }
            }
        }
    }
}
