/*
 * Event carrying one read-only GameObject, the same kind of object that StartDrawingEvent passes
 * when the sound starts.
 */
using UnityEngine;

namespace VRMeeting.Events.Draw3D
{
    /// <summary>
    /// A stroke ended: the drawing sound on the pen's object stops.
    /// </summary>
    public class StopDrawingEvent
    {
        public readonly GameObject audioObject;

        public StopDrawingEvent(GameObject audioObject)
        {
            this.audioObject = audioObject;
        }
    }
}
