/*
 * Event carrying the picked colour as one read-only Color, the same shape as
 * PDSSelectDrawingColorEvent.
 */
using UnityEngine;

namespace VRMeeting.Events.Draw3D
{
    /// <summary>
    /// A pen colour was picked in the 3D drawing menu.
    /// </summary>
    public class SelectDrawingColorEvent
    {
        public readonly Color color;

        public SelectDrawingColorEvent(Color color)
        {
            this.color = color;
        }
    }
}
