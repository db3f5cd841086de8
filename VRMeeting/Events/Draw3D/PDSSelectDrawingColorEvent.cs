/*
 * Event carrying the picked colour as one read-only Unity Color, set at construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Draw3D
{
    /// <summary>A pen colour was picked in the 3D drawing options menu.</summary>
    public class PDSSelectDrawingColorEvent
    {
        public readonly Color color;

        public PDSSelectDrawingColorEvent(Color color)
        {
            this.color = color;
        }
    }
}
