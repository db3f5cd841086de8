/*
 * Event carrying a file name and a pose for the new annotation: a position plus a rotation given
 * as Euler angles rather than a quaternion, all fixed at construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Annotation
{
    // Open an annotation from a text file of the cloud storage, where the file browser was.
    public class PDSCreateAnnotationFromTextFileEvent
    {
        public readonly string filename;
        public readonly Vector3 position;
        public readonly Vector3 eulerAngles;

        public PDSCreateAnnotationFromTextFileEvent(string filename, Vector3 position, Vector3 eulerAngles)
        {
            this.filename = filename;
            this.position = position;
            this.eulerAngles = eulerAngles;
        }
    }
}
