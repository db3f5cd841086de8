/*
 * Payload naming the assigned hand; its field is public and writable, unlike most events here.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class ScreenCaptureHandAssignedEvent
    {
        public CommonComponent.Hand hand;
        public ScreenCaptureHandAssignedEvent(CommonComponent.Hand hand)
        {
            this.hand = hand;
        }
    }
}
