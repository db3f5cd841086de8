/*
 * Counts how many hands currently hover the widget; the count stays right only if a subclass
 * override calls the base enter and exit methods.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.UI
{
    /// <summary>
    /// A UI widget the hands' pointers point at: it follows which hands hover it (a subclass changes its look on the
    /// enter and exit of each hand).
    /// </summary>
    public class PointableWidget : MonoBehaviour
    {
        private int hoveringHandCount;

        public virtual void OnEverySingleHandHoverEnter(Hand inHand, InputInfo inInputInfo)
        {
            hoveringHandCount++;
        }

        public virtual void OnEverySingleHandHoverExit(Hand inHand, InputInfo inInputInfo)
        {
            // The guard stops the count from going below zero when an exit arrives without a
            // matching enter.
            if (hoveringHandCount > 0)
            {
                hoveringHandCount--;
            }
        }
    }
}
