/*
 * A component that lets other code read, for each tracked hand, whether its pinch is held; only
 * this component can change either flag.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    // Scrolls a list by pinching while a tracked hand points at it. While a hand's pinch is held on the list, a
    // press of one of its items is not taken as a click.
    public class PDSPointAtUiAndScrollHelper : MonoBehaviour
    {
        public bool HandTrackingRightPinched { get; private set; }
        public bool HandTrackingLeftPinched { get; private set; }
    }
}
