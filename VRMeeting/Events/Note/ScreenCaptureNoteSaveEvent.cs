/*
 * Holds a captured texture to save as an image note, whether to show the content window, and the
 * note's position and rotation, all fixed at construction.
 */
using UnityEngine;

namespace VRMeeting.Events.Note
{
    public class ScreenCaptureNoteSaveEvent
    {
        public readonly Texture2D texture2D;
        public readonly bool showContentWindow;
        public readonly Vector3 imageNotePosition;
        public readonly Quaternion imageNoteRotation;
        public ScreenCaptureNoteSaveEvent(Texture2D texture2D, bool showContentWindow, Vector3 imageNotePosition, Quaternion imageNoteRotation)
        {
            this.texture2D = texture2D;
            this.showContentWindow = showContentWindow;
            this.imageNotePosition = imageNotePosition;
            this.imageNoteRotation = imageNoteRotation;
        }
    }
}
