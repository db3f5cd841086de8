/*
 * Carries one Unity Color, read-only after the constructor stores it.
 */
using UnityEngine;

namespace VRMeeting.Events.Whiteboard
{
    public class SelectWhiteboardPenColorEvent
    {
        public readonly Color color;

        public SelectWhiteboardPenColorEvent(Color color)
        {
            this.color = color;
        }
    }
}
