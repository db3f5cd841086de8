/*
 * Read-only payload naming which CommonComponent.Hand should get the screen capture tool.
 */
using UnityEngine;

namespace VRMeeting.Events.ScreenCapture
{
    public class CreateScreenCaptureToolEvent
    {
        public readonly CommonComponent.Hand targetHand;
        public CreateScreenCaptureToolEvent(CommonComponent.Hand targetHand)
        {
            this.targetHand = targetHand;
        }
    }
}
