/*
 * Fieldless message whose type alone signals that the screen capture object is destroyed.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class ScreenCaptureObjectDestroyEvent
    {
        public ScreenCaptureObjectDestroyEvent() { }
    }
}
