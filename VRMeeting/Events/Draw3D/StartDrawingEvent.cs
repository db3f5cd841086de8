/*
 * Event carrying one read-only GameObject; a matching StopDrawingEvent names the object whose
 * sound should stop.
 */
using UnityEngine;

namespace VRMeeting.Events.Draw3D
{
    /// <summary>
    /// A stroke started: the drawing sound plays on the pen's object.
    /// </summary>
    public class StartDrawingEvent
    {
        public readonly GameObject audioObject;

        public StartDrawingEvent(GameObject audioObject)
        {
            this.audioObject = audioObject;
        }
    }
}
