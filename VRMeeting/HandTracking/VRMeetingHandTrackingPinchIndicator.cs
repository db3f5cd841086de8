/*
 * Records, for each hand, which tool's indicator is shown and its two colours, normal and while
 * pinching. Both dictionaries are keyed by Hand, so a hand holds at most one shown type and one
 * style. A hide request clears a hand only when it names the type now shown, so one tool hiding
 * cannot remove another tool's indicator.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;

namespace VRMeeting.HandTracking
{
    /// <summary>
    /// The indicator shown at a tracked hand's pinch while a tool is held in it (e.g. the camera tool's shutter):
    /// which tool's indicator each hand shows, in which colours (normal, and while pinching).
    /// </summary>
    public class VRMeetingHandTrackingPinchIndicator : MonoBehaviour
    {
        public enum PinchIndicatorType
        {
            None,
            CameraTool,
        }

        private readonly Dictionary<Hand, PinchIndicatorType> shownTypes = new Dictionary<Hand, PinchIndicatorType>();
        private readonly Dictionary<Hand, Color[]> styles = new Dictionary<Hand, Color[]>();

        public void SetIndicatorStyle(PinchIndicatorType type, Color normalColor, Color pinchColor, Hand hand)
        {
            // Index 0 holds the normal colour and index 1 the pinch colour; a hand keeps one
            // style, whatever the type.
            styles[hand] = new[] { normalColor, pinchColor };
        }

        public void SetIndicatorType(PinchIndicatorType type, Hand hand, bool isShow)
        {
            if (isShow)
            {
                // Showing overwrites whatever type the hand had before.
                shownTypes[hand] = type;
            }
            else if (GetShownType(hand) == type)
            {
                shownTypes.Remove(hand);
            }
        }

        public PinchIndicatorType GetShownType(Hand hand)
        {
            PinchIndicatorType type;
            // A hand with nothing recorded reports None.
            return shownTypes.TryGetValue(hand, out type) ? type : PinchIndicatorType.None;
        }
    }
}
