/*
 * Fieldless message whose type alone signals destroying the screen capture tool; no hand is given.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class DestroyScreenCaptureToolEvent
    {
        public DestroyScreenCaptureToolEvent() { }
    }
}
